/*
 * Declares the non-delimited UTF-8 binary file type for inventory summary records, passing the
 * file name and record type to the BinaryFile base.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	[BinaryFile(2, IsDelimited = false)]
	[EncodingType( EncodingTypeAttribute.SupportedTypes.UTF8)]
	public class InvSummaryBinaryFile:BinaryFile
	{
		public InvSummaryBinaryFile(string fileName, Type dataClassType)
			: base(fileName, dataClassType)
		{

		}
	}
}
