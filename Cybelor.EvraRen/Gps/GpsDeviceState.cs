namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// The state of the GPS device, as the location service last heard it.
  /// </summary>
  public class GpsDeviceState : IGpsDeviceState
  {
    public GpsServiceState DeviceState { get; set; }
  }
}
