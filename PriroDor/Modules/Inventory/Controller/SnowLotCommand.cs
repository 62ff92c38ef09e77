/*
 * Switches inventory into no-stall mode once and rebuilds the display list on a thread-pool
 * thread.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;
    using System.Threading;

    class SnowLotCommand : SimpleCommand {
        public static string NAME = @"Inventory/Snow_mode";
        public override void Execute(INotification notification) {
            base.Execute(notification);
            InventoryProxy proxy = Facade.RetrieveProxy<InventoryProxy>();
            if (proxy.NoStallMode == true)
                return;
            proxy.NoStallMode = true;
            // The loaded flag is cleared before the rebuild is queued, so the print command treats
            // the data as not ready until the flag is set again. A repeat call returns early and
            // starts no second rebuild.
            proxy.DisplayListLoaded = false;
            ThreadPool.QueueUserWorkItem(proxy.CreateDisplayList);
        }
    }
}
