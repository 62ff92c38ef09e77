/*
 * Opens the inventory screen once the inventory proxy's display list is ready, waiting until it
 * has loaded. When the header state is Downloaded, it warns about outdated information and lets
 * the user continue or cancel. It then navigates forward to a read-only or an editable inventory
 * mediator, chosen by the file store type. Each mediator is reused if it is already registered,
 * and created and registered otherwise.
 */
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class EnterInventoryCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			// Looks the proxy up by its type's full name, unlike the generic lookup used in
			// EnterInventory.
			InventoryProxy inventoryProxy = (InventoryProxy)Facade.RetrieveProxy(typeof(InventoryProxy).FullName);

			if (!inventoryProxy.DisplayListLoaded)
			{
				this.SendNotification(new ShellLoadingNotification("Loading data ..."));

				// Blocks the calling thread with no timeout until the proxy signals that the list
				// is loaded.
				inventoryProxy.DisplayListLoadedNotifier.WaitOne();
			}

			this.SendNotification(new ShellLoadingNotification(false));

			// The InventoryState value is cast to char to compare it with the header's state.
			if (inventoryProxy.InventoryHeader.InventoryState == (char)InventoryState.Downloaded)
			{
				MessageDialog messageDialog = new MessageDialog();
				messageDialog.Message = "Unable to contact server. Continue with outdated information?";
				messageDialog.OkText = "Continue";
				messageDialog.CancelText = "Cancel";

				messageDialog.Result += ProcessNotification;

				this.SendNotification(new ShellModalDialogNotification(messageDialog));
			}
			else
			{
				EnterInventory();
			}
		}

		private void ProcessNotification(object sender, DialogEventArgs e)
		{
			// Anything but Cancel continues, so OK and any other result both enter the inventory.
			if (e.Result != DialogResult.Cancel)
			{
				EnterInventory();
			}
		}

		private void EnterInventory()
		{
			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

			// This check also runs on the dialog path after the user answers; a list that is still
			// not loaded shows an error dialog instead of navigating.
			if (inventoryProxy.DisplayListLoaded == false)
			{
				MessageDialog messageDialog = new MessageDialog();

				messageDialog.Message = "Unable to contact server.";
				messageDialog.OkText = null;
				messageDialog.CancelText = "Abort";

				this.SendNotification(new ShellModalDialogNotification(messageDialog));
			}
			else
			{
				MicroFormMediator newInventoryMediator;

				// A ReadOnlyInventoryFileItem store gets the read-only view, matching the reduced
				// menu that ContextMenuCommand builds for it.
				if (inventoryProxy.FileStore is Model.Proxy.ReadOnlyInventoryFileItem)
				{
					newInventoryMediator = Facade.RetrieveMediator<ReadOnlyInventoryMediator>();

					if (newInventoryMediator == null)
					{
						newInventoryMediator = new ReadOnlyInventoryMediator(new ReadOnlyInventoryView());

						Facade.RegisterMediator(newInventoryMediator);
					}
				}
				else
				{
					newInventoryMediator = Facade.RetrieveMediator<InventoryMediator>();

					if (newInventoryMediator == null)
					{
						newInventoryMediator = new InventoryMediator();

						Facade.RegisterMediator(newInventoryMediator);
					}
				}

				this.SendNotification(new ShellNavigateForwardNotification(newInventoryMediator));
			}
		}
	}
}
