/*
 * Periodically checks whether the server can be reached over HTTP and publishes the result through
 * the MVC facade. OnRegister reads the ping URI and interval from configuration and starts a timer
 * that calls CheckHttpAccessAsync, which allows only one pending check at a time. Each check runs
 * as a chain of asynchronous callbacks: the request is built, HttpAccessCheckStart writes a POST
 * body with a fresh GUID and any valid GPS coordinates, and HttpAccessCheckComplete judges access
 * from the echoed GUID, records the server name and version, and may set the device clock to
 * server time. HasHttpAccess is the shared state; every check ends with an
 * HttpAccessStatusNotification, and HttpAccessStatusChanged follows only when the value flipped.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.Gps;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class NetworkProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Timeout in milliseconds that the parameterless CheckHttpAccessAsync passes on, i.e. ten
        /// seconds.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 10000;
        /// <summary>
        /// Seconds between registration and the first timer-driven check.
        /// </summary>
        private const int INITIAL_TEST_DELAY = 5;

        /// <summary>
        /// Set from the third '|' field of a successful ping reply, or to an empty string when the
        /// reply has fewer than three fields.
        /// </summary>
        public string ProxyServerName;

        /// <summary>
        /// Filled from the fourth '|' field of the first successful reply only; once it is set, the
        /// checks never overwrite it.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// The value held before a check step is compared with the value after it to decide whether
        /// HttpAccessStatusChanged is sent.
        /// </summary>
        public bool HasHttpAccess { get; private set; }

        #region Notifications

        /// <summary>
        /// Sent after every completed or failed check and carries the current access value, even
        /// when it did not change.
        /// </summary>
        public class HttpAccessStatusNotification : Notification
        {
            #region Constructors

            public const string NAME = "Proxy/Network/Http_Access_Status";
            public HttpAccessStatusNotification(bool status)
                : base(NAME, status)
            { }

            #endregion

            public bool HasHttpAccess
            {
                get { return (bool)Body; }
            }
        }

        /// <summary>
        /// Sent by the check methods only when HasHttpAccess differs from its value at the start of
        /// that step; SetStatus never sends it.
        /// </summary>
        public class HttpAccessStatusChanged : Notification
        {
            #region Constructors

            public const string NAME = "Proxy/Network/Http_Access_Status_Changed";
            public HttpAccessStatusChanged(bool status)
                : base(NAME, status)
            { }

            #endregion

            public bool HasHttpAccess
            {
                get { return (bool)Body; }
            }
        }

        #endregion

        /// <summary>
        /// Carries the request into the response callback together with a new GUID, so only a reply
        /// that echoes this check's GUID counts as access.
        /// </summary>
        private class PingContext
        {
            public PingContext(HttpWebRequest req)
            {
                Request = req;
                Ping = Guid.NewGuid().ToString();
            }

            public HttpWebRequest Request { get; private set; }
            public string Ping { get; private set; }
        }

        private string _serverCheckUri;
        /// <summary>
        /// Kept in a field so OnRemove can dispose it; its callback runs on a thread-pool thread.
        /// </summary>
        private Timer _timer;
        private GpsProxy _gpsProxy;

        /// <summary>
        /// Result of the last started check; a new check is skipped while this request-stream step
        /// is still pending.
        /// </summary>
        private IAsyncResult _asyncCall;

        public override void OnRegister()
        {
            base.OnRegister();

            _gpsProxy = Facade.RetrieveProxy<GpsProxy>();

            var config = Facade.RetrieveProxy<SystemConfigProxy>();
            // The base URI is concatenated directly with "ping.ashx" and no separator is inserted,
            // so the configured base has to end with one.
            _serverCheckUri = config.GetConfigSection("server").GetAttribute("baseUri") + "ping.ashx";

            // Interval in seconds between checks; int.Parse throws if the attribute is missing or
            // not a number, and the timer is then never started.
            var freq = int.Parse(config.GetConfigSection("network").GetAttribute("test-frequency"));

            // First check after INITIAL_TEST_DELAY seconds, then one every freq seconds; the
            // timer's state argument is ignored.
            _timer = new Timer(param => CheckHttpAccessAsync(), null, TimeSpan.FromSeconds(INITIAL_TEST_DELAY), TimeSpan.FromSeconds(freq));
        }

        public override void OnRemove()
        {
            base.OnRemove();
            if (_timer != null)
                _timer.Dispose();

            // Blocks removal until a pending request-stream step, if any, has finished.
            if (_asyncCall != null && !_asyncCall.IsCompleted)
                _asyncCall.AsyncWaitHandle.WaitOne();
        }

        /// <summary>
        /// Executes the HttpAccess check asynchronously unless a previous asynchronous call is still pending.
        /// </summary>
        public IAsyncResult CheckHttpAccessAsync()
        {
            // Only a missing or completed previous call allows a new one; otherwise the pending
            // result is returned unchanged.
            if (_asyncCall == null || (_asyncCall != null && _asyncCall.IsCompleted))
            {
                _asyncCall = CheckHttpAccessAsync(DEFAULT_TIMEOUT);
            }
            return _asyncCall;
        }

        /// <summary>
        /// Looks up the registered instance through the facade singleton and returns true only when
        /// one exists and the status actually changed, which lets callers log an error once per
        /// transition.
        /// </summary>
        public static Boolean SetNetworkStatus(Boolean status)
        {
            NetworkProxy network = Cybelor.EvraRen.MVC.Patterns.Facade.Instance.RetrieveProxy<NetworkProxy>();
            if (network != null && network.HasHttpAccess != status)
            {
                network.SetStatus(status);
                DebugLog.WriteLine(DebugLevel.Verbose, "Network status: " + (status ? "online." : "offline."));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when no NetworkProxy is registered.
        /// </summary>
        public static Boolean GetNetworkStatus()
        {
            NetworkProxy network = Cybelor.EvraRen.MVC.Patterns.Facade.Instance.RetrieveProxy<NetworkProxy>();
            return (network != null && network.HasHttpAccess);
        }

        /// <summary>
        /// Records a GPS position through GpsProxy after a failed check; does nothing if no
        /// GpsProxy was found at registration.
        /// </summary>
        private void LogGpsPosition()
        {
            if (_gpsProxy == null)
            {
                return;
            }

            _gpsProxy.AddNewGpsPosition();
        }

        /// <summary>
        /// Sets access from outside the timer checks; a repeated value is ignored, and only
        /// HttpAccessStatusNotification is sent, asynchronously through the facade.
        /// </summary>
        public void SetStatus(bool hasAccess)
        {
            if (hasAccess == HasHttpAccess)
                return;

            HasHttpAccess = hasAccess;
            Facade.NotifyObserversAsync(new HttpAccessStatusNotification(HasHttpAccess));
        }

        /// <summary>
        /// Starts the first asynchronous step and returns its IAsyncResult, or null when building
        /// or starting the request throws.
        /// </summary>
        public IAsyncResult CheckHttpAccessAsync(Int32 timeout)
        {
            Boolean oldHasHttpAccess = HasHttpAccess;
            
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_serverCheckUri);
                request.AllowWriteStreamBuffering = true;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                request.Timeout = timeout;
                return request.BeginGetRequestStream(HttpAccessCheckStart, request);
            }
            catch (Exception ex)
            {
                // A synchronous failure marks access lost; the change notification and the log
                // entry appear only if access was available before.
                HasHttpAccess = false;
                SendNotification(new HttpAccessStatusNotification(false));

                if (oldHasHttpAccess != HasHttpAccess)
                {
                    SendNotification(new HttpAccessStatusChanged(HasHttpAccess));
                    DebugLog.WriteLine(DebugLevel.Verbose, "Network status: offline.");
                    DebugLog.WriteException(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Request-stream callback: adds Basic authorization when available, writes the form body
        /// and starts the response step with a PingContext.
        /// </summary>
        private void HttpAccessCheckStart(IAsyncResult ar)
        {
            Boolean oldHasHttpAccess = HasHttpAccess;
            HttpWebRequest request = (HttpWebRequest)ar.AsyncState;

            var _gpsProxy = Facade.RetrieveProxy<GpsProxy>();

            try
            {
                PingContext ping = new PingContext(request);

                string serverAuth = GetServerAuthString();
                if (!string.IsNullOrEmpty(serverAuth))
                {
                    // Added before EndGetRequestStream, since HttpWebRequest does not allow header
                    // changes once the request stream has been obtained.
                    request.Headers.Add("Authorization", serverAuth);
                }
                using (StreamWriter streamWriter = new StreamWriter(request.EndGetRequestStream(ar), System.Text.Encoding.ASCII))
                {
                    // Example body: "ping=<guid>&gps-lat=..&gps-lon=.."; each coordinate is
                    // written only when flagged valid, formatted with the writer's default
                    // current-culture provider.
                    streamWriter.Write("ping={0}", ping.Ping);
                    
                    if (_gpsProxy != null)
                    {
                        IGpsPosition gpsPosition = _gpsProxy.Position;
                        if (gpsPosition != null)
                        {
                            if (gpsPosition.LatitudeValid)
                                streamWriter.Write("&gps-lat={0}", gpsPosition.Latitude);
                            if (gpsPosition.LongitudeValid)
                                streamWriter.Write("&gps-lon={0}", gpsPosition.Longitude);
                        }
                    }
                    
                    streamWriter.Flush();
                }

                request.BeginGetResponse(HttpAccessCheckComplete, ping);
            }
            catch (Exception ex)
            {
                // Any failure in this step counts as lost access and also records a GPS position.
                HasHttpAccess = false;
                LogGpsPosition();
                SendNotification(new HttpAccessStatusNotification(false));

                if (oldHasHttpAccess != HasHttpAccess)
                {
                    SendNotification(new HttpAccessStatusChanged(HasHttpAccess));
                    DebugLog.WriteLine(DebugLevel.Verbose, "Network status: offline.");
                    DebugLog.WriteException(ex);
                }
            }
        }

        /// <summary>
        /// Response callback: reads the whole body, decides access, parses the reply and syncs the
        /// clock, then reports the result.
        /// </summary>
        private void HttpAccessCheckComplete(IAsyncResult ar)
        {
            Boolean oldHasHttpAccess = HasHttpAccess;
            PingContext ping = (PingContext)ar.AsyncState;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)ping.Request.EndGetResponse(ar))
                {
                    StringBuilder text = new StringBuilder();
                    using (var stream = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        char[] buffer = new char[1024];

                        Int32 bytesRead;

                        // Reads in 1024-character chunks until Read returns 0 at end of stream.
                        while (0 < (bytesRead = stream.Read(buffer, 0, buffer.Length)))
                        {
                            text.Append(buffer, 0, bytesRead);
                        }
                    }

                    string result = text.ToString();

                    // Access needs both HTTP 200 and a body containing this check's GUID; a 200
                    // reply without the GUID counts as offline.
                    HasHttpAccess = (response.StatusCode == HttpStatusCode.OK && result.Contains(ping.Ping));

                    if (HasHttpAccess)
                    {
                        // Reply fields split on '|': index 1 is the server time, 2 the server name
                        // and 3 the version; e.g. "A|T|S|V" gives ProxyServerName "S" and, on the
                        // first success, Version "V".
                        string[] split = result.Split('|');

                        ProxyServerName = split.Length >= 3 ? split[2] : "";

                        if (Version == null && split.Length > 3)
                        {
                            Version = split[3];
                        }

                        // Parsed with the invariant culture; a missing or unparsable time field
                        // throws into the general catch below, which turns this check offline
                        // despite the matching GUID.
                        var serverTime = DateTime.Parse(split[1], CultureInfo.InvariantCulture);

                        try
                        {
                            // The clock is set when server time, shown as local time, differs from
                            // now by more than 60 seconds, or whenever it lies behind now; a
                            // failure to set it is only logged.
                            if (Math.Abs((serverTime.ToLocalTime() - DateTime.Now).TotalSeconds) > 60 || serverTime.ToLocalTime() < DateTime.Now)
                            {
                                APIHelper.SetSystemTime(serverTime.ToLocalTime());
                            }
                        }
                        catch (Exception ex2)
                        {
                            DebugLog.WriteException(ex2);
                        }

                        // Wait for the system clock.
                        System.Threading.Thread.Sleep(500);

                        // A possible clock failure is logged only when the system time is more
                        // than 60 seconds away from the server time both as parsed and as
                        // converted to local time.
                        if (Math.Abs((serverTime - APIHelper.GetSystemTime()).TotalSeconds) > 60)
                        {
                            if (Math.Abs((serverTime.ToLocalTime() - APIHelper.GetSystemTime()).TotalSeconds) > 60)
                            {
                                DebugLog.WriteLine(DebugLevel.Error, "Possible hardware clock failure. ServerTime{0}, ServerTime.Local{1}, GetSystemTime({2})", serverTime.ToString(), serverTime.ToLocalTime().ToString(), APIHelper.GetSystemTime().ToString());
                            }
                        }
                    }
                    else
                    {
                        // A reply that fails the status or GUID test also records a GPS position.
                        LogGpsPosition();
                    }

                    SendNotification(new HttpAccessStatusNotification(HasHttpAccess));
                }
            }
            catch (HardwareClockException)
            {
                // If a HardwareClockException reaches this method, the user sees a modal whose
                // only button is Exit, which closes the application through OnExit; this path
                // sends no HttpAccessStatusNotification.
                var modalDialog = new MessageDialog
                                    {
                                        Message = "A fatal exception has occurred: Hardware clock failure.",
                                        OkText = null,
                                        CancelText = "Exit"
                                    };
                modalDialog.Result += OnExit;
                // Show the Modal.
                SendNotification(new ShellModalDialogNotification(modalDialog));
            }
            catch (Exception ex)
            {
                // Any other failure, such as a timeout or the WebException that EndGetResponse
                // throws for an error status, marks access lost; it is logged only on a
                // transition.
                HasHttpAccess = false;
                LogGpsPosition();
                if (oldHasHttpAccess != HasHttpAccess)
                {
                    DebugLog.WriteLine(DebugLevel.Verbose, "Network status: offline.");
                    DebugLog.WriteException(ex);
                }
                SendNotification(new HttpAccessStatusNotification(false));
            }

            // Sent after the status notification whenever access differs from its value when this
            // callback started.
            if (oldHasHttpAccess != HasHttpAccess)
            {
                SendNotification(new HttpAccessStatusChanged(HasHttpAccess));
            }
        }

        private void OnExit(object sender, Cybelor.EvraRen.FluidUI.Classes.DialogEventArgs e)
        {
            SendNotification("Shell/Application_Close");
        }

        /// <summary>
        /// Builds and caches a Basic authorization value from ASCII "user:password" text, using a
        /// "testCreds" config section when present and otherwise the first two entries of the
        /// registry license. Nothing is cached while the config proxy is missing, so null is
        /// returned and no header is sent.
        /// </summary>
        public string GetServerAuthString()
        {
            if (string.IsNullOrEmpty(_serverAuthString))
            {
                var config = Facade.RetrieveProxy<SystemConfigProxy>();
                if (config != null)
                {
                    var credentials = config.GetConfigSection("testCreds");
                    string authstring;
                    if (credentials == null)
                    {
                        var license = RegistryHelper.GetLicense();
                        authstring = license[0] + ":" + license[1];
                    }
                    else
                    {
                        authstring = credentials.GetAttribute("device-id") + ":" + credentials.GetAttribute("password");
                    }
                    var bytes = Encoding.ASCII.GetBytes(authstring);
                    _serverAuthString = "Basic " + Convert.ToBase64String(bytes);
                }
            }

            return _serverAuthString;
        }

        private string _serverAuthString = null;
    }

    /// <summary>
    /// Constructing one sets the static Thrown flag, and nothing in this code sets it back to
    /// false.
    /// </summary>
    public class HardwareClockException : Exception
    {
        #region Constructors

        public HardwareClockException()
        {
            Thrown = true;
        }

        #endregion

        #region properties

        public static bool Thrown { get; set; }

        #endregion
    }
}
