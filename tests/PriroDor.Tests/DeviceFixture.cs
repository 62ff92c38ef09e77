using System;
using System.IO;
using System.Linq;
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

        /// <summary>Starts the app's launcher activity with no licence stored.</summary>
        public static Device StartLoader()
        {
            StartServer();
            if (Directory.Exists(Path.Combine(DeviceData, "shared_prefs")))
            {
                Directory.Delete(Path.Combine(DeviceData, "shared_prefs"), true);
            }

            var device = Device.Start(typeof(Cybelor.PriroDor.Mobile.Shell.Shell));
            device.Out = TextWriter.Null;
            return device;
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
