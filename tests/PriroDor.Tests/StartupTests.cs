using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// The app's start-up behind the licence check, up to the switchboard.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void StartupOpensTheSwitchboard()
        {
            using (var device = DeviceFixture.StartApp())
            {
                var screen = device.Run("screen");
                Assert.Contains("SwitchboardView", screen);
                Assert.Contains("[0] Log In", screen);
            }
        }
    }
}
