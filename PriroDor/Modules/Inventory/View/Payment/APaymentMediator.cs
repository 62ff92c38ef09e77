/*
 * Runs the shared logic behind the payment-entry screen: it hooks the PaymentView's events to
 * handlers that reconfigure the shell (title, Next label, keypad input), labels the payment
 * buttons from the current location, and leaves Save and LoadStall to the subclasses. OnRegister
 * must run before OnViewCreated, because it fetches InventoryProxy, which LoadStall and the keypad
 * submit use. The helpers copy the view's per-type amounts into an inventory record and stamp the
 * current user on it. They also build the ascending, duplicate-free list of rate amounts that
 * feeds the rate buttons.
 */
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using System;
using System.Collections.Generic;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Classes;
using KioskCore;
using DialogResult = System.Windows.Forms.DialogResult;
using InputType = Cybelor.EvraRen.CustomUI.Controls.InputType;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment
{
	public abstract class APaymentMediator : MicroFormMediator<PaymentView>
	{
		/// <summary>
		/// Assigned in OnRegister and stays null until then.
		/// </summary>
		protected InventoryProxy InventoryProxy;

		#region Controller logic

		/// <summary>
		/// PaymentButtonCashed calls this directly when the location allows only one pay type, so a
		/// single tap commits the payment.
		/// </summary>
		protected abstract void Save();

		/// <summary>
		/// OnViewCreated calls this right after ResetForm, so subclasses fill a form that has just
		/// been cleared.
		/// </summary>
		protected abstract void LoadStall();

        /// <summary>
        /// Opens a money keypad; ValidateCustomPaymentValue must accept the entry before
        /// SubmitCustomPayment receives it.
        /// </summary>
        protected void OnMoreButtonTapNHold(object sender, EventArgs e)
        {
            SendNotification(new ShellShowKeyInputNotification
            {
                InputType = InputType.Money,
                ValidationDelegate = ValidateCustomPaymentValue,
                SubmitDelegate = SubmitCustomPayment
            });
        }

        /// <summary>
        /// Once any button is dirty, the Next button is relabelled "Save"; while all buttons are
        /// clean nothing is sent.
        /// </summary>
        protected void OnPaymentChanged(object sender, EventArgs e)
        {
            if(ViewComponent.AnyButtonsDirty())
            {
                SendNotification(new ShellReconfigureNotification(ShellOption.Next, "Save"));
            }
        }

        protected void PaymentButtonCashed(object sender, EventArgs e)
        {
            if (ViewComponent.AnyButtonsDirty())
            {
                SendNotification(new ShellReconfigureNotification(ShellOption.Next, "Save"));
            }

            // With multiple pay types disabled, the first tap saves at once instead of waiting for
            // Next.
            if (!ViewComponent.EnableMultiplePayTypes)
            {
                Save();
            }
        }

        /// <summary>
        /// arg1 is keypad text that has already passed validation, so the conversion here is
        /// expected to succeed; the flag passed along is true unless the proxy reports the last
        /// record.
        /// </summary>
        protected void SubmitCustomPayment(string arg1, object arg2)
        {
            ViewComponent.SetMoreButtonValue(Convert.ToDecimal(arg1), !InventoryProxy.IsLastRecord());
        }

        /// <summary>
        /// Accepts anything Convert.ToDecimal can parse up to and including 9999, for example
        /// "9999" passes and "10000" fails; there is no lower bound, and a null value converts to
        /// 0.
        /// </summary>
        protected void ValidateCustomPaymentValue(object arg1, ValidateEventArgs vargs)
        {
            object value = vargs.Value;
            try
            {
                var num = Convert.ToDecimal(value);
                if (num > 9999)
                {
                    vargs.IsValid = false;
                    vargs.Message = "Invalid value entered";
                    return;
                }
            }
            catch (Exception)
            {
                vargs.Message = "Invalid value entered";
                vargs.IsValid = false;
                return;
            }
            vargs.IsValid = true;
        }

        private void OnTotalAmountChanged(object sender, ChangedEventArgs<decimal> args)
        {
            // Only landscape shows the total in the title; portrait leaves the title alone.
            if (!ViewComponent.IsPortrait)
            {
                SendNotification(new ShellReconfigureNotification(ShellOption.Title, ViewComponent.TotalAmount.ToString()));
            }
        }

        private void OnOrientationChanged(object sender, EventArgs args)
        {
            // Portrait clears the title, and landscape shows the total formatted as currency.
            SendNotification(ViewComponent.IsPortrait
                          ? new ShellReconfigureNotification(ShellOption.Title, "")
                          : new ShellReconfigureNotification(ShellOption.Title, ViewComponent.TotalAmount.ToString("C")));

        }

		protected void SetCurrentUser(InventoryPackage inventoryPackage)
		{
			var userProxy = Facade.RetrieveProxy<UserProxy>();
			var currentUser = userProxy.CurrentUser;

			// With no logged-in user, PaymentUser keeps whatever value it already had.
			if (currentUser != null)
			{
				inventoryPackage.Inventory.PaymentUser = currentUser.UserID;
			}
		}

		/// <summary>
		/// Overwrites all five amount fields from the view on every call, including types the user
		/// never touched.
		/// </summary>
		protected void SavePaymentAmounts(InventoryPackage iRec)
		{
			iRec.Inventory.CashAmount = ViewComponent.GetPaymentAmount(PaymentTypes.Cash);
			iRec.Inventory.CreditAmount = ViewComponent.GetPaymentAmount(PaymentTypes.Credit);
			iRec.Inventory.ValidationAmount = ViewComponent.GetPaymentAmount(PaymentTypes.Validation);
			iRec.Inventory.Custom1Amount = ViewComponent.GetPaymentAmount(PaymentTypes.Custom1);
			iRec.Inventory.Custom2Amount = ViewComponent.GetPaymentAmount(PaymentTypes.Custom2);
		}

		protected void OnIssueNotice(object sender, DialogEventArgs e)
		{
			// Only OK forwards the dialog's payload, which is the record attached when the dialog
			// was built.
			if (e.Result == DialogResult.OK)
			{
				SendNotification(CommonNotifications.INVENTORY_NOTICE_CLICKED, e.Payload);
			}
		}
		#endregion

		#region Mediator Methods
		public override void OnRegister()
		{
			// Runs the base registration first, then caches the proxy that the rest of the
			// mediator relies on.
			base.OnRegister();
			InventoryProxy = Facade.RetrieveProxy<InventoryProxy>();
		}

		public override void OnViewCreated()
		{
			ViewComponent.PaymentButtonCashed += PaymentButtonCashed;
			ViewComponent.PaymentChanged += OnPaymentChanged;

            ViewComponent.OrientationChanged += OnOrientationChanged;
			ViewComponent.TotalAmountChanged += OnTotalAmountChanged;

            ViewComponent.MoreButtonTapNHold += OnMoreButtonTapNHold;

			// Each button's caption comes from the location, keyed by the view's own button
			// identifiers.
			var location = Facade.RetrieveProxy<LocationProxy>().CurrentLocation;

			ViewComponent.PaymentButtonInfos[ViewComponent.ButtonPaymentCash].Name = location.CashButtonCaption;
			ViewComponent.PaymentButtonInfos[ViewComponent.ButtonPaymentCredit].Name = location.CreditButtonCaption;
			ViewComponent.PaymentButtonInfos[ViewComponent.ButtonPaymentCustom1].Name = location.CustomPmt1ButtonCaption;
			ViewComponent.PaymentButtonInfos[ViewComponent.ButtonPaymentCustom2].Name = location.CustomPmt2ButtonCaption;
			ViewComponent.PaymentButtonInfos[ViewComponent.ButtonPaymentValid].Name = location.ValidationButtonCaption;

			ViewComponent.DefaultPayType = (PaymentTypes?)location.DefaultPayType;
			ViewComponent.EnableMultiplePayTypes = location.EnableMultiplePayTypes;
		    ViewComponent.NoStallMode = InventoryProxy.NoStallMode;
			// Clearing the form before LoadStall keeps values from an earlier record from showing
			// through; base.OnViewCreated runs last.
			ViewComponent.ResetForm();
			LoadStall();

			base.OnViewCreated();
		}
		#endregion

		/// <summary>
		/// Returns the amounts of the rates that SortRates yields, in ascending order with
		/// duplicates dropped; for example, amounts 5, 2, 5, 3 trace to [2], then [2, 5], then stay
		/// [2, 5] for the second 5, then become [2, 3, 5].
		/// </summary>
		protected List<decimal> CalculateRates(RateCollection rules)
		{
			var result = new List<decimal>();
			var baseDate = InventoryProxy.InventoryHeader.InventoryCommitTime;
			// A commit time earlier than today is clamped to today's midnight, so rate selection
			// never starts before the current day.
			if (baseDate < DateTime.Now.Date)
			{
				baseDate = DateTime.Now.Date;
			}
            List<KioskCore.Rate> rates = rules.SortRates(baseDate, DateTime.Now);
			foreach (var item in rates)
			{
				bool added = false;
				var amount = CalcAmount(item);
                // Insertion step: stop at an equal amount (skip it) or insert before the first
                // larger one.
                for(int i = 0; i < result.Count; i++)
                {
                    if(result[i] == amount)
                    {
                        added = true;
                        break;
                    }
                    else if (result[i] > amount)
                    {
                        result.Insert(i, amount);
                        added = true;
                        break;
                    }
                }
				
				// Covers the empty list and amounts larger than every entry already held.
				if (!added)
				{
					result.Add(amount);
				}
			}

			return result;
		}

		/// <summary>
		/// Passes the rate's Amount through unchanged.
		/// </summary>
		private static decimal CalcAmount(KioskCore.Rate rate)
		{
            return rate.Amount;
		}
	}
}
