using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Android.Host;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.Printing;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Shell;
using Xunit;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;

namespace PriroDor.Tests
{
    /// <summary>
    /// The print jobs behind the licence: PrinterMediator and the printer named in system.config, writing
    /// to the bonded "Printer" whose bytes the Android host keeps in bluetooth/Printer.bin.
    /// </summary>
    public class PrintJobTests
    {
        static string PrinterFile => Path.Combine(DeviceFixture.DeviceData, "bluetooth", "Printer.bin");

        static string Printed()
        {
            if (!File.Exists(PrinterFile))
                return "";
            using (var stream = new FileStream(PrinterFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream, Encoding.GetEncoding(28591)))
                return reader.ReadToEnd();
        }

        static Device Start(string printerType = "CpclPrinter", bool choosePrinter = true)
        {
            if (Directory.Exists(PrinterFile))
                Directory.Delete(PrinterFile);
            if (File.Exists(PrinterFile))
                File.Delete(PrinterFile);
            var device = DeviceFixture.StartApp(config => config.Replace("Printers.CpclPrinter,", "Printers." + printerType + ","));
            if (choosePrinter)
                device.Post(() => RegistryHelper.SetRegistryValue(device.TopActivity, "PriroDor", "PrinterName", "Printer"));
            return device;
        }

        static void Send(Device device, INotification notification)
        {
            device.Post(() => ApplicationFacade.GetInstance().SendNotification(notification));
            device.WaitIdle();
        }

        static void WaitForDialog(Device device, string text)
        {
            DeviceFixture.WaitFor(device, () => device.Lines.Any(l => l.StartsWith("[dialog] " + text)));
        }

        static string NewFile(string name)
        {
            string folder = Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "data", "Notices");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        static string TextFile(string name)
        {
            string path = NewFile(name);
            var core = new TextPrintCore(Layout(@"<text>[bold]NOTICE[normal]\r\n</text><field>//no</field>", 300), "", "");
            core.Create("T", Xml("<root><no>N-1</no></root>"));
            core.SaveAs(path);
            return path;
        }

        static XmlDocument Xml(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        static XmlDocument Layout(string template, int width) =>
            Xml("<root><config><pagelength>0</pagelength><pagewidth>" + width + "</pagewidth></config>" +
                "<templates><template name='T'>" + template + "</template></templates></root>");

        [Fact]
        public void PrintTestFromDiagnosticsChoosesAPrinterAndPrintsTheTestPage()
        {
            using (var device = Start(choosePrinter: false))
            {
                device.Run("item GridLayout 1");
                device.Run("item PropertyViewList 7");
                Assert.Contains("[0] Printer", device.Run("screen"));
                Assert.Contains("SelectListView", device.Run("screen"));

                device.Run("item GridSearchItems 0");
                Assert.Contains("<string name=\"PrinterName\">Printer</string>", DeviceFixture.Preferences("PriroDor"));
                WaitForDialog(device, "Please verify if your printer is turned on");

                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => Printed().EndsWith("\r\n\r\n\r\nPRINT\r\n", StringComparison.Ordinal));
                string printed = Printed();
                Assert.StartsWith("! 50 200 200 600 1\r\nTEXT 0 3 0 40 Begin Test Print\r\n", printed, StringComparison.Ordinal);
                // the 150x40 test image at 400 dots: 50 bytes a row, 106 rows
                Assert.Contains("TEXT 7 0 0 340 Font 7\r\nCG 50 106 0 420 ", printed, StringComparison.Ordinal);
                Assert.Equal(printed.IndexOf("CG 50", StringComparison.Ordinal) + "CG 50 106 0 420 ".Length + 50 * 106, printed.IndexOf("\r\n\r\n\r\nPRINT", StringComparison.Ordinal));
            }
        }

        [Fact]
        public void PrintTextFileSendsItsTextTwiceAndDeletesTheFile()
        {
            using (var device = Start())
            {
                string path = TextFile("notice.txt");

                Send(device, new PrintTextNotification(path, true, false) { PrintTwoCopies = true });

                string copy = "! U1 SETBOLD 1\r\nNOTICE! U1 SETBOLD 0\r\n\r\nN-1";
                DeviceFixture.WaitFor(device, () => Printed() == copy + copy);
                Assert.False(File.Exists(path));
            }
        }

        [Fact]
        public void PrintImageFileSendsCpclGraphics()
        {
            using (var device = Start())
            {
                string path = NewFile("notice.png");
                var core = new ImagePrintCore(Layout("<text>NOTICE N-1</text>", 400), "", "");
                core.Create("T", Xml("<root/>"));
                core.SaveAs(path, ImageFormat.Png);
                int height;
                using (var png = new Bitmap(path))
                    height = png.Height * 400 / png.Width;

                Send(device, new PrintImageNotification(path, true));
                WaitForDialog(device, "Please verify if your printer is turned on");
                device.Run("dialog Ok");
                string header = "CG 50 " + height + " 0 0 ";
                DeviceFixture.WaitFor(device, () => Printed().Length == header.Length + 50 * height);
                Assert.StartsWith(header, Printed(), StringComparison.Ordinal);
                Assert.Contains(Printed().Substring(header.Length), c => c != '\0');
                Assert.False(File.Exists(path));

                // a known bitmap: 400x2, left half black
                int before = Printed().Length;
                using (var known = new Bitmap(400, 2))
                {
                    using (var g = Graphics.FromImage(known))
                    {
                        g.Clear(Color.White);
                        g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, 200, 2);
                    }
                    known.Save(path, ImageFormat.Png);
                }
                Send(device, new PrintImageNotification(path));
                device.Run("dialog Ok");
                string row = new string('\xFF', 25) + new string('\0', 25);
                DeviceFixture.WaitFor(device, () => Printed().Length >= before + 112);
                Assert.Equal("CG 50 2 0 0 " + row + row, Printed().Substring(before));
            }
        }

        [Theory]
        [InlineData("CpclPrinter", "CPCL Print Driver", "CG 50 106 0 420 ")]
        [InlineData("CpclPrinterSmall", "CPCL Print Driver", "PRINT\r\n\r\n\r\n\r\n")]
        [InlineData("Extech", "Extech Print Driver", "End Test Print\r\n\r\n\r\n")]
        [InlineData("GenericText", "GenericText Print Driver", "End Test Print\r\n\r\n\r\n")]
        [InlineData("ONeil", "ONeil Print Driver\r\n! U1 SETBOLD 0\r\nNormal", "\x1B" + "E" + "End Test Print\r\n\r\n\r\n")]
        [InlineData("Printek", "Printek Print Driver", "\x1B" + "v\x01")]
        [InlineData("Zebra", "Zebra Print Driver\r\n! U1 SETBOLD 0\r\nNormal", "! 0 200 200 106 1\r\nCG 50 106 0 0 ")]
        [InlineData("ZebraRW420", "RW 420 Print Driver", "CG 40 85 130 280 ")]
        public void EachPrinterNamedInSystemConfigPrintsItsTestPage(string type, string text, string commands)
        {
            using (var device = Start(type))
            {
                Send(device, new PrintTestNotification());
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => Printed().Contains(text) && Printed().Contains(commands));
                Assert.StartsWith(type.StartsWith("Cpcl") ? "! " : type == "ZebraRW420" ? "! 140" : "Begin Test Print", Printed(), StringComparison.Ordinal);
            }
        }

        [Fact]
        public void RasterEncodersGiveKnownBytes()
        {
            // Extech/Printek lines: ESC v height width, then runs (257-n copies) and literals (n+1 bytes)
            Assert.Equal(new byte[] { 0x1B, 0x76, 1, 5, 0xFE, 0xAA, 0x01, 0x01, 0x02 },
                RleEncoder.Encode(5, 1, new byte[] { 0xAA, 0xAA, 0xAA, 0x01, 0x02 }));
            // O'Neil: ESC B, 'A' n blank lines, 'G' (byte, count) runs, ESC E
            Assert.Equal(new byte[] { 0x1B, 0x42, 0x41, 1, 0x47, 0x11, 2, 0x1B, 0x45 },
                RleONeilEncoder.Encode(2, 2, new byte[] { 0, 0, 0x11, 0x11 }));
        }

        [Fact]
        public void UnreachablePrinterEndsInAnErrorAfterTheVerifyMessage()
        {
            using (var device = Start())
            {
                Directory.CreateDirectory(PrinterFile);
                string path = TextFile("unreached.txt");

                Send(device, new PrintTextNotification(path));
                WaitForDialog(device, "Please verify if your printer is turned on");
                device.Run("dialog Ok");
                WaitForDialog(device, "Error Printing");
                device.Run("dialog Ok");

                Environment.SetEnvironmentVariable("ANDROID_HOST_BLUETOOTH", ",");
                try
                {
                    Send(device, new PrintTestNotification());
                    WaitForDialog(device, "No paired printers available.");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("ANDROID_HOST_BLUETOOTH", null);
                }
            }
        }
    }
}
