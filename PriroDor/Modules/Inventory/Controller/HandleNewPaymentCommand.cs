/*
 * Processes incoming parking payments into the inventory. For a read-only store,
 * HandleInventoryUpdates merges the payment records into existing or new inventory records and a
 * reload is requested. Otherwise each payment is sent down one of two paths, chosen by whether it
 * has a usable stall number: the stall record path or the pay-by-phone / no-stall path. A dialog
 * then reports the payments and an inventory reload is sent. The NeedsInvalidation rule decides
 * whether an existing record can take the payment or must first be invalidated. All proxy access
 * goes through the lazily cached InventoryProxy property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;

using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Controller;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using Location = Cybelor.PriroDor.Mobile.Common.Model.Location;
using ParkingLib.Stalls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	/// <summary>
	/// Takes payment(s) and updates inventory data.
	/// </summary>
	public class HandleNewPaymentCommand : SimpleCommand
	{
		/// <summary>
		/// Backing cache for the InventoryProxy property; it is filled on first access.
		/// </summary>
		private InventoryProxy _invP;

		/// <summary>
		/// Each VO that matches an existing record by InventoryID updates that record in place and
		/// saves it. An unmatched VO becomes a new record with RecordNumber -1. The record comes
		/// from NewRecord when the VO is for the current area, or is a detached package when it is
		/// for any other area. New records are marked Dirty before they are saved.
		/// </summary>
		private void HandleInventoryUpdates(IEnumerable<InventoryVO> items)
		{
			var recentUpdate = new DateTime();

			foreach (var vo in items)
			{
				if (recentUpdate < vo.RowModified) { recentUpdate = vo.RowModified; }
				var inv = InventoryProxy.SearchByInventoryID(vo.InventoryID);
				if (inv != null)
				{
					inv.Inventory.UpdateFromVO(vo);
					InventoryProxy.Save(inv);
				}
				else
				{
					if (vo.AreaID == InventoryProxy.AreaID) // NoStall record is in other area
					{
						// A StallNumber is built only from a non-empty Stall; a null or empty
						// stall gives a record without a stall.
						inv = InventoryProxy.NewRecord(-1, string.IsNullOrEmpty(vo.Stall) ? null : new StallNumber(vo.Stall));
						inv.Inventory = new InventoryDC(vo);
					}
					else
					{
						inv = new InventoryPackage {Inventory = new InventoryDC(vo), RecordNumber = -1};
					}
					inv.Dirty = true;
					InventoryProxy.Save(inv);

				}
			}
		}

		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			// Any other notification type is ignored.
			var payment = notification as NewPaymentReceivedNotification;
			if (payment == null) { return; }

			var paymentDescriptions = new List<string>();

			// Read-only inventory store, used by another app sharing part of the Inventory Module:
			if (InventoryProxy.FileStore is ReadOnlyInventoryFileItem)
			{
				// The read-only path builds no descriptions and shows no dialog. A reload is sent
				// only when at least one payment arrived.
				if (payment.Payments != null && payment.Payments.Length > 0)
				{
					HandleInventoryUpdates(payment.Payments);
					SendNotification(new InventoryReloadNotification(false));
				}
				return;
			}

			// Each payment adds one description line: the stall (or the plate if Stall is null),
			// then TotalPaid in currency format, then the local time of day. The time part is
			// empty when PaymentTime does not parse. For example, stall "12" with 2.00 cash and
			// 1.50 credit gives "12", then 3.50 formatted as currency, then the time.
			foreach (var p in payment.Payments)
			{
				var localPaymentTime = p.PaymentTime.TryParseDateTimeToLocal();
				// A stall of "0" becomes null, so the payment counts as having no stall in the
				// description, in the routing below and in the single-payment dialog.
				if (p.Stall != null && p.Stall.Equals("0")) { p.Stall = null; }
				paymentDescriptions.Add(
					(p.Stall ?? p.Plate) + "    " + TotalPaid(p).ToString("C") + "    " +
					(localPaymentTime == null ? "" : localPaymentTime.Value.TimeOfDay.ToString())
				    );

				// Only a non-empty stall that passes CheckStallNumber updates a stall record. A
				// null, empty or rejected stall takes the pay-by-phone path.
				if (!string.IsNullOrEmpty(p.Stall) && StallNumber.CheckStallNumber(p.Stall))
				{
					UpdateStallRecord(p);
				}
				else
				{
					AddPayByPhoneItem(p);
				}
			}

			// Exactly one payment gives an OK-only dialog. A null Stall selects the plate wording;
			// any other stall, including one that failed CheckStallNumber, selects the stall
			// wording.
			if (paymentDescriptions.Count == 1)
			{
				if (payment.Payments[0].Stall == null)
				{
					SendNotification(new ShellModalDialogNotification(
										 new MessageDialog
										 {
											 Message = "Credit Card Payment, Plate " + payment.Payments[0].Plate + ", Amount " +
													   TotalPaid(payment.Payments[0]).ToString("C"),
											 CancelText = null
										 }
										 ));
				}
				else
				{
					SendNotification(new ShellModalDialogNotification(
										 new MessageDialog
										 {
											 Message = "Credit Card Payment, Stall " + payment.Payments[0].Stall + ", Amount " +
													   TotalPaid(payment.Payments[0]).ToString("C"),
											 CancelText = null
										 }
										 ));
				}
			}
			else
			{


				// Zero payments or several payments give a summary dialog. Its Payload holds the
				// description list, which OnNewPaymentDialog shows when the user presses Show.
				var dialog = new MessageDialog
				{
					Message = "New payments received.",
					CancelText = "Close",
					OkText = "Show",
					Payload = paymentDescriptions
				};

				dialog.Result += OnNewPaymentDialog;

				SendNotification(new ShellModalDialogNotification(dialog));
			}
			// The reload is sent after the dialog notification, whatever the number of payments.
			SendNotification(new InventoryReloadNotification(false));
		}

		/// <summary>
		/// Payments for an area without stalls go to the no-stall record. Otherwise a new record
		/// with RecordNumber -1 is appended, with FirstSeen set to now if unset. It is added to the
		/// pay-by-phone list only when the payment is for the current area.
		/// </summary>
		private void AddPayByPhoneItem(InventoryVO payment)
		{
			if (!InventoryProxy.HasStalls(payment.AreaID))
			{
				UpdateNoStallRecord(payment);
				return;
			}

			// Check if received payment is for personal area:

			var inventory = new InventoryDC(payment) {RecordNumber = -1};
			if (inventory.FirstSeen == new DateTime(0))
			{
				inventory.FirstSeen = DateTime.Now;
			}
			InventoryProxy.AppendRecord(inventory);

			if (InventoryProxy.AreaID == payment.AreaID)
			{
				InventoryProxy.AddPayByPhoneItem(inventory);
			}
		}

		/// <summary>
		/// For another area, the record is found by stall and area, or a fresh valid record is
		/// created. It is invalidated if needed, then takes the payment and is saved remotely. For
		/// the current area, only an existing stall record is updated; a payment for a stall with
		/// no record is not stored here.
		/// </summary>
		private void UpdateStallRecord(InventoryVO payment)
		{
			if (payment.AreaID != InventoryProxy.AreaID)
			{
				// payment is for other area
				var inventoryItem = InventoryProxy.GetInventoryItemByStallAndArea(new StallNumber(payment.Stall), payment.AreaID) ?? new InventoryDC {AreaID = payment.AreaID, Stall = payment.Stall, RecordNumber = -1, Valid = 1};
				inventoryItem = InvalidateIfNecessary(inventoryItem, payment);
				ProcessInventoryItem(inventoryItem, payment);
				InventoryProxy.RemoteSaveInventory(inventoryItem);
			}
			else
			{
				var inventoryItem =
					InventoryProxy.GetByStall(new StallNumber(payment.Stall));

				if (inventoryItem != null)
				{
					// The package overload invalidates through InventoryProxy.Invalidate, and the
					// payment is then applied to whatever package that returns.
					inventoryItem = InvalidateIfNecessary(inventoryItem, payment);
					ProcessInventoryItem(inventoryItem.Inventory, payment);
                    inventoryItem.Dirty = true;
					InventoryProxy.Save(inventoryItem);
				}
			}
		}

		/// <summary>
		/// The record is found by plate (PrimaryTag). A match that needs no invalidation is
		/// refreshed, saved and the method returns. A match that does need invalidation is
		/// invalidated, and then, like a missing match, falls through to create a fresh record.
		/// </summary>
		private void UpdateNoStallRecord(InventoryVO payment)
		{
			// Locate item by primary key
			var inventoryItem = InventoryProxy.SearchByPrimaryTag(payment.Plate);
			if (inventoryItem != null)
			{
				if (NeedsInvalidation(inventoryItem.Inventory, payment))
				{
					InventoryProxy.InvalidateNoStallRecord(inventoryItem);
				}
				else
				{
					InventoryProxy.AddDetail(inventoryItem);
					inventoryItem.Dirty = true;
					// SecondaryTag is replaced only when the stored tag is non-empty and differs
					// from the payment's; an empty stored tag stays empty.
					if (!string.IsNullOrEmpty(inventoryItem.Inventory.SecondaryTag) &&
						payment.SecondaryTag != inventoryItem.Inventory.SecondaryTag)
					{
						inventoryItem.Inventory.SecondaryTag = payment.SecondaryTag;
					}
					TransferBasicFields(inventoryItem.Inventory, payment);
					SetPayment(inventoryItem.Inventory, payment);
					InventoryProxy.Save(inventoryItem);
					return;
				}
			}

			// The current area gets a proxy-created record with no stall; another area gets a
			// detached package seeded from the payment.
			inventoryItem = payment.AreaID == InventoryProxy.AreaID
			                ? InventoryProxy.NewRecord(-1, null)
			                : new InventoryPackage {Inventory = new InventoryDC(payment), RecordNumber = -1};

			inventoryItem.Dirty = true;
            // A fresh record is always valid, takes both tags from the payment and has LastSeen
            // set to now.
            inventoryItem.Inventory.Valid = 1;
			inventoryItem.Inventory.PrimaryTag = payment.Plate;
			inventoryItem.Inventory.SecondaryTag = payment.SecondaryTag;
			inventoryItem.Inventory.LastSeen = DateTime.Now;
			TransferBasicFields(inventoryItem.Inventory, payment);
			SetPayment(inventoryItem.Inventory, payment);
			InventoryProxy.Save(inventoryItem);
		}

		/// <summary>
		/// The record is replaced by whatever InvalidateInventoryItem returns for the payment's
		/// stall and area.
		/// </summary>
		private InventoryDC InvalidateIfNecessary(InventoryDC inventory, InventoryVO payment)
		{
			if (NeedsInvalidation(inventory, payment))
			{
				inventory = InventoryProxy.InvalidateInventoryItem(inventory, payment.Stall, payment.AreaID);
			}
			return inventory;
		}

		private InventoryPackage InvalidateIfNecessary(InventoryPackage invPackage, InventoryVO payment)
		{
			var inventory = invPackage.Inventory;
			if (NeedsInvalidation(inventory, payment))
			{
				invPackage = InventoryProxy.Invalidate(invPackage, true);
			}
			return invPackage;
		}

		/// <summary>
		/// Returns true when the record already has a summary ID, has any nonzero total, has a zero
		/// total but is not valid, or has a plate that differs (ignoring case) from the payment
		/// plate. For example, a valid, zero-total record with plate "ABC123" and no summary ID,
		/// paid with plate "abc123", gives false and is reused; paid with plate "XYZ9" it gives
		/// true. An empty plate on either side never triggers the plate rule.
		/// </summary>
		private bool NeedsInvalidation(InventoryDC inventory, InventoryVO payment)
		{
			return inventory.InvSummaryID != Guid.Empty ||
				   inventory.TotalAmount != 0 ||
				   (inventory.TotalAmount == 0 && inventory.Valid != 1) ||
				   (!string.IsNullOrEmpty(inventory.PrimaryTag) && !string.IsNullOrEmpty(payment.Plate) && string.Compare(inventory.PrimaryTag,
				   payment.Plate,
				   ignoreCase: true) != 0);
		}

		/// <summary>
		/// Amounts are copied only onto a valid record. The plate is overwritten only when the
		/// payment has one. The basic fields are always transferred.
		/// </summary>
		private void ProcessInventoryItem(InventoryDC inventory, InventoryVO payment)
		{
			if (inventory.Valid == 1)
			{
				SetPayment(inventory, payment);
			}

			if (!string.IsNullOrEmpty(payment.Plate))
			{
				inventory.PrimaryTag = payment.Plate;
			}

			// Transfer other basic fields:
			TransferBasicFields(inventory, payment);
		}

		/// <summary>
		/// PaymentTime and EndTime are parsed from the payment's strings. StartTime keeps its
		/// value, or takes the header's InventoryOpenTime when it is still the default DateTime.
		/// </summary>
		private void TransferBasicFields(InventoryDC inventory, InventoryVO payment)
		{
			inventory.PaymentTime = DateHelper.ParseDateTimeOffset(payment.PaymentTime);
			inventory.StartTime = (inventory.StartTime == new DateTime()) ? Facade.RetrieveProxy<InventoryProxy>().InventoryHeader.InventoryOpenTime : inventory.StartTime;
			inventory.EndTime = DateHelper.ParseDateTimeOffset(payment.ParkingExpiresOn);
			if (payment.PaymentSource != null)
			{
				inventory.PaymentSource = (ushort) payment.PaymentSource;
			}
			// The current RecordID is kept in ReplacesRecordID before the payment's InventoryID
			// overwrites it. When InventoryID is null, both fields end up equal.
			inventory.ReplacesRecordID = inventory.RecordID;
			if (payment.InventoryID != null)
			{
				inventory.RecordID = (Guid) payment.InventoryID;
			}
			
			if (inventory.FirstSeen == new DateTime(0)) // not set, save SQL error
			{
				inventory.FirstSeen = DateTime.Now;
			}

			inventory.NeedsPayProcessing = false;

		}

		/// <summary>
		/// Overwrites all five amount fields rather than adding to them. These are the same five
		/// fields that TotalPaid sums.
		/// </summary>
		private static void SetPayment(InventoryDC inventory, InventoryVO payment)
		{
			inventory.CashAmount = payment.Cash;
			inventory.CreditAmount = payment.Credit;
			inventory.Custom1Amount = payment.Custom1;
			inventory.Custom2Amount = payment.Custom2;
			inventory.ValidationAmount = payment.Validation;
		}

		/// <summary>
		/// Only OK (the "Show" button) opens the select list; Payload is the list of description
		/// strings.
		/// </summary>
		private void OnNewPaymentDialog(object sender, DialogEventArgs e)
		{
			if (e.Result != DialogResult.OK) { return; }

			var p = new ShellShowSelectListNotification
			        {
				        DataSource = (IEnumerable)e.Payload
			        };
			SendNotification(p);
		}

		/// <summary>
		/// For example, Cash 1.00 and Credit 2.50 with the other three at zero gives 3.50.
		/// </summary>
		private static decimal TotalPaid(InventoryVO inv)
		{
			return inv.Cash + inv.Credit + inv.Custom1 + inv.Custom2 + inv.Validation;
		}

		/// <summary>
		/// Retrieved from the facade once per command instance, then cached.
		/// </summary>
		protected InventoryProxy InventoryProxy
		{
			get { return _invP ?? (_invP = Facade.RetrieveProxy<InventoryProxy>()); }
		}
	}
}
