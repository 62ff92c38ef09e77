/*
 * Acknowledges the sync request and hands the ActivityProxy sync to a thread pool thread, so
 * Execute returns without waiting.
 */
using System.Threading;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications.Sync;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class SyncDataCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);
            SendNotification(new Acknowledge("Activity/Sync_Data_Command", "Sending activity"));
            ThreadPool.QueueUserWorkItem(SendActivity);
        }

        /// <summary>
        /// Runs on a pool thread; the proxy is looked up there, and the sync outcome is not
        /// reported back to Execute.
        /// </summary>
        private void SendActivity(object state)
        {
            var activityProxy = Facade.RetrieveProxy<ActivityProxy>();
            activityProxy.Sync();
        }
    }
}
