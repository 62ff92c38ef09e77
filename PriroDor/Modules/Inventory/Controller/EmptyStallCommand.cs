/*
 * Asks the user to confirm emptying the stall of the current inventory record. On OK it
 * invalidates that record and sends an InventoryReloadNotification. The record reaches the handler
 * as the dialog's payload, so the handler acts on what GetCurrentRecord returned when the dialog
 * was opened.
 */
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class EmptyStallCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			InventoryProxy inventoryProxy = this.Facade.RetrieveProxy<InventoryProxy>();

			var inventoryPackage = inventoryProxy.GetCurrentRecord();

			MessageDialog dialog = new MessageDialog();
			// Example: a record without stall detail yields the message "Empty stall ?".
			dialog.Message = "Empty stall " + (inventoryPackage.StallDetail != null ? inventoryPackage.StallDetail.StallAsString() : "") + "?";
			// GetCurrentRecord is called a second time here, and the payload is this second
			// result, not inventoryPackage.
			dialog.Payload = inventoryProxy.GetCurrentRecord();
			dialog.Result += OnDialogResult;

			this.SendNotification(new ShellModalDialogNotification(dialog));
		}

		private void OnDialogResult(object sender, DialogEventArgs e)
		{
			if (e.Result != DialogResult.OK)
				return;

			InventoryProxy inventoryProxy = this.Facade.RetrieveProxy<InventoryProxy>();

			// The payload must be an InventoryPackage, or the cast throws.
			inventoryProxy.Invalidate((Model.InventoryPackage)e.Payload, true);

			this.SendNotification(new InventoryReloadNotification(false));
		}
	}
}
