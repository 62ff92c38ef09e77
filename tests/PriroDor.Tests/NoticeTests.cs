using System.IO;
using System.Linq;
using Android.Host;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// Notice module (004) jobs, behind the licence, logged in and in a location. The tests send what the plate search
    /// (Parker) and the plate check (Inventory) answer: Issue_Notice, Add_Violation.
    /// </summary>
    public sealed class NoticeSession : System.IDisposable
    {
        public readonly Device Device = NoticeTests.InLocation();

        public void Dispose() => Device.Dispose();
    }

    public class NoticeTests : IClassFixture<NoticeSession>
    {
        readonly Device _device;

        public NoticeTests(NoticeSession session)
        {
            _device = session.Device;
        }

        static string Data => Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "data", "Notices");
        static string Backup => Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "Backup", "Notices");

        internal static Device InLocation()
        {
            var device = DeviceFixture.StartApp();
            DeviceFixture.LogIn(device);
            DeviceFixture.EnterLocation(device);
            DeviceFixture.WaitFor(device, () => Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy>().HasHttpAccess);   // its first ping
            return device;
        }

        static void Send(Device device, string name, object body)
        {
            device.Post(() => Facade.Instance.SendNotification(name, body));
            device.WaitIdle();
        }

        static void SetBook(long start, long current, int size, int reorder)
        {
            Directory.CreateDirectory(Data);
            using (var w = new BinaryWriter(File.Create(Path.Combine(Data, "NoticeNumberBook.bin"))))
            {
                w.Write(start); w.Write(current); w.Write(size); w.Write(reorder);
            }
            NoticeNumberBook.Instance = null;
        }

        static string ServerNotice(string num) => Path.Combine(DeviceFixture.ServerData, "notices", num + ".xml");

        static string PrinterOut => Path.Combine(DeviceFixture.DeviceData, "bluetooth", "Printer.bin");

        static void ToSwitchboard(Device device)
        {
            for (int i = 0; i < 5 && !(device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView && device.TopDialog == null); i++)
            {
                if (device.TopDialog == null || device.Run("dialog Cancel").Contains("no button"))
                {
                    device.Run(device.TopDialog != null ? "dialog Ok" : "back");
                }
            }
        }

        /// <summary>Chooses the bonded printer when asked, then confirms it is on.</summary>
        static void Print(Device device)
        {
            DeviceFixture.WaitFor(device, () => device.TopDialog != null || device.Run("screen").Contains("] Printer\n"));
            if (device.TopDialog == null)
            {
                device.Run("item GridSearchItems 0");
            }

            device.Run("dialog Ok");
        }

        [Fact]
        public void ReprintFromTheLocalList()
        {
            var location = Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.LocationProxy>().CurrentLocation;
            var dir = Path.Combine(Data, "PrintImgs", location.LocationID.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "611.txt"), "<PrintFile><Text>Notice No: 611</Text></PrintFile>");
            ToSwitchboard(_device);
            DeviceFixture.Switchboard(_device, "Reprint");
            var list = _device.Run("screen");
            _device.Run("item GridSearchItems " + System.Text.RegularExpressions.Regex.Match(list, @"\[(\d+)\] 611\.txt").Groups[1].Value);
            Print(_device);
            DeviceFixture.WaitFor(_device, () => File.Exists(PrinterOut) && File.ReadAllText(PrinterOut).Contains("Notice No: 611"));
        }

        [Fact]
        public void ReprintFromTheArchiveByNumber()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ServerNotice("612")));
            File.WriteAllText(ServerNotice("612"), "<root><Notice><NoticeNum>612</NoticeNum><ViolationVO><NoticePrintTemplateID>77777777-0000-0000-0000-000000000001</NoticePrintTemplateID></ViolationVO></Notice></root>");
            ToSwitchboard(_device);
            _device.Run("menu Reprint");
            _device.Run("text #0 612");
            _device.Run("dialog Ok");
            Print(_device);
            DeviceFixture.WaitFor(_device, () => File.Exists(PrinterOut) && File.ReadAllText(PrinterOut).Contains("Notice No: 612"));
        }

        [Fact]
        public void APictureTakenOnTheFormIsAttachedAndUploaded()
        {
            SetBook(700, 720, 50, 40);
            ToSwitchboard(_device);
            DeviceFixture.Switchboard(_device, "Issue Notice");
            _device.Run("dialog Cancel");
            Send(_device, "Issue_Notice", new InventoryState { Plate = "PIC123", StallNumber = "8" });
            Send(_device, "NoticeModule/Add_Violation", true);
            _device.Run("item GridSearchItems 0");
            _device.Run("menu Camera");
            DeviceFixture.WaitFor(_device, () => _device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Camera.LightCameraView);
            _device.Run("photo " + Path.Combine(DeviceFixture.ServerData, "lpr", "car1.jpg"));
            _device.Run("tap cameraButton");
            DeviceFixture.WaitFor(_device, () => _device.Run("screen").Contains("Pictures Taken | 1"));
            foreach (var row in new[] { 3, 4, 5, 6 })
            {
                _device.Run("item NoticeListView " + row);
                _device.Run("item GridSearchItems 0");
            }

            _device.Run("menu ActionBarNext");
            Print(_device);
            DeviceFixture.WaitFor(_device, () => File.Exists(ServerNotice("720")));
            var id = System.Xml.Linq.XDocument.Load(ServerNotice("720")).Descendants("NoticeID").First().Value;
            DeviceFixture.WaitFor(_device, () => Directory.GetFiles(Path.Combine(DeviceFixture.ServerData, "notices", "images"), id + "-*.json").Any());
        }

        [Fact]
        public void NetworkRestoredUploadsPendingNotices()
        {
            Directory.CreateDirectory(Path.Combine(Data, "Xmls"));
            File.WriteAllText(Path.Combine(Data, "Xmls", "614.xml"), "<root><Notice><NoticeNum>614</NoticeNum></Notice></root>");
            ToSwitchboard(_device);
            _device.Post(() => Facade.Instance.SendNotification(new Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.HttpAccessStatusChanged(true)));  // as the ping does
            DeviceFixture.WaitFor(_device, () => File.Exists(ServerNotice("614")) && !File.Exists(Path.Combine(Data, "Xmls", "614.xml")));
        }

        [Fact]
        public void IssueSavePrintAndUploadANotice()
        {
            var device = _device;
            {
                SetBook(500, 520, 50, 40);
                DeviceFixture.Switchboard(device, "Issue Notice");         // space and book checked
                device.Run("dialog Cancel");                               // Parker's plate search: its answer is sent below
                Send(device, "Issue_Notice", new InventoryState { Plate = "ABC123", StallNumber = "7" });
                Send(device, "NoticeModule/Add_Violation", true);
                Assert.Contains("[0] Expired Meter", device.Run("screen"));
                device.Run("item GridSearchItems 0");
                var form = device.Run("screen");
                Assert.Contains("IssueNoticeView", form);
                Assert.Contains("[2] Plate | ABC123", form);
                Assert.Contains("Enter Plate", device.Run("item NoticeListView 2"));  // a field opens its input
                device.Run("dialog Cancel");
                foreach (var row in new[] { 3, 4, 5, 6 })                  // State, Make, Body, Color: select lists
                {
                    device.Run("item NoticeListView " + row);
                    device.Run("item GridSearchItems 0");
                }
                device.Run("item NoticeListView 8");                       // Comment: the server's text is kept as text
                device.Run("item GridSearchItems 0");
                device.Run("gps 45.812345 15.977891");                      // the notice keeps the fix as taken
                device.Run("menu ActionBarNext");                          // Print
                device.Run("item GridSearchItems 0");                      // the bonded printer
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => File.Exists(ServerNotice("520")));
                Assert.Contains("Notice No: 520", File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "PrintImgs"), "520.txt", SearchOption.AllDirectories).Single()));
                Assert.Contains("Notice No: 520", File.ReadAllText(Path.Combine(DeviceFixture.DeviceData, "bluetooth", "Printer.bin")));
                Assert.Matches(@"Date: [\d.]+ \d\d:\d\d", File.ReadAllText(PrinterOut));
                Assert.Contains(">ABC123</Plate>", File.ReadAllText(ServerNotice("520")));
                Assert.Contains(">Meter showed expired &amp; no permit &lt;displayed&gt;</Comment>", File.ReadAllText(ServerNotice("520")));
                Assert.Contains("<latitude>45.812345</latitude><longitude>15.977891</longitude>", File.ReadAllText(ServerNotice("520")));
                DeviceFixture.WaitFor(device, () => !File.Exists(Path.Combine(Data, "Xmls", "520.xml")));
                Assert.Equal(521, NoticeNumberBook.Instance.NoticeNumber);
            }
        }

        [Fact]
        public void ExhaustedBookReordersFromTheServerAndWithoutServerTheNoticeIsRefused()
        {
            var device = _device;
            {
                SetBook(500, 550, 50, 40);                                  // start + size <= current: exhausted
                var proxy = Facade.Instance.RetrieveProxy<NoticeProxy>() ?? new NoticeProxy();
                Assert.True(proxy.CanIssueNotice());                         // waits for ReorderNoticeBookNumbers
                long first = NoticeNumberBook.Instance.NoticeNumber;
                Assert.Equal(first, proxy.GetNextNoticeNumber());
                Assert.Equal(first + 1, NoticeNumberBook.Instance.NoticeNumber);

                SetBook(500, 550, 50, 40);
                for (int i = 0; i < 5 && !(device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView && device.TopDialog == null); i++)
                {
                    device.Run("back");                                     // back to the switchboard
                }
                DeviceFixture.StopServer();
                try
                {
                    DeviceFixture.Switchboard(device, "Issue Notice");
                    Assert.Contains("No Available Notice Numbers", device.Run("screen"));
                }
                finally
                {
                    DeviceFixture.StartServer();
                    device.Post(() => Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.SetNetworkStatus(true));
                    device.WaitIdle();
                }
            }
        }

        [Fact]
        public void SyncUploadsPendingNoticesAndKeepsBackupsWhenTheServerCannotAnswer()
        {
            var device = _device;
            {
                Directory.CreateDirectory(Path.Combine(Data, "Xmls"));
                Directory.CreateDirectory(Path.Combine(Backup, "Xmls"));
                File.WriteAllText(Path.Combine(Data, "Xmls", "900.xml"), "<root><Notice><NoticeNum>900</NoticeNum></Notice></root>");
                File.WriteAllText(Path.Combine(Backup, "Xmls", "901.xml"), "<root><Notice><NoticeNum>901</NoticeNum></Notice></root>");
                var proxy = Facade.Instance.RetrieveProxy<NoticeProxy>() ?? new NoticeProxy();
                DeviceFixture.StopServer();
                Assert.Throws<System.Net.WebException>(() => proxy.ReturnMissingNotices(new[] { "901" }));
                Send(device, "Notices/EnsureNoticesUploaded", null);
                Assert.True(File.Exists(Path.Combine(Backup, "Xmls", "901.xml")));  // a failed call deletes no backup
                DeviceFixture.StartServer();

                device.Post(() => Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.SetNetworkStatus(true));
                Send(device, "Sync_Module_Data", null);                         // 901 restored from backup, both sent
                DeviceFixture.WaitFor(device, () => File.Exists(ServerNotice("900")) && File.Exists(ServerNotice("901")));
                DeviceFixture.WaitFor(device, () => !Directory.EnumerateFiles(Path.Combine(Data, "Xmls")).Any());
            }
        }
    }
}
