/*
 * Notification whose body is an array of payment records under a fixed name. Payments reads the
 * body back and gives null if Body holds anything else.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	/// <summary>
	/// Parking Payment incoming notification.
	/// </summary>
	public class NewPaymentReceivedNotification : Notification
	{
		public const string NAME = "Inventory/New_Payment_Received";

		public InventoryVO[] Payments
		{
			get { return Body as InventoryVO[]; }
		}

		public NewPaymentReceivedNotification(InventoryVO[] data)
			: base(NAME)
		{
			Body = data;
		}
	}
}
