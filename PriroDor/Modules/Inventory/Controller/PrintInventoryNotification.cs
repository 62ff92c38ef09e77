/*
 * A notification under a fixed name, which the module maps to VInventoryPrintCommand; it carries
 * whatever body it is given.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Patterns;
    public class PrintInventoryNotification : Notification {
        public const string NAME = @"Inventory/Print_Inventory";

        public PrintInventoryNotification(object body)
            : base(NAME, body) {
            
        }
    }
}
