/*
 * Pairs an item type name with a count of items.
 */
namespace Cybelor.PriroDor.Mobile.Common.Model
{
     public class SyncReportItem
     {
          public string ItemType { get; set; }
          public int ItemCount { get; set; }
     }
}
