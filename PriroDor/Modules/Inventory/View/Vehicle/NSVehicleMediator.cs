/*
 * A plate entry screen that searches by plate instead of walking stall by stall. In AddMode it
 * only collects a plate and permit, hands them to the payment screen and removes itself. Otherwise
 * Save finds the record by plate or creates a new one, stamps it, saves it, may prompt for an
 * expired notice, then reloads and advances. Pay-by-phone selections are ignored, and the base
 * tap-and-hold plate matching is replaced.
 */
using System;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle
{
    class NSVehicleMediator : AVehicleMediator
    {
        public Boolean AddMode { get; set; }

        /// <summary>
        /// Outside AddMode an empty plate shows an error and stops. Otherwise the stall found by
        /// plate becomes CurrentStall, and its permit prefills the keypad; the permit is null when
        /// no stall matches.
        /// </summary>
        protected override void OnPermitClick(Object sender, EventArgs e)
        {
            if(String.IsNullOrEmpty(Plate) && !AddMode)
            {
                ViewComponent.ShowError();
                return;
            }
                        
            CurrentStall = InventoryProxy.SearchByPrimaryTag(Plate);
            Permit = (CurrentStall != null) ? CurrentStall.Inventory.SecondaryTag : null;
            
            base.OnPermitClick(sender, e);
        }

        /// <summary>
        /// Entering a permit stores it, verifies it and then saves, so a submitted permit also
        /// completes the screen.
        /// </summary>
        protected override void OnPermitEntered(String secondaryTag, Object arg2)
        {
            Permit = secondaryTag;
            CheckPermit(Plate, secondaryTag);
            Save();
        }

        protected override void OnBackButtonClick(Object sender, EventArgs e)
        {
            ViewComponent.HideError();

            SendNotification(new InventoryReloadNotification(true));
            SendNotification(new ShellNavigateBackNotification());
        }

        protected override void OnNextButtonClick(Object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Shows nothing until CurrentStall has been set, for example by OnPermitClick or
        /// GotoNextScreen.
        /// </summary>
        protected override void LoadStall()
        {
            if(CurrentStall == null)
            {
                return;
            }

            ViewComponent.PlateText = CurrentStall.Inventory.PrimaryTag;
            ViewComponent.Cost = CurrentStall.Inventory.TotalAmount;
        }

        protected override void Save()
        {
            if(AddMode)
            {
                // The facade's payment mediator is reused and given the plate and permit before
                // navigating forward. This screen is then removed from navigation.
                NSPaymentMediator p = NSPaymentMediator;
                p.Plate = Plate;
                p.Permit = Permit;
                SendNotification(new ShellNavigateForwardNotification(p));
                SendNotification(new ShellNavigateRemoveNotification(this));
            }
            else
            {
                // An empty plate saves nothing and leaves the screen in place.
                if(String.IsNullOrEmpty(Plate))
                {
                    return;
                }

                // A plate that is not found gets a new record (-1, null) filled with the plate and
                // permit. A plate that is found gets LastSeen set to now, its permit overwritten
                // with Permit (null included), its end time recalculated and a detail entry added.
                InventoryPackage stall = InventoryProxy.SearchByPrimaryTag(Plate);
                if(stall == null)
                {
                    stall = InventoryProxy.NewRecord(-1, null);
                    InventoryProxy.SaveVehicleData(stall, Plate, Permit);
                    InventoryProxy.CalculateEndTime(stall);
                }
                else
                {
                    stall.Inventory.LastSeen = DateTime.Now;
                    stall.Inventory.SecondaryTag = Permit;
                    InventoryProxy.CalculateEndTime(stall);
                    InventoryProxy.AddDetail(stall);
                }
                // Marked dirty before the proxy saves it.
                stall.Dirty = true;
                InventoryProxy.Save(stall);
                
                // Uses the end time computed above; this runs whether or not the location's
                // no-rules setting is on.
                if(stall.Inventory.EndTime <= DateTime.Now)
                {
                    AskForNotice(stall);
                }

                SendNotification(new InventoryReloadNotification(true));
                GotoNextScreen();
            }
        }

        protected override void OnPBPItemSelected(object inventoryDc, object arg2)
        {
            //We don't do anything thing.  If they select a PBP item we ignore it
            //and go with whatever the plate is they typed in.
        }

        private NSPaymentMediator NSPaymentMediator
        {
            get
            {
                NSPaymentMediator nsPayMediator = Facade.RetrieveMediator<NSPaymentMediator>();

                if (nsPayMediator == null)
                {
                    nsPayMediator = new NSPaymentMediator();
                    Facade.RegisterMediator(nsPayMediator);
                }

                return nsPayMediator;
            }
        }

        /// <summary>
        /// Tap-and-hold is turned off whenever UIHelper.EnableTapNHold returns true for the enter
        /// button; the base plate search is not used.
        /// </summary>
        protected override void OnPlateTextChanged(Object sender, EventArgs e)
        {
            if (UIHelper.EnableTapNHold(ViewComponent.ButtonEnter))
            {
                ViewComponent.DisableEnterTapNHold();
            }
        }

        /// <summary>
        /// Builds a new configuration on every call, ignoring the ShellConfiguration property. The
        /// Next button saves.
        /// </summary>
        public override ShellConfiguration ConfigureShell()
        {
            ShellConfiguration config = new ShellConfiguration();
            config.BackButtonLabel = "Back";
            config.NextButtonShape = ButtonShape.SUCCESS;
            config.NextButtonAction = OnNextButtonClick;
            config.ScreenTitle = "Enter Plate";
            config.BackButtonAction = OnBackButtonClick;
            return config;
        }
    }
}
