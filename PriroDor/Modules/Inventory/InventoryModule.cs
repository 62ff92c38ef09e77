/*
 * Wires the inventory module into the application facade. InitializeController maps notification
 * names from switchboard buttons, proxies, the shell and other modules to the command types that
 * handle them. InitializeModel registers the InventoryFileProxy that the route and sync commands
 * retrieve. The module adds no views at startup; commands such as OpenPaymentCommand create and
 * register their mediators when first needed.
 */
using Cybelor.PriroDor.Mobile.Modules.Inventory.Controller;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Controller;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory {
    public class InventoryModule : ApplicationModule {

        public InventoryModule(IFacade facade)
            : base(facade) {
        }

        public override void InitializeController() {
            Facade.RegisterCommand("Switchboard_Inventory_Clicked", typeof(EnterInventoryCommand));
            // Printing can be reached both from the switchboard button and from
            // PrintInventoryNotification, and both run the same VInventoryPrintCommand.
            Facade.RegisterCommand("Switchboard_PrintReport_Clicked", typeof(VInventoryPrintCommand));
            Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_LPR_CLICKED, typeof(PriroDor.Mobile.Modules.Inventory.Controller.StartLprInventoryCommand));
            Facade.RegisterCommand(PrintInventoryNotification.NAME, typeof(VInventoryPrintCommand));
            Facade.RegisterCommand(InventoryNotifications.INVENTORY_PAYMENT_CLICKED, typeof(OpenPaymentCommand));
            Facade.RegisterCommand(InventoryNotifications.INVENTORY_VEHICLE_CLICKED, typeof(OpenVehicleCommand));
            Facade.RegisterCommand(InventoryNotifications.INVENTORY_EMPTY_CLICKED, typeof(EmptyStallCommand));
            Facade.RegisterCommand(InventoryNotifications.INVENTORY_PERMIT_CLICK, typeof(NSPermitInventoryItemCommand));
            Facade.RegisterCommand(ClearInventoryCommand.NOTIFICATION, typeof(ClearInventoryCommand));
            Facade.RegisterCommand(CheckInventoryNotification.NAME, typeof(NSCheckInventoryItemCommand));
            Facade.RegisterCommand("Switchboard_ExitLocation_Clicked", typeof(ExitLocationCommand));
            // Route changes published by the route proxy reach RouteChangedCommand, which passes
            // the selected route on to InventoryFileProxy.
            Facade.RegisterCommand("Proxy/Route/Route_Changed", typeof(RouteChangedCommand));
            Facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(InventoryLocationChangedCommand));
            Facade.RegisterCommand("Proxy/Location/Area_Changed", typeof(AreaChangedCommand));
            Facade.RegisterCommand(SnowLotCommand.NAME, typeof(SnowLotCommand));
            Facade.RegisterCommand("Close_All_Inventories", typeof(CloseAllInventoriesCommand));
            Facade.RegisterCommand("Shell/Context_Menu", typeof(ContextMenuCommand));
            Facade.RegisterCommand("Inventory/FileReady", typeof(InventoryFileReadyCommand));
            Facade.RegisterCommand("Inventory/PayNoStall_Start", typeof(NSAddRecordCommand));
            Facade.RegisterCommand("Inventory/New_Payment_Received", typeof(HandleNewPaymentCommand));
            Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_DOWNLOAD_LOCATIONS_DATA, typeof(DownloadLocationsDataCommand));
            // SyncDataCommand is registered under both the sync request and the proxy's
            // queue-empty name and tells them apart by notification name. Both registrations are
            // needed for a sync to report its End.
            Facade.RegisterCommand(CommonNotifications.Sync.SYNC_MODULES, typeof(SyncDataCommand));
            Facade.RegisterCommand("InventoryFileProxy/Queue_Empty", typeof(SyncDataCommand));
            Facade.RegisterCommand("Common/Close_Modules_Command", typeof(CloseModuleCommand));
            Facade.RegisterCommand(CommonNotifications.LOCATION_LOGOFF, typeof(LogoffLocationCommand));
            Facade.RegisterCommand("Notice_Issued", typeof(HandleNoticeIssuedCommand));
            Facade.RegisterCommand("LocationProxy/Location_Packages_Loaded",
                typeof(DownloadActionsCommand));
            Facade.RegisterCommand(CommonNotifications.CHECK_PLATE, typeof(CheckPlateCommand));
            Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_LPR_CLICKED, typeof(StartLprInventoryCommand));
        }

        public override void InitializeModel() {
            // This is the only proxy the module registers; SyncDataCommand creates one itself if
            // it is missing.
            Facade.RegisterProxy(new InventoryFileProxy());
        }

        public override void InitializeView() {
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
    }
}
