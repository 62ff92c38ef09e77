/*
 * Records a sighting of the no-stall vehicle passed as the body: it adds a detail, stamps
 * LastSeen, marks the record Dirty and saves it. When EndTime is at or before now, it asks whether
 * to issue a notice and moves to the next item only after the answer; otherwise it moves on at
 * once.
 */
using System;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	class NSCheckInventoryItemCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);
			var invP = Facade.RetrieveProxy<InventoryProxy>();
			var inventoryPackage = notification.Body as InventoryPackage;
			// A body that is not an InventoryPackage is ignored and the proxy does not advance.
			if (inventoryPackage == null) { return; }
			
			
			invP.AddDetail(inventoryPackage);
			inventoryPackage.Inventory.LastSeen = DateTime.Now;
			inventoryPackage.Dirty = true;
			invP.Save(inventoryPackage);

			if (inventoryPackage.Inventory.EndTime <= DateTime.Now)
			{
				var dialog = new MessageDialog
				             	{
				             		Message = "Expired Parking. Issue Notice?",
				             		OkText = "Yes",
				             		CancelText = "No",
				             		Payload = inventoryPackage
				             	};
				dialog.Result += IssueNoticeResult;
				SendNotification(new ShellModalDialogNotification(dialog));
			}
			else
			{
				invP.MoveNext();
			}
		}

		private void IssueNoticeResult(object sender, DialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				SendNotification(CommonNotifications.INVENTORY_NOTICE_CLICKED, e.Payload);
			}
			// The proxy advances for both Yes and No; Yes also sends INVENTORY_NOTICE_CLICKED with
			// the package.
			Facade.RetrieveProxy<InventoryProxy>().MoveNext();
		}


	}
}
