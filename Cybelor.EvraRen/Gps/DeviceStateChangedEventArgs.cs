using System;

namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// A change of the GPS device's state.
  /// </summary>
  public class DeviceStateChangedEventArgs : EventArgs
  {
    public DeviceStateChangedEventArgs(IGpsDeviceState deviceState)
    {
      DeviceState = deviceState;
    }

    public IGpsDeviceState DeviceState { get; private set; }
  }
}
