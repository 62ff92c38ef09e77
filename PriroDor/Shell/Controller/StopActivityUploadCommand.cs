/*
 * Unregisters the ActivityProxy by its full type name, then stops sending on the instance that the
 * removal returned.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class StopActivityUploadCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            var proxy = (ActivityProxy)Facade.RemoveProxy(typeof(ActivityProxy).FullName);
            proxy.StopActivitySending();
        }
    }
}
