/*
 * Shows an alert dialog for one inventory entry, filling its labels from the entry's amount, stall
 * and plate or permit tags, and wiring four buttons whose Tag holds a notification name. A click
 * on any of them raises Submit with that name and the entry, then closes the dialog. NoStallMode
 * is read only while the dialog is built, so it must be set before the dialog is created; it picks
 * the layout and changes what the third and fourth buttons send.
 */
#region

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Controller;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using System;

#endregion

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class InventoryDialog : DialogFragment
    {
        /// <summary>
        /// RetainInstance keeps this fragment across configuration changes such as rotation, so
        /// InventoryData and the Submit subscribers survive.
        /// </summary>
        public InventoryDialog( InventoryPackage inventoryItem ) {
            InventoryData = inventoryItem;
            RetainInstance = true;
        }

        public InventoryPackage InventoryData { get; set; }
        public string           Stall         { get; set; }
        public string           Payment       { get; set; }
        public string           Text          { get; set; }
        public bool             NoStallMode   { get; set; }

        public override Dialog OnCreateDialog( Bundle savedInstanceState ) {
            var builder = new AlertDialog.Builder(Activity);

            var inflater = Activity.LayoutInflater;
            var view = NoStallMode
                           ? inflater.Inflate(Resource.Layout.InventoryDialogNoStall, null)
                           : inflater.Inflate(Resource.Layout.InventoryDialog, null);
            var button = view.FindViewById<Button>(Resource.Id.InvDlgBtn1);
            // The Tag carries the notification name that OnActionButtonClick reads back, so all
            // four buttons can share one handler.
            button.Tag = InventoryNotifications.INVENTORY_PAYMENT_CLICKED;
            button.Click += OnActionButtonClick;


            var button2 = view.FindViewById<Button>(Resource.Id.InvDlgBtn2);
            button2.Tag = InventoryNotifications.INVENTORY_VEHICLE_CLICKED;
            button2.Click += OnActionButtonClick;

            var button3 = view.FindViewById<Button>(Resource.Id.InvDlgBtn3);
            button3.Tag = CommonNotifications.INVENTORY_NOTICE_CLICKED;
            button3.Click += OnActionButtonClick;

            var button4 = view.FindViewById<Button>(Resource.Id.InvDlgBtn4);
            button4.Tag = InventoryNotifications.INVENTORY_EMPTY_CLICKED;
            button4.Click += OnActionButtonClick;

            // These buttons are retagged after the shared wiring, so in no-stall mode they send
            // the permit and check-inventory names instead.
            if ( NoStallMode ) {
                button3.Tag = InventoryNotifications.INVENTORY_PERMIT_CLICK;
                button4.Tag = CheckInventoryNotification.NAME;
            }

            // A zero total leaves the label with its layout text; a total of 12.5 shows as "Paid:
            // " plus 12.5 in the current culture's currency format.
            if ( InventoryData.Inventory.TotalAmount != 0 ) {
                var invDlgPaymentLbl = view.FindViewById<TextView>(Resource.Id.InvDlgPaymentLbl);
                invDlgPaymentLbl.Text = "Paid: " + InventoryData.Inventory.TotalAmount.ToString("C");
            }

            var invDlgLblStall = view.FindViewById<TextView>(Resource.Id.InvDlgLblStall);
            if ( !string.IsNullOrEmpty(InventoryData.Inventory.Stall) ) {
                invDlgLblStall.Text = "Stall: " + InventoryData.Inventory.Stall;
            }

            //add C2P and disable buttons if inventory is psuedo entry
            if ( InventoryData.DisplayListIndex == -1 ) {
                // For a pay-by-phone pseudo entry the stall label is replaced and three buttons
                // are hidden, leaving only the third; Invisible still keeps their space in the
                // layout.
                if ( InventoryData.Inventory.PaymentSource == Model.PaymentSource.PayByPhone ) {
                    invDlgLblStall.Text    = "C2P";
                    button2.Visibility     = ViewStates.Invisible;
                    button.Visibility      = ViewStates.Invisible;
                    button4.Visibility     = ViewStates.Invisible;
                }
            }

            var invDlgPlateLbl = view.FindViewById<TextView>(Resource.Id.InvDlgPlateLbl);

            // The permit shows only when there is no plate: with both set the plate wins, and with
            // neither the label keeps its layout text.
            if ( !string.IsNullOrEmpty(InventoryData.Inventory.SecondaryTag) &&
                 string.IsNullOrEmpty(InventoryData.Inventory.PrimaryTag) ) {
                invDlgPlateLbl.Text = "Permit: " + InventoryData.Inventory.SecondaryTag;
            } else if ( !string.IsNullOrEmpty(InventoryData.Inventory.PrimaryTag) ) {
                invDlgPlateLbl.Text = "Plate: " + InventoryData.Inventory.PrimaryTag;
            }

            builder.SetView(view);

            return builder.Show();
        }

        public override void OnDestroyView() {
            if ( Dialog != null ) {
                // Clearing the dismiss message before the base call means destroying the view does
                // not send the dialog's dismiss message.
                Dialog.SetDismissMessage(null);
            }
            base.OnDestroyView();
        }

        private void OnActionButtonClick( object sender, EventArgs e ) {
            // The label is closed whether or not anyone subscribed; the second argument is always
            // null.
            if ( Submit != null ) Submit(this, new CommandEventArgs(( string ) (( Button ) sender).Tag, null, InventoryData));
            Dismiss();
        }

        public event EventHandler<CommandEventArgs> Submit;
    }
}
