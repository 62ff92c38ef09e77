/*
 * Defines the managed record for one detail entry of an inventory record, with its sequence, user,
 * stem position, GPS point and image count.
 */
using System;

using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[DataClass(IsManaged=true)]
	public class InventoryDetailDC : DataClass
	{
		/// <summary>
		/// Each detail gets a fresh ID and a local creation time. InventoryID stays Guid.Empty
		/// until the detail is attached.
		/// </summary>
		public InventoryDetailDC()
		{
			RecordID = Guid.NewGuid();
			Created = DateTime.Now;
		}

		[DataField]
		public Guid RecordID { get; set; }

		[DataField]
		public uint Flags { get; set; }

		[DataField]
		public DateTime Created { get; set; }
		
		/// <summary>
		/// Set by InventoryPackage.AddDetail to the parent record's RecordID.
		/// </summary>
		[DataField]
		public Guid InventoryID { get; set; }

		[DataField]
		public UInt16 Sequence { get; set; }


		[DataField]
		public Guid User { get; set; }


		[DataField]
		public byte StemPosition { get; set; }

		[DataField]
		public decimal GPSLatitude { get; set; }

		[DataField]
		public decimal GPSLongitude { get; set; }

		[DataField]
		public byte ImageCount { get; set; }
	}
}
