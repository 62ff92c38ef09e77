/*
 * Group header for the inventory list that holds only a title, set through the constructor or the
 * Title property.
 */
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class InventoryHeader : IGroupHeader
    {
        public InventoryHeader()
        { }

        public InventoryHeader(string title)
        {
            this.Title = title;
        }


        #region IGroupHeader 成员

        public string Title
        {
            get;
            set;
        }

        #endregion
    }
}
