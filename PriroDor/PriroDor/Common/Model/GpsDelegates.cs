/*
 * Event handler signatures for GPS device state and location changes.
 */
namespace PriroDor.Common.Model
{
    using Cybelor.EvraRen.Gps;

    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
}
