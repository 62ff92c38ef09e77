using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Gps;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace PriroDor.Common.Model
{
    [Service]
    public class GpsService : Service, ILocationListener
    {
        private readonly GpsDeviceState _deviceState = new GpsDeviceState();
        private LocationManager _locationManager;
        private string _locationProvider;
        private bool _open;

        public override void OnCreate()
        {
            DebugLog.WriteInfo("Creating location manager.");
            _locationManager = (LocationManager) Application.Context.GetSystemService(LocationService);
            var criteria = new Criteria()
                               {
                                   Accuracy = Accuracy.Fine
                               };

            var locationProviders = _locationManager.GetProviders(criteria, true);
            DebugLog.WriteInfo("Found following locationProviders: {0}", locationProviders);

            if(locationProviders != null && locationProviders.Any())
            {
                _locationProvider = locationProviders.First();
            }
            else
            {
                _locationProvider = string.Empty;
            }

            var gpsProxy = Facade.Instance.RetrieveProxy<GpsProxy>();
            DeviceStateChanged += gpsProxy.GPSDeviceStateChanged;
            LocationChanged += gpsProxy.GPSLocationChanged;
            base.OnCreate();
        }

        #region IGpsService Members

        public void Open()
        {
            
        }

        public override void OnDestroy()
        {
            _locationManager.RemoveUpdates(this);
            base.OnDestroy();
        }

        public void Close()
        {
            _locationManager.RemoveUpdates(this);
        }

        public GpsPosition GetPosition()
        {
            return GetPosition(TimeSpan.Zero);
        }
        public GpsPosition GetPosition(TimeSpan maxAge)
        {
            GpsPosition position = null;
            if(_open)
            {
                var location = _locationManager.GetLastKnownLocation(_locationProvider);
                position = new GpsPosition(location);
            }
            return position;
        }
        public GpsDeviceState GetDeviceState()
        {
            return _deviceState;
        }
        #endregion

        private void CreateGpsEventThread()
        {
            if(String.IsNullOrEmpty(_locationProvider))
            {
                return;
            }
            _locationManager.RequestLocationUpdates(_locationProvider, 0, 0, this);
        }

        #region ILocationListener Members

        public void OnLocationChanged(Location location)
        {
            if(LocationChangedEvent != null)
            {
                LocationChangedEvent(this, new LocationChangedEventArgs(new GpsPosition(location)));
            }
        }
        public void OnProviderDisabled(string provider)
        {
            _open = false;
        }
        public void OnProviderEnabled(string provider)
        {
            _open = true;
            _locationProvider = provider;
            CreateGpsEventThread();
        }
        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            _deviceState.DeviceState = (status == Availability.Available) ? GpsServiceState.Connected : GpsServiceState.Disconnected;
            if(DeviceStateChangedEvent != null)
            {
                DeviceStateChangedEvent(this, new DeviceStateChangedEventArgs(_deviceState));
            }
        }
        #endregion
        #region IGpsService Members

        private event LocationChangedEventHandler LocationChangedEvent;
        public event LocationChangedEventHandler LocationChanged
        {
            add
            {
                LocationChangedEvent += value;
                CreateGpsEventThread();
            }

            remove
            {
                LocationChangedEvent -= value;
            }
        }
        private event DeviceStateChangedEventHandler DeviceStateChangedEvent;
        public event DeviceStateChangedEventHandler DeviceStateChanged
        {
            add
            {
                DeviceStateChangedEvent += value;
                CreateGpsEventThread();
            }

            remove
            {
                DeviceStateChangedEvent -= value;
            }
        }

        #endregion

        ~GpsService()
        {
            Close();
        }

        public bool Opened
        {
            get { return _locationProvider != string.Empty; }
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}
