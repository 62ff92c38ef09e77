/*
 * XML-serializable inventory record for one stall at a location. It holds the vehicle and permit
 * ids, the stall, row, plate and state, and the payment source, time and amounts split by kind. It
 * also holds when the vehicle was first and last seen, when parking expires, and the summary the
 * record belongs to. ReadOnlyInventoryFileItem receives arrays of these from the service, builds
 * an InventoryDC from each, and tracks the newest change through RowModified. ArrayOfInventoryVO
 * wraps a list under Items.
 */
using System;
using System.Xml.Serialization;
using ParkingLib.Stalls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InventoryVO
    {
        /// <summary>
        /// 盘点记录ID
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Guid? InventoryID { get; set; }

        public DateTime RowCreated { get; set; }

        /// <summary>
        /// ReadOnlyInventoryFileItem keeps the largest value seen and passes it to
        /// GetChangedInventoryItemsSince as the start of the next query.
        /// </summary>
        public DateTime RowModified { get; set; }

        /// <summary>
        /// 停车行的行状态
        /// </summary>
        public int RowStatus { get; set; }

        /// <summary>
        /// 场站ID
        /// </summary>
        public Guid LocationID { get; set; }

        /// <summary>
        /// 场车辆ID
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Guid? ParkerVehicleID { get; set; }
        /// <summary>
        /// 停车许可证ID
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Guid? PermitID { get; set; }

        /// <summary>
        /// 停车区域ID
        /// </summary>
        public Guid AreaID { get; set; }

        /// <summary>
        /// 车位号
        /// </summary>
        public string Stall { get; set; }
        /// <summary>
        /// 停靠点所在的行数
        /// </summary>
        public string Row { get; set; }
        /// <summary>
        /// 车辆的车牌号
        /// </summary>
        public string Plate { get; set; }
        /// <summary>
        /// 车辆车牌号所在的州名称
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 缴费的来源方式
        /// </summary>
        [XmlElement(IsNullable = true)]
        public int? PaymentSource { get; set; }
        /// <summary>
        /// 缴费时间
        /// </summary>
        public string PaymentTime { get; set; }
        [XmlElement(IsNullable = true)]
        public Guid? PaymentUserID { get; set; }
        [XmlElement(IsNullable = true)]
        public Guid? RateID { get; set; }

        /// <summary>
        /// 用现金为方式收取的金额
        /// </summary>
        public decimal Cash { get; set; }
        /// <summary>
        /// 刷卡的金额
        /// </summary>
        public decimal Credit { get; set; }
        /// <summary>
        /// 验证方式的折扣金额
        /// </summary>
        public decimal Validation { get; set; }
        /// <summary>
        /// 字段 自定义1的金额
        /// </summary>
        public decimal Custom1 { get; set; }
        /// <summary>
        /// 字段 自定义2的金额
        /// </summary>
        public decimal Custom2 { get; set; }
        /// <summary>
        /// Nullable and kept apart from the five amount fields; nothing here computes it, so Cash 2
        /// plus Credit 3 does not set it to 5.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public decimal? TotalPaid { get; set; }

        /// <summary>
        /// 第一次检查到车辆的日期
        /// </summary>
        public string VehicleFirstSeenOn { get; set; }
        /// <summary>
        /// 最近一次检查到车辆的日期
        /// </summary>
        public string VehicleLastSeenOn { get; set; }
        /// <summary>
        /// InventoryDate is a DateTime, while ParkingExpiresOn and the other time fields are
        /// strings that the caller parses.
        /// </summary>
        public DateTime InventoryDate { get; set; }
        public string ParkingExpiresOn { get; set; }

        /// <summary>
        /// Ties the record to the InvSummaryVO with the same id when one exists.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Guid? InvSummaryID { get; set; }

        public string PaymentTrxNum { get; set; }

        public string InventoryStartedOn { get; set; }


        public string SecondaryTag { get; set; }


        public string DeviceID { get; set; }

        #region Compatibility

        [XmlElement(IsNullable = true)]
        public Guid? ReplacesRecordID { get; set; }

        public bool NeedsPayProcessing { get; set; }

        public Guid? TransactionID { get; set; }

        #endregion


        #region unknown

        public Guid? NoticeID { get; set; }


        public long Seq { get; set; }
        #endregion
    }

    [XmlRoot("ArrayOfInventoryVO")]
    public class ArrayOfInventoryVO
    {
        [XmlArray("Items")]
        [XmlArrayItem("InventoryVO", typeof(InventoryVO))]
        public InventoryVO[] Items { get; set; }
    }


}
