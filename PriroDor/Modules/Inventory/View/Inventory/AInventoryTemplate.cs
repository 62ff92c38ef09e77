/*
 * Base list-item template that passes button clicks on through its ButtonClick event only while
 * the parent InventoryListBox has an item expanded.
 */
using System;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Adapters;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class AInventoryTemplate : FluidTemplate
    {
        /// <summary>
        /// 触发事件名称 ButtonClick事件
        /// </summary>
        public event EventHandler<EventArgs> ButtonClick;

        protected InventoryListBox ParentBox
        {
            get
            {
                return this.Parent as InventoryListBox;
            }
        }
        public AInventoryTemplate()
            : base()
        {
            
        }

        public AInventoryTemplate(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
            
        }

        /// <summary>
        /// The sender and arguments are passed on unchanged. With no subscribers, or with no item
        /// expanded, the click is dropped.
        /// </summary>
        public void OnButtonClick(object sender, EventArgs e)
        {
            if (ParentBox.ItemExpanded && ButtonClick != null)
            {
                ButtonClick(sender, e);
            }
        }
    }
}
