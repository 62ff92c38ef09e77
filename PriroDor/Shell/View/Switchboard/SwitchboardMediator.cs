/*
 * Drives the switchboard screen, a grid of items whose set depends on a named state such as
 * NoUser, NoLocation or InLocation. When startup completes, it copies the item and state
 * definitions from DeviceProxy, builds the list for the current state and navigates to itself. A
 * location change becomes a state-changed notification, and handling that updates the title,
 * reconfigures the shell and rebuilds the list. Logout and exit share one path: confirmation, an
 * unsynced-items check, then either a close request or a prompt that offers to sync. Button clicks
 * are republished as notifications named by the clicked command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Linq;

using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using System.Text;
using KioskCore;

//=====================
namespace Cybelor.PriroDor.Mobile.Shell.View.Switchboard
{
    //=====================
    public class SwitchboardMediator : MicroFormMediator<SwitchboardView>
    {
        public static string LogoutNotification = "Switchboard_Logoff_Clicked";
        public static string LocationSelectedNotification = "Shell/LocationSelected";

        /// <summary>
        /// _items and _states hold copies of the DeviceProxy lists. They stay null until startup
        /// completes, and until then LoadSwitchboardData does nothing.
        /// </summary>
        private List<SwitchboardItem> _items;
        private List<SwitchboardState> _states;

        /// <summary>
        /// _currentState names the active switchboard state. It starts as NoUser and selects both
        /// the item set in LoadSwitchboardData and the back-button behavior in ConfigureShell.
        /// </summary>
        private string _currentState = "NoUser";
        private string _screenTitle = "Welcome";
        /// <summary>
        /// _switchboardItems holds the last filtered and sorted list, kept so DataBind can apply it
        /// once the view exists.
        /// </summary>
        List<SwitchboardItem> _switchboardItems;

        //---------------------
        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();
            // Each key is a notification name routed to its handler. The state-changed key matches
            // SwitchboardStateChangedNotification.NAME, and the unsynced response arrives after
            // OnExitConfirmed sends the check request.
            Handlers.Add("Application/Startup_Complete", HandleStartupComplete);
            Handlers.Add("Switchboard_State_Changed", HandleStateChanged);
            Handlers.Add("Proxy/Location/Location_Changed", HandleLocationChanged);
            Handlers.Add(LogoutNotification, HandleLogout);
            Handlers.Add(Common.CommonNotifications.UNSYNCED_ITEMS_RESPONSE, OnUnsyncResponse);
        }

        //---------------------
        public override bool KeepRegistered { get { return true; } }

        //---------------------
        public override void OnViewCreated()
        {
            base.OnViewCreated();

            //---
            if (ViewComponent.Buttons != null)
            {
                ViewComponent.Buttons.ButtonClick += OnSWboardButtonClick;
            }

            // Binding here picks up any list LoadSwitchboardData built before the view existed,
            // since DataBind skips the assignment until then.
            DataBind();
        }

        //---------------------
        public override ShellConfiguration ConfigureShell()
        {
            // A null state is treated as NoUser. In that state the back button is labelled Exit,
            // runs ExitApplication and uses the Switchboard_NoUser menu; every other state gets no
            // label, the Switchboard menu and Logout.
            var config = new ShellConfiguration
            {
                ScreenTitle = _screenTitle,
                ViewDebugTag = "1.0.0",

                BackButtonLabel = (_currentState ?? "NoUser") == "NoUser" ? "Exit" : null,
                LeftBottomAction = SyncDataWithServer,
                MenuContextName = (_currentState ?? "NoUser") == "NoUser" ? "Switchboard_NoUser" : "Switchboard"
            };

            if ((_currentState ?? "NoUser") == "NoUser")
            {
                config.BackButtonAction = ExitApplication;
            }
            else
            {
                config.BackButtonAction = Logout;
            }
            return config;
        }

        //---------------------
        public override void OnShowComplete()
        {
            base.OnShowComplete();
            // An unset or empty item list means no switchboard data was loaded, so the view shows
            // its out-of-sync indication.
            if (ViewComponent.DataSource == null || ViewComponent.DataSource.Count == 0)
                ViewComponent.ShowOutOfSync();
            base.OnShowComplete();
        }


        //---------------------
        private void ExitApplication(object sender, EventArgs e)
        {
            var d = new MessageDialog
            {
                Message = "Are you sure you want to exit?",
                OkText = "Yes",
                CancelText = "No"
            };

            // A confirmed OK goes on to the same unsynced-items check that logout uses.
            d.Result += OnExitConfirmed;
            SendNotification(new ShellModalDialogNotification(d));
        }

        //---------------------
        private void Logout(object sender, EventArgs e)
        {
            // The logout notification is sent from a pool thread because HandleLogout may block on
            // WaitForLocation; this way the back-button handler does not wait on it.
            ThreadPool.QueueUserWorkItem(param =>
            {
                SendNotification(LogoutNotification);
            });
        }

        void HandleLogout(INotification notification)
        {
            //---
            var proxy = Facade.RetrieveProxy<LocationProxy>();
            // When a location is open but cannot be exited, the user is not asked. Instead a
            // location logoff is requested, and the thread waits for the proxy's signal before
            // checking again.
            if (proxy.CurrentLocation != null && !proxy.CanExitLocation)
            {
                //this is how we make sure the user doesn't get
                //caught in between two packages
                //if they try to get one while a package is already checked out
                //we should actually exit the location instead
                //and then let the user try to log back in
                SendNotification(Common.CommonNotifications.LOCATION_LOGOFF);
                proxy.WaitForLocation.WaitOne();
                if (proxy.CanExitLocation)
                {
                    // If the logoff made exiting possible, the confirmation dialog is skipped by
                    // passing an OK result. If exiting is still not possible, nothing further
                    // happens.
                    OnExitConfirmed(null, new DialogEventArgs { Result = System.Windows.Forms.DialogResult.OK });
                    return;
                }
            }
            else
            {
                // With no open location, or one that may be exited, the user is asked to confirm,
                // and only OK continues.
                var d = new MessageDialog
                {
                    Message = "Are you sure you want to Logoff",
                    OkText = "Yes",
                    CancelText = "No"
                };

                d.Result += OnExitConfirmed;
                SendNotification(new ShellModalDialogNotification(d));
            }
        }

        //---------------------
        private void OnExitConfirmed(object sender, DialogEventArgs e)
        {
            if (e.Result != System.Windows.Forms.DialogResult.OK)
                return;

            // The exit does not happen here. The check request is answered by
            // UNSYNCED_ITEMS_RESPONSE, which OnUnsyncResponse handles.
            SendNotification(Common.CommonNotifications.UNSYNCED_ITEMS_CHECK);
        }

        void OnUnsyncResponse(INotification notification)
        {
            // A body that is not a List<SyncReportItem> is ignored, so neither a dialog nor an
            // exit follows.
            var syncReport = notification.Body as List<SyncReportItem>;

            if (syncReport != null)
            {
                var sb = new StringBuilder();
                // Only item types with a positive count are listed, separated by commas. For
                // counts of Photo 3, Ticket 0 and Note 1, the message reads: Found 3 Photo(s), 1
                // Note(s) un-synchronized. Logout anyway?
                foreach (var item in syncReport)
                {
                    if (item.ItemCount > 0)
                    {
                        if (sb.Length > 0)
                            sb.Append(", ");

                        sb.AppendFormat("{0} {1}(s)", item.ItemCount, item.ItemType);
                    }
                }

                if (sb.Length > 0)
                {
                    var d = new MessageDialog
                    {
                        Message = string.Format("Found {0} un-synchronized. Logout anyway?", sb),
                        OkText = "Yes",
                        CancelText = "No",
                        CustomText = "Sync Now"
                    };

                    d.Result += OnExitConfirmAfterSync;
                    SendNotification(new ShellModalDialogNotification(d));
                }
                else
                {
                    // An empty report, or one where every count is zero, exits at once with no
                    // dialog.
                    Exit();
                }
            }
        }

        void OnExitConfirmAfterSync(object sender, DialogEventArgs e)
        {
            // An OK result exits despite the unsynced items. A Yes result starts a sync instead of
            // exiting, and any other result does nothing.
            if (e.Result == System.Windows.Forms.DialogResult.OK)
            {
                Exit();
            }
            else if (e.Result == System.Windows.Forms.DialogResult.Yes)
            {
                SendNotification(new Common.CommonNotifications.Sync.Start(true));
            }
        }

        private void Exit()
        {
            // The exit activity is logged before the shell is asked to close the application.
            Activity.Add(ActivityType.AppExit);
            SendNotification(new ShellAppCloseNotification());
        }

        //--------------------
        private void OnSWboardButtonClick(object sender, CommandEventArgs e)
        {
            // A click disables the view unless the command is select-area or event-payment; those
            // two leave it enabled.
            if (e.Command != "Switchboard_SelectArea_Clicked" && e.Command != "Switchboard_Event_Payment_Clicked")
                ViewComponent.Enabled = false;

            // The command name becomes the notification name and is published asynchronously, so
            // it reaches whatever command the facade registered for that name. An empty command
            // sends nothing.
            if (!string.IsNullOrEmpty(e.Command))
                Facade.NotifyObserversAsync(new Notification(e.Command));
        }

        //--------------------
        private void SyncDataWithServer(object sender, EventArgs e)
        {
            SendNotification(new Common.CommonNotifications.Sync.Start(true));
        }

        //---------------------
        void HandleStartupComplete(INotification notification)
        {
            var proxy = Facade.RetrieveProxy<DeviceProxy>();
            // The proxy collections are copied into lists. Once the list is built, the switchboard
            // is shown by navigating forward to this mediator.
            _items = proxy.SwitchboardItems.ToList();
            _states = proxy.SwitchboardStates.ToList();

            LoadSwitchboardData();

            SendNotification(new ShellNavigateForwardNotification(this));
        }

        //---------------------
        void HandleLocationChanged(INotification notification)
        {
            var n = (LocationProxy.LocationChangedNotification)notification;

            // A location change is turned into a state change rather than handled here, so every
            // state switch goes through HandleStateChanged.
            string state = n.CurrentLocation == null ? "NoLocation" : "InLocation";
            SendNotification(new SwitchboardStateChangedNotification(state));
        }

        //---------------------
        void HandleStateChanged(INotification notification)
        {
            var n = (SwitchboardStateChangedNotification)notification;
            _currentState = n.NewState;

            // Only NoLocation and InLocation change the title, to the user's display name or the
            // location name respectively. Any other state keeps the previous title.
            switch (_currentState)
            {
                case "NoLocation":
                    _screenTitle = Common.Model.User.Current.DisplayName;
                    break;
                case "InLocation":
                    _screenTitle = Location.Current.Name;
                    break;
            }

            // The shell is reconfigured so ConfigureShell picks up the new title and back-button
            // behavior, and then the item list is rebuilt for the new state.
            SendNotification(new ShellReconfigureNotification());
            LoadSwitchboardData();
        }

        //---------------------
        private void LoadSwitchboardData()
        {
            if (_states == null || _items == null)
                return;

            // The items kept are those whose ID appears in the current state's ScreenIDs.
            var selState = _states.Find(state => state.Name == _currentState);
            var unsorted = _items.FindAll(item => selState.ScreenIDs.Contains(item.ID));

            // The sort key row*10+column keeps row-major order as long as columns stay below 10.
            // For example, row 2, column 3 gives 23, which sorts after every item in rows 0 and 1.
            List<SwitchboardItem> items = unsorted.OrderBy(i => i.ScreenRow * 10 + i.ScreenColumn)
                                                  .ToList();
            //---------------------
            List<SwitchboardItem> lprItem = items.FindAll(it => it.ID == "lpr");
            // The lpr item is removed when the system config has no lpr section, and only the
            // first matching item is removed.
            if (lprItem.Any())
            {
                if (Facade.RetrieveProxy<SystemConfigProxy>().GetConfigSection("lpr") == null)
                    items.Remove(lprItem[0]);
            }
            //---------------------
            List<SwitchboardItem> eventItem = items.FindAll(it => it.ID == "event");
            if (eventItem.Count > 0)
            {
                var item = eventItem[0];
                // The event item stays only when the location enables event parking and its rules
                // hold an override rate in effect now. A missing setting counts as disabled.
                if (!Location.Current.SettingValues.GetBool("enableEventParking", false))
                {
                    items.Remove(item);
                }
                else
                {
                    int overrideCount = 0;
                    RateCollection rules = null;
                    // Only the first rule collection the dictionary enumerates is used. With no
                    // rules, overrideCount stays 0 and the item is removed.
                    foreach (string key in Location.Current.Rules.Keys)
                    {
                        rules = Location.Current.Rules[key];
                        break;
                    }

                    if (rules != null)
                    {

                        // find override rules that are active currently
                        DateTime now = DateTime.Now;
                        List<Rate> orderedRates = rules.SortRates(now, DateTime.Now);
                        // The loop stops at the first override, so overrideCount is only ever 0 or
                        // 1.
                        foreach (var r in orderedRates)
                        {
                            if (r.IsOverride())
                            {
                                overrideCount += 1;
                                break;
                            }
                        }

                    }

                    if (overrideCount == 0)
                    {
                        items.Remove(item);
                    }
                }
            }

            _switchboardItems = items;
            DataBind();
        }

        //---------------------
        protected void DataBind()
        {
            // Before the view exists, the list is only kept in _switchboardItems, and
            // OnViewCreated binds it later.
            if (ViewCreated)
                ViewComponent.DataSource = _switchboardItems;
        }

    }


    //=====================
    public class SwitchboardStateChangedNotification : Notification
    {
        /// <summary>
        /// NAME equals the Switchboard_State_Changed key the mediator registers. The new state
        /// string travels as the notification body, and NewState casts it back.
        /// </summary>
        public const string NAME = "Switchboard_State_Changed";

        //---------------------
        public SwitchboardStateChangedNotification(string state)
            : base(NAME, state)
        {
        }

        //---------------------
        public string NewState
        {
            get { return (string)Body; }
        }
    }
}
