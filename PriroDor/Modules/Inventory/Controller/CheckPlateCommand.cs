/*
 * Checks an entered plate against the loaded inventory before a notice is issued. It waits until
 * the inventory proxy's display list is loaded and then looks up the items for the plate. An
 * unexpired item raises a Yes/No dialog whose OK result leads to adding a violation. If there is
 * no such item, it either asks for an external payment check or goes straight to adding a
 * violation, depending on the location setting.
 */
using System;
using System.Windows.Forms;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class CheckPlateCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			string plate = notification.Body as string;

			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

			// While the list is still loading, the calling thread waits on the proxy's notifier
			// with no timeout, so the command does not go on until the proxy signals it.
			if (!inventoryProxy.DisplayListLoaded)
			{
				// Wait for data to be loaded first
				this.SendNotification(new ShellLoadingNotification("Loading data ..."));

				inventoryProxy.DisplayListLoadedNotifier.WaitOne();
			}

			// Hide the loading screen
			this.SendNotification(new ShellLoadingNotification(false));

			DataClass[] inventoryDataItems = inventoryProxy.GetInventoryItemsByPlate(plate);

			// Loop through all of the items matching this plate query.  If we find an item
			// that hasn't expired, prompt the user, otherwise check online payments or add
			// a violation
			foreach (InventoryDC inventoryItem in inventoryDataItems)
			{
				// Example: an EndTime of 10:30 against a clock of 10:15 counts as a valid payment,
				// while an EndTime equal to now does not.
				if (inventoryItem.EndTime > DateTime.Now)
				{
					MessageDialog messageDialog = new MessageDialog();
					messageDialog.Message = "The entered plate contains a valid payment of " + inventoryItem.TotalAmount.ToString("C") + ". Continue with notice?";
					messageDialog.OkText = "Yes";
					messageDialog.CancelText = "No";

					messageDialog.Result += new EventHandler<DialogEventArgs>(OnContinueResult);

					this.SendNotification(new ShellModalDialogNotification(messageDialog));

					return;
				}
			}

			if (Location.Settings.CheckOnlinePayments)
			{
				this.SendNotification("NoticeModule/Check_external_Payments", plate);
			}
			else
			{
				this.SendNotification("NoticeModule/Add_Violation", true);
			}
		}

		private void OnContinueResult(object sender, DialogEventArgs e)
		{
			// Only OK adds the violation; any other result drops the notice.
			if (e.Result == DialogResult.OK)
			{
				this.SendNotification("NoticeModule/Add_Violation", true);
			}
		}
	}
}
