/*
 * Drives a read-only inventory list screen. When the view is created, the mediator gets the
 * current location and the inventory proxy, builds the display list and hooks the view's key and
 * button events. Typed characters build an uppercase search filter of at most ten characters. On
 * every key press the filter is sent to the shell's next-button label and applied to the list
 * again. Row button clicks are passed on as facade notifications, and an "Inventory/Exit_Details"
 * notification rebuilds the list. An activity record is added on creation and on removal, and
 * OnViewCreated must run before key presses or reloads because they use the proxy and location it
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    internal class ReadOnlyInventoryMediator : MicroFormMediator
    {
        /// <summary>
        /// Set in OnViewCreated; supplies InventoryData and stores the row index that
        /// ReloadInventory centers.
        /// </summary>
        private InventoryProxy      _invProxy = null;
        /// <summary>
        /// Captured once at view creation; its LocationID tags both the enter and exit activity
        /// records.
        /// </summary>
        private Location            _currentLocation = null;
        /// <summary>
        /// Uppercase text matched against tags and stall; an empty filter lets every package
        /// through.
        /// </summary>
        private string              _searchFilter = "";

        public ReadOnlyInventoryMediator(MicroFormView viewComponent)
            : base(viewComponent)
        {
            
        }

        public ReadOnlyInventoryMediator(string mediatorName, MicroFormView viewComponent)
            : base(mediatorName, viewComponent)
        {
        }

        private ReadOnlyInventoryView InventoryView => ViewComponent as ReadOnlyInventoryView;

        /// <summary>
        /// The base registration runs first, so its handlers stay alongside the two added here.
        /// </summary>
        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();
            // The body of this notification must be a bool, because ReloadInventory casts it
            // without a check.
            Handlers.Add("Inventory/Exit_Details",
                ReloadInventory);
            Handlers.Add(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED,
                new NotificationHandler(OnSelectedItemIndexChanged));
        }

        void OnSelectedItemIndexChanged(INotification notification)
        {
            // The body must be a boxed int; the view uses it as both the selected and the clicked
            // index.
            InventoryView.SetSelectedIndex((int)notification.Body);
        }

        public override void OnViewCreated()
        {
            base.OnViewCreated();

            _currentLocation = Facade.RetrieveProxy<LocationProxy>().CurrentLocation;
            _invProxy = Facade.RetrieveProxy<InventoryProxy>();

            // Needs _invProxy from the line above, since FilterDisplayList reads its
            // InventoryData.
            FilterDisplayList();

            InventoryView.KeyPress +=
                new KeyPressEventHandler(OnKeyPress);
            InventoryView.ButtonClick +=
                new EventHandler<Cybelor.EvraRen.FluidUI.Controls.CommandEventArgs>(OnInventoryButtonClick);

            // Paired with the exit record in OnRemove, which uses the same location ID.
            Activity.Add(ActivityType.InventoryListView,
                _currentLocation.LocationID);
        }

        /// <summary>
        /// After the switch, the filter is always sent to the shell and the list is rebuilt, even
        /// for keys that are ignored.
        /// </summary>
        void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)0x0D: // Return key
                    // Left unhandled so the key goes on to other handlers; the filter is
                    // unchanged.
                    e.Handled = false;
                    break;
                // Backspace drops the last character; on an empty filter nothing changes.
                case (char)0x08:
                    if (SearchFilter.Length > 0)
                    {
                        SearchFilter = SearchFilter.Substring(0, SearchFilter.Length - 1);
                    }
                    break;
                // Escape, Tab and Space never enter the filter.
                case (char) 0x1B:
                case (char)0x09:
                case (char) 0x20:
                    break;
                // Any other character is uppercased and appended while the filter is under ten
                // characters; e.g. typing "a", "b" gives "AB", and an eleventh character is
                // dropped.
                default:
                    if (SearchFilter.Length < 10)
                    {
                        SearchFilter = SearchFilter + e.KeyChar.ToString().ToUpper();
                    }
                    break;
            }

            // Shows the typed filter on the shell's next button, whose label starts empty.
            SendNotification(new ShellReconfigureNotification(ShellOption.NextButton, SearchFilter));
            FilterDisplayList();
        }

        public override void OnRemove()
        {
            Activity.Add(ActivityType.ExitInventoryListView,
                _currentLocation.LocationID);

            InventoryView.KeyPress -=
                new KeyPressEventHandler(OnKeyPress);
        }

        void OnInventoryButtonClick(object sender, Cybelor.EvraRen.FluidUI.Controls.CommandEventArgs e)
        {
            // e.Data is cast directly, so every command routed here must carry an
            // InventoryPackage.
            var p = (Cybelor.PriroDor.Mobile.Modules.Inventory.Model.InventoryPackage)e.Data;
            // Stores the row so ReloadInventory can center it after returning from details.
            _invProxy.SetCurrentIndexLocation(p.DisplayListIndex);

            // A notice click on a row with zero amount and no primary or secondary tag sends no
            // data; the template colors such rows as cashier lines.
            if (e.Command == CommonNotifications.INVENTORY_NOTICE_CLICKED &&
                p.Inventory.TotalAmount == 0 &&
                string.IsNullOrEmpty(p.Inventory.PrimaryTag) &&
                string.IsNullOrEmpty(p.Inventory.SecondaryTag))
            {
                Facade.SendNotification(new Notification(e.Command, null));
            }

            else
            {
                Facade.SendNotification(new Notification(e.Command, e.Data));
            }
        }

        /// <summary>
        /// The top offset is read before the rebuild so it can be restored; a true body centers the
        /// stored row, and false keeps the old scroll position.
        /// </summary>
        void ReloadInventory(INotification notification)
        {
            InvokeUIThread(new System.Action(
                () =>
                {
                    int top = InventoryView.GetTopOffset();
                    FilterDisplayList();
                    if ((bool)notification.Body)
                    {
                        var toStall = _invProxy.GetCurrentIndexLocation();
                        InventoryView.CenterItem(toStall);
                    }
                    else
                    {
                        InventoryView.SetTopOffset(top);
                    }
                }));
        }


        public override void OnShowComplete()
        {
            base.OnShowComplete();
            InventoryView.Refresh();
            InventoryView.CheckHeight();
        }

        public void OnFilter(object sender, EventArgs e)
        {

        }

        public string SearchFilter
        {
            get { return _searchFilter; }
            set { _searchFilter = value; }
        }

        /// <summary>
        /// Always puts a ReadOnlyInventoryHeader first, then each InventoryPackage whose primary
        /// tag, secondary tag or stall contains the filter after uppercasing; other item types are
        /// skipped. For example, filter "AB" matches stall "lab1" because "LAB1" contains "AB".
        /// </summary>
        void FilterDisplayList()
        {
            var filteredList = new List<object>();
            filteredList.Add(new ReadOnlyInventoryHeader());

            foreach (object item in _invProxy.InventoryData)
            {
                if (item is Model.InventoryPackage)
                {
                    if (string.IsNullOrEmpty(SearchFilter))
                    {
                        filteredList.Add(item);
                     }
                    else
                    {
                        var i = (item as Model.InventoryPackage).Inventory;
                        if ((!string.IsNullOrEmpty(i.PrimaryTag) && i.PrimaryTag.ToUpper().Contains(SearchFilter)) ||
                            (!string.IsNullOrEmpty(i.SecondaryTag) && i.SecondaryTag.ToUpper().Contains(SearchFilter)) ||
                            (!string.IsNullOrEmpty(i.Stall) && i.Stall.ToUpper().Contains(SearchFilter)))
                        {
                            filteredList.Add(item);
                        }
                    }
                }
            }
            // The list is built on the calling thread, and only the view updates are marshalled to
            // the UI thread; DataSource is set first so the refresh calls see the new list.
            InvokeUIThread(new System.Action(
                () =>
                {
                    InventoryView.DataSource = filteredList;
                    InventoryView.Refresh();
                    InventoryView.CheckHeight();
                    InventoryView.RefreshList();
                }));           
        }

        public override ShellConfiguration ConfigureShell()
        {
            return new ShellConfiguration
            {
                ScreenTitle = "Type to filter ...",
                BackButtonLabel = "Back",
                LeftBottomLabel = "Menu",
                MenuContextName = "Inventory",
                NextButtonAction = OnFilter,
                NextButtonLabel = "",
                NextButtonShape = Cybelor.EvraRen.FluidUI.Controls.ButtonShape.Star
            };
        }
    }
}
