/*
 * Handles an area selection by making sure an InventoryProxy is registered and then moving the
 * area switch onto a thread-pool worker. The worker stores the area ID on the proxy, hides the
 * loading screen and calls CreateDisplayList(null), while Execute returns right after queuing.
 */
using System;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.EvraRen.Diagnostics;
using System.Threading;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class AreaChangedCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();

			if (inventoryProxy == null)
			{
				inventoryProxy = new InventoryProxy();
				Facade.RegisterProxy(inventoryProxy);
			}

			// The body must be an Area, or the cast throws; only its AreaID, a Guid, is handed to
			// the worker as state and unboxed there.
			ThreadPool.QueueUserWorkItem(ChangeAreaDataAsync, ((Area)notification.Body).AreaID);
		}

		private void ChangeAreaDataAsync(object state)
		{
			InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();
			inventoryProxy.AreaID = (Guid)state;

			DebugLog.WriteInfo("Selected area {0}", inventoryProxy.AreaID);

			SendNotification(new ShellLoadingNotification(false));

			inventoryProxy.CreateDisplayList(null);
		}
	}
}
