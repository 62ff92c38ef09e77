/*
 * Stored GPS fix: when it was recorded, latitude and longitude as decimals, and a device id.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  [DataClass(IsManaged = true)]
  public class GPSDataDC : DataClass
  {
    [DataField]
    public DateTime DateRecorded
    {
      get;
      set;
    }

    [DataField]
    public decimal Latitude
    {
      get;
      set;
    }

    [DataField]
    public decimal Longitude
    {
      get;
      set;
    }

    /// <summary>
    /// DeviceID is stored as ASCII with a declared length of 10, separately from the encoding of
    /// other fields.
    /// </summary>
    [EncodingType(EncodingTypeAttribute.SupportedTypes.ASCII)]
    [DataField("DeviceID", Length = 10)]
    public string DeviceID
    {
      get;
      set;
    }
  }
}
