namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
}
