/*
 * Downloads the location package XML for each location on a route, on a thread-pool worker, and
 * lets one location jump the queue. LoadRoute stops any running pass, resets the shared flags and
 * queues LoadPackages. LoadLocation and LoadLocationAsync set _priorityLocation, which the worker
 * reads between items. _stopLoading, _allLoaded and an AutoResetEvent coordinate the worker with
 * StopLoading. A package is rewritten locally only when the server answers with new content for
 * the version FileSystemProxy holds.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class LocationPackageManager
    {
        private Route _currentRoute;
        private Guid _priorityLocation = Guid.Empty;
        private readonly LocationProxy _parent;
        private bool _allLoaded = true;
        public bool AllLoaded { get { return _allLoaded; } }
        /// <summary>
        /// Accepts 200 when new content is returned, or 304 when the local copy is current.
        /// </summary>
        private readonly ZestClient _zest_CheckLocationPackage;

        public LocationPackageManager(LocationProxy parent)
        {
            _parent = parent;

            _zest_CheckLocationPackage = new ZestClient
            {
                Accept = new[] { "text/xml" },
                ExpectedReturnCodes = new[] { HttpStatusCode.OK, HttpStatusCode.NotModified }
            };
            ProxyServiceHelper.SetupZestClient(_zest_CheckLocationPackage, "Services/LocationProxyService.ashx/CheckLocationPackage");
        }

        public void LoadRoute(Route route)
        {
            if (_currentRoute == route)
                return;
            // Waits for any running worker to end before the route changes under it. Resetting the
            // event afterwards clears a signal left by an earlier run, so the next StopLoading
            // waits for this run.
            StopLoading();
            _currentRoute = route;
            // Set before queuing, so callers polling AllLoaded do not see true before the worker
            // starts.
            _allLoaded = false;
            _locationsLoadedNotifier.Reset();

            ThreadPool.QueueUserWorkItem(param => LoadPackages());
        }

        /// <summary>
        /// Linear scan of the current route; a location that is not on the route reports false.
        /// </summary>
        public bool IsLocationLoaded(Guid locationID)
        {
            foreach (var entry in _currentRoute.LocationList)
            {
                if (entry.LocationID == locationID)
                    return entry.IsLoaded;
            }

            return false;
        }

        public bool LoadLocation(Guid locationId)
        {
            // Setting the priority makes the worker fetch this location next, and this call then
            // polls every 100 ms.
            _priorityLocation = locationId;
            int loadTries = 3000; // tries a maximum of 300 seconds to load
            while (!IsLocationLoaded(locationId))
            {
                loadTries--;
                Thread.Sleep(100);
                if (loadTries == 0)
                    break;
            }
            return IsLocationLoaded(locationId);
          
        }

        public void LoadLocationAsync(Guid locationId)
        {
            _priorityLocation = locationId;
        }
        private readonly AutoResetEvent _locationsLoadedNotifier = new AutoResetEvent(false);
        private bool _stopLoading;
        public void StopLoading()
        {
            // Waits only when a worker is running; the worker clears _stopLoading and signals the
            // event on exit.
            if (!_allLoaded)
            {
                _stopLoading = true;
                _locationsLoadedNotifier.WaitOne();
            }
        }

        public void LoadPackages()
        {
            _allLoaded = false;
            _parent.SendNotification(LocationProxy.LOCATION_PACKAGES_LOADING, true);

            bool notLoaded;
            // Each pass walks the whole route. While a priority is pending, unloaded entries
            // before it are skipped but still keep notLoaded true. For a route A, B, C with
            // priority C, pass one loads only C and clears the priority, pass two loads A and B,
            // and pass three finds all loaded and ends. A failed load is retried on the next pass,
            // until every entry succeeds or a stop is requested.
            do
            {
                notLoaded = false;
                var priorityFound = false;
                foreach (var entry in _currentRoute.LocationList)
                {
                    if (_stopLoading)
                        break;
                    if (entry.LocationID == _priorityLocation)
                        priorityFound = true;
                    if (entry.IsLoaded)
                    {
                        if (entry.LocationID == _priorityLocation)
                            _priorityLocation = _priorityLocation = Guid.Empty;
                        continue;
                    }
                    notLoaded = true;
                    if (_priorityLocation != Guid.Empty)
                    {
                        if (_priorityLocation == entry.LocationID)
                        {
                            _priorityLocation = Guid.Empty;
                            if (LoadLocationPackage(entry.LocationID))
                                entry.IsLoaded = true;
                        }
                    }
                    else
                    {
                        if (LoadLocationPackage(entry.LocationID))
                            entry.IsLoaded = true;
                    }
                }
                // A priority that is not on this route is dropped, so it cannot hold back the
                // other entries.
                if (!priorityFound)
                    _priorityLocation = Guid.Empty;
            }
            while (!_stopLoading && notLoaded);
            var stopped = _stopLoading;
            _stopLoading = false;
            _allLoaded = true;
            _locationsLoadedNotifier.Set();
            // A stopped run ends without the loaded notification.
            if (stopped)
                return;
            _parent.SendNotification(LocationProxy.LOCATION_PACKAGES_LOADED, true);
        }

        private bool LoadLocationPackage(Guid id)
        {
            bool success = true;
           
            var fsProxy = Facade.Instance.RetrieveProxy<FileSystemProxy>();
            var subPath = Path.Combine("Locations", id + ".xml");
            try
            {
                // The local version, 0 when no file exists, lets the server answer 304 when
                // nothing has changed.
                var fileVersion = fsProxy.GetFileVersion(subPath);
                var result = _zest_CheckLocationPackage.Send(new
                {
                    locationId = id,
                    fileVersion = fileVersion
                });
                if (result == HttpStatusCode.OK)
                {
                    var fileData = _zest_CheckLocationPackage.ResponseText;
                    using (var textWriter = fsProxy.OpenDataTextWriter(subPath))
                    {
                        textWriter.Write(fileData);
                        textWriter.Flush();
                    }

                    // The version comes from the x-serial attribute in the response. "x-serial="
                    // is nine characters long, so adding 10 also skips the opening quote, and the
                    // substring then runs up to the closing quote.
                    var sindex = fileData.IndexOf("x-serial=");
                    if (sindex > 0)
                    {
                        sindex = sindex + 10;
                        var lenght = fileData.IndexOf("\"", sindex);
                        var serverVersion = fileData.Substring(sindex, lenght - sindex);
                        fsProxy.SetFileVersion(subPath, long.Parse(serverVersion));
                    }
                }
                else
                    fsProxy.UpdateFileTimestamp(subPath);
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);
                if (ProxyServiceHelper.Unauthorized(ex))
                    _parent.SendNotification(new ShellInvalidLicenseNotification());

                // When the request fails, a local copy younger than LOCAL_FILE_EXPIRE_DAYS still
                // counts as loaded; only a missing or older file makes the load fail.
                var fileDateStamp = fsProxy.GetDataFileDateStamp(subPath);
                if (!fileDateStamp.HasValue || fileDateStamp < DateTime.Now.AddDays(-GlobalConstants.LOCAL_FILE_EXPIRE_DAYS)) // The file is missing or too old
                success = false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                _parent.SendNotification(new ShellExceptionNotification(ex));
                success = false;
            }

            return success;
        }

    }
}
