namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// The state of the GPS device.
  /// </summary>
  public interface IGpsDeviceState
  {
    GpsServiceState DeviceState { get; }
  }
}
