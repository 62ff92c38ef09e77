/*
 * On a route change, shows the loading indicator and starts loading that route's location packages
 * without waiting for them.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class RouteChangedCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            // The body must be a Route; the indicator stays on after Execute returns.
            var currentRoute = (Route)notification.Body;
            SendNotification(new ShellLoadingNotification(true));
            var locationProxy = Facade.RetrieveProxy<LocationProxy>();
            locationProxy.LoadLocationPackagesByRouteAsync(currentRoute);
        }
    }
}
