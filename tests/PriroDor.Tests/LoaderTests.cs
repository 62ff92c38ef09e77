using System.Linq;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// The loader screen's jobs, from the start, with the licence server refusing.
    /// </summary>
    public class LoaderTests
    {
        [Fact]
        public void StartShowsTheLoaderButtonsAndNoDeviceId()
        {
            using (var device = DeviceFixture.StartLoader())
            {
                var screen = device.Run("screen");

                Assert.Contains("shell_lst_next Button Next", screen);
                Assert.Contains("shell_lst_network Button Network", screen);
                Assert.Matches(@"shell_lb_device_id_value TextView\s*\(invisible\)", screen);
            }
        }

        [Fact]
        public void NetworkButtonReportsTheServer()
        {
            using (var device = DeviceFixture.StartLoader())
            {
                Assert.Contains("Network connectivity is: up.", device.Run("tap shell_lst_network"));
                device.Run("dialog Ok");

                DeviceFixture.StopServer();
                try
                {
                    Assert.Contains("Network connectivity is: down.", device.Run("tap shell_lst_network"));
                }
                finally
                {
                    DeviceFixture.StartServer();
                }
            }
        }

        [Fact]
        public void ResetLicenseIsRefusedAndStoresNothing()
        {
            using (var device = DeviceFixture.StartLoader())
            {
                Assert.Contains("[dialog] Reset License", device.Run("menu menu_reset_license"));

                device.Run("dialog Ok");
                Assert.DoesNotContain("Invalid DeviceID/Code combination. (invisible)", device.Run("screen"));

                device.Run("text #0 DEVICE1");
                device.Run("text #1 CODE1");
                device.Run("dialog Ok");
                var screen = device.Run("screen");
                Assert.Contains("[dialog] Reset License", screen);
                Assert.DoesNotContain("Invalid DeviceID/Code combination. (invisible)", screen);
                Assert.Contains("Invalid DeviceID/Code combination.", screen);

                Assert.DoesNotContain("DeviceID", DeviceFixture.Preferences("PriroDor"));
            }
        }

        [Fact]
        public void NextChecksTheLicenseThenAsksForOne()
        {
            using (var device = DeviceFixture.StartLoader())
            {
                var output = device.Run("tap shell_lst_next");

                Assert.Contains("[progress] Checking License ...", output);
                Assert.Contains("[dialog] Reset License", output);
            }
        }

        [Fact]
        public void NextWithTheServerDownCannotVerify()
        {
            using (var device = DeviceFixture.StartLoader())
            {
                DeviceFixture.StopServer();
                try
                {
                    Assert.Contains("(1206) Not able to verify connection to server, exiting PriroDor", device.Run("tap shell_lst_next"));
                }
                finally
                {
                    DeviceFixture.StartServer();
                }
            }
        }
    }
}
