/*
 * Holds the notification names for inventory screen events that have no notification class of
 * their own. Senders and listeners must use the same string for a message to reach its handler.
 * These fields are static but not readonly or const.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory
{
	public class InventoryNotifications
	{
		public static string INVENTORY_PAYMENT_CLICKED = "Inventory/InventoryPaymentClicked";
		public static string INVENTORY_VEHICLE_CLICKED = "Inventory/InventoryVehicleClicked";
		public static string INVENTORY_EMPTY_CLICKED = "Inventory/InventoryEmptyClicked";
		public static string SELECTED_ITEM_INDEX_CHANGED = "Inventory/SelectedItemChanged";

		public static string INVENTORY_PERMIT_CLICK = "Inventory/PermitClick";

		/// <summary>
		/// The two event names share the "Inventory/Event/" prefix, separate from the click and
		/// selection names above.
		/// </summary>
		public static string INVENTORY_EVENT_VALIDATION_ENTERED = "Inventory/Event/Validation_enetered";
		public static string INVENTORY_EVENT_OPEN_VALIDATION_SCREEN = "Inventory/Event/Open_validation_screen";

		public static string INVENTORY_DETAILS_CLICKED = "Inventory/InventoryDetailsClicked";
	}
}
