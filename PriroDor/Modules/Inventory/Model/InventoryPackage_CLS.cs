/*
 * Bundles one inventory record with its detail records, a stall value and its positions in the
 * file and display list. It keeps the parent's detail links in step as details are added, and
 * offers a copy that does not share the record or the list.
 */
using System;
using System.Collections.Generic;
using ParkingLib.Stalls;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	public class InventoryPackage : ICloneable
	{

		public StallNumber StallDetail;

		/// <summary>
		/// Reads the record's dirty flag, or false when there is no record. Assigning false does
		/// nothing: the setter can only mark the record dirty.
		/// </summary>
		public bool Dirty
		{
			get
			{
				return Inventory != null ? Inventory.RecordInfo.IsDirty() : false;
			}
			set
			{
				if (Inventory != null)
				{
					if (value) { Inventory.RecordInfo.MarkAsDirty(); }
				}
			}
		}

		public long RecordNumber;
		public int DisplayListIndex;

		public InventoryDC Inventory;
		public List<InventoryDetailDC> Details;

		/// <summary>
		/// Needs both Inventory and Details set. For example, adding A, B, C gives first A, last C
		/// and count 3. The UInt16 count wraps to 0 past 65535.
		/// </summary>
		public void AddDetail(InventoryDetailDC detailRecord)
		{
			if (Inventory.DetailFirstRecord == Guid.Empty)
			{
				Inventory.DetailFirstRecord = detailRecord.RecordID;
			}

			Inventory.DetailRecordCount++;
			Inventory.DetailLastRecord = detailRecord.RecordID;

			detailRecord.InventoryID = Inventory.RecordID;

			Details.Add(detailRecord);
		}

		/// <summary>
		/// The copy gets its own Inventory and a new list of cloned details, so edits to it leave
		/// the original's record and list alone. StallDetail and the index fields are copied as
		/// they are.
		/// </summary>
		public InventoryPackage Clone()
		{
			InventoryPackage returnItem = (InventoryPackage)MemberwiseClone();

			// Make new copies
			returnItem.Inventory = (InventoryDC)Inventory.Clone();
			returnItem.Details = new List<InventoryDetailDC>();

			foreach (var item in Details)
			{
				returnItem.Details.Add((InventoryDetailDC)item.Clone());
			}

			return returnItem;
		}

		#region ICloneable Members

		/// <summary>
		/// Shallow copy through the interface: the result shares the same Inventory object and
		/// Details list as this package.
		/// </summary>
		object ICloneable.Clone()
		{
			// Just a shallow copy
			return this.MemberwiseClone();
		}

		#endregion
	}
}
