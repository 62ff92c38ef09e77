/*
 * Holds one GPS fix, with a constructor that copies its four fields from a GPSDataDC, plus a
 * wrapper that serializes a list of fixes.
 */
using System;
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Common.Model.VO
{
	public class GPSDataVO
	{
		public GPSDataVO()
		{
		}
		/// <summary>
		/// A null dc throws a NullReferenceException on the first field access.
		/// </summary>
		public GPSDataVO(GPSDataDC dc)
		{
			DateRecorded = dc.DateRecorded;
			Latitude = dc.Latitude;
			Longitude = dc.Longitude;
			DeviceID = dc.DeviceID;
		}
		public DateTime DateRecorded { get; set; }
		public decimal Latitude { get; set; }
		public decimal Longitude { get; set; }
		public string DeviceID { get; set; }
	}

	/// <summary>
	/// The root is named ArrayOfGPSDataVO and each fix is written as a GPSDataVO element under
	/// Items.
	/// </summary>
	[XmlRoot("ArrayOfGPSDataVO")]
	public class ArrayOfGPSData
	{
		[XmlArrayItem("GPSDataVO", typeof(GPSDataVO))]
		[XmlArray("Items")]
		public GPSDataVO[]  Items { get; set; }
	}
}
