/*
 * Clears the current inventory while the shell shows a processing screen. After the single
 * ClearCurrentInventory call it sends an InventoryReloadNotification and then hides the loading
 * screen, in that order.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class ClearInventoryCommand : SimpleCommand
	{
		/// <summary>
		/// ContextMenuCommand uses this name for its Clear item.
		/// </summary>
		public static string NOTIFICATION = "Inventory/Clear_Inventory";

		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

			this.SendNotification(new ShellLoadingNotification("Processing data ..."));

			inventoryProxy.ClearCurrentInventory();

			this.SendNotification(new InventoryReloadNotification(false));

			this.SendNotification(new ShellLoadingNotification(false));
		}
	}
}
