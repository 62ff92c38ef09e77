/*
 * Holds one activity record for XML serialization; properties marked IsNullable are written as nil
 * elements when null rather than left out, while ActivityDate is kept as a string.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Common.Model.VO
{
	public class ActivityVO
	{
		#region Properties

		public Guid ActivityID { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public DateTime? RowCreated { get; set; }

		public int ActivityTypeID { get; set; }

		public string ActivityDate { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public Guid? UserID { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public Guid? LocationID { get; set; }

		public string DeviceID { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public double? GPSLatitude { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public double? GPSLongitude { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public Int64? Int64Data { get; set; }

		public string StringData { get; set; }

		[System.Xml.Serialization.XmlElement(IsNullable = true)]
		public Guid? GuidData { get; set; }
		#endregion
	}
}
