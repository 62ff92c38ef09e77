/*
 * Defines a managed record that links an inventory ID to a GoodAsOf time and a summary ID. With no
 * constructor, its IDs start as Guid.Empty and its time as DateTime.MinValue.
 */
using System;

using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[DataClass(IsManaged=true)]
	public class InventoryAsOfDC : DataClass
	{
		[DataField]
		public Guid InventoryID { get; set; }

		[DataField]
		public DateTime GoodAsOf { get; set; }

		[DataField]
		public Guid InvSummaryID { get; set; }
	}

}
