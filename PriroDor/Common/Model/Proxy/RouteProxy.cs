/*
 * Keeps the route list in step with the server, using a local Routes.xml as a cache, and tracks
 * the route the user has picked. LoadRoutesAsync sends the last known file version. The client's
 * callback, LoadRoutesComplete, then saves a fresh document, reuses the cached one when the status
 * is not OK, or falls back to an unexpired cache after a network failure. The parsed list is
 * stored before the pending context is completed and cleared, and Routes blocks on that context
 * while a load is in flight. Listeners learn of results and selection changes through
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Xml;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class RouteProxy : EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Accepts OK and NotModified as normal outcomes; both reach LoadRoutesComplete, which
        /// tells them apart.
        /// </summary>
        private readonly ZestClient _zest_CheckRoutesXml;
        private List<Route> _routes;
        private Route _currentRoute;

        /// <summary>
        /// Non-null only while a load is in flight, and it also serves as the guard against
        /// starting a second request.
        /// </summary>
        private AsyncRpcContext _rpcContext_GetRoutesXml;

        public RouteProxy()
        {
            _zest_CheckRoutesXml = new ZestClient()
            {
                Callback = LoadRoutesComplete,
                Accept = new string[] { "text/xml" },
                ExpectedReturnCodes = new HttpStatusCode[] { HttpStatusCode.OK, HttpStatusCode.NotModified }
            };

            _zest_CheckRoutesXml.SetupZestClient("Services/RouteProxyService.ashx/CheckRoutesXml");
        }

        /// <summary>
        /// Waits with no timeout for a pending load to finish. Null means nothing has been loaded
        /// yet or the last load found no usable data.
        /// </summary>
        public IList<Route> Routes
        {
            get
            {
                if (_rpcContext_GetRoutesXml != null)
                    _rpcContext_GetRoutesXml.WaitHandle.WaitOne();
                return _routes;
            }
        }

        public Route CurrentRoute
        {
            get { return _currentRoute; }

            // Every assignment sends a RouteChangedNotification, even when the same route is set
            // again.
            set
            {
                _currentRoute = value;
                base.SendNotification(new RouteChangedNotification(value));
            }
        }

        /// <summary>
        /// A second call during a pending load returns the same context instead of sending another
        /// request.
        /// </summary>
        public AsyncRpcContext LoadRoutesAsync()
        {
            if (_rpcContext_GetRoutesXml != null)
                return _rpcContext_GetRoutesXml;

            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();

            // The version stored from the last saved download lets the server answer with a status
            // other than OK when nothing changed.
            long lastKnownVersion = fileSys.GetFileVersion(@"Routes.xml");
            return _rpcContext_GetRoutesXml = _zest_CheckRoutesXml.SendAsync(new { x_serial = lastKnownVersion });
        }

        private void LoadRoutesComplete(ZestClient zest)
        {
            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();
            var fileName = fileSys.GetDataFilePath(@"Routes.xml");

            // Cleared first so that a failed load leaves no stale list behind.
            _routes = null;
            XmlDocument xml = null;

            try
            {
                var httpStatus = zest.CompleteAsync();
                switch (httpStatus)
                {
                    case HttpStatusCode.OK:
                        xml = zest.ResponseXml;
                        xml.Save(fileName);

                        if (xml.DocumentElement != null)
                        {
                            // A missing x-serial gives an empty string, and long.Parse then throws
                            // FormatException, which the WebException handler below does not
                            // catch.
                            long x_serial = long.Parse(xml.DocumentElement.GetAttribute("x-serial"));
                            fileSys.SetFileVersion(@"Routes.xml", x_serial);
                        }

                        break;

                    // Reached for any status other than OK, such as NotModified. The cached file
                    // is reused and its timestamp refreshed, which keeps it inside the expiry
                    // window used for the offline fallback.
                    default:
                        xml = fileSys.LoadXmlDataFile(@"Routes.xml");
                        fileSys.UpdateFileTimestamp(@"Routes.xml");
                        break;
                }

                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                // A 401 ends the load here with an invalid-license notification instead of a
                // loaded-routes one.
                if (ex.Unauthorized())
                {
                    base.SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }
                
                Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                //
                // try to load cached data
                //

                var dataFileTimestamp = fileSys.GetDataFileDateStamp(@"Routes.xml");
                if (dataFileTimestamp.HasValue)
                {
                    // Cached data is used offline only while it is younger than
                    // LOCAL_FILE_EXPIRE_DAYS. With an expiry of N days, a file stamped N+1 days
                    // ago is ignored and the list stays null.
                    if (dataFileTimestamp > DateTime.Now.AddDays(-GlobalConstants.LOCAL_FILE_EXPIRE_DAYS))
                        xml = fileSys.LoadXmlDataFile(@"Routes.xml");
                }
            }

            // //Route matches Route elements at any depth in the document.
            var xRoutes = xml == null ? null: xml.SelectNodes(@"//Route");
            if (xRoutes != null)
            {
                _routes = new List<Route>(xRoutes.Count);
                foreach (XmlElement xRoute in xRoutes)
                    _routes.Add(new Route(xRoute));
            }

            // The list is set before completion so that a thread released from the Routes getter
            // sees it. Clearing the context lets the next LoadRoutesAsync start a fresh request.
            if (_rpcContext_GetRoutesXml != null)
            {
                _rpcContext_GetRoutesXml.SetComplete();
                _rpcContext_GetRoutesXml = null;
            }

            base.SendNotification(new LoadedRoutesNotification(_routes));
        }

        public class RouteChangedNotification : Notification
        {
            public const string NAME = @"Proxy/Route/Route_Changed";

            public RouteChangedNotification(Route route)
                : base(NAME, route)
            { }

            public Route NewRoute
            {
                get { return (Route)Body; }
            }
        }

        public class LoadedRoutesNotification : Notification
        {
            public const string NAME = @"Proxy/Route/Loaded_Routes";

            public LoadedRoutesNotification(IList<Route> routes)
                : base(NAME, routes)
            { }

            /// <summary>
            /// False when the load produced no list, since a null body is not an IList.
            /// </summary>
            public bool Success
            {
                get { return Body is IList<Route>; }
            }

            public IList<Route> Routes
            {
                get { return (IList<Route>)Body; }
            }
        }
    }
}
