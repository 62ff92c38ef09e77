/*
 * Casts the notification to InventoryFileReadyNotification and passes its File to
 * InventoryProxy.FileReady. Any other notification type fails the cast.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	/// <summary>
	/// Hands a ready inventory file to the inventory proxy.
	/// </summary>
	public class InventoryFileReadyCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			var inventoryFileReadyNotification = (InventoryFileReadyNotification) notification;

			var file = inventoryFileReadyNotification.File;

			var invP = Facade.RetrieveProxy<InventoryProxy>();

			invP.FileReady(file);

		}
	}
}
