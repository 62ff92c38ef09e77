/*
 * Holds the current location and area, and builds a location from its downloaded package file;
 * package downloads are handed to a LocationPackageManager that this proxy owns. SetLocation
 * blocks until the package is present, builds a Location from the XML and announces it with
 * LocationChangedNotification. The route methods start the background download, either waiting for
 * it or not. A change to CurrentArea is broadcast as a loading message followed by
 * AreaChangedNotification.
 */
using System;
using System.IO;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Facade = Cybelor.EvraRen.MVC.Patterns.Facade;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class LocationProxy : global::Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        public const string LOCATION_PACKAGES_LOADED = "LocationProxy/Location_Packages_Loaded";
        public const string LOCATION_PACKAGES_LOADING = "LocationProxy/Location_Packages_Loading";

        public AutoResetEvent WaitForLocation = new AutoResetEvent(false);
        public Location CurrentLocation { get; set; }

        private readonly LocationPackageManager _packageManager;
        private Area _currentArea;

        public Area CurrentArea
        {
            get { return _currentArea; }
            set
            {
                // Assigning the same area again sends nothing.
                if (_currentArea != value)
                {
                    _currentArea = value;
                    SendNotification(new View.ShellLoadingNotification(true, "Loading area ..."));
                    SendNotification(new AreaChangedNotification(_currentArea));
                }
           }
        }

        public bool CanExitLocation { get; set; }

        public LocationProxy()
        {
            _packageManager = new LocationPackageManager(this);
            CanExitLocation = true;
        }

        public class LocationChangedNotification : Notification
        {
            public const string NAME = "Proxy/Location/Location_Changed";

            public LocationChangedNotification(Location vo) : base(NAME, vo)
            {
            }

            public LocationChangedNotification(Location vo, bool commitInventory)
                : base(NAME, vo)
            {
                CommitInventory = commitInventory;
            }

            public Location CurrentLocation
            {
                get { return (Location)Body; }
            }

            public bool CommitInventory { get; set; }
        }

        public class AreaChangedNotification : Notification
        {
            public const string NAME = "Proxy/Location/Area_Changed";

            public AreaChangedNotification(Area vo) : base(NAME, vo)
            {
            }

            /// <summary>
            /// Reads the static Location.Current, not the proxy's CurrentLocation.
            /// </summary>
            public Location CurrentLocation
            {
                get { return Location.Current; }
            }

            public bool SaveAdiacentData { get; set; }
        }

        /// <summary>
        /// Returns false only when the package could not be loaded in time. Every other outcome,
        /// including the dialogs and caught exceptions, returns true.
        /// </summary>
        public bool SetLocation(Guid? locationId, bool commitInventory)
        {
            try
            {
                // Cleared first, so every early return after this point leaves no current
                // location.
                CurrentLocation = null;
                if (locationId != null)
                {
                     // Blocks the caller for up to about 300 seconds while the worker fetches this
                     // location first.
                     var loaded = _packageManager.LoadLocation(locationId.Value);

                    if (!loaded)
                        return false;

                    var fsProxy = Facade.RetrieveProxy<FileSystemProxy>();
                    var subPath = Path.Combine("Locations", locationId + ".xml");
                    var xmlDoc = fsProxy.LoadXmlDataFile(subPath);
                    Location location;
                    try
                    {
                        // The root element of the package file must be LocationPackage.
                        location = new Location(xmlDoc["LocationPackage"]);

                    }
                    catch (NoLocationSettingsException)
                    {
                        SendNotification(new View.ShellModalDialogNotification(new View.MessageDialog
                        {
                            Message = "No location settings available.",
                            OkText = null,
                            CancelText = Localization.EspParkingStrings.CLOSE_TEXT
                        }));
                        // Returns without a changed notification, so listeners keep their previous
                        // state.
                        return true;
                    }

                    if (location.GetAreas().Count == 0)
                    {
                        SendNotification(new View.ShellModalDialogNotification(new View.MessageDialog
                        {
                            Message = "No areas are defined for this location.",
                            OkText = null,
                            CancelText = Localization.EspParkingStrings.CLOSE_TEXT
                        }));
                        // Clears the loading indicator before returning, because no changed
                        // notification follows.
                        SendNotification(new View.ShellLoadingNotification(false));
                        return true;
                    }

                    CurrentLocation = location;
                }
                // A null locationId comes straight here and announces a null current location.
                SendNotification(new LocationChangedNotification(CurrentLocation, commitInventory));
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                SendNotification(new View.ShellExceptionNotification(ex));
            }
            return true;
        }

        public bool SetLocation(Guid? locationId)
        {
            return SetLocation(locationId, false);
        }

        public void LoadLocationPackagesByRoute(Route route)
        {
            _packageManager.LoadRoute(route);

            // Polls every 100 ms. LoadRoute has already cleared AllLoaded, so the loop cannot exit
            // before the worker starts. Passing the route that is already current returns as soon
            // as AllLoaded is true.
            while (!_packageManager.AllLoaded)
                Thread.Sleep(100);
        }

        public void LoadLocationPackagesByRouteAsync(Route route)
        {
            _packageManager.LoadRoute(route);
           
        }

        public bool IsLocationLoaded(Guid locationID)
        {
            return _packageManager.IsLocationLoaded(locationID);
        }

        public void StopLoading()
        {
            _packageManager.StopLoading();
        }
    }
}
