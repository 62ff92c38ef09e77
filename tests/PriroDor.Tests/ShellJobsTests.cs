using Cybelor.PriroDor.Mobile.Common.Model;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>The shell's jobs on the switchboard (issue 4), driven through the host.</summary>
    public class ShellJobsTests
    {
        [Fact]
        public void LogInSetsUserAndRoute()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                Assert.Equal("award", User.Current.Login);
                Assert.Equal("Downtown", Route.Current.Name);
                Assert.Contains("[0] Select Location", device.Run("screen"));
            }
        }

        [Fact]
        public void EnterLocationSetsLocationAndArea()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                Assert.Equal("Main Street Lot", Location.Current.Name);
                Assert.Contains("Exit Location", device.Run("screen"));
                Assert.Equal("North", Cybelor.EvraRen.MVC.Patterns.Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.LocationProxy>().CurrentArea.Name);
            }
        }
    }
}
