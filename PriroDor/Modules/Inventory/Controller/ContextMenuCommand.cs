/*
 * Fills a context menu for the Switchboard or Inventory context, but only when the menu collection
 * arrives empty. The switchboard menu gets Lookup and, when a location is current and snow has not
 * been fired, Snow Lot. The inventory menu gets Print, Clear and Lookup. A read-only inventory
 * file store replaces that with just Issue Notice and Print. Each item carries the notification
 * name that is sent when it is picked, and any other context leaves the menu empty.
 */
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	internal class ContextMenuCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			// The cast throws if the notification is not a ContextMenuNotification; items are
			// added straight into its MenuItems collection.
			ContextMenuNotification contextMenuNotification = (ContextMenuNotification)notification;

			ICollection<ContextMenuItem> contextMenuItems = contextMenuNotification.MenuItems;

			if (contextMenuItems.Count == 0)
			{
				switch (contextMenuNotification.ContextName)
				{
					case "Switchboard":
						InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

						contextMenuItems.Add(new ContextMenuItem
						{
							Text = "Lookup",
							Image = Skin.Current.GetImage("lookup-permit.png"),
							NotificationName = CommonNotifications.SWITCHBOARD_SEARCH_PARKER_CLICKED
						});

						// Without a current location the menu stops at Lookup.
						if (Location.Current == null)
							return;

						// Once the proxy reports that snow has been fired, Snow Lot is no longer
						// offered.
						if (inventoryProxy.SnowFired)
							return;
						
						contextMenuItems.Add(new ContextMenuItem
						{
							Text = "Snow Lot",
							Image = Skin.Current.GetImage("snow-lot.png"),
							NotificationName = SnowLotCommand.NAME
						});
						break;
					case "Inventory":

						contextMenuItems.Add(new ContextMenuItem
						{
							Text = "Print",
							Image = Skin.Current.GetImage("print.png"),
							NotificationName = "Inventory/Print_Inventory"
						});

						InventoryProxy inventoryProxy2 = Facade.RetrieveProxy<InventoryProxy>();

						// Print has already been added by this point, so the collection is cleared
						// and rebuilt in its own order: Issue Notice first, then Print.
						if (inventoryProxy2.FileStore is ReadOnlyInventoryFileItem)
						{
							contextMenuItems.Clear();

							contextMenuItems.Add(new ContextMenuItem
							{
								Text = "Issue Notice",
								Image = Skin.Current.GetImage("notice.png"),
								NotificationName = CommonNotifications.SWITCHBOARD_ISSUE_NOTICE_CLICKED
							});

							contextMenuItems.Add(new ContextMenuItem
							{
								Text = "Print",
								Image = Skin.Current.GetImage("print.png"),
								NotificationName = "Inventory/Print_Inventory"
							});

							return;
						}

						// Example: an editable store ends with Print, Clear and Lookup, in that
						// order.
						contextMenuItems.Add(new ContextMenuItem
						{
							Text = "Clear",
							Image = Skin.Current.GetImage("empty.png"),
							NotificationName = ClearInventoryCommand.NOTIFICATION
						});

						contextMenuItems.Add(new ContextMenuItem
						{
							Text = "Lookup",
							Image = Skin.Current.GetImage("lookup-permit.png"),
							NotificationName = CommonNotifications.SWITCHBOARD_SEARCH_PARKER_CLICKED
						});
						break; 
				} 
			}
		}
	}
}
