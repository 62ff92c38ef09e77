using System;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    /// <summary>
    /// Inventory File Actions class; 
    /// </summary>
    /// <remarks>
    /// Mostly exists to tell the sync engine what action needs to happen to the
    /// inventory file.
    /// 
    /// </remarks>
    public class Actions
    {
        public IInventoryFileItem File;
        public InventoryFileActions Action;

        public Actions(IInventoryFileItem file, InventoryFileActions action)
        {
            File = file;
            Action = action;
        }
    }
}
