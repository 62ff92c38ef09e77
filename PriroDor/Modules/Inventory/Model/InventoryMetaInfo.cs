using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	/// <summary>
	/// Certain infomation is stored in the main file
	/// This is almost like a meta data for a file itself
	/// but that any other files could consult as well
	/// </summary>
	public class InventoryFileMetaInfo : DataClass
	{
		[DataField]
		public DateTime FileCreated { get; set; }

		[DataField]
		public DateTime FileModified { get; set; }

		[DataField]
		public byte FileDirty { get; set; }
	}


	/// <summary>
	/// Kept as the persistent header of InventoryBinaryFile. All of its DateTimes start at
	/// DateTime.MinValue until set.
	/// </summary>
	public class InventoryFileHeaderDataClass : DataClass
	{
		[DataField]
		public DateTime InventoryOpenTime { get; set; }

		[DataField]
		public DateTime InventoryCommitTime { get; set; }

		[DataField]
		public int InventoryState { get; set; }

		[DataField]
		public DateTime LastExternalPaymentCheck { get; set; }
	}
}
