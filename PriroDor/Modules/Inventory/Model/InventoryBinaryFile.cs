/*
 * Declares three non-delimited UTF-8 binary file types, for inventory records, their detail
 * records and as-of records. Each passes its file name and record type to the BinaryFile base. The
 * types differ in the number given to the BinaryFile attribute. Only the main inventory file
 * carries a header.
 */
using System;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.PriroDor.Mobile.Common.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[EncodingType(EncodingTypeAttribute.SupportedTypes.UTF8)]
	[BinaryFile(11, IsDelimited = false)]
	public class InventoryBinaryFile : BinaryFile
	{
		/// <summary>
		/// The header is created with each file object, so it holds defaults (times at
		/// DateTime.MinValue, state 0) until set. Its meta attribute marks it persistent and safe.
		/// </summary>
		[BinaryFileMeta("Safe", IsPersistent = true, IsSafe = true)]
		public InventoryFileHeaderDataClass InventoryFileHeader = new InventoryFileHeaderDataClass();

		public InventoryBinaryFile(string fileName, Type dataClassType): base(fileName, dataClassType)
		{

		}
	}

	[BinaryFile(3, IsDelimited = false)]
	[EncodingType(EncodingTypeAttribute.SupportedTypes.UTF8)]
	public class InventoryDetailBinaryFile : BinaryFile
	{
		public InventoryDetailBinaryFile(string fileName, Type dataClassType)
			: base(fileName, dataClassType)
		{

		}
	}



	[EncodingType(EncodingTypeAttribute.SupportedTypes.UTF8)]
	[BinaryFile(4, IsDelimited = false)]
	public class InventoryAsOfFile : BinaryFile
	{
		public InventoryAsOfFile(string fileName, Type dataClassType)
			: base(fileName, dataClassType)
		{

		}
	}
}
