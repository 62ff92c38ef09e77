using System.IO;
using System.Linq;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// The app's start-up behind the licence check, up to the switchboard, and the jobs that run beside it.
    /// </summary>
    public class StartupTests
    {
        static readonly string[] Cached = { "Users.xml", "Routes.xml", "TypeLists.xml", "PrintTemplates.xml" };

        static string PingEverySecond(string config) => config.Replace("test-frequency=\"60\"", "test-frequency=\"1\"");

        [Fact]
        public void StartupCachesTheDataAndASecondStartGets304()
        {
            string Data() => Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "data");
            System.DateTime[] written;
            using (var device = DeviceFixture.StartApp())
            {
                var screen = device.Run("screen");
                Assert.Contains("SwitchboardView", screen);
                Assert.Contains("[0] Log In", screen);
                Assert.Contains("[1] Diagnostics", screen);
                Assert.DoesNotContain("[2]", screen);
                written = Cached.Select(f => File.GetLastWriteTimeUtc(Path.Combine(Data(), f))).ToArray();
                Assert.All(Cached, f => Assert.True(File.Exists(Path.Combine(Data(), f)), f));
                ShellJobsTests.Keep.Last = null;                                            // a receiver of the loaded switchboard reads its states
                Facade.Instance.RegisterCommand(LoadedSwitchboardNotification.NAME, typeof(ShellJobsTests.Keep));
                device.Post(() => Facade.Instance.RetrieveProxy<DeviceProxy>().LoadSwitchboard());
                DeviceFixture.WaitFor(device, () => ShellJobsTests.Keep.Last != null);
                Assert.Equal(3, ((LoadedSwitchboardNotification)ShellJobsTests.Keep.Last).SwitchboardStates.Count);
            }

            // the app exits (as Shell/Application_Close does), closing the files it keeps open, and starts again
            Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance().Shutdown();
            using (var device = DeviceFixture.StartApp(sameStorage: true))
            {
                Assert.Equal(written, Cached.Select(f => File.GetLastWriteTimeUtc(Path.Combine(Data(), f))));
                Assert.Equal(2, Facade.Instance.RetrieveProxy<UserProxy>().Users.Count);
            }
        }

        [Fact]
        public void AModuleThatDoesNotExistGivesTheLoadError()
        {
            using (var device = DeviceFixture.StartApp(c => c.Replace("</configuration>", "<modules><module name=\"Bogus\" type=\"No.Such.BogusModule, PriroDor\" /></modules></configuration>")))
            {
                DeviceFixture.WaitFor(device, () => device.Lines.Contains("[dialog] Error: Could not load Bogus module. [Exit]"));
                Assert.Contains("[progress] Shutting Down...", device.Run("dialog Exit"));
            }
        }

        [Fact]
        public void A401WhileRunningShowsLicenseCheckFailedAndExits()
        {
            using (var device = DeviceFixture.StartApp(c => c.Replace("device-id=\"TESTDEVICE1\" password=\"test-password\"", "device-id=\"\" password=\"\""), false))
            {
                DeviceFixture.WaitFor(device, () => device.Lines.Any(l => l.Contains("License Check Failed")));
                Assert.Contains("[progress] Shutting Down...", device.Run("dialog Exit"));
                Assert.Null(Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance());
                Assert.IsType<Cybelor.PriroDor.Mobile.Shell.Shell>(device.TopActivity);
            }
        }

        [Fact]
        public void NetworkProxyPingsAndReportsHttpAccess()
        {
            using (var device = DeviceFixture.StartApp(PingEverySecond))
            {
                var network = Facade.Instance.RetrieveProxy<NetworkProxy>();
                DeviceFixture.WaitFor(device, () => network.HasHttpAccess);
                Assert.Equal("PriroDorServer", network.ProxyServerName);
                DeviceFixture.StopServer();
                try
                {
                    DeviceFixture.WaitFor(device, () => !network.HasHttpAccess);
                }
                finally
                {
                    DeviceFixture.StartServer();
                }
            }
        }

        [Fact]
        public void GpsFixesTakenOfflineAreUploadedWhenTheNetworkReturns()
        {
            var uploads = Path.Combine(DeviceFixture.ServerData, "uploads", "gps");
            using (var device = DeviceFixture.StartApp(PingEverySecond))
            {
                var network = Facade.Instance.RetrieveProxy<NetworkProxy>();
                var gps = Facade.Instance.RetrieveProxy<GpsProxy>();
                DeviceFixture.WaitFor(device, () => network.HasHttpAccess);
                device.Run("gps 52.25 4.5");
                Assert.Equal(52.25, gps.Position.Latitude);
                var logged = (Cybelor.EvraRen.BinaryFile.BinaryFile)typeof(GpsProxy).GetField("_gpsBinaryFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gps);
                DeviceFixture.StopServer();
                try
                {
                    // a failed ping logs the position the device has
                    DeviceFixture.WaitFor(device, () => !network.HasHttpAccess && logged.RecordCount > 0);
                }
                finally
                {
                    DeviceFixture.StartServer();
                }

                // back online: the Notice module's NetworkRestoredCommand uploads what GpsProxy logged offline
                DeviceFixture.WaitFor(device, () => Directory.Exists(uploads));
                Assert.Contains(Directory.GetFiles(uploads), f => File.ReadAllText(f).Contains("\"Latitude\":52.25,\"Longitude\":4.5"));
            }
        }
    }
}
