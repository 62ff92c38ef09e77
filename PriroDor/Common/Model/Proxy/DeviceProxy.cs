/*
 * Reads switchboard items and states from the current skin's switchboard XML and broadcasts them
 * in one notification, and uploads debug log text as a gzipped multipart post. The upload client
 * is set up once in the constructor and reused by each PutDebugLog call, whose outcome also
 * updates the shared network status.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class DeviceProxy : global::Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        private List<SwitchboardItem> _switchboardItems;

        public IList<SwitchboardItem> SwitchboardItems
        {
            get { return _switchboardItems; }
        }

        private List<SwitchboardState> _switchboardStates;

        public IList<SwitchboardState> SwitchboardStates
        {
            get { return _switchboardStates; }
        }

        public void LoadSwitchboard()
        {
            var switchboardDoc = Skin.Current.GetSwitchBoard();

            // The pattern matches switchboarditem elements at any depth below any switchboarditems
            // element; with no document both lookups yield null and the lists keep their earlier
            // values.
            var itemNodes = switchboardDoc?.SelectNodes("//switchboarditems//switchboarditem");
            if (itemNodes != null)
            {
                _switchboardItems = new List<SwitchboardItem>(itemNodes.Count);
                foreach (XmlElement itemNode in itemNodes)
                    _switchboardItems.Add(new SwitchboardItem(itemNode));
            }

            var states = switchboardDoc?.SelectNodes("//states//state");
            if (states != null)
            {
                _switchboardStates = new List<SwitchboardState>(states.Count);
                foreach (XmlElement stateNode in states)
                    _switchboardStates.Add(new SwitchboardState(stateNode));
            }

            // Sent even when nothing was loaded, so the lists may be null, which makes the
            // notification's Success false.
            SendNotification(new LoadedSwitchboardNotification(_switchboardItems, _switchboardStates));
        }

        // PutLog
        private readonly ZestClient _zest_PutDebugLog;

        public DeviceProxy()
        {
            // Built once and reused, so every upload goes to the same endpoint.
            _zest_PutDebugLog = new ZestClient { ContentType = "multipart/form-data" };
            ProxyServiceHelper.SetupZestClient(_zest_PutDebugLog, "Services/DeviceProxyService.ashx/PutDebugLog");
        }

        public bool PutDebugLog(string logData)
        {
            try
            {
                var multiPartPost = new MultipartBody();
                // The log text is UTF-8 encoded and gzipped into a form part named logData.
                multiPartPost.Files.Add(new GZipUploadFile(Encoding.UTF8.GetBytes(logData), @"logData", @"text/plain"));
                _zest_PutDebugLog.Send(multiPartPost);
                NetworkProxy.SetNetworkStatus(true);
            }
            catch(WebException ex)
            {
                // The exception is logged only when SetNetworkStatus(false) returns true.
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);
                // An unauthorized response also raises an invalid-license notification before
                // returning false.
                if (ProxyServiceHelper.Unauthorized(ex))
                    SendNotification(new ShellInvalidLicenseNotification());
                return false;
            }

            return true;
        }
    }
}
