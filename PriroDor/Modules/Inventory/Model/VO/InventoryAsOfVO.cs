/*
 * Links an inventory record to a summary with a ValidAsOf string, plus an XML wrapper that holds
 * such links under Items.
 */
using System;
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InventoryAsOfVO
    {
        public Guid InventoryID { get; set; }

        public string ValidAsOf { get; set; }

        public Guid InvSummaryID { get; set; }
    }

    [XmlRoot("ArrayOfInventoryAsOfVO")]
    public class ArrayOfInventoryAsOfVO
    {
        [XmlArray("Items")]
        [XmlArrayItem("InventoryAsOfVO", typeof(InventoryAsOfVO))]
        public InventoryAsOfVO[] Items { get; set; }
    }
}
