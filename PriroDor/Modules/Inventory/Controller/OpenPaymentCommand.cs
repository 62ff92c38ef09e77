/*
 * Opens the payment screen for an inventory record, choosing between two mediators by the
 * InventoryProxy's no-stall mode. Each mediator is looked up in the facade, created and registered
 * only on first use, and then pushed onto the shell with a forward-navigation notification.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using PriroDor.Mobile.Common.View;
    using PriroDor.Mobile.Modules.Inventory.Model;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;
    using PriroDor.Mobile.Modules.Inventory.View.Payment;

	public class OpenPaymentCommand : SimpleCommand {
        public override void Execute(INotification notification) {
            InventoryProxy proxy = Facade.RetrieveProxy<InventoryProxy>();
            if (proxy.NoStallMode) {
                NSPaymentMediator paymentMediator = Facade.RetrieveMediator<NSPaymentMediator>();
                if (paymentMediator == null) {
                    // In no-stall mode the notification body becomes the edited record, for both a
                    // new and a reused mediator; a body that is not an InventoryPackage gives
                    // null.
                    paymentMediator = new NSPaymentMediator { EditedRecord = notification.Body as InventoryPackage };
                    Facade.RegisterMediator(paymentMediator);
                }
                else {
                    paymentMediator.EditedRecord = notification.Body as InventoryPackage;
                }
                SendNotification(new ShellNavigateForwardNotification(paymentMediator));
            }
            else {
                PriroDor.Mobile.Modules.Inventory.View.Payment.PaymentMediator paymentMediator = Facade.RetrieveMediator < PriroDor.Mobile.Modules.Inventory.View.Payment.PaymentMediator > ();
                if (paymentMediator == null) {
                    // The regular payment mediator gets no record from the notification.
                    paymentMediator = new PriroDor.Mobile.Modules.Inventory.View.Payment.PaymentMediator();
                    Facade.RegisterMediator(paymentMediator);
                }
                SendNotification(new ShellNavigateForwardNotification(paymentMediator));
            }
        }
    }
}
