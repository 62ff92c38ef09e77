/*
 * Notification that carries an arbitrary body under a fixed inventory-check notification name.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	class CheckInventoryNotification : Notification
	{
		public static string NAME = "Inventory/Check_Inventory_Notification";

		public CheckInventoryNotification(object body)
			: base(NAME, body)
    {
    }
	}
}
