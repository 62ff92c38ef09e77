/*
 * Walks through the proxy's inventory records one stall at a time. LoadStall shows the current
 * record's stall, its rate buttons, and its amounts when it was paid after the inventory opened.
 * Save writes the entered amounts only if something changed, then advances the cursor, and goes
 * back once no records remain. The title button opens a text keypad for jumping to a stall; the
 * jump itself happens during validation, so the submit handler only reloads.
 */
using System;

using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using ParkingLib.Stalls;
using InputType = Cybelor.EvraRen.CustomUI.Controls.InputType;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment
{
	public class PaymentMediator : APaymentMediator
	{
		#region Controller Logic

		protected override void LoadStall()
		{
			// ResetForm is repeated here because Save calls LoadStall after moving to the next
			// record, and the previous stall's entries must be cleared.
			var iRec = InventoryProxy.GetCurrentRecord();
			ViewComponent.RateButtonAmounts = CalculateRates(InventoryProxy.GetRules(iRec.StallDetail));
			ViewComponent.ResetForm();
            SendNotification(new ShellReconfigureNotification(ShellOption.SubHeader, iRec.StallDetail.ToString()));
			ViewComponent.PaymentSource = iRec.Inventory.PaymentSource;
			// Payments made at or before the inventory open time are not shown, so such a stall
			// starts with a blank form.
			if (iRec.Inventory.PaymentTime > InventoryProxy.InventoryHeader.InventoryOpenTime)
			{
				ViewComponent.SetPaymentAmountByType(PaymentTypes.Cash, iRec.Inventory.CashAmount);
				ViewComponent.SetPaymentAmountByType(PaymentTypes.Credit, iRec.Inventory.CreditAmount);
				ViewComponent.SetPaymentAmountByType(PaymentTypes.Validation, iRec.Inventory.ValidationAmount);
				ViewComponent.SetPaymentAmountByType(PaymentTypes.Custom1, iRec.Inventory.Custom1Amount);
				ViewComponent.SetPaymentAmountByType(PaymentTypes.Custom2, iRec.Inventory.Custom2Amount);

				ViewComponent.MarkButtonsAsClean();
			}
		}
		#endregion

		public override void OnShowComplete()
		{
			base.OnShowComplete();

			var record = InventoryProxy.GetCurrentRecord();
			SendNotification(new ShellReconfigureNotification(ShellOption.SubHeader, record.StallDetail.ToString()));
			
			if (!ViewComponent.IsPortrait)
			{
				SendNotification(new ShellReconfigureNotification(ShellOption.Title, ViewComponent.TotalAmount.ToString("C")));
			}

		}

		#region Events
		protected override void Save()
		{
			// A record is only written when the user changed an amount; otherwise Save just
			// advances.
			if(ViewComponent.AnyButtonsDirty())
			{
				var iRec = InventoryProxy.GetCurrentRecord();
                // A record that has a record number and was paid before this inventory opened is
                // invalidated, and the record returned by Invalidate receives the new payment; any
                // other record is marked valid.
                if (iRec.RecordNumber >= 0
                    && iRec.Inventory.PaymentTime.Ticks > 0 && iRec.Inventory.PaymentTime < InventoryProxy.InventoryHeader.InventoryOpenTime)
                {
                    iRec = InventoryProxy.Invalidate(iRec, true);
                }
                else iRec.Inventory.Valid = 1;

                iRec.Dirty = true;
				iRec.Inventory.PaymentTime = DateTime.Now;
                iRec.Inventory.StartTime = iRec.Inventory.StartTime == new DateTime(0) ? Facade.RetrieveProxy<InventoryProxy>().InventoryHeader.InventoryOpenTime : iRec.Inventory.StartTime;
                SetCurrentUser(iRec);
				SavePaymentAmounts(iRec);
				InventoryProxy.CalculateEndTime(iRec);

                // A payment that totals zero on a record that was never seen is invalidated again
                // after being saved.
                if (iRec.Inventory.TotalAmount == 0 && iRec.Inventory.FirstSeen == new DateTime(0))
                {
                    InventoryProxy.Invalidate(iRec, true);
                }
			}

			// The Next label is reset here because the next stall starts out clean.
			SendNotification(new ShellReconfigureNotification(ShellOption.Next, "Next"));

			// move to next record:
			if (InventoryProxy.MoveNext() == null)
			{
				SendNotification(new InventoryReloadNotification(true));
				SendNotification(new ShellNavigateBackNotification());
			}
			else LoadStall();
		}

		/// <summary>
		/// Reloads the inventory with true, then goes back.
		/// </summary>
		private void OnBackButtonClick(object sender, EventArgs e)
		{
			SendNotification(new InventoryReloadNotification(true));
			SendNotification(new ShellNavigateBackNotification());
		}

		private void OnGotoButtonClick(object sender, EventArgs e)
		{
			SendNotification(new ShellShowKeyInputNotification
			{
				InputType = InputType.Text,
				ScreenTitle = "Goto Stall",
				SubmitDelegate = OnSubmitGotoStall,
				ValidationDelegate = OnGoToStallValidate
			});
		}

		/// <summary>
		/// Validation calls GotoStall, which moves the proxy's current record as a side effect; a
		/// null result or any exception rejects the entry.
		/// </summary>
		private void OnGoToStallValidate(object state, ValidateEventArgs vargs)
		{
			string value = vargs.Value.ToString();
			if(value.Length < 0)
			{
				vargs.IsValid = false;
				vargs.Message = "Invalid stall entered";
				return;
			}

			// The typed text is read in the context of the current record's stall detail.
			StallNumber stallNumber = new StallNumber(value, InventoryProxy.GetCurrentRecord().StallDetail);

			bool valid = true;
		    try
		    {
		        if (InventoryProxy.GotoStall(stallNumber) == null)
		            valid = false;
		    }
			catch (Exception)
		    {
		        valid = false;
		    }
		    if (!valid)
			{
				vargs.IsValid = false;
				vargs.Message = "Invalid stall entered";
				return;
			}

			vargs.IsValid = true;
		}

		private void OnSubmitGotoStall(string stall, object state)
		{
			// The proxy already points at the chosen stall after validation, so only the display
			// needs reloading.
			LoadStall();
		}

		private void OnNextButtonClick(object sender, EventArgs e)
		{
			// When a button is selected and the location sets a default pay type, the button for
			// that type is clicked before saving.
			if (ViewComponent.SelectedButton != null && ViewComponent.DefaultPayType.HasValue)
			{
				ViewComponent.PaymentButtonClick(ViewComponent.GetButtonByDefaultPayType(), null);
			}
			Save();
		}
		#endregion

		public override ShellConfiguration ConfigureShell()
		{
			return new ShellConfiguration
			{
				ScreenTitle = null,
				
				BackButtonLabel = "Back",
				BackButtonAction = OnBackButtonClick,

				NextButtonLabel = ViewComponent.AnyButtonsDirty() ? "Save" : InventoryProxy.NoStallMode ? "" : "Next",
				NextButtonShape = ButtonShape.ActionIcon,
				NextButtonAction = OnNextButtonClick,

			    LeftBottomLabel = "Menu",
			    MenuContextName = "Inventory",

				TitleButtonShape = ButtonShape.Labeled,
				TitleButtonAction = OnGotoButtonClick,
				CenterBottomLabelTapNHold = ViewComponent.LabelTotalTapNHold
			};
		}
	}
}
