/*
 * Describes one inventory session as a list item. It adds location and user names to their ids,
 * money totals by kind, and counts of payments, vehicles and payments by source. Unlike
 * InvSummaryVO, the counts are plain ints, so a missing element reads as 0 rather than null.
 * ArrayOfInventorySummaryItemVO wraps a list under Items.
 */
using System;
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class InventorySummaryItemVO
    {
        [XmlElement(IsNullable = true)]
        public Guid? InventorySummaryItemID { get; set; }

        /// <summary>
        /// StartedOn and CommittedOn are strings, so callers parse them in the sender's format.
        /// </summary>
        public string StartedOn { get; set; }

        public string CommittedOn { get; set; }

        /// <summary>
        /// 用户记录盘点时收到的现金总额
        /// </summary>
        public decimal CashTotal { get; set; }

        /// <summary>
        /// 用户记录盘点时刷卡的总额
        /// </summary>
        public decimal CreditTotal { get; set; }

        /// <summary>
        /// 用户记录盘点时收到的验证总额
        /// </summary>
        public decimal ValidationTotal { get; set; }

        /// <summary>
        /// 用户记录盘点时自定义的
        /// </summary>
        public decimal Custom1Total { get; set; }

        /// <summary>
        /// 用户记录盘点时自定义的
        /// </summary>
        public decimal Custom2Total { get; set; }

        [XmlElement(IsNullable = true)]
        public Guid? LocationID { get; set; }

        public string LocationName { get; set; }

        [XmlElement(IsNullable = true)]
        public Guid? UserID { get; set; }
        public string UserName { get; set; }

        public int PaymentsRecorded { get; set; }

        public int VehiclesRecorded { get; set; }

        /// <summary>
        /// The four By counts are separate fields; nothing here checks that they add up to
        /// PaymentsRecorded.
        /// </summary>
        public int ByHonorBox { get; set; }

        public int ByPayBox { get; set; }

        public int ByPhone { get; set; }

        public int ByOnlineServer { get; set; }
    }

    [XmlRoot("ArrayOfInventorySummaryItemVO")]
    public class ArrayOfInventorySummaryItemVO
    {
        [XmlArray("Items")]
        [XmlArrayItem("InventorySummaryItemVO", typeof(InventorySummaryItemVO))]
        public InventorySummaryItemVO[] Items { get; set; }
    }
}
