/*
 * Uploads an array of activity records as one compressed JSON post, creating its HTTP client on
 * first use.
 */
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.Model.VO;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy.Delegates
{
    class ActivityServiesDelegate
    {
        private ZestClient _zest_PutEvents;

        internal void PutEvents(ActivityVO[] activity)
        {
            // Null or empty input returns before the client is created or anything is sent.
            if (activity == null || activity.Length.Equals(0)) return;

            if (_zest_PutEvents == null)
            {
                _zest_PutEvents = new ZestClient { ContentType = "text/json", CompressPostedData = true };
                ProxyServiceHelper.SetupZestClient(_zest_PutEvents, "Services/ActivityProxyService.ashx/PutEvents");
            }

            ArrayOfActivityVO activities = new ArrayOfActivityVO { Items = activity };
            // Exceptions from Send are not caught here, so they reach the caller.
            _zest_PutEvents.Send(activities);
        }
    }
}
