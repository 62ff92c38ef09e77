/*
 * Configures the server RPC clients from the system configuration, and tells whether a web failure
 * was an HTTP 401. Both SetupZestClient overloads take the same steps under one shared lock. They
 * apply an optional request timeout, lazily read the server base address and keep-alive flag, and
 * lazily choose credentials. Then they set the URL, the credentials and the user agent. The base
 * address, credentials and keep-alive flag are static and read once per process, so clients set up
 * after a configuration change do not see it. SystemConfigProxy must already be registered with
 * the facade before any client is set up.
 */
using System.Net;
using System.Reflection;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public static class ProxyServiceHelper
    {
        /// <summary>
        /// Guards the lazy filling of the three static fields below, which both overloads share, so
        /// concurrent setups read the configuration only once.
        /// </summary>
        private static readonly object _lockObj = new object();
        private static string _serverBaseUri;
        /// <summary>
        /// Holds two entries once filled: index 0 is the device id and index 1 the password. They
        /// come from the testCreds section when it exists, otherwise from the first two entries of
        /// the registry license.
        /// </summary>
        private static string[] _clientCreds;

        private static bool _clientDisableKeepAlive;

        /// <summary>
        /// The timeout is the network section's request-timeout number multiplied by 1000, so "30"
        /// becomes 30000. A value int.Parse rejects is logged, and the client keeps its own
        /// timeout.
        /// </summary>
        public static void SetupZestClient(this ZestClient client, string servicePath)
        {
            lock (_lockObj)
            {
                var sysConfig = Facade.Instance.RetrieveProxy<SystemConfigProxy>();

                if (sysConfig.GetConfigSection("network").HasAttribute("request-timeout"))
                {
                    try
                    {
                        client.Timeout = int.Parse(sysConfig.GetConfigSection("network").GetAttribute("request-timeout")) * 1000;
                    }
                    catch (System.Exception ex)
                    {
                        DebugLog.WriteException(ex);
                    }
                }

                if (_serverBaseUri == null)
                    SetupBaseUri();

                if (_clientCreds == null)
                {
                    var testCreds = sysConfig.GetConfigSection("testCreds");
                    if (testCreds == null)
                    {
                        var license = RegistryHelper.GetLicense();
                        _clientCreds = new[] { license[0], license[1] };
                    }
                    else
                        _clientCreds = new[] { testCreds.GetAttribute("device-id"), testCreds.GetAttribute("password") };
                }

                // No separator is added, so the configured baseUri and servicePath must form a
                // valid address when simply joined.
                client.Url = _serverBaseUri + servicePath;
                client.SetCredentials(_clientCreds[0], _clientCreds[1]);
                client.UserAgent = Assembly.GetExecutingAssembly().FullName;

                // Keep-alive is only ever turned off here; when the flag is false the client keeps
                // its own default.
                if (_clientDisableKeepAlive)
                    client.KeepAlive = false;
            }
        }

        /// <summary>
        /// Takes the same steps as the ZestClient overload for the debug client type, sharing the
        /// same lock and cached fields.
        /// </summary>
        public static void SetupZestClient(this global::PriroDor.Common.Model.Rpc.DebugZestClient client, string servicePath)
        {
            lock (_lockObj)
            {
                var sysConfig = Facade.Instance.RetrieveProxy<SystemConfigProxy>();

                if (sysConfig.GetConfigSection("network").HasAttribute("request-timeout"))
                {
                    try
                    {
                        client.Timeout = int.Parse(sysConfig.GetConfigSection("network").GetAttribute("request-timeout")) * 1000;
                    }
                    catch (System.Exception ex)
                    {
                        DebugLog.WriteException(ex);
                    }
                }

                if (_serverBaseUri == null)
                    SetupBaseUri();

                if (_clientCreds == null)
                {
                    var testCreds = sysConfig.GetConfigSection("testCreds");
                    if (testCreds == null)
                    {
                        var license = RegistryHelper.GetLicense();
                        _clientCreds = new[] { license[0], license[1] };
                    }
                    else
                        _clientCreds = new[] { testCreds.GetAttribute("device-id"), testCreds.GetAttribute("password") };
                }

                client.Url = _serverBaseUri + servicePath;
                client.SetCredentials(_clientCreds[0], _clientCreds[1]);
                client.UserAgent = Assembly.GetExecutingAssembly().FullName;

                if (_clientDisableKeepAlive)
                    client.KeepAlive = false;
            }
        }

        /// <summary>
        /// Runs only under _lockObj, from the setup methods. disableKeepAlive is compared
        /// case-insensitively, so "TRUE" turns keep-alive off, while "yes" or an absent attribute
        /// leaves the flag false.
        /// </summary>
        private static void SetupBaseUri()
        {
            var sysConfig = Facade.Instance.RetrieveProxy<SystemConfigProxy>();
            var xServer = sysConfig.GetConfigSection("server");

            _serverBaseUri = xServer.GetAttribute("baseUri");

            var disableKeepAlive = xServer.GetAttribute("disableKeepAlive");
            if (!string.IsNullOrEmpty(disableKeepAlive))
                _clientDisableKeepAlive = (disableKeepAlive.ToLower() == "true");
        }

        /// <summary>
        /// True only for an HTTP response with status 401; a failure with no response, or a
        /// non-HTTP response, gives false.
        /// </summary>
        public static bool Unauthorized(this WebException ex)
        {
            var r = ex.Response as HttpWebResponse;
            return (r != null) && (r.StatusCode == HttpStatusCode.Unauthorized);
        }
    }
}
