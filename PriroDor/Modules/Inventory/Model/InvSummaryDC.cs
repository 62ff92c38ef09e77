/*
 * Defines the managed record for one inventory summary, with its owner, location, user, start and
 * commit times, per-tender money totals, and counts of payments and vehicles recorded.
 */
using System;
using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[DataClass(IsManaged=true)]
	public class InvSummaryDC:DataClass
	{
		/// <summary>
		/// Every new summary gets a fresh ID and a UTC creation time. RowModified, StartedOn and
		/// CommittedOn stay at DateTime.MinValue until they are set. Totals and counts start at
		/// zero.
		/// </summary>
		public InvSummaryDC()
		{
			InvSummaryID = Guid.NewGuid();
			RowCreated = DateTime.UtcNow;
		}
		[DataField]
		public Guid InvSummaryID { get; set; }

		[DataField]
		public DateTime RowCreated { get; set; }

		[DataField]
		public DateTime RowModified { get; set; }

		[DataField]
		public uint OrgID { get; set; }

		[DataField]
		public Guid LocationID { get; set; }

		[DataField]
		public DateTime StartedOn { get; set; }

		[DataField]
		public DateTime CommittedOn { get; set; }

		[DataField]
		public decimal CashTotal { get; set; }
		
		[DataField]
		public decimal CreditTotal { get; set; }

		[DataField]
		public decimal ValidationTotal { get; set; }

		[DataField]
		public decimal Custom1Total { get; set; }

		[DataField]
		public decimal Custom2Total { get; set; }

		[DataField]
		public Guid UserID { get; set; }


		[DataField]
		public uint PaymentsRecorded { get; set; }


		[DataField]
		public uint VehiclesRecorded { get; set; }

		[DataField]
		public decimal OldMoney { get; set; }

	}
}
