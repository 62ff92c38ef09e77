/*
 * Saves payments for a record that is identified by the Plate and Permit text rather than by the
 * proxy's stall cursor. Save takes one of three paths: it updates an EditedRecord assigned from
 * outside, updates or replaces a record found by Plate, or creates a new record when anything was
 * entered. In every case it then navigates away on a worker thread and may prompt about an expired
 * record. OnShowComplete saves immediately when every rate amount is zero. LoadStall fills the
 * rate buttons from rules fetched without a stall, plus the edited record's amounts when there is
 * one.
 */
using System;
using System.Threading;

using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

using Cybelor.PriroDor.Mobile.Common.Model;
using KioskCore;

using Cybelor.EvraRen.FluidUI.Classes;

using Thread = System.Threading.Thread;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment
{
	public class NSPaymentMediator : APaymentMediator
	{
		public override ShellConfiguration ConfigureShell()
		{
			return new ShellConfiguration
			{
				ScreenTitle = "Enter Payments",
				BackButtonLabel = "Back",
				BackButtonAction = OnBackButtonClick,
				NextButtonLabel = "Save",
				NextButtonShape = ButtonShape.ActionIcon,
				NextButtonAction = OnNextButtonClick,
				LeftBottomLabel = "Menu",
				MenuContextName = "Inventory"
			};
		}

		private InventoryPackage _editedRecord;

		/// <summary>
		/// The setter reads the record's tags into Plate and Permit, so a null value cannot be
		/// assigned without a NullReferenceException.
		/// </summary>
		public InventoryPackage EditedRecord
		{
			get { return _editedRecord; }
			set { _editedRecord = value;
				Plate = _editedRecord.Inventory.PrimaryTag;
				Permit = _editedRecord.Inventory.SecondaryTag;
			}
		}

		public string Plate { get; set; }
		public string Permit { get; set; }

		#region Controller Logic
		protected override void Save()
		{
			// Edit path: the record is updated in place, and the lookup below is skipped.
			if (EditedRecord != null)
			{
				Update();
				GoForward(EditedRecord);
				return;
			}

			// A record matched by plate is either updated in place or, when it already has a
			// summary ID and something changed, invalidated so that a new record is built further
			// down.
			var iRec = InventoryProxy.SearchByPrimaryTag(Plate);
			if (iRec != null)
			{
				if (iRec.Inventory.InvSummaryID != Guid.Empty
					&& (ViewComponent.AnyButtonsDirty()
						|| iRec.Inventory.SecondaryTag != Permit))
				{
					// After invalidation, control falls through to the creation block; GoForward
					// still receives the invalidated record if nothing was entered.
					InventoryProxy.InvalidateNoStallRecord(iRec);
				}
				else
				{
					iRec.Inventory.LastSeen = DateTime.Now;
					InventoryProxy.AddDetail(iRec);

					if (ViewComponent.AnyButtonsDirty())
					{
						SetCurrentUser(iRec);
					}
					// Payment time, start time and end time are only touched when money is
					// involved or the buttons were edited.
					if (ViewComponent.TotalAmount != 0 || ViewComponent.AnyButtonsDirty())
					{
						iRec.Inventory.PaymentTime = DateTime.Now;
                        // A StartTime equal to DateTime(0) means it was never set, so the
                        // inventory's open time is used instead.
                        iRec.Inventory.StartTime = iRec.Inventory.StartTime == new DateTime(0) ? Facade.RetrieveProxy<InventoryProxy>().InventoryHeader.InventoryOpenTime : iRec.Inventory.StartTime;
						SavePaymentAmounts(iRec);
						InventoryProxy.CalculateEndTime(iRec);
					}

					// The permit is rewritten only when at least one side is non-empty and the two
					// differ; for example, a stored "" against an entered null counts as no
					// change.
					if ((!string.IsNullOrEmpty(iRec.Inventory.SecondaryTag) || !string.IsNullOrEmpty(Permit)) && Permit != iRec.Inventory.SecondaryTag)
					{
						iRec.Inventory.SecondaryTag = Permit;
						InventoryProxy.CalculateEndTime(iRec);
					}
                    iRec.Dirty = true;
					InventoryProxy.Save(iRec);
					GoForward(iRec);
					return;
				}
			}
			
			// When nothing was entered and no record matched, no record is created, and GoForward
			// receives null, which IssueNotice skips.
			if (ViewComponent.AnyButtonsDirty() || !string.IsNullOrEmpty(Plate)|| !string.IsNullOrEmpty(Permit))
			{
                iRec = InventoryProxy.NewRecord(-1, null);
                iRec.Inventory.StartTime = iRec.Inventory.StartTime == new DateTime(0) ? Facade.RetrieveProxy<InventoryProxy>().InventoryHeader.InventoryOpenTime : iRec.Inventory.StartTime;
                InventoryProxy.SaveVehicleData(iRec, Plate, Permit);

                if (ViewComponent.AnyButtonsDirty())
                {
                    SetCurrentUser(iRec);
                    iRec.Inventory.PaymentTime = DateTime.Now;
                }
				// Amounts and end time are written even when no button is dirty.
				SavePaymentAmounts(iRec);
				InventoryProxy.CalculateEndTime(iRec);
				iRec.Dirty = true;
				InventoryProxy.Save(iRec);
			}

			GoForward(iRec);
		}

		/// <summary>
		/// PaymentTime and end time are refreshed only when TotalAmount reads differently after the
		/// amounts are copied; the record is saved either way.
		/// </summary>
		private void Update()
		{
			var amount = EditedRecord.Inventory.TotalAmount;
			SavePaymentAmounts(EditedRecord);
			if (amount != EditedRecord.Inventory.TotalAmount)
			{
				EditedRecord.Inventory.PaymentTime = DateTime.Now;
				InventoryProxy.CalculateEndTime(EditedRecord);
			}
            EditedRecord.Dirty = true;
			InventoryProxy.Save(EditedRecord);
		}

		private void GoForward(InventoryPackage iRec)
		{
			// Navigation runs on a thread-pool thread after a 300 ms pause, and EditedRecord is
			// read when the work item runs, not when it is queued.
			ThreadPool.QueueUserWorkItem(param0 =>
			{
                Thread.Sleep(300);
				if (EditedRecord != null)
				{
					SendNotification(new InventoryReloadNotification(true));
					SendNotification(new ShellNavigateRemoveNotification(this));
                    IssueNotice(EditedRecord);
				}
				else
				{
					// For a record that was not being edited, the screen sends PayNoStall_Start
					// and reloads with false before it removes itself.
					SendNotification("Inventory/PayNoStall_Start");
                    SendNotification(new InventoryReloadNotification(false));
					SendNotification(new ShellNavigateRemoveNotification(this));
                    IssueNotice(iRec);
				}
			});
		}

        private void IssueNotice(InventoryPackage iRec)
        {
            // Prompts only for a record whose EndTime has passed, and only while the
            // INVENTORY_RUN_NO_RULES setting is false or absent.
            if (iRec != null && iRec.Inventory.EndTime <= DateTime.Now && !Location.Current.SettingValues.GetBool(Location.Settings.INVENTORY_RUN_NO_RULES, false))
            {
                MessageDialog md = new MessageDialog
                {
                    Message = "Expired Parking. Issue Notice?",
                    Payload = iRec
                };
                // OnIssueNotice forwards the record in the payload only when the user answers OK.
                md.Result += OnIssueNotice;
                SendNotification(new ShellModalDialogNotification(md));
            }
        }
		#endregion

		#region Presentation Methods

		protected override void LoadStall()
		{
			// Rules are requested with a null argument; without an edited record, only the rate
			// buttons are filled.
			ViewComponent.RateButtonAmounts = CalculateRates(InventoryProxy.GetRules(null));
			if (EditedRecord == null)
				return;

            ViewComponent.SetPaymentAmountByType(PaymentTypes.Cash, EditedRecord.Inventory.CashAmount);
			ViewComponent.SetPaymentAmountByType(PaymentTypes.Credit, EditedRecord.Inventory.CreditAmount);
			ViewComponent.SetPaymentAmountByType(PaymentTypes.Validation, EditedRecord.Inventory.ValidationAmount);
			ViewComponent.SetPaymentAmountByType(PaymentTypes.Custom1, EditedRecord.Inventory.Custom1Amount);
			ViewComponent.SetPaymentAmountByType(PaymentTypes.Custom2, EditedRecord.Inventory.Custom2Amount);
			
			// Marking the buttons clean after loading keeps the loaded amounts from counting as
			// user edits in Save and in the Next label.
			ViewComponent.MarkButtonsAsClean();
		}

		#endregion

		#region Events
		private void OnBackButtonClick(object sender, EventArgs e)
		{
			// Reloads the inventory with true, then goes back.
			SendNotification(new InventoryReloadNotification(true));
			SendNotification(new ShellNavigateBackNotification());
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

		public override void OnShowComplete()
		{
			base.OnShowComplete();

		    // An empty rate list, or one holding only zeros, saves right away with no input; for
		    // example, [0] saves, while [0, 2.5] waits for the user.
		    bool justSave = true;
		    foreach (var rateButtonAmount in ViewComponent.RateButtonAmounts)
		    {
                if(rateButtonAmount != 0)
                {
                    justSave = false;
                    break;
                }
		    }

		    if(justSave)
		    {
                Save();
		    }
			else if (!ViewComponent.IsPortrait)
			{
				SendNotification(new ShellReconfigureNotification(ShellOption.Title, ViewComponent.TotalAmount.ToString("C")));
			}
		}
	}
}
