/*
 * Holds one stored blob: its ID, row timestamps and status, a type number, the raw bytes and the
 * source file name.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Common.Model.VO
{
	public class BlobVO
	{
		#region Properties
		public Guid BlobID { get; set; }
		public DateTime RowCreated { get; set; }
		public DateTime RowModified { get; set; }
		public int RowStatus { get; set; }
		public int BlobTypeID { get; set; }
		public byte[] Data { get; set; }
		public string SourceFileName { get; set; }
		#endregion
	}
}
