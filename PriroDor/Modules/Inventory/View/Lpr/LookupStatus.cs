/*
 * Declares enums for the chosen inventory action and a lookup's progress or result.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Lpr
{
    public enum InventoryAction 
    {
        Notice,
        Permit,
        InventoryEntry,
    }

    public enum LookupStatus
    {
        Loading,
        Disconnected,
        NotFound,
        Valid,
    }
}
