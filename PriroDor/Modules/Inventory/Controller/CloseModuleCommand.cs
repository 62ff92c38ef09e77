/*
 * Shuts the inventory module down by removing the inventory file proxy and asking for all
 * inventories to be closed. It then reports the module as closed, passing the name "Inventory".
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class CloseModuleCommand : SimpleCommand
	{
		public override void Execute(INotification note)
		{
			base.Execute(note);

			Facade.RemoveProxy<InventoryFileProxy>();

			this.SendNotification(CloseAllInventoriesCommand.CLOSE_ALL_INVENTORIES);
			this.SendNotification("Common/Close_Module_Complete", "Inventory");
		}
	}
}
