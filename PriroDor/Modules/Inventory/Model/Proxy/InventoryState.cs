namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    public class InventoryState
    {
        public const int Unknown = 0;
        public const int Stale = 4;         // Server data is more recent than our commit seq
        public const int Loaded = 1;        // We have loaded X summaries into our in-memory InventoryArray
        public const int Modified = 2;      // We have made changes locally since the last load/commit
        public const int Committed = 3;     // We have committed all our changes to the server and are fully synced up
        public const int Pending = (int)InventoryFileItemState.Dirty;         // Records changed since the inventory was opened, not yet committed
        public const int Downloaded = (int)InventoryFileItemState.Updating;   // The last download did not complete: the data is what was downloaded before
    }
}
