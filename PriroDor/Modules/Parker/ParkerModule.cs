/*
 * Registers the parker module's commands, its ParkerProxy and its display mediator with the
 * facade. Each command registration maps a notification name to a command type. Scofflaw search,
 * download and search completion each get their own command.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Parker.Controller;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Parker.View;
using Cybelor.PriroDor.Mobile.Modules.Parker.View.VehicleSearch;


namespace Cybelor.PriroDor.Mobile.Modules.Parker
    {
    public class ParkerModule : ApplicationModule
        {
        public ParkerModule (IFacade facade) : base (facade)
            {
            }

        public override void InitializeController()
            {
            Facade.RegisterCommand(
                "Parker/Module_Startup",
                typeof (ModuleStartupCommand));

            Facade.RegisterCommand(
                "Shell/Context_Menu",
                typeof (ContextMenuCommand));

            // Search parkers
            Facade.RegisterCommand(CommonNotifications.SWITCHBOARD_SEARCH_PARKER_CLICKED, typeof (ParkerSearchCommand));
            // Both the switchboard click and PARKER_SEARCHPARKER run ParkerSearchCommand.
            Facade.RegisterCommand(CommonNotifications.PARKER_SEARCHPARKER, typeof (ParkerSearchCommand));

            // Search scofflaw
            Facade.RegisterCommand(
                ScofflawSearchNotification.NAME,
                typeof (ScofflawSearchCommand));

            // Location package downloads are complete
            Facade.RegisterCommand (
                "LocationProxy/Location_Packages_Loaded",
                typeof (DownloadScofflawsCommand));

            // A second command type is registered under the same location-packages name as the
            // scofflaw download command.
            Facade.RegisterCommand(
                "LocationProxy/Location_Packages_Loaded",
                typeof (Common.Controller.DownloadActionsCommand));

            Facade.RegisterCommand(
                "Common/Close_Modules_Command",
                typeof(CloseModuleCommand));

            Facade.RegisterCommand(
                "NoticeModule/Check_external_Payments",
                typeof(CheckExternalPaymentCommand));

            // ScofflawProxy's search announces its result with this notification.
            Facade.RegisterCommand(
                ScofflawSearchCompleteNotification.NAME,
                typeof(ScofflawSearchCompleteCommand));

            }

        public override void InitializeModel()
            {
            Facade.RegisterProxy (new ParkerProxy());
            }

        public override void InitializeView()
            {
            // The singleton instance is registered, so the same mediator object is used each time.
            Facade.RegisterMediator (ParkerDisplayMediator.Instance);
            }


        protected override void Dispose (bool disposing)
            {
            base.Dispose (disposing);
            }
        }
    }
