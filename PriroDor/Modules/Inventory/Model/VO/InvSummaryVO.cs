/*
 * XML-serializable summary of one inventory session: who ran it, where, when it started and was
 * committed, the money totals by payment kind, and the counts of payments and vehicles.
 * ArrayOfInvSummaryVO wraps a list in an Items element of InvSummaryVO entries. Members marked
 * IsNullable are written as nil elements when null rather than left out.
 */
using System;
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InvSummaryVO
    {
        [XmlElement(IsNullable = true)]
        public Guid? InvSummaryID { get; set; }

        public DateTime RowCreated { get; set; }

        public int RowStatus { get; set; }

        ///<summary>
        /// 管理公司的ID
        /// </summary>
        [XmlElement(IsNullable = true)]
        public int? OrgID { get; set; }

        [XmlElement(IsNullable = true)]
        public Guid? LocationID { get; set; }

        /// <summary>
        /// StartedOn and CommittedOn are strings, not DateTime, so their format is set by the
        /// sender and callers parse them.
        /// </summary>
        public string StartedOn { get; set; }

        public string CommittedOn { get; set; }

        /// <summary>
        /// 盘点现金总额
        /// </summary>
        public decimal CashTotal { get; set; }

        /// <summary>
        /// 刷卡总额
        /// </summary>
        public decimal CreditTotal { get; set; }

        /// <summary>
        /// 验证总额
        /// </summary>
        public decimal ValidationTotal { get; set; }

        public decimal Custom1Total { get; set; }

        public decimal Custom2Total { get; set; }

        /// <summary>
        /// 用户标识
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Guid? UserID { get; set; }

        /// <summary>
        /// 盘点收费条数
        /// </summary>
        [XmlElement(IsNullable = true)]
        public int? PaymentsRecorded { get; set; }
        /// <summary>
        /// 盘点车辆数目
        /// </summary>
        [XmlElement(IsNullable = true)]
        public int? VehiclesRecorded { get; set; }

        /// <summary>
        /// 盘点所得的总款
        /// </summary>
        public decimal NewMoney { get; set; }
        /// <summary>
        /// 前次盘点的总款
        /// </summary>
        public decimal OldMoney { get; set; }

        /// <summary>
        /// Identifies the device that recorded the session, as a plain string.
        /// </summary>
        public string DeviceID { get; set; }
    }

    [XmlRoot("ArrayOfInvSummaryVO")]
    public class ArrayOfInvSummaryVO
    {
        [XmlArray("Items")]
        [XmlArrayItem("InvSummaryVO", typeof(InvSummaryVO))]
        public InvSummaryVO[] Items { get; set; }
    }
}
