/*
 * Stores an issued notice on the inventory record it refers to. Notices with no inventory ID are
 * ignored. A record found by ID with a zero total and no primary tag is left unchanged; any other
 * found record gets NoticeID, is marked Dirty and is saved.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class HandleNoticeIssuedCommand : SimpleCommand
	{
		public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
		{
			base.Execute(notification);

			// Direct cast, so any other notification type throws InvalidCastException.
			var note = (CommonNotifications.NoticeIssuedNotification) notification;
			if (note.InventoryState == null || !note.InventoryState.ID.HasValue)
			{
				return;
			}

			var invP = Facade.RetrieveProxy<InventoryProxy>();
			var inventoryPackage = invP.SearchByInventoryID(note.InventoryState.ID);
			if (inventoryPackage != null)
			{
				if (inventoryPackage.Inventory.TotalAmount == 0.0M &&
					string.IsNullOrEmpty(inventoryPackage.Inventory.PrimaryTag))
				{
					return; // Discard
				}
				inventoryPackage.Inventory.NoticeID = note.NoticeID;
				inventoryPackage.Dirty = true;
				invP.Save(inventoryPackage);
			}
		}
	}
}
