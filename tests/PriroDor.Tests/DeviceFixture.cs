using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriroDor.Tests
{
    /// <summary>
    /// The server stand-in on a free port with a copy of its data, and device storage in a temp folder; the app
    /// is started on the Android host as AndroidHost.exe starts it.
    /// </summary>
    public static class DeviceFixture
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "prirodor-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>The device storage of the last start: each start gets a fresh one, as the apps of earlier tests keep theirs open.</summary>
        public static string DeviceData { get; private set; } = Path.Combine(Root, "device0");

        static int _starts;

        public static readonly string ServerData = Path.Combine(Root, "server");

        public static readonly string Prefix = PriroDorServer.Server.FreePrefix();

        static PriroDorServer.Server _server;

        static DeviceFixture()
        {
            CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), ServerData);
            Environment.SetEnvironmentVariable("PRIRODOR_SERVER_URI", Prefix);

            // each app started in this process keeps its proxies' worker loops on pool threads, as it would for its
            // lifetime on a device: enough threads for the apps of all tests, so that none starves the next
            System.Threading.ThreadPool.SetMinThreads(200, 200);

            // likewise their HTTP connections to the server: a response an app never closed (one cut off by a test that
            // stops the server) holds its connection for good, and the default of 2 per host would starve the next apps
            System.Net.ServicePointManager.DefaultConnectionLimit = 100;
        }

        public static void StartServer()
        {
            if (_server != null)
            {
                return;
            }

            _server = new PriroDorServer.Server(Prefix, ServerData);
            _server.Start();
        }

        public static void StopServer()
        {
            _server?.Stop();
            _server = null;
        }

        /// <summary>Starts the app's launcher activity with no licence stored (on the last start's storage if
        /// <paramref name="sameStorage"/>), the server serving its own data (changed first by editServerData, when given).</summary>
        public static Device StartLoader(Action<string> editServerData = null, bool sameStorage = false)
        {
            StopServer();
            Directory.Delete(ServerData, true);
            CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), ServerData);
            editServerData?.Invoke(ServerData);
            StartServer();
            if (!sameStorage)
            {
                DeviceData = Path.Combine(Root, "device" + ++_starts);
                Environment.SetEnvironmentVariable("ANDROID_HOST_DATA", DeviceData);
            }

            // each start is a new process on the device: the credentials, address and plate checks the proxies cache start empty
            foreach (var name in new[] { "_clientCreds", "_serverBaseUri" })
            {
                typeof(Cybelor.PriroDor.Mobile.Common.Model.Proxy.ProxyServiceHelper).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }

            Cybelor.PriroDor.Mobile.Common.Model.Proxy.PlateCheckData.Clear();
            var device = Device.Start(typeof(Cybelor.PriroDor.Mobile.Shell.Shell));
            device.Out = TextWriter.Null;
            return device;
        }

        /// <summary>
        /// Starts the app behind the licence check: places system.config where the app reads it (pointing at the
        /// server stand-in) and calls what Shell.StartUp calls after the check, then waits for the switchboard.
        /// </summary>
        public static Device StartApp(Func<string, string> editConfig = null, bool waitForSwitchboard = true, bool sameStorage = false, Action<string> editServerData = null)
        {
            if (sameStorage)
            {
                // the app started before exits as it does on the device, closing its files
                Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance()?.SendNotification(Cybelor.PriroDor.Mobile.Common.CommonNotifications.APP_EXIT);
            }

            var device = StartLoader(editServerData, sameStorage);
            var config = System.Xml.Linq.XDocument.Load(Path.Combine(ServerData, "system.config"));
            config.Root.Element("server").SetAttributeValue("baseUri", Prefix);
            config.Root.Element("lpr")?.SetAttributeValue("serverUri", Prefix + "lpr/process");
            config.Descendants("module").Where(m => Type.GetType((string)m.Attribute("type")) == null).ToList().ForEach(m => m.Remove());
            File.WriteAllText(Cybelor.EvraRen.Utility.FileSystemHelper.MainAppConfigFilePath, editConfig == null ? config.ToString() : editConfig(config.ToString()));

            Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.Create();
            Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance().Startup();
            if (waitForSwitchboard)
            {
                WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView);
            }

            return device;
        }

        /// <summary>
        /// Clicks switchboard row <paramref name="row"/> and waits for the screen or dialog it opens (the switchboard
        /// sends its command on a worker thread, which the host's idle wait does not see).
        /// </summary>
        public static void Switchboard(Device device, string text)
        {
            var top = device.TopActivity;
            var row = Regex.Match(device.Run("screen"), @"\[(\d+)\] " + Regex.Escape(text) + "\n").Groups[1].Value;
            Assert.False(row == "", "no switchboard row " + text);
            device.Run("item GridLayout " + row);
            WaitFor(device, () => device.TopActivity != top || device.TopDialog != null);
        }

        /// <summary>Logs award/1111 in on the first route through the switchboard, and waits for state "NoLocation".</summary>
        public static void LogIn(Device device)
        {
            Switchboard(device, "Log In");
            device.Run("item GridSearchItems 0");
            WaitFor(device, () => device.TopDialog != null);
            device.Run("text #0 1111");
            device.Run("dialog Ok");
            device.Run("item GridSearchItems 0");
            WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView && device.TopActivity.Title == "Alice Ward"
                && device.Run("screen").Contains("] Select Location\n"));
        }

        /// <summary>Enters the first location of the route and its first area, and waits for the area (state "InLocation").</summary>
        public static void EnterLocation(Device device)
        {
            Switchboard(device, "Select Location");
            device.Run("item GridSearchItems 0");
            device.Run("dialog Yes");
            WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.SelectList.SelectListView);
            device.Run("item GridSearchItems 0");
            device.Run("dialog Yes");
            WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView
                && Cybelor.EvraRen.MVC.Patterns.Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.LocationProxy>().CurrentArea != null);
        }

        /// <summary>Waits, with the device idle, until the condition holds (the app works on threads of its own too).</summary>
        public static void WaitFor(Device device, Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            device.WaitIdle();
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < until, "timed out waiting; last output:\n" + string.Join("\n", device.Lines.Reverse().Take(20).Reverse()));
                System.Threading.Thread.Sleep(100);
                device.WaitIdle();
            }
        }

        public static string Preferences(string name)
        {
            var path = Path.Combine(DeviceData, "shared_prefs", name + ".xml");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }

            foreach (var dir in Directory.GetDirectories(from))
            {
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }
    }
}
