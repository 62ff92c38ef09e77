/*
 * Pairs an underlying value with the text shown for it.
 */
namespace Cybelor.PriroDor.Mobile.Common.View.Input
{
	public interface IDisplayItem
	{
		object Value { get; set; }
		string DisplayValue { get; set; }
	}
}
