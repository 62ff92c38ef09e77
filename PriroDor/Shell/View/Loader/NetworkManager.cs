/*
 * Talks to the device server rooted at ServerUri. It downloads the config file and the APK
 * installer using the device's Basic credentials, and asks the loader service whether the current
 * version is acceptable. It checks reachability by posting a random string to ping.ashx and seeing
 * whether the reply echoes it back. A Threading.Timer can repeat that probe on a fixed period.
 * Connected records the latest probe outcome, and _bIsConnected records the last state that was
 * logged, so only changes are logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Shell.Loader;

// ReSharper disable InconsistentNaming

namespace Cybelor.PriroDor.Mobile.Shell.View.Loader
{
    public static class NetworkManager
    {
        public const string APK_FILE_NAME = "PriroDor.apk";

        /// <summary>
        /// Paths are appended by plain concatenation, for example "Services/LoaderService.asmx", so
        /// the environment value must end with a slash like the default.
        /// </summary>
        public static string ServerUri = Environment.GetEnvironmentVariable("PRIRODOR_SERVER_URI") ?? "http://devices.example:8580/opdvc/";

        public static string InstallerPath
        {
            get { return Path.Combine(FileSystemHelper.MainApplicationDirectory, APK_FILE_NAME); }
        }

        public static string ConfigPath
        {
            get { return FileSystemHelper.MainAppConfigFilePath; }
        }

        /// <summary>
        /// The CredentialCache entry is keyed by this exact URL and the Basic scheme. Any exception
        /// from the service call or the file write is swallowed without logging and reported as
        /// false.
        /// </summary>
        public static bool DownloadConfig(string deviceID, string password)
        {
            string url = String.Format("{0}Services/LoaderService.asmx", ServerUri);

            LoaderService port = new LoaderService {Url = url};

            var creds = new CredentialCache();
            creds.Add(new Uri(url), "Basic", new NetworkCredential(deviceID, password));
            port.Credentials = creds;

            try
            {
                // Fetches the server file named "system.config" and overwrites ConfigPath with its
                // bytes.
                DownloadFile bigFile = port.GetFile("system.config");

                CreateFile(ConfigPath, bigFile.Data);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// File.Create truncates any existing file. Bytes are written one at a time. The method
        /// returns true whenever it returns at all, so failures reach the caller only as
        /// exceptions.
        /// </summary>
        public static bool CreateFile(string fileName, byte[] fileData)
        {
            using (FileStream fs = File.Create(fileName))
            {
                for (int i = 0; i < fileData.Length; i++)
                {
                    fs.WriteByte(fileData[i]);
                }

                fs.Flush();
            }

            return true;
        }




        static Timer _pingTimer;
        static bool _bIsConnected = false;
        /// <summary>
        /// Connected is null until the first probe finishes. This lets the WebException branch log
        /// the first failure, and later only a drop from up to down.
        /// </summary>
        public static bool? Connected = null;

        public static bool CheckNetworkConnectivity()
        {
            // Uses a default timeout of 7000 ms.
            return CheckNetworkConnectivity(7000);
        }

        public static bool CheckNetworkConnectivity(int timeout)
        {


            string url = ServerUri + "ping.ashx";


            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return true;
                }


                // A fresh 755-character token per probe means a cached or unrelated reply cannot
                // pass the Contains check.
                string pingString = GenerateRandomString(755);

                // Create a request using a URL that can receive a post. 
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.AllowWriteStreamBuffering = true;

                //Set the Serverparams to this request
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                // The timeout is in milliseconds and applies to both GetRequestStream and
                // GetResponse.
                request.Timeout = timeout;

                
                using (var outputStream = new StreamWriter(request.GetRequestStream(), Encoding.ASCII))
                {
                    // The body is "ping=<token>". The token contains only uppercase letters, so it
                    // needs no URL encoding.
                    outputStream.Write("ping={0}", pingString);
                    outputStream.Flush();
                }


                using (var objResponse = (HttpWebResponse)request.GetResponse())
                {
                    // Only a 200 status can count as connected; the body must then also contain
                    // the token.
                    if (objResponse.StatusCode != HttpStatusCode.OK)
                    {
                        return false;
                    }

                    var responseFromRemoteServer = new StringBuilder();

                    using (var objStreamReader = new StreamReader(objResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        var chars = new char[1024];
                        int numBytes;

                        while ((numBytes = objStreamReader.Read(chars, 0, chars.Length)) > 0)
                        {
                            responseFromRemoteServer.Append(chars, 0, numBytes);
                        }
                    }

                    var strResult = responseFromRemoteServer.ToString();

                    // Connected is updated here and in the WebException branch only, so other
                    // exceptions leave the previous value in place.
                    Connected = strResult.Contains(pingString);

                    return strResult.Contains(pingString);
                }
            }
            catch (WebException)
            {
                // Logs only when the state was unknown or previously up, so a run of failures
                // produces one log line.
                if (Connected == null || Connected.Value)
                {
                    DebugLog.WriteError("Not able to ping server at [{0}], network connectivity must be down", url);
                }

                Connected = false;
            }
            catch (Exception ex)
            {
                DebugLog.WriteError("Unhandled Error testing Network Connectivity. URL: {0}", url);
                DebugLog.WriteException(ex);
            }

            return false;
        }

        private static string GenerateRandomString(int length)
        {
            StringBuilder _builder = new StringBuilder();

            // The seed comes from TickCount, so two calls within the same tick produce the same
            // string.
            Random r = new Random(Environment.TickCount);
            for (int i = 0; i < length; i++)
            {
                // uppercase ascii
                int n = r.Next('A', 'Z');

                char c = Convert.ToChar(n);

                _builder.Append(c);
            }

            return _builder.ToString();
        }

        /// <summary>
        /// A null period means 10 seconds. A due time of 0 runs the first check immediately. The
        /// period is boxed and passed as the timer state, which CheckNetworkStatus reads back.
        /// </summary>
        public static void StartNetworkPingTimer(int? period)
        {
            if (period == null)
                period = 10;


            _pingTimer = new Timer(CheckNetworkStatus, period, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(period.Value));

        }

        public static void StopNetworkPingTimer()
        {
            if (_pingTimer != null)
            {
                // Change(-1, -1) stops further callbacks before the timer is disposed.
                _pingTimer.Change(-1, -1);
                _pingTimer.Dispose();
            }

        }

        private static void CheckNetworkStatus(object stateInfo)
        {
            int pingTimeoutMs = 9000;
            
            if (stateInfo is int)
            {
                int pingInterval = (int) stateInfo;
                // The timeout is one second shorter than the interval so a probe ends before the
                // next tick. For example, a period of 10 gives 9000 ms, and the 9000 default is
                // used when the state is not an int.
                pingTimeoutMs = ((pingInterval - 1)*1000);
            }

            bool bConnected = CheckNetworkConnectivity(pingTimeoutMs);


            // _bIsConnected starts false, so a first failed check logs nothing and the first
            // success logs "up."
            if (_bIsConnected != bConnected)
            {
                _bIsConnected = bConnected;

                string s = "Network connectivity is now: ";

                if (_bIsConnected)
                {
                    s += "up.";
                }
                else
                {
                    s += "down.";
                }

                DebugLog.WriteInfo(s);
            }
        }



        /// <summary>
        /// Returns three states: true when the server accepts the current version, false when it
        /// rejects it, and null when the call itself fails, which is logged.
        /// </summary>
        public static bool? CheckVersion(PriroDorLicense license)
        {
            string url = String.Format("{0}Services/LoaderService.asmx", ServerUri);

            LoaderService port = new LoaderService { Url = url };

            var creds = new CredentialCache();
            creds.Add(new Uri(url), "Basic", new NetworkCredential(license.DeviceID, license.Password));
            port.Credentials = creds;
            

            try
            {
                bool bResult = port.CheckVersion(FileSystemHelper.GetCurrentVersion());

                if (bResult == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Error checking for the version.
                DebugLog.WriteException(ex);

                return null;
            }

            return true;
        }


        /// <summary>
        /// Any failure is logged (DownloadBigFile logs it too) and reported as false rather than
        /// thrown.
        /// </summary>
        public static bool DownloadInstaller(PriroDorLicense license)
        {
            try
            {
                DownloadBigFile(APK_FILE_NAME, InstallerPath, license);

                return true;
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);

                return false;
            }
        }



        private static void DownloadBigFile(string fileName, string filePath, PriroDorLicense license)
        {
            try
            {
                // fileName goes into the query string unescaped.
                string url = ServerUri + "Services/DeviceProxyService.ashx/DownloadBigFile?fileName=" + fileName;
                

                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                // The Basic header is built by hand, so the credentials travel with the first
                // request instead of waiting for a 401 challenge as a CredentialCache would.
                string userNameAndPassword = license.DeviceID + ":" + license.Password;
                byte[] headerToken = Encoding.ASCII.GetBytes(userNameAndPassword);
                string basicAuthheaderValue = "Basic " + Convert.ToBase64String(headerToken);
                request.Headers.Add("Authorization", basicAuthheaderValue);

                using (BinaryWriter writer = new BinaryWriter(File.Create(filePath)))
                using (BinaryReader reader = new BinaryReader(request.GetResponse().GetResponseStream()))
                {

                    int num_read;
                    byte[] buf = new byte[1024];

                    // Copies the response in 1024-byte chunks until Read returns 0 at the end of
                    // the stream.
                    while ((num_read = reader.Read(buf, 0, 1024)) > 0)
                    {
                        writer.Write(buf, 0, num_read);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                // A bare throw keeps the original stack trace for DownloadInstaller's catch.
                throw;      // Throw original Exception to be passed up the stack
            }
        }


    }
}
