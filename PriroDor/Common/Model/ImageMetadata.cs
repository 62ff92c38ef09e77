/*
 * Plain holder for an image's UTC capture time, an offset value and the capture coordinates;
 * nothing here converts or checks them.
 */
using System;


namespace Cybelor.PriroDor.Mobile.Common.Model
{
  public class ImageMetadata
  {
    public DateTime UtcDate
    {
      get;
      set;
    }

    public long UTCOffset
    {
      get;
      set;
    }

    public double Latitude
    {
      get;
      set;
    }

    public double Longitude
    {
      get;
      set;
    }

  }
}
