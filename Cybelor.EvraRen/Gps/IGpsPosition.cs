namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// A position fix, with a flag for each coordinate that says whether it holds a value.
  /// </summary>
  public interface IGpsPosition
  {
    double Latitude { get; }

    double Longitude { get; }

    bool LatitudeValid { get; }

    bool LongitudeValid { get; }
  }
}
