/*
 * Last close step: unregisters the network and file system proxies, asks for the printer to
 * disconnect, then removes the GPS proxy.
 */
using System;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class RemoveProxysCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            Facade.RemoveProxy<NetworkProxy>();
            Facade.RemoveProxy<FileSystemProxy>();

            Facade.SendNotification(CommonNotifications.DISCONNECT_PRINTER);

            // Errors from GPS removal are logged rather than thrown, so the command still
            // completes.
            try
            {
                Facade.RemoveProxy<GpsProxy>();
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }
        }
    }
}
