/*
 * Asks the registered inventory proxy to close all inventories, and does nothing when no proxy is
 * registered.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class CloseAllInventoriesCommand : SimpleCommand
	{
		/// <summary>
		/// CloseModuleCommand sends this name while the module shuts down.
		/// </summary>
		public const string CLOSE_ALL_INVENTORIES = "Close_All_Inventories";

		public override void Execute(INotification notification)
		{
			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();
			// A missing proxy is skipped rather than dereferenced.
			if (inventoryProxy != null)
			{
				inventoryProxy.CloseAllInventories();
			}
		}
	}
}
