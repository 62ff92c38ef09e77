/*
 * Connects InventoryView to the location and inventory proxies and to the notification system.
 * OnRegister caches the current location and the InventoryProxy and logs an inventory-start
 * activity, and OnViewCreated, ConfigureShell and OnRemove all read these fields, so OnRegister
 * must run first. Button clicks store the chosen row's index in the proxy and forward the command
 * as a notification. The "Inventory/Exit_Details" notification refreshes the list and then either
 * centres that stored row or restores the earlier scroll offset.
 */
using System;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
	public class InventoryMediator : MicroFormMediator<InventoryView>
	{
		#region Notification handling

		protected override void RegisterForNotifications()
		{
			base.RegisterForNotifications();
			this.Handlers.Add("Inventory/Exit_Details", new NotificationHandler(this.ReloadInventory));
			this.Handlers.Add(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, new NotificationHandler(OnSelectedItemIndexChanged));
		}

		private void OnSelectedItemIndexChanged(INotification notification)
		{
			// The body must be a boxed int, or the unbox throws.
			InventoryView.SetSelectedIndex((int)notification.Body);
		}

		#endregion

		#region Event handling

		/// <summary>
        /// Called when this instance is registered with ViewMediator.
		/// </summary>
		public override void OnRegister()
		{
			base.OnRegister();

			_currentLocation = Facade.RetrieveProxy<LocationProxy>().CurrentLocation;
			_invProxy = Facade.RetrieveProxy<InventoryProxy>();

			Activity.Add(ActivityType.InventoryStart, _currentLocation.LocationID);
		}

		public override void OnViewCreated()
		{
			base.OnViewCreated();

			if (_invProxy.NoStallMode)
			{
				InventoryView.SetNoStallMode();
			}

			InventoryView.DataSource = _invProxy.InventoryData;

			InventoryView.ButtonClick += new EventHandler<CommandEventArgs>(this.OnInventoryButtonClick);
			InventoryView.InventoryOpenTime = _invProxy.InventoryHeader.InventoryOpenTime;
		}

		/// <summary>
        /// Called when this instance is removed from ViewMediator.
		/// </summary>
		public override void OnRemove()
		{
			Activity.Add(ActivityType.InventoryEnd, _currentLocation.LocationID);
		}

		private void OnInventoryButtonClick(object sender, CommandEventArgs e)
		{
			// Data is the selected row taken from InventoryListBox; its DisplayListIndex is saved
			// so that ReloadInventory can centre that row later.
			InventoryPackage selectedPackage = (InventoryPackage)e.Data;
			_invProxy.SetCurrentIndexLocation(selectedPackage.DisplayListIndex);

			// A notice click on an entry with a zero total and no primary or secondary tag is sent
			// with a null body, and every other click carries the package.
			if (e.Command == CommonNotifications.INVENTORY_NOTICE_CLICKED
				&& selectedPackage.Inventory.TotalAmount == 0 && string.IsNullOrEmpty(selectedPackage.Inventory.PrimaryTag)
				&& string.IsNullOrEmpty(selectedPackage.Inventory.SecondaryTag))
			{
				Facade.SendNotification(new Notification(e.Command, null));
				return;
			}
			
			Facade.SendNotification(new Notification(e.Command, e.Data));
		}
		private void ReloadInventory(INotification notification)
		{
			// The work runs on the UI thread, and the scroll offset is captured before the refresh
			// so it can be put back afterward.
			base.InvokeUIThread(delegate
			{
				object topOffset = InventoryView.GetTopOffset();
				
				InventoryView.Refresh();
				InventoryView.RefreshList();

				// The body must be a bool: true centres the row saved by the last button click,
				// and false restores the scroll position captured before the refresh.
				if ((bool)notification.Body)
				{
					InventoryView.CenterItem(_invProxy.GetCurrentIndexLocation());

				}
				else
				{
					InventoryView.SetTopOffset(topOffset);
				}
			});
		}

		public override void OnShowComplete()
		{
			base.OnShowComplete();
			InventoryView.Refresh();
			InventoryView.CheckHeight();
		}

		public void OnAddNewEntry(object sender, EventArgs e)
		{
			SendNotification("Inventory/PayNoStall_Start");
		}
		#endregion

		#region Configuring the shell

		public override ShellConfiguration ConfigureShell()
		{
			// The "+" next button, which starts "Inventory/PayNoStall_Start" through
			// OnAddNewEntry, gets a label only in no-stall mode; otherwise the label is null.
			return new ShellConfiguration
			{
				ScreenTitle = _currentLocation.Code,
				BackButtonLabel = "Back",
				MenuContextName = "Inventory",
				NextButtonAction = this.OnAddNewEntry,
				NextButtonLabel = _invProxy.NoStallMode ? "+" : null
			};
		}

		#endregion

		#region View manipulation
		private InventoryView InventoryView
		{
			get { return ViewComponent; }
		}
		#endregion

		#region Local fields
		private Location _currentLocation;
		private InventoryProxy _invProxy;
		#endregion
	}
}
