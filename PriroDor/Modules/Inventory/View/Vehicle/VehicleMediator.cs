/*
 * Walks the inventory stall by stall, always working on the proxy's current record. Saving a plate
 * or entering a permit on a record that is occupied but was last seen before the inventory opened
 * invalidates the old occupant when the value changed. Each save runs the end-time rules where
 * they apply and then moves to the next stall. The title button shows the stall and opens a Goto
 * Stall keypad whose validation moves the proxy. A chosen pay-by-phone item is merged into the
 * current stall.
 */
using System;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using ParkingLib.Stalls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle
{
    class VehicleMediator : AVehicleMediator
    {
        /// <summary>
        /// Same lazy lookup as the base InventoryProxy property; both return the facade's instance.
        /// </summary>
        private InventoryProxy InvProxy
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

        /// <summary>
        /// Clearing the box on a stall that had a plate raises INVENTORY_EMPTY_CLICKED instead of
        /// saving. Either way, GotoNextScreen at the end still advances.
        /// </summary>
        protected override void Save()
        {
            InventoryPackage stall = InvProxy.GetCurrentRecord();

            if (String.IsNullOrEmpty(ViewComponent.PlateText) && !String.IsNullOrEmpty(stall.Inventory.PrimaryTag))
            {
                SendNotification(InventoryNotifications.INVENTORY_EMPTY_CLICKED);
            }
            else
            {
                String primaryTag = ViewComponent.PlateText;

                // Only an existing record that holds a plate or permit is checked. If its plate
                // differs and it was last seen before the inventory opened, the old occupant is
                // invalidated and the returned package is saved instead. For example, with opening
                // at 08:00 and last seen yesterday, a change from ABC to XYZ starts a fresh
                // record; if it was seen at 09:00 today, it is edited in place.
                if (stall.RecordNumber >= 0)
                {
                    if (!String.IsNullOrEmpty(stall.Inventory.PrimaryTag) || !String.IsNullOrEmpty(stall.Inventory.SecondaryTag))
                    {
                        if (stall.Inventory.PrimaryTag != primaryTag && stall.Inventory.LastSeen < InvProxy.InventoryHeader.InventoryOpenTime)
                        {
                            stall = InvProxy.Invalidate(stall, true);
                        }
                    }
                }

                InvProxy.SaveVehicleData(stall, primaryTag, null);
                SendNotification(new InventoryReloadNotification(true));

                // Rules run only for a non-empty plate, so saving a blank stall never prompts for
                // a notice.
                if(!String.IsNullOrEmpty(ViewComponent.PlateText))
                {
                    RunTheRules(stall);
                }
            }

            GotoNextScreen();
        }

        /// <summary>
        /// Reads the proxy's current record, not CurrentStall. It sets the title button to the
        /// stall detail and caches Plate and Permit so the permit keypad is prefilled.
        /// </summary>
        protected override void LoadStall()
        {
            InventoryPackage stall = InvProxy.GetCurrentRecord();
            SendNotification(new ShellReconfigureNotification(ShellOption.TITLE_BUTTON_LABEL, stall.StallDetail.ToString()));
            ViewComponent.PlateText = stall.Inventory.PrimaryTag;
            ViewComponent.Cost = stall.Inventory.TotalAmount;
            Plate = stall.Inventory.PrimaryTag;
            Permit = stall.Inventory.SecondaryTag;
        }

        /// <summary>
        /// Repeats the title label update once the screen has finished showing.
        /// </summary>
        public override void OnShowComplete()
        {
            base.OnShowComplete();

            InventoryPackage stall = InvProxy.GetCurrentRecord();
            SendNotification(new ShellReconfigureNotification(ShellOption.TITLE_BUTTON_LABEL, stall.StallDetail.ToString()));
        }

        public override ShellConfiguration ConfigureShell()
        {
            ShellConfiguration config = new ShellConfiguration
                                            {
                                                BackButtonLabel = "Back",
                                                NextButtonLabel = "Next",
                                                NextButtonShape = ButtonShape.SUCCESS,
                                                NextButtonAction = OnNextButtonClick,
                                                TitleButtonShape = ButtonShape.EXTERNAL_LINK,
                                                TitleButtonAction = OnGotoButtonClick,
                                                BackButtonAction = OnBackButtonClick
                                            };

            return config;
        }

        protected override void OnBackButtonClick(Object sender, EventArgs e)
        {
            ViewComponent.HideError();

            SendNotification(new InventoryReloadNotification(true));
            SendNotification(new ShellNavigateBackNotification());
        }

        /// <summary>
        /// The keypad's validation step performs the move, so submitting only has to reload the
        /// display.
        /// </summary>
        private void OnGotoButtonClick(Object sender, EventArgs args)
        {
            ViewComponent.HideError();

            ShellShowKeyInputNotification not = new ShellShowKeyInputNotification();
            not.InputType = InputType.NUMERIC;
            not.ScreenTitle = "Goto Stall";
            not.SubmitDelegate = OnSubmitGotoStall;
            not.ValidationDelegate = OnGoToStallValidate;
            
            SendNotification(not);
        }

        /// <summary>
        /// Empty input is rejected. Otherwise the text is combined with the current stall's detail
        /// into a StallNumber, and GotoStall is attempted; a null result or any exception rejects
        /// the input. A successful validation has already moved the proxy's current record.
        /// </summary>
        private void OnGoToStallValidate(Object state, ValidateEventArgs vargs)
        {
            string value = vargs.Value.ToString();
            if (value.Length < 1)
            {
                vargs.IsValid = false;
                vargs.Message = "Invalid stall entered";
                return;
            }

            StallNumber stallNumber = new StallNumber(value, InvProxy.GetCurrentRecord().StallDetail);
            bool result = true;
            try
            {
                if (InvProxy.GotoStall(stallNumber) == null)
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            if (!result)
            {
                vargs.IsValid = false;
                vargs.Message = "Invalid stall entered";
                return;
            }

            vargs.IsValid = true;
        }

        private void OnSubmitGotoStall(string stall, object state)
        {
            LoadStall();
        }

        protected override void OnNextButtonClick(Object sender, EventArgs args)
        {
            Save();
        }

        /// <summary>
        /// Applies a permit to the current stall, using the same invalidation rule as Save but
        /// comparing permits, then saves, verifies and advances.
        /// </summary>
        protected override void OnPermitEntered(String secondaryTag, Object arg2)
        {
            InventoryPackage record = InvProxy.GetCurrentRecord();
            record.Dirty = true;

            if (!String.IsNullOrEmpty(record.Inventory.PrimaryTag) || !String.IsNullOrEmpty(record.Inventory.SecondaryTag))
            {
                if (record.Inventory.SecondaryTag != secondaryTag && record.Inventory.LastSeen < InvProxy.InventoryHeader.InventoryOpenTime)
                {
                    record = InvProxy.Invalidate(record, true);
                }
            }

            // A FirstSeen with zero ticks has never been set, so it is stamped with now.
            DateTime firstSeen = record.Inventory.FirstSeen;
            if (firstSeen.Ticks == 0)
            {
                record.Inventory.FirstSeen = DateTime.Now;
            }

            // A new permit on a record with a zero total is given an end time of FirstSeen plus
            // PERMIT_GOOD_FOR minutes; for example, first seen at 09:00 with 120 gives 11:00, and
            // a missing setting (0) gives 09:00. Otherwise rules run only when the stall has a
            // plate, before the permit is saved.
            if (!String.IsNullOrEmpty(secondaryTag) && record.Inventory.TotalAmount == new Decimal(0))
            {
                //permit is starting out, with a 0 total amount
                int minutes = Location.Current.SettingValues.GetInt(Location.Settings.PERMIT_GOOD_FOR, 0);
                record.Inventory.EndTime = record.Inventory.FirstSeen.AddMinutes(minutes);
            }
            else
            {
                if (!String.IsNullOrEmpty(record.Inventory.PrimaryTag))
                {
                    RunTheRules(record);
                }
            }

            InvProxy.SaveVehicleData(record, null, secondaryTag);
            // The permit is checked against the record's plate after the save.
            CheckPermit(record.Inventory.PrimaryTag, secondaryTag);
            SendNotification(new InventoryReloadNotification(true));

            GotoNextScreen();
        }

        /// <summary>
        /// Merges the chosen pay-by-phone item into the current stall. An occupied stall whose
        /// plate differs from the item's plate and was last seen before opening is invalidated
        /// first. The stall is marked valid and the payment is transferred in. The item is removed
        /// from both the pay-by-phone list and the records, and the stall is marked dirty with pay
        /// processing switched off before advancing.
        /// </summary>
        protected override void OnPBPItemSelected(object inventoryDC, object arg2)
        {
            InventoryDC selectedItem = ((InventoryDC)inventoryDC);
            InventoryPackage stall = InventoryProxy.GetCurrentRecord();

            if (!(String.IsNullOrEmpty(stall.Inventory.PrimaryTag) && String.IsNullOrEmpty(stall.Inventory.SecondaryTag)))
            {
                if ((stall.Inventory.PrimaryTag != selectedItem.PrimaryTag) &&
                    (stall.Inventory.LastSeen < InvProxy.InventoryHeader.InventoryOpenTime))
                {
                    stall = InvProxy.Invalidate(stall, true);
                }
            }

            InventoryDC line = stall.Inventory;
            line.Valid = 1;
            TransferInventoryData(selectedItem, line);
            InventoryProxy.RemovePayByPhoneItem(selectedItem);
            InventoryProxy.RemoveRecord(selectedItem);
            InventoryProxy.CalculateEndTime(InventoryProxy.GetCurrentRecord());
            stall.Dirty = true;
            stall.Inventory.NeedsPayProcessing = false;
            GotoNextScreen();
        }

    }

}
