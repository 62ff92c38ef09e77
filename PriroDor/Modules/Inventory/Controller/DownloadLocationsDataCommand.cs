/*
 * Starts a full inventory download through the inventory file proxy when the network proxy reports
 * HTTP access, then shows a dialog saying the download has started. Without access it shows a
 * no-internet dialog and starts nothing.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class DownloadLocationsDataCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			InventoryFileProxy inventoryFileProxy = Facade.RetrieveProxy<InventoryFileProxy>();
			NetworkProxy networkProxy = Facade.RetrieveProxy<NetworkProxy>();

			if (!networkProxy.HasHttpAccess)
			{
				MessageDialog noInternetMessageDialog = new MessageDialog();
				noInternetMessageDialog.Message = "No internet connection available.";
				noInternetMessageDialog.CancelText = "Cancel";
				// This dialog gets no OK text, and the later dialog gets no Cancel text, so each
				// one is given text for a single button.
				noInternetMessageDialog.OkText = null;

				this.SendNotification(new ShellModalDialogNotification(noInternetMessageDialog));

				return;
			}

			// The started-download dialog is sent only after DownloadFullInventory returns.
			inventoryFileProxy.DownloadFullInventory();

			MessageDialog messageDialog = new MessageDialog();

			messageDialog.Message = "Download started.";
			messageDialog.CancelText = null;

			this.SendNotification(new ShellModalDialogNotification(messageDialog));
		}
	}
}
