/*
 * Sets up a test host for the MVC framework. TestFacade is a singleton built in its static
 * constructor; it registers the proxies and loads the configured skin. The Startup module maps the
 * "Application/Startup_Complete" notification to AutoStartupCommand. That command reads test
 * settings from the "_testing" config section, logs in the user whose display name matches, then
 * selects the matching location from the current route. ReloadDataCommand starts four async loads
 * and waits up to two minutes before reporting success. LoadDefaultInventoryFile and
 * LoadDefaultLocation seed the inventory and location proxies with the same fixed LocationID.
 */
using System;
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Printers;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using KioskCore;
using System.Xml;

namespace TestProject.Startup
{
    /// <summary>
    /// Wraps a single object so it can be passed as a notification body, here the matched User.
    /// </summary>
    class Stateful
    {
        public object State { get; set; }
    }

    class AutoStartupCommand : SimpleCommand
    {

        public override void Execute(INotification notification)
        {
            var config = Facade.RetrieveProxy<SystemConfigProxy>();

            // The match below uses string ==, so the name must equal the configured "user" value
            // exactly, including case.
            var lastUser = config.GetConfigAttribute("_testing", "user", "Test User");

            var usrProxy = Facade.RetrieveProxy<UserProxy>();
            // Only the first user with a matching display name is logged in, because of the break.
            // If none match, no login notification is sent and the location step still runs.
            foreach (User user in usrProxy.Users)
            {
                if (user.DisplayName == lastUser)
                {
                    Stateful state = new Stateful()
                    {
                        State = user
                    };
                    SendNotification("Shell/Login_Password_Entered", state);
                    break;
                }
            }


            // If LocationList is not an IList, 'as' yields null and the command returns before the
            // loading overlay is shown.
            var lpList = Route.Current.LocationList as System.Collections.IList;
            if (lpList == null)
                return;

            var lastLocation = config.GetConfigAttribute("_testing", "location", "Mall");

            SendNotification(new ShellLoadingNotification("Autoloading location ..."));

            // The foreach casts each element to LocationListEntry, so an element of any other type
            // throws InvalidCastException.
            foreach (LocationListEntry lp in lpList)
            {
                if (lp.Name == lastLocation)
                {
                    var proxy = Facade.RetrieveProxy<LocationProxy>();
                    proxy.SetLocation(lp.LocationID);
                    break;
                }
            }

            // Clears the overlay opened above whether or not a location name matched.
            SendNotification(new ShellLoadingNotification(false));
        }
    }

    class ReloadDataCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            SendNotification(new ShellLoadingNotification("Reloading..."));

            // Each Load...Async call returns a context; collecting them lets all four loads be
            // awaited together.
            List<Cybelor.PriroDor.Mobile.Common.Model.Rpc.AsyncRpcContext> list = new List<Cybelor.PriroDor.Mobile.Common.Model.Rpc.AsyncRpcContext>();
            list.Add(Facade.RetrieveProxy<UserProxy>().LoadUsersAsync());
            list.Add(Facade.RetrieveProxy<RouteProxy>().LoadRoutesAsync());
            list.Add(Facade.RetrieveProxy<TypeListProxy>().LoadTypeListsAsync());
            list.Add(Facade.RetrieveProxy<PrintTemplateProxy>().LoadPrintTemplatesAsync());

            // 120000 ms is two minutes. The overlay is cleared and the completion dialog shown
            // only when WaitAll returns true.
            if (Cybelor.PriroDor.Mobile.Common.Model.Rpc.AsyncRpcContext.WaitAll(list.ToArray(), 120000))
            {
                SendNotification(new ShellLoadingNotification(false));
                MessageDialog dlg = new MessageDialog()
                {
                    Message = "Reload complete!"
                };
                SendNotification(new ShellModalDialogNotification(dlg));
            }
        }
    }

    class Startup : ApplicationModule
    {
        public Startup(IFacade facade) : base(facade)
        {
        }

        public override void InitializeController()
        {
            base.Facade.RegisterCommand("Application/Startup_Complete", typeof(AutoStartupCommand));
        }


        public override void InitializeModel()
        {
        }

        public override void InitializeView()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    class TestFacade : Facade
    {
        protected TestFacade()
        {
        }

        /// <summary>
        /// A static constructor runs once before the type is first used, so GetInstance always sees
        /// the instance created here in the base m_instance.
        /// </summary>
        static TestFacade()
        {
            m_instance = new TestFacade();
        }

        public static TestFacade GetInstance()
        {
            return m_instance as TestFacade;
        }

        /// <summary>
        /// Shared by LoadDefaultInventoryFile and LoadDefaultLocation, so the inventory file and
        /// the current location carry the same id.
        /// </summary>
        public Guid LocationID = new Guid("D0617D2D-9FEF-4e14-8893-56DD33CCBE90");

        protected override void InitializeController()
        {
            base.InitializeController();
        }

        protected override void InitializeModel()
        {
            base.InitializeModel();
            // SystemConfigProxy must be registered here because LoadApplicationSkin retrieves it
            // during view initialization.
            RegisterProxy(new FileSystemProxy(FileSystemHelper.MainApplicationDirectory));
            RegisterProxy(new SystemConfigProxy());
            RegisterProxy(new NetworkProxy());
            RegisterProxy(new InventoryProxy());
            RegisterProxy(new LocationProxy());
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            LoadApplicationSkin();
        }

        public void LoadDefaultInventoryFile()
        {
            var proxy = RetrieveProxy<InventoryProxy>();
            InventoryFileItem item = new InventoryFileItem(
                new InventoryFileProxy(),
                LocationID
                )
            {
                FileStore = new InventoryBinaryFile(
                    "TestInventory",
                    typeof(InventoryDC)
                )
            };
            // Passes the in-memory inventory file item to the inventory proxy as a ready file.
            proxy.FileReady(item);
        }

        public void LoadDefaultLocation()
        {
            var proxy =
                    RetrieveProxy<LocationProxy>();
            proxy.CurrentLocation =
                new Location()
                {
                    CashButtonCaption = "Cash",
                    LocationID = LocationID,
                    Rules = new Dictionary<string, RateCollection>()
                };
        }

        void LoadApplicationSkin()
        {
            var proxy = Facade.Instance.RetrieveProxy<SystemConfigProxy>();
            // The "type" attribute of the "skin" section holds a type name.
            // TypeHelper.CreateInstance turns it into the Skin that becomes the global
            // Skin.Current.
            XmlElement elt = proxy.GetConfigSection("skin");
            String type = elt.GetAttribute("type");
            Skin.Current = TypeHelper.CreateInstance<Skin>(type);
        }
    }

}
