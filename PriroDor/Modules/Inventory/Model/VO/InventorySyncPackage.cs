/*
 * Bundles the latest summary and inventory records for one sync, with a HasData flag set by the
 * sender.
 */
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InventorySyncPackage
    {
        public InventorySummaryItemVO LatestInventorySummary;

        [XmlArray("InventoryRecords")]
        [XmlArrayItem("InventoryVO", typeof(InventoryVO))]
        public InventoryVO[] InventoryRecords;

        public bool HasData;
    }
}
