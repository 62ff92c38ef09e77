/*
 * View that hosts an InventoryListBox drawing its rows with ReadOnlyInventoryTemplate. Row button
 * clicks are relayed through the view's own ButtonClick event. ShowScrollButtons reports whether
 * the content is taller than the visible box. The view exposes scroll control: reading and setting
 * the top offset, centering an item and animated paging, all clamped to the scrollable range.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    internal class ReadOnlyInventoryView : MicroFormView, IPagingListView
    {
        /// <summary>
        /// Created in InitControl and sized to the whole view; every member below relies on
        /// InitControl having run.
        /// </summary>
        private InventoryListBox _inventoryItems;

        public event EventHandler<Cybelor.EvraRen.FluidUI.Controls.CommandEventArgs> ButtonClick;
        public event Action<object, bool> ShowScrollButtons;

        public IList DataSource
        {
            get { return _inventoryItems.DataSource as IList; }
            set
            {
               // After a new source, ShowScrollButtons gets true when the content's display height
               // exceeds the box height.
               _inventoryItems.DataSource = value;

               if (ShowScrollButtons != null)
               {
                   ShowScrollButtons(this, _inventoryItems.Height < _inventoryItems.DisplayHeight);
               }
            }
        }

        public void SetNoStallMode()
        {
            _inventoryItems.SetNoStallMode();
        }

        /// <summary>
        /// Setting both indexes makes the template show the Notice button and active colors on that
        /// row.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            _inventoryItems.SelectedItemIndex = index;
            _inventoryItems.ClickedItemIndex = index;
        }

        public DateTime InventoryOpenTime
        {
            set { _inventoryItems.InventoryOpenTime = value; }
        }

        public override bool Selectable
        {
            get { return true; }
        }

        protected override void InitControl()
        {
            base.InitControl();
            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            // One template instance is given to the list box at the view's current size.
            _inventoryItems = new InventoryListBox(
                new ReadOnlyInventoryTemplate(), 0, 0, Width, Height)
            {
                HeaderFont = Skin.Current.GetFont(SkinFont.InventoryRowsHeader)
            };
            _inventoryItems.ButtonClick += OnButtonClick;
            // Every height change of the list re-checks whether scroll buttons are needed.
            _inventoryItems.HeightChanged += CheckHeight;
            Controls.Add(_inventoryItems);
        }

        public void CheckHeight()
        {
            if (ShowScrollButtons != null)
            {
                ShowScrollButtons(this, _inventoryItems.Height < _inventoryItems.DisplayHeight);
            }
        }

        public void OnButtonClick(object sender, Cybelor.EvraRen.FluidUI.Controls.CommandEventArgs e)
        {
            if (ButtonClick != null)
            {
                ButtonClick(this, e);
            }
        }

        public void RefreshList()
        {
            // Rebinds the list box and repaints so changed data shows.
            _inventoryItems.ResetBindingList();
            Invalidate();
        }

        /// <summary>
        /// Clamps an offset to 0..max, where max is the display height minus the box height divided
        /// by the vertical scale factor, never below 0. With display height 1000, height 400 and
        /// scale 2, max is 800; 900 becomes 800 and -50 becomes 0.
        /// </summary>
        int EnsureListTopOffset(int value)
        {
            if (value < 0)
            {
                value = 0;
            }
            else
            {
                var maxOffset = Math.Max(_inventoryItems.DisplayHeight - (int)(_inventoryItems.Height / _inventoryItems.ScaleFactor.Height), 0);
                if (value > maxOffset)
                {
                    value = maxOffset;
                }
            }
            return value;
        }

        public void CenterItem(int item)
        {
            // Subtracts half the box height from the top offset of entry item - 1, then clamps so
            // centering never scrolls past either end.
            int newTop = _inventoryItems.GetItemTopOffset(item - 1) - _inventoryItems.Height / 2;
            newTop = EnsureListTopOffset(newTop);
            _inventoryItems.TopOffset = newTop;
        }

        public void SetTopOffset(int value)
        {
            _inventoryItems.TopOffset = EnsureListTopOffset(value);
        }

        public int GetTopOffset()
        {
            return _inventoryItems.TopOffset;
        }

        #region IPagingListView Implementation
        /// <summary>
        /// Moves by one box height, clamps, and animates using the skin's scroll delay without
        /// acceleration; PageDown does the same downward.
        /// </summary>
        public void PageUp()
        {
            var newTop = EnsureListTopOffset(_inventoryItems.TopOffset - _inventoryItems.Height);
            _inventoryItems.AnimateTopOffset(newTop, Skin.Current.ScrollDelay,
                AnimationMode.UnAccelerated);
        }

        public void PageDown()
        {
            var newTop = EnsureListTopOffset(_inventoryItems.TopOffset + _inventoryItems.Height);
            _inventoryItems.AnimateTopOffset(newTop, Skin.Current.ScrollDelay,
                AnimationMode.UnAccelerated);
        }

        #endregion
    }
}
