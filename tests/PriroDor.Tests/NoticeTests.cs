using System;
using System.IO;
using Android.Host;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Xunit;
using Xunit.Abstractions;

namespace PriroDor.Tests
{
    public class NoticeTests
    {
        readonly ITestOutputHelper _out;
        public NoticeTests(ITestOutputHelper o) { _out = o; }

        static void InLocation(Device device)
        {
            foreach (var c in new[] { "item GridLayout 0", "item GridSearchItems 0", "text #0 1111", "dialog Ok", "dialog Cancel", "item GridSearchItems 0",
                "item GridLayout 0", "item GridSearchItems 0", "dialog Yes", "item GridSearchItems 0", "dialog Yes" })
                device.Run(c);
        }

        static void Send(Device device, string name, object body)
        {
            device.Post(() => Facade.Instance.SendNotification(name, body));
            device.WaitIdle();
        }

        [Fact]
        public void Explore()
        {
            using (var device = DeviceFixture.StartApp())
            {
                InLocation(device);
                _out.WriteLine(device.Run("item GridLayout 2"));
                Send(device, "Issue_Notice", new InventoryState { Plate = "ABC123", StallNumber = "7" });
                Send(device, "NoticeModule/Add_Violation", true);
                foreach (var c in new[] { "item GridSearchItems 0", "item NoticeListView 3", "screen", "item GridSearchItems 0", "item NoticeListView 4", "item GridSearchItems 0", "item NoticeListView 5", "item GridSearchItems 0", "item NoticeListView 6", "item GridSearchItems 0", "screen", "menu ActionBarNext", "item GridSearchItems 0", "screen" })
                    _out.WriteLine("> " + c + "\n" + device.Run(c));
                System.Threading.Thread.Sleep(3000);
                _out.WriteLine(device.Run("screen"));
            }
            foreach (var f in Directory.GetFiles(DeviceFixture.DeviceData, "*", SearchOption.AllDirectories)) _out.WriteLine(f);
            foreach (var f in Directory.GetFiles(DeviceFixture.ServerData, "*", SearchOption.AllDirectories))  _out.WriteLine(f);
        }
    }
}
