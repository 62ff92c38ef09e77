/*
 * Passes the newly selected route to InventoryFileProxy, along with a flag taken from the system
 * configuration.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using PriroDor.Mobile.Common.Model;
    using PriroDor.Mobile.Common.Model.Proxy;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;

    class RouteChangedCommand : SimpleCommand {
        public override void Execute(INotification notification) {
            Route selectedRoute = (Route)notification.Body;
            SystemConfigProxy configProxy = Facade.RetrieveProxy<SystemConfigProxy>();
            InventoryFileProxy inventoryProxy = Facade.RetrieveProxy<InventoryFileProxy>();
            // The body must be a Route. The flag is the inverse of the options/online attribute,
            // with "true" supplied as the default, so an unset option passes false; text that
            // bool.Parse cannot read throws FormatException.
            inventoryProxy.SetRoute(selectedRoute.RouteID, !bool.Parse(configProxy.GetConfigAttribute("options", "online", "true")));
        }
    }
}
