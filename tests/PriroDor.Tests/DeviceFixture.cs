using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

        public static readonly string DeviceData = Path.Combine(Root, "device");

        public static readonly string ServerData = Path.Combine(Root, "server");

        public static readonly string Prefix = PriroDorServer.Server.FreePrefix();

        static PriroDorServer.Server _server;

        static DeviceFixture()
        {
            CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), ServerData);
            Environment.SetEnvironmentVariable("ANDROID_HOST_DATA", DeviceData);
            Environment.SetEnvironmentVariable("PRIRODOR_SERVER_URI", Prefix);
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

        /// <summary>Starts the app's launcher activity with no licence stored (an app still running exits first, as on Shell/Application_Close).</summary>
        public static Device StartLoader()
        {
            StartServer();
            Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance()?.Shutdown();

            // Each start is a new process on the device: the credentials and address the proxies cache start empty.
            foreach (var name in new[] { "_clientCreds", "_serverBaseUri" })
            {
                typeof(Cybelor.PriroDor.Mobile.Common.Model.Proxy.ProxyServiceHelper).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            if (Directory.Exists(Path.Combine(DeviceData, "shared_prefs")))
            {
                Directory.Delete(Path.Combine(DeviceData, "shared_prefs"), true);
            }

            var device = Device.Start(typeof(Cybelor.PriroDor.Mobile.Shell.Shell));
            device.Out = TextWriter.Null;
            return device;
        }

        /// <summary>
        /// Starts the app behind the licence check: places system.config where the app reads it (pointing at the
        /// server stand-in) and calls what Shell.StartUp calls after the check, then waits for the switchboard.
        /// </summary>
        public static Device StartApp(Func<string, string> editConfig = null, bool waitForSwitchboard = true)
        {
            var device = StartLoader();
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
