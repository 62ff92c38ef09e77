/*
 * Opens the vehicle screen, using VehicleMediator normally and NSVehicleMediator in no-stall mode.
 * Either one is registered with the facade once, reused on later calls, and then the shell
 * navigates forward to it.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using PriroDor.Mobile.Common.View;
    using PriroDor.Mobile.Modules.Inventory.Model;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;
    using PriroDor.Mobile.Modules.Inventory.View.Vehicle;

    public class OpenVehicleCommand : SimpleCommand {
        public override void Execute(INotification notification) {
            InventoryProxy proxy = Facade.RetrieveProxy<InventoryProxy>();
            if (!proxy.NoStallMode) {
                VehicleMediator mediator = Facade.RetrieveMediator<VehicleMediator>();
                if(mediator == null) {
                    mediator = new VehicleMediator();
                    Facade.RegisterMediator(mediator);
                }
                SendNotification(new ShellNavigateForwardNotification(mediator));
            }
            else {
                NSVehicleMediator vehicleMediator = Facade.RetrieveMediator<NSVehicleMediator>();
                if(vehicleMediator == null) {
                    vehicleMediator = new NSVehicleMediator();
                    Facade.RegisterMediator(vehicleMediator);
                }
                // AddMode is reset on every open, because a reused mediator would otherwise keep
                // the value from its last use.
                vehicleMediator.AddMode = false;
                InventoryPackage selected = notification.Body as InventoryPackage;
                // Plate is overwritten only when the body is an InventoryPackage; otherwise the
                // reused mediator keeps its previous plate.
                if (selected != null) {
                    vehicleMediator.Plate = selected.Inventory.PrimaryTag;
                }
                SendNotification(new ShellNavigateForwardNotification(vehicleMediator));
            }
        }
    }
}
