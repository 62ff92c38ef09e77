/*
 * Defines the managed record for one parked vehicle's inventory entry: stall, plate tags, times,
 * payment amounts and links to detail and summary records. It can be filled from an InventoryVO
 * and summarises itself as tag plus total.
 */
using System;

using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[DataClass(IsManaged=true)]
	public class InventoryDC : DataClass
	{
		/// <summary>
		/// Defaults for a record made on the device: a new ID, local creation time, HonorBox as
		/// payment source, and Valid set to 1.
		/// </summary>
		public InventoryDC()
		{
			RecordID = Guid.NewGuid();
			Created = DateTime.Now;
			PaymentSource = Inventory.Model.PaymentSource.HonorBox;
			Valid = 1;
		}

		/// <summary>
		/// Formats with the current culture's currency, e.g. plate "ABC123" and total 6.5 gives
		/// "ABC123 - $6.50" under a US culture. A null tag leaves only " - $6.50".
		/// </summary>
		public override string ToString()
		{
			return PrimaryTag + " - " + TotalAmount.ToString("C");
		}

		/// <summary>
		/// This constructor does not run the default one, so every field comes from UpdateFromVO.
		/// Fields the VO does not supply keep their type defaults.
		/// </summary>
		public InventoryDC(InventoryVO vo)
		{
			UpdateFromVO(vo);
		}

		/// <summary>
		/// Overwrites only the mapped fields. StartTime, Flags, the detail links and count, tag
		/// types, ReplacesRecordID and NeedsPayProcessing keep their current values, so calling
		/// this on an existing record keeps its detail chain.
		/// </summary>
		public void UpdateFromVO(InventoryVO vo)
		{
			// A VO without an ID gets a fresh one, so the record can still be keyed. Other missing
			// IDs below become Guid.Empty instead.
			RecordID = vo.InventoryID != null ? (Guid)vo.InventoryID : Guid.NewGuid();
			Created = vo.RowCreated;
			AreaID = vo.AreaID;
			Stall = vo.Stall;
			Valid = 1;

			PaymentTime = DateHelper.ParseDateTimeOffset(vo.PaymentTime);
			PaymentUser = vo.PaymentUserID != null ? (Guid)vo.PaymentUserID : Guid.Empty;
			CashAmount = vo.Cash;
			CreditAmount = vo.Credit;
			ValidationAmount = vo.Validation;
			Custom1Amount = vo.Custom1;
			Custom2Amount = vo.Custom2;
			FirstSeen = DateHelper.ParseDateTimeOffset(vo.VehicleFirstSeenOn);
			LastSeen = DateHelper.ParseDateTimeOffset(vo.VehicleLastSeenOn);
			// A VO with no payment source is recorded as HonorBox, the same default as a new
			// record.
			PaymentSource = (ushort)(vo.PaymentSource ?? Model.PaymentSource.HonorBox);
			PrimaryTag = vo.Plate;
			InvSummaryID = vo.InvSummaryID != null ? (Guid)vo.InvSummaryID : Guid.Empty;
			EndTime = DateHelper.ParseDateTimeOffset(vo.ParkingExpiresOn);
			SecondaryTag = vo.SecondaryTag;
			TransactionID = vo.TransactionID != null ? (Guid)vo.TransactionID : Guid.Empty;
			NoticeID = vo.NoticeID != null ? (Guid)vo.NoticeID : Guid.Empty;
			// The VO's RateID is stored as RuleID.
			RuleID = vo.RateID != null ? (Guid)vo.RateID : Guid.Empty;
		}

		[DataField]
		public Guid RecordID { get; set; }

		[DataField]
		public uint Flags { get; set; }

		[DataField]
		public DateTime Created { get; set; }

		[DataField]
		public DateTime StartTime { get; set; }

		[DataField]
		public DateTime EndTime { get; set; }

		[DataField]
		public Guid AreaID { get; set; }

		/// <summary>
		/// Stall and both tags are fixed-length fields (12 and 20) with no encoding applied.
		/// </summary>
		[DataField("Stall", Length=12)]
		[EncodingType(EncodingTypeAttribute.SupportedTypes.None)]
		public string Stall { get; set; }

		[DataField]
		public Guid NoticeID { get; set; }

		[DataField]
		public byte Valid { get; set; }

		[DataField]
		public DateTime PaymentTime { get; set; }

		[DataField]
		public ushort PaymentSource { get; set; }

		[DataField]
		public Guid RuleID { get; set; }

		[DataField]
		public Guid PaymentUser { get; set; }

		[DataField]
		public decimal CashAmount { get; set; }

		[DataField]
		public decimal CreditAmount { get; set; }

		[DataField]
		public decimal ValidationAmount { get; set; }

		[DataField]
		public decimal Custom1Amount { get; set; }

		[DataField]
		public decimal Custom2Amount { get; set; }

		[DataField]
		public DateTime FirstSeen { get; set; }

		[DataField]
		public DateTime LastSeen { get; set; }

		/// <summary>
		/// AddDetail on InventoryPackage keeps the first and last detail IDs and the count in step
		/// with the package's detail list.
		/// </summary>
		[DataField]
		public Guid DetailFirstRecord { get; set; }

		[DataField]
		public Guid DetailLastRecord { get; set; }

		[DataField]
		public UInt16 DetailRecordCount { get; set; }

		[DataField("PrimaryTag", Length = 20)]
		[EncodingType(EncodingTypeAttribute.SupportedTypes.None)]
		public string PrimaryTag{ get; set; }

		[DataField]
		public byte PrimaryTagType { get; set; }

		[DataField("SecondaryTag", Length = 20)]
		[EncodingType(EncodingTypeAttribute.SupportedTypes.None)]
		public string SecondaryTag { get; set; }

		[DataField]
		public byte SecondaryTagType { get; set; }

		[DataField]
		public Guid InvSummaryID { get; set; }

		[DataField]
		public Guid ReplacesRecordID { get; set; }

		[DataField]
		public bool NeedsPayProcessing { get; set; }

		[DataField]
		public Guid TransactionID { get; set; }

		/// <summary>
		/// Computed, not stored, because it has no DataField. For example, cash 2.00, credit 3.50
		/// and validation 1.00 give 6.50.
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				return CashAmount + CreditAmount + Custom1Amount + Custom2Amount + ValidationAmount;
			}
		}
	}
}
