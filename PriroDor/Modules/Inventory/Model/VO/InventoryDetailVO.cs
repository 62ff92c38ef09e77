/*
 * Carries one detail for an inventory record: the record it belongs to, when the vehicle was seen,
 * the device and a valve stem position. ArrayOfInventoryDetailVO wraps a list for XML
 * serialization.
 */
using System;
using System.Xml.Serialization;
using ParkingLib.Stalls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InventoryDetailVO
    {
        /// <summary>
        /// SQL Server 原始ID
        /// </summary>
        public Guid InventoryDetailID { get; set; }

        public DateTime RowCreated { get; set; }

        [XmlElement(IsNullable = true)]
        public Guid? InventoryID { get; set; }

        [XmlElement(IsNullable = true)]
        public int? ValveStemPos { get; set; }

        /// <summary>
        /// A string rather than a DateTime, so the sender decides its format.
        /// </summary>
        public string VehicleSeenOn { get; set; }

        public string DeviceID { get; set; }
    }

    [XmlRoot("ArrayOfInventoryDetailVO")]
    public class ArrayOfInventoryDetailVO
    {
        public ArrayOfInventoryDetailVO()
        {

        }

        [XmlArray("Items")]
        [XmlArrayItem("InventoryDetailVO", typeof(InventoryDetailVO))]
        public InventoryDetailVO[] Items { get; set; }
    }
}
