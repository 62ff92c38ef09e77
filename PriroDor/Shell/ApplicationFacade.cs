/*
 * Sets up the shell's command, model and view layers and handles application startup and shutdown.
 * Create resets the core layers and stores a new instance. The three Initialize overrides register
 * notification-to-command mappings, proxies and mediators, start the GPS service and load the skin
 * from the system config. Startup publishes the startup notification. Shutdown stops the GPS
 * service, broadcasts APP_CLOSING and clears the stored instance so Create can run again.
 */
using System;

using Android.Content;

using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Controller;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Sync;
using Cybelor.PriroDor.Mobile.Printers;
using Cybelor.PriroDor.Mobile.Shell.Controller;
using Cybelor.PriroDor.Mobile.Shell.View;
using Cybelor.PriroDor.Mobile.Shell.View.Camera;
using Cybelor.PriroDor.Mobile.Shell.View.Printing;
using Cybelor.PriroDor.Mobile.Shell.View.Switchboard;
using PriroDor.Common.Model;

//=====================
namespace Cybelor.PriroDor.Mobile.Shell
{
    //=====================
    public class ApplicationFacade : Facade
    {
        //---------------------
        protected ApplicationFacade()
        {
        }

        //---------------------
        public static void Create()
        {
            // The core View, Model and Controller are reset before the facade is built, so the new
            // instance starts with none of the mediators, proxies or commands left from an earlier
            // facade. This is what lets Create be called again after Shutdown.
            Cybelor.EvraRen.MVC.Core.View.Reset();
            Cybelor.EvraRen.MVC.Core.Model.Reset();
            Cybelor.EvraRen.MVC.Core.Controller.Reset();

            m_instance = new ApplicationFacade();
        }

        //---------------------
        public static ApplicationFacade GetInstance()
        {
            // The as cast gives null when no facade exists yet or when the stored instance is not
            // an ApplicationFacade.
            return Instance as ApplicationFacade;
        }

        //---------------------
        protected override void InitializeController()
        {
            // The base registrations run first. Each call below maps a notification name to the
            // command type that runs for it, and several names share a command: four login
            // notifications all run UserLoginCommand, and both the select-area click and
            // Location_Changed run SelectAreaCommand.
            base.InitializeController();

            //---
            RegisterCommand("Application/Startup", typeof(ApplicationStartupCommand));
            RegisterCommand(CommonNotifications.APP_EXIT, typeof(ApplicationCloseCommand));
            // APP_CLOSING and Common/Close_Module_Complete both run CloseModulesCommand; the first
            // of these is what Shutdown broadcasts.
            RegisterCommand(CommonNotifications.APP_CLOSING, typeof(CloseModulesCommand));
            RegisterCommand("Application/Remove_Mediator", typeof(RemoveMediatorCommand));

            RegisterCommand("Shell/Invalid_License", typeof(InvalidLicenseCommand));
            RegisterCommand("Shell/Show_Select_List", typeof(UIShowSelectListCommand));
            RegisterCommand("Switchboard_Login_Clicked", typeof(UserLoginCommand));
            RegisterCommand("Shell/Login_User_Selected", typeof(UserLoginCommand));
            RegisterCommand("Shell/Login_Password_Entered", typeof(UserLoginCommand));
            RegisterCommand("Shell/Login_Route_Selected", typeof(UserLoginCommand));
            RegisterCommand("Common/Close_Module_Complete", typeof(CloseModulesCommand));
            RegisterCommand(Common.CommonNotifications.Sync.SYNC_MODULES, typeof(SyncDataCommand));
            RegisterCommand(EnterLocationCommand.SWITCHBOARD_SELECTLOCATION_CLICKED, typeof(EnterLocationCommand));
            RegisterCommand("Switchboard_Diagnostics_Clicked", typeof(LoadDiagnosticsCommand));
            RegisterCommand(CommonNotifications.SWITCHBOARD_LOCATION_DETAILS_CLICKED, typeof(LoadCheckerNotesCommand));
            RegisterCommand("Switchboard_ExitLocation_Clicked", typeof(ExitLocationCommand));
            RegisterCommand("Switchboard_SelectArea_Clicked", typeof(SelectAreaCommand));
            RegisterCommand("Proxy/Location/Location_Changed", typeof(SelectAreaCommand));
            RegisterCommand("Proxy/Network/Http_Access_Status", typeof(DownloadMissingImages));
            RegisterCommand("Proxy/Route/Route_Changed", typeof(RouteChangedCommand));
            RegisterCommand(LoadStartupDataCommand.NAME, typeof(LoadStartupDataCommand));
            RegisterCommand("LocationProxy/Location_Packages_Loaded", typeof(LocationPackagesLoadedCommand));
        }

        //---------------------
        protected override void InitializeModel()
        {
            base.InitializeModel();

            //---

            var fileProxy = new FileSystemProxy(FileSystemHelper.MainApplicationDirectory);
            // SystemConfigProxy must be registered here because LoadApplicationSkin retrieves it
            // during view initialization, so this model setup has to run before InitializeView.
            RegisterProxy(fileProxy);
            var systemProxy = new SystemConfigProxy();
            RegisterProxy(systemProxy);

            var gpsProxy = new GpsProxy();
            RegisterProxy(gpsProxy);
            RegisterProxy(new NetworkProxy());
            // The GPS service is started with Shell.Instance as the context. Shutdown stops it
            // with an intent built the same way, and Android matches the two by component.
            var gpsServiceIntent = new Intent(Shell.Instance, typeof(global::PriroDor.Common.Model.GpsService));
            Shell.Instance.StartService(gpsServiceIntent);

            RegisterProxy(new UserProxy());
            RegisterProxy(new RouteProxy());
            RegisterProxy(new LocationProxy());
            RegisterProxy(new DeviceProxy());
            RegisterProxy(new TypeListProxy());
            RegisterProxy(new PrintTemplateProxy());
            RegisterProxy(new ActivityProxy());
            RegisterProxy(new BlobProxy());
        }

        //----------------
        protected override void InitializeView()
        {
            base.InitializeView();
            // The skin is loaded before any mediator is constructed, so Skin.Current is already
            // set while the mediators below are created.
            LoadApplicationSkin();

            RegisterMediator(new ShellApplicationMediator(Shell.Instance));
            RegisterMediator(new SwitchboardMediator());
            RegisterMediator(new CameraMediator());
            RegisterMediator(new PrinterMediator());
            RegisterMediator(new SyncMediator());
        }



        //--------------
        public void Startup()
        {
            // The start activity is logged first. The startup notification is then published
            // asynchronously, so the caller returns without waiting for its handlers.
            Activity.Add(ActivityType.AppStarted, Program.ApplicationName);

            NotifyObserversAsync(new ApplicationStartupNotification());
        }

        //---------------------
        public void Shutdown()
        {
            // Each shutdown step has its own try/catch, so a failure in logging, stopping the
            // service or broadcasting APP_CLOSING does not stop the steps after it.
            try { Activity.Add(ActivityType.AppStopped, Program.ApplicationName); }
            catch { }

            try
            {
                var gpsServiceIntent = new Intent(Shell.Instance, typeof(global::PriroDor.Common.Model.GpsService));
                Shell.Instance.StopService(gpsServiceIntent);
            }
            catch { }

            try { SendNotification(CommonNotifications.APP_CLOSING); }
            catch { }

            // Clearing the skin and the stored instance leaves GetInstance returning null until
            // Create is called again.
            Skin.Current = null;
            m_instance = null;
        }

        //--------------
        private void LoadApplicationSkin()
        {
            var proxy = RetrieveProxy<SystemConfigProxy>();
            var skinDetail = proxy.GetConfigSection("skin");
            var skinType = skinDetail.GetAttribute("type");

            var scaleControls = skinDetail.GetAttribute("scaleControls");
            var scaleFont = skinDetail.GetAttribute("scaleFont");

            // Only the exact value "false" forces a scale factor of 1. A missing attribute or any
            // other text leaves Skin.ScreenScaleFactor unchanged.
            if (scaleControls != null && scaleControls == "false")
            {
                Skin.ScreenScaleFactor = 1;
            }

            if (scaleFont != null)
            {
                // bool.Parse accepts true or false in any letter case, so "True" turns font
                // scaling on. Text such as "yes" throws FormatException, which is caught and
                // leaves Skin.ScaleFont as it was.
                try { Skin.ScaleFont = bool.Parse(scaleFont); }
                catch (FormatException) { }
            }


            // The skin class is chosen at run time from the config's type attribute, and its
            // connectivity icon is then set to a fixed drawable resource.
            Skin.Current = TypeHelper.CreateInstance<Skin>(skinType);
            Skin.Current.ConnectivityIcon = Resource.Drawable._1_action_alert_4;

        }
    }


}
