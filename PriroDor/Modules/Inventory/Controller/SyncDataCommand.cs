/*
 * Runs the inventory part of a data sync and answers two notifications: the sync request starts
 * uploading through InventoryFileProxy, and the proxy's queue-empty notification reports the final
 * result. Status goes out as Acknowledge, Progress and End notifications tagged with this
 * command's NAME.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using static PriroDor.Mobile.Common.CommonNotifications.Sync;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;

    class SyncDataCommand : SimpleCommand {
        public const string NAME = @"Inventory/Sync_Data_Command";
        public override void Execute(INotification notification) {
            base.Execute(notification);
            //handle sync complete notification sent by invfileproxy
            if (notification.Name == "InventoryFileProxy/Queue_Empty") {
                SyncComplete(notification);
            }
            //handle actual sync notification
            else {
                SyncInventory();
            }
        }

        //after the last file is sent complete notification is sent
        private void SyncComplete(INotification notification) {
            // The queue-empty body must be a boxed bool holding the upload result; any other body
            // makes the unboxing cast throw.
            SendNotification(new End(NAME, (bool)notification.Body));
        }

        //sending inventory files
        private void SyncInventory() {
            SendNotification(new Acknowledge(NAME, "Sending inventory"));
            InventoryFileProxy proxy = Facade.RetrieveProxy<InventoryFileProxy>();
            // Creates and registers a proxy when none is registered, so later notifications find
            // this same instance.
            if (proxy == null) {
                proxy = new InventoryFileProxy();
                Facade.RegisterProxy(proxy);
            }

            //synchronise summary first
            SendNotification(new Progress(NAME, 0.3f));
            bool syncOk = proxy.SendInvSummaryRecords();
            // A failed summary upload ends the sync with false and skips the inventories. On
            // success, End arrives later through the queue-empty branch.
            if (!syncOk) {
                SendNotification(new End(NAME, false));
                return;
            }
            //continue with the inventories
            proxy.SendAllInventories();
        }
    }
}
