/*
 * Shared base for the vehicle entry screens of an inventory pass. When the view is created it
 * wires the enter, permit, tap-and-hold and plate-change events, turns the tag reader on (and off
 * again in OnRemove), and applies the location's permit regex. Permit input from the keypad and
 * from reader tag reads both go to the subclass's OnPermitEntered. Subclasses supply LoadStall,
 * Save, the button handlers and pay-by-phone selection. The base holds the plate and permit state
 * and offers helpers built on InventoryProxy: end-time rules with an expired-notice prompt, permit
 * verification, pay-by-phone picking, payment transfer and moving to the next stall.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.FluidUI.Controls.Interfaces;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle
{
    abstract class AVehicleMediator : MicroFormMediator<VehicleView>
    {
        /// <summary>
        /// Plate cache that survives while no view exists; OnViewCreated copies it into the view.
        /// </summary>
        private String _plate;
        /// <summary>
        /// Filled lazily by the PermitProxy property.
        /// </summary>
        private PermitProxy _permitProxy;
        
        public String Permit { get; set; }

        /// <summary>
        /// Once a view exists, its text is the source of truth: the getter refreshes the cache from
        /// the view, and the setter writes to both.
        /// </summary>
        public String Plate
        {
            get
            {
                if (ViewComponent != null)
                {
                    _plate = ViewComponent.PlateText;
                }
                return _plate;
            }
            set
            {
                _plate = value;
                if (ViewComponent != null)
                {
                    ViewComponent.PlateText = value;
                }
            }
        }
        
        public InventoryPackage CurrentStall { get; set; }

        public ShellConfiguration ShellConfiguration { get; set; }

        /// <summary>
        /// Registers an InventoryProxy the first time one is missing, then retrieves it again, so
        /// every caller gets the instance held by the facade.
        /// </summary>
        protected InventoryProxy InventoryProxy
        {
            get
            {
                if (Facade.RetrieveProxy<InventoryProxy>() == null)
                {
                    Facade.RegisterProxy(new InventoryProxy());
                }
                return Facade.RetrieveProxy<InventoryProxy>();
            }
        }

        protected abstract void OnBackButtonClick(Object sender, EventArgs e);
        protected abstract void OnNextButtonClick(Object sender, EventArgs e);
        protected abstract void OnPermitEntered(String secondaryTag, Object arg2);
        protected abstract void LoadStall();
        protected abstract void Save();
        protected abstract void OnPBPItemSelected(object inventoryDc, object arg2);

        /// <summary>
        /// The order matters: handlers are attached first, then a plate set before the view existed
        /// is pushed in, and LoadStall runs last so the stall's own data overwrites the cached
        /// fields. If there is no current location, the view keeps its existing validation regex.
        /// </summary>
        public override void OnViewCreated()
        {
            ViewComponent.EnterClick += OnEnterClick;
            ViewComponent.PermitClick += OnPermitClick;
            ViewComponent.EnterTapNHold += OnEnterTapNHold;
            ViewComponent.PlateTextChanged += OnPlateTextChanged;
            ViewComponent.PlateText = _plate;
            SendNotification(CommonNotifications.TRANSCORE_ENABLE_READER, true);
            Location location = Facade.RetrieveProxy<LocationProxy>().CurrentLocation;

            if (location != null)
            {
                ViewComponent.ValidationRegex = location.PermitRegex;
            }

            LoadStall();
        }

        /// <summary>
        /// Turns the tag reader off, undoing the enable sent in OnViewCreated.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            SendNotification(CommonNotifications.TRANSCORE_ENABLE_READER, false);
        }

        protected virtual void OnEnterClick(Object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Looks up pay-by-phone items that match the typed plate. SelectFromPBPList then decides
        /// whether to show a single confirmation or a list.
        /// </summary>
        protected virtual void OnEnterTapNHold(Object sender, EventArgs e)
        {
            IList<InventoryDC> dataSource = InventoryProxy.SearchPayByPhoneItems(Plate);
            SelectFromPBPList(dataSource);
        }

        /// <summary>
        /// Opens a numeric keypad prefilled with the current Permit and limited to 20 characters;
        /// submitting it calls OnPermitEntered.
        /// </summary>
        protected virtual void OnPermitClick(Object sender, EventArgs e)
        {
            SendNotification(new ShellShowKeyInputNotification
                                 {
                                     SubmitDelegate = OnPermitEntered,
                                     ScreenTitle = "Enter permit",
                                     InputType = InputType.NUMERIC,
                                     Target = new DefaultInput(Permit),
                                     MaxLength = 20,
                                     RemoveSelf = true
                                 });
        }


        /// <summary>
        /// Tap-and-hold is enabled only when the plate has at least two characters and the proxy
        /// holds a plate containing it. For example, "A" always disables it, while "AB1" enables it
        /// only if some stored plate contains "AB1".
        /// </summary>
        protected virtual void OnPlateTextChanged(Object sender, EventArgs e)
        {
            if (Plate.Length < 2)
            {
                ViewComponent.DisableEnterTapNHold();
            }
            else if (InventoryProxy.ExistsPlateContaining(Plate))
            {
                ViewComponent.EnableEnterTapNHold();
            }
            else
            {
                ViewComponent.DisableEnterTapNHold();
            }
        }

        /// <summary>
        /// If the location setting INVENTORY_RUN_NO_RULES is true, nothing happens. Otherwise the
        /// end time is recalculated, and an end time at or before now raises the notice prompt. For
        /// example, an end time of 10:00 checked at 10:05 asks whether to issue a notice.
        /// </summary>
        public void RunTheRules(InventoryPackage iRec)
        {
            if(Location.Current.SettingValues.GetBool(Location.Settings.INVENTORY_RUN_NO_RULES, false))
            {
                return;
            }

            InventoryProxy.CalculateEndTime(iRec);
            if(iRec.Inventory.EndTime <= DateTime.Now)
            {
                AskForNotice(iRec);
            }
        }

        /// <summary>
        /// MoveNext returning null means the pass has no more stalls: inventory is reloaded with
        /// false and this screen is removed from navigation. Otherwise the subclass loads the new
        /// stall.
        /// </summary>
        public void GotoNextScreen()
        {
            CurrentStall = InventoryProxy.MoveNext();

            if (CurrentStall == null)
            {
                SendNotification(new InventoryReloadNotification(false));
                SendNotification(new ShellNavigateRemoveNotification(this));
            }
            else
            {
                LoadStall();
            }
        }

        /// <summary>
        /// The keyboard is hidden so the dialog is not covered. The package rides along as the
        /// payload, so the result handler knows which record the notice is for.
        /// </summary>
        protected void AskForNotice(InventoryPackage iRec)
        {
            ViewComponent.HideKeyboard();
            
            MessageDialog mDig = new MessageDialog
            {
                Message = "Expired Parking. Issue Notice?",
                OkText = "Yes",
                CancelText = "No",
                Payload = iRec
            };

            mDig.Result += IssueNoticeResult;

            SendNotification(new ShellModalDialogNotification(mDig));
        }

        /// <summary>
        /// OK forwards the package through INVENTORY_NOTICE_CLICKED. Any other result restores the
        /// keyboard that AskForNotice hid.
        /// </summary>
        private void IssueNoticeResult(object sender, DialogEventArgs e)
        {
            if (e.Result == DialogResult.OK)
            {
                SendNotification(CommonNotifications.INVENTORY_NOTICE_CLICKED, e.Payload);
            }
            else
            {
                ViewComponent.ShowKeyboard();
            }
        }

        /// <summary>
        /// Runs only when a permit value is given (an empty string still qualifies) and the current
        /// location has CheckPermit enabled. The proxy call is wrapped in a loading indicator, and
        /// the indicator is cleared before any dialog appears. A null result is reported as a
        /// network failure. An invalid result with an ActionID shows that action's description with
        /// only a Close button. A valid result, or one without a known action, shows nothing.
        /// </summary>
        protected void CheckPermit(String primaryTag, string secondaryTag)
        {
            if (secondaryTag != null && Location.Current.CheckPermit)
            {
                SendNotification(new ShellLoadingNotification("Checking permit ..."));
                PermitCheckResult result = PermitProxy.CheckPermit(Location.Current.LocationID, secondaryTag, primaryTag);
                SendNotification(new ShellLoadingNotification(false));
                if (result == null)
                {
                    MessageDialog mDialog = new MessageDialog
                    {
                        Message = "Could not verify permit. No network access.",
                        CancelText = null
                    };
                    SendNotification(new ShellModalDialogNotification(mDialog));
                }
                else
                {
                    if (result.ActionID != null && result.IsValid == false)
                    {
                        ActionsProxy proxy = Facade.RetrieveProxy<ActionsProxy>();
                        Cybelor.PriroDor.Mobile.Common.Model.Action action = proxy.GetActionById(result.ActionID);
                        if (action != null)
                        {
                            MessageDialog mDialog = new MessageDialog
                            {
                                Message = action.Description,
                                OkText = null, //disable button 1
                                CancelText = "Close"
                            };
                            SendNotification(new ShellModalDialogNotification(mDialog));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Created and registered once per mediator instance on first use. Unlike InventoryProxy,
        /// it does not look for an existing proxy in the facade.
        /// </summary>
        private PermitProxy PermitProxy
        {
            get
            {
                if(_permitProxy == null)
                {
                    _permitProxy = new PermitProxy();
                    Facade.RegisterProxy(_permitProxy);
                }
                return _permitProxy;
            }
        }

        /// <summary>
        /// A single match skips the list and goes straight to a yes/no confirmation. Any other
        /// count goes to the select list, which confirms with "Use plate {0}?" and then calls
        /// OnPBPItemSelected.
        /// </summary>
        protected void SelectFromPBPList(IList<InventoryDC> data)
        {
            if(data.Count == 1) 
            {
                DisplayPBPConfirmationDialog(data[0]);
                return;
            }
            
            ShellShowSelectListNotification notification = new ShellShowSelectListNotification
            {
                DataSource = data, //it's formed to be a list, but declared as enumerable
                ConfirmationDialogMessage = "Use plate {0}?",
                ShowConfirmationDialog = true,
                SubmitDelegate = OnPBPItemSelected
            };

            SendNotification(notification);
        }

        /// <summary>
        /// The total is formatted as currency in the current culture, for example "Use plate ABC123
        /// with $5.00 payment?" under a US culture.
        /// </summary>
        private void DisplayPBPConfirmationDialog(InventoryDC item)
        {
            MessageDialog mDig = new MessageDialog
            {
                Message = "Use plate " + item.PrimaryTag + " with " + item.TotalAmount.ToString("C") +" payment?",
                Payload = item
            };
            mDig.Result += OnPBPDialogResult;
            
            SendNotification(new ShellModalDialogNotification(mDig));
        }

        /// <summary>
        /// Only OK applies the item; cancelling leaves the stall untouched.
        /// </summary>
        private void OnPBPDialogResult(object sender, DialogEventArgs e)
        {
            if(e.Result == DialogResult.OK) {
                OnPBPItemSelected(e.Payload, null);
            }
        }

        /// <summary>
        /// A context-menu notification clears the view's error, a location change refreshes the
        /// permit regex, and a reader tag read is handled like a typed permit.
        /// </summary>
        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();
            Handlers.Add("Shell/Context_Menu", ignore => ViewComponent.HideError());
            Handlers.Add("Proxy/Location/Location_Changed", OnLocationChanged);
            Handlers.Add(CommonNotifications.TRANSCORE_TAG_READ, OnTagRead);
        }

        private void OnLocationChanged(INotification notification)
        {
            Location location = notification.Body as Location;

            if (location != null)
            {
                ViewComponent.ValidationRegex = location.PermitRegex;
            }
        }

        /// <summary>
        /// The notification body must be a string or null; null reads are ignored.
        /// </summary>
        private void OnTagRead(INotification notification)
        {
            string tagNumber = (string)notification.Body;

            if(tagNumber != null)
            {
                OnPermitEntered(tagNumber, null);
            }
        }

        /// <summary>
        /// Returns whatever was assigned to ShellConfiguration; both subclasses here build their
        /// own instead.
        /// </summary>
        public override ShellConfiguration ConfigureShell()
        {
            return ShellConfiguration;
        }

        public void TransferInventoryData(InventoryDC source, InventoryDC destination)
        {
            destination.CashAmount += source.CashAmount;
            destination.CreditAmount += source.CreditAmount;
            destination.Custom1Amount += source.Custom1Amount;
            destination.Custom2Amount += source.Custom2Amount;
            destination.ValidationAmount += source.ValidationAmount;
            destination.PaymentSource = source.PaymentSource;
            destination.PaymentTime = source.PaymentTime;
            destination.PrimaryTagType = source.PrimaryTagType;
            destination.ReplacesRecordID = destination.RecordID;
            destination.RecordID = source.RecordID;
            // new DateTime(0) equals default(DateTime), meaning the value was never set; an unset
            // StartTime falls back to the inventory's open time.
            if (destination.StartTime == new DateTime(0))
            {
                destination.StartTime = InventoryProxy.InventoryHeader.InventoryOpenTime;
            }
            destination.LastSeen = DateTime.Now;
            destination.PrimaryTag = source.PrimaryTag;
            destination.SecondaryTag = source.SecondaryTag;
            if (destination.FirstSeen == new DateTime(0))
            {
                destination.FirstSeen = DateTime.Now;
            }
        }
    }
}
