namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// Whether the location provider is available.
  /// </summary>
  public enum GpsServiceState
  {
    Disconnected,
    Connected
  }
}
