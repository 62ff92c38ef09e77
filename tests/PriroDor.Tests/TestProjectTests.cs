using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// TestProject: the LayoutTester program, its test print, and the Startup test module in the app.
    /// </summary>
    public class TestProjectTests
    {
        [Fact]
        public void LayoutTesterOpensItsScreen()
        {
            using (var host = StartLayoutTester(out _))
            {
                host.StandardInput.WriteLine("screen");
                host.StandardInput.WriteLine("quit");
                var screen = host.StandardOutput.ReadToEnd();
                Assert.Contains("[screen] UnitTests.LayoutTester", screen);
                Assert.Contains("exitTestButton Button", screen);
            }
        }

        [Fact]
        public void ButtonPrintsTheCpclTestPageToTheBluetoothPrinter()
        {
            using (var host = StartLayoutTester(out var data))
            {
                var printer = Path.Combine(data, "bluetooth", "Printer.bin");
                host.StandardInput.WriteLine("tap exitTestButton");
                // written on a worker thread: the text, then the test image drawn with the skin
                for (var until = DateTime.UtcNow.AddSeconds(30); !(File.Exists(printer) && Read(printer).EndsWith("PRINT\r\n")); Thread.Sleep(100))
                    Assert.True(DateTime.UtcNow < until && !host.HasExited, "no whole test page; printed: " + (File.Exists(printer) ? Read(printer) : ""));
                host.StandardInput.WriteLine("quit");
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

        /// <summary>Starts TestProject as its README command does, in a process of its own, on new storage holding the
        /// app's system.config and the printer chosen earlier (Select Printer stores it under PriroDor/PrinterName).</summary>
        static Process StartLayoutTester(out string data)
        {
            data = Path.Combine(Path.GetTempPath(), "layouttester-" + Guid.NewGuid().ToString("N"));
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(data, "sdcard", "PriroDor"));
            File.Copy(Path.Combine(bin, "data", "system.config"), Path.Combine(data, "sdcard", "PriroDor", "system.config"));
            Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
            File.WriteAllText(Path.Combine(data, "shared_prefs", "PriroDor.xml"), "<map><string name=\"PrinterName\">Printer</string></map>");
            var info = new ProcessStartInfo("mono", $"\"{Path.Combine(bin, "AndroidHost.exe")}\" \"{Path.Combine(bin, "TestProject.dll")}\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            info.EnvironmentVariables["ANDROID_HOST_DATA"] = data;
            return Process.Start(info);
        }

        static string Read(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream, System.Text.Encoding.ASCII))
                return reader.ReadToEnd();
        }
    }
}
