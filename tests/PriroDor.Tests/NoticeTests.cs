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
    /// Notice module (004) jobs, behind the licence, logged in and in a location. The plate search (Parker) and the
    /// plate check (Inventory) are not in this build, so the tests send what they would send: Issue_Notice, Add_Violation.
    /// </summary>
    public class NoticeTests
    {
        static readonly string Data = Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "data", "Notices");
        static readonly string Backup = Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "Backup", "Notices");

        static Device InLocation()
        {
            var device = DeviceFixture.StartApp();
            foreach (var c in new[] { "item GridLayout 0", "item GridSearchItems 0", "text #0 1111", "dialog Ok", "dialog Cancel", "item GridSearchItems 0",
                "item GridLayout 0", "item GridSearchItems 0", "dialog Yes", "item GridSearchItems 0", "dialog Yes" })
                device.Run(c);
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

        [Fact]
        public void IssueSavePrintAndUploadANotice()
        {
            using (var device = InLocation())
            {
                SetBook(500, 520, 50, 40);
                device.Run("item GridLayout 2");                           // Issue Notice: space and book checked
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
                device.Run("menu ActionBarNext");                          // Print
                device.Run("item GridSearchItems 0");                      // the bonded printer
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => File.Exists(ServerNotice("520")));
                Assert.True(File.Exists(Path.Combine(Backup, "Xmls", "520.xml")));
                Assert.Contains("Notice No: 520", File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "PrintImgs"), "520.txt", SearchOption.AllDirectories).Single()));
                Assert.Contains("Notice No: 520", File.ReadAllText(Path.Combine(DeviceFixture.DeviceData, "bluetooth", "Printer.bin")));
                Assert.Contains(">ABC123</Plate>", File.ReadAllText(ServerNotice("520")));
                DeviceFixture.WaitFor(device, () => !File.Exists(Path.Combine(Data, "Xmls", "520.xml")));
                Assert.Equal(521, NoticeNumberBook.Instance.NoticeNumber);
            }
        }
    }
}
