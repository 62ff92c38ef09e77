using Android.Locations;

namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// A position taken from an Android location fix; with no fix (null) neither coordinate is valid.
  /// </summary>
  public class GpsPosition : IGpsPosition
  {
    public GpsPosition(Location location)
    {
      if (location == null)
      {
        return;
      }

      Latitude = location.Latitude;
      Longitude = location.Longitude;
      LatitudeValid = true;
      LongitudeValid = true;
    }

    public double Latitude { get; private set; }

    public double Longitude { get; private set; }

    public bool LatitudeValid { get; private set; }

    public bool LongitudeValid { get; private set; }
  }
}
