using System;
using System.IO;
using System.Xml.Linq;
using Android.Host;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// TestProject (010_tools): the LayoutTester program, its test print, and the Startup test module in the app.
    /// </summary>
    public class TestProjectTests
    {
        [Fact]
        public void LayoutTesterOpensItsScreen()
        {
            using (var device = Device.Start(typeof(UnitTests.LayoutTester)))
            {
                device.Out = TextWriter.Null;
                var screen = device.Run("screen");
                Assert.Contains("[screen] UnitTests.LayoutTester", screen);
                Assert.Contains("exitTestButton Button", screen);
            }
        }

        [Fact]
        public void ButtonPrintsTheCpclTestPageToTheBluetoothPrinter()
        {
            // The app's Skin (ApplicationFacade.LoadApplicationSkin), which the test image is drawn with.
            Skin.Current = new Cybelor.PriroDor.Mobile.Skins.DarkGlass.DarkGlassSkin();
            using (var device = Device.Start(typeof(UnitTests.LayoutTester)))
            {
                device.Out = TextWriter.Null;
                var printer = Path.Combine(Device.DataPath("bluetooth"), "Printer.bin");
                File.Delete(printer);
                // The printer chosen earlier (Select Printer stores it under PriroDor/PrinterName).
                RegistryHelper.SetRegistryValue(device.TopActivity, "PriroDor", "PrinterName", "Printer");
                device.Run("tap exitTestButton");
                DeviceFixture.WaitFor(device, () => File.Exists(printer) && Read(printer).EndsWith("PRINT\r\n"));
                var page = Read(printer);
                Assert.StartsWith("! 50 200 200 600 1\r\nTEXT 0 3 0 40 Begin Test Print\r\n", page);
                Assert.Contains("CG 50 ", page);
            }
        }

        [Fact]
        public void StartupModuleLogsInTheTestingUserAndSetsTheLocation()
        {
            using (var device = DeviceFixture.StartApp(config =>
            {
                var xml = XDocument.Parse(config);
                xml.Root.Add(new XElement("_testing", new XAttribute("user", "Alice Ward"), new XAttribute("location", "Main Street Lot")));
                xml.Root.Element("modules").Add(new XElement("module", new XAttribute("name", "Startup"),
                    new XAttribute("type", "TestProject.Startup.Startup, TestProject")));
                return xml.ToString();
            }, waitForSwitchboard: false))
            {
                DeviceFixture.WaitFor(device, () =>
                    Facade.Instance.RetrieveProxy<LocationProxy>().CurrentLocation?.LocationID == new Guid("33333333-0000-0000-0000-000000000001"));
                Assert.Equal("Alice Ward", Facade.Instance.RetrieveProxy<UserProxy>().CurrentUser.DisplayName);
            }
        }

        static string Read(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream, System.Text.Encoding.ASCII))
                return reader.ReadToEnd();
        }
    }
}
