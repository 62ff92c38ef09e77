/*
 * Reacts to a change in HTTP access. When access has returned, it uploads GPS data if a GpsProxy
 * is registered and then starts a sync.
 */
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

    /// <summary>
    /// Network restored command. When network becomes available again all unsaved notices will be uploaded and synced.
    /// </summary>
    public class NetworkRestoredCommand
        : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            // This is a direct cast, so other notification types throw; the null check below only
            // catches a null notification.
            var accessChanged = (NetworkProxy.HttpAccessStatusChanged) notification;

            if(accessChanged == null || !accessChanged.HasHttpAccess)
            {
                return;
            }

            var gpsProxy = this.Facade.RetrieveProxy<GpsProxy>();

            if (gpsProxy != null)
            {
                gpsProxy.UploadGpsData();
            }

            this.SendNotification(new CommonNotifications.Sync.Start(false));
        }
    }
}
