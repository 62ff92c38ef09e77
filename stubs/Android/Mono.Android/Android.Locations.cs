// Stand-in for Xamarin's Mono.Android: Android.Locations; fixes come from the host's gps command.
using System.Collections.Generic;
using Android.Host;
using Android.OS;

namespace Android.Locations
{
    public enum Accuracy
    {
        Fine = 1,
        Coarse = 2
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public float Accuracy { get; set; }

        public float Bearing { get; set; }

        public float Speed { get; set; }

        public long Time { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        internal readonly List<ILocationListener> Listeners = new List<ILocationListener>();
        internal Location LastLocation;

        internal LocationManager()
        {
        }

        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { GpsProvider };

        public Location GetLastKnownLocation(string provider) => LastLocation;

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (Listeners)
                if (!Listeners.Contains(listener))
                    Listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (Listeners)
                Listeners.Remove(listener);
        }
    }
}
