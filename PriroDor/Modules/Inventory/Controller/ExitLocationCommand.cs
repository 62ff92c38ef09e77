/*
 * Confirms leaving the current location, then logs an exit activity and clears the location
 * through the location proxy. With no proxy, no file store or an inventory that is not pending, it
 * asks a plain exit question. A pending inventory gets a dialog offering Exit And Commit, and a
 * plain exit only when the location setting allows it. Any answer except Cancel leads to the exit,
 * and a commit is requested only for a Yes result.
 */
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

using System.Windows.Forms;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	class ExitLocationCommand : SimpleCommand
	{
		public const string SWITCHBOARD_EXITLOCATION_CLICKED = "Switchboard_ExitLocation_Clicked";

		public override void Execute(INotification notification)
		{
			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

			// The condition is true when the proxy is missing, has no file store, or has a header
			// state other than Pending. The else branch therefore only sees a proxy with a store
			// in the Pending state.
			if ((inventoryProxy != null && (inventoryProxy.IsFileStoreNull
					|| inventoryProxy.InventoryHeader.InventoryState != (char)Model.Proxy.InventoryState.Pending))
					|| inventoryProxy == null)
			{
				MessageDialog mustBeClosedInventoryMessageBox = new MessageDialog();

				mustBeClosedInventoryMessageBox.Message = "No changes detected.";
				mustBeClosedInventoryMessageBox.OkText = "Exit";
				mustBeClosedInventoryMessageBox.CancelText = "Don't Exit";

				mustBeClosedInventoryMessageBox.Result += OnExitLocationConfirmed;

				this.SendNotification(new ShellModalDialogNotification(mustBeClosedInventoryMessageBox));
			}
			else if (inventoryProxy.InventoryHeader.InventoryState == (char)Model.Proxy.InventoryState.Pending)
			{
				MessageDialog messageDialog = new MessageDialog();

				messageDialog.Message = "Exit current location?";
				// OkText is "Yes" only when ALLOW_EXIT_NO_COMMIT is set; the setting defaults to
				// false when absent.
				messageDialog.OkText = Location.Current.SettingValues.GetBool(Location.Settings.ALLOW_EXIT_NO_COMMIT, false) ? "Yes" : null;
				messageDialog.CancelText = "No";
				messageDialog.CustomText = "Exit And Commit";

				messageDialog.Result += OnExitLocationConfirmed;

				this.SendNotification(new ShellModalDialogNotification(messageDialog));
			}
		}

		private void OnExitLocationConfirmed(object sender, DialogEventArgs e)
		{
			// Cancel keeps the user at the location.
			if (e.Result == DialogResult.Cancel)
				return;

			// commitInventory is true only for DialogResult.Yes; OK and any other non-Cancel
			// result exit without a commit.
			OkActuallyExitAlready(e.Result == DialogResult.Yes);
		}

		private void OkActuallyExitAlready(bool commitInventory)
		{
			// Location.Current is read for the activity entry before SetLocation is called with
			// null.
			Activity.Add(ActivityType.ExitLocation, null, Location.Current.LocationID, Location.Current.Name);

			LocationProxy locationProxy = Facade.RetrieveProxy<LocationProxy>();
			locationProxy.SetLocation(null, commitInventory);
		}
	}
}
