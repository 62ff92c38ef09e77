using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>The shell's jobs on the switchboard (issue 4), driven through the host.</summary>
    public class ShellJobsTests
    {
        /// <summary>Keeps the last notification it is registered for.</summary>
        public class Keep : SimpleCommand
        {
            public static INotification Last;

            public override void Execute(INotification notification) => Last = notification;
        }

        /// <summary>Answers the unsynced-items check with one notice, as the Notice module (not built yet) does.</summary>
        public class OneUnsyncedNotice : SimpleCommand
        {
            public override void Execute(INotification notification) =>
                SendNotification(CommonNotifications.UNSYNCED_ITEMS_RESPONSE, new List<SyncReportItem> { new SyncReportItem { ItemCount = 1, ItemType = "Notice" } });
        }

        static Device StartAndListen(string name)
        {
            var device = DeviceFixture.StartApp();
            Keep.Last = null;
            Facade.Instance.RegisterCommand(name, typeof(Keep));
            return device;
        }

        static int Uploads(string folder)
        {
            var path = Path.Combine(DeviceFixture.ServerData, "uploads", folder);
            return Directory.Exists(path) ? Directory.GetFiles(path).Length : 0;
        }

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
        public void WrongPasswordKeepsUserLoggedOut()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.Switchboard(device, 0);
                device.Run("item GridSearchItems 0");
                device.Run("text #0 9999");
                Assert.Contains("[dialog] Invalid password.", device.Run("dialog Ok"));
                Assert.Contains("[dialog] Enter Password", device.Run("dialog Ok"));
                Assert.Null(User.Current);
            }
        }

        [Fact]
        public void EnterLocationSetsLocationAndArea()
        {
            using (var device = StartAndListen(LocationProxy.AreaChangedNotification.NAME))
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                Assert.Equal("Main Street Lot", Location.Current.Name);
                Assert.Equal("North", ((Area)Keep.Last.Body).Name);
                Assert.Contains("Exit Location", device.Run("screen"));
            }
        }

        [Fact]
        public void SelectAreaChangesArea()
        {
            using (var device = StartAndListen(LocationProxy.AreaChangedNotification.NAME))
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                DeviceFixture.Switchboard(device, 7);
                Assert.Contains("[1] South", device.Run("screen"));
                device.Run("item GridSearchItems 1");
                device.Run("dialog Yes");
                Assert.Equal("South", ((Area)Keep.Last.Body).Name);
            }
        }

        [Fact]
        public void LocationWithNoAreasSaysSo()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                var package = Directory.GetFiles(Path.Combine(Cybelor.EvraRen.Utility.FileSystemHelper.MainApplicationDirectory, "data", "Locations")).Single();
                File.WriteAllText(package, Regex.Replace(File.ReadAllText(package), "<Areas>.*</Areas>", "<Areas />", RegexOptions.Singleline));
                DeviceFixture.Switchboard(device, 0);
                device.Run("item GridSearchItems 0");
                Assert.Contains("No areas are defined for this location.", device.Run("dialog Yes"));
                Assert.Null(Location.Current);
            }
        }

        [Fact]
        public void ExitLocationNoStaysYesLeaves()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                DeviceFixture.Switchboard(device, 9);
                Assert.Contains("Exit current location?", device.Run("screen"));
                device.Run("dialog No");
                Assert.NotNull(Location.Current);
                DeviceFixture.Switchboard(device, 9);
                device.Run("dialog Yes");
                Assert.Null(Location.Current);
                Assert.Contains("[0] Select Location", device.Run("screen"));
            }
        }

        [Fact]
        public void LocationNotesShowCheckerNote()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                DeviceFixture.Switchboard(device, 8);
                Assert.Contains("CheckerNotesDescription TextView Lot opens at 07:00.", device.Run("screen"));
            }
        }

        [Fact]
        public void DiagnosticsListsValues()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.Switchboard(device, 1);
                var screen = device.Run("screen");
                Assert.Contains("Device ID | TESTDEVICE1", screen);
                Assert.Contains("Base URI | " + DeviceFixture.Prefix, screen);
                Assert.Contains("Program version # | ", screen);
                Assert.Contains("Print Test", screen);
            }
        }

        [Fact]
        public void SyncNowShowsProgressAndUploadsActivity()
        {
            var uploads = Uploads("activity");
            using (var device = DeviceFixture.StartApp())
            {
                Facade.Instance.RegisterCommand(CommonNotifications.UNSYNCED_ITEMS_CHECK, typeof(OneUnsyncedNotice));
                DeviceFixture.LogIn(device);
                DeviceFixture.Switchboard(device, 2);
                device.Run("dialog Yes");
                device.Run("dialog Sync Now");
                Assert.Contains("ProgressLabel TextView Sending activity", device.Run("screen"));
                var bar = (Android.Widget.ProgressBar)device.TopActivity.FindViewById(Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar);
                DeviceFixture.WaitFor(device, () => bar.Progress == 100);
                Assert.True(Uploads("activity") > uploads);
            }
        }

        [Fact]
        public void LogOffClosesApp()
        {
            using (var device = DeviceFixture.StartApp())
            {
                Facade.Instance.RegisterCommand(CommonNotifications.UNSYNCED_ITEMS_CHECK, typeof(OneUnsyncedNotice));
                DeviceFixture.LogIn(device);
                DeviceFixture.Switchboard(device, 2);
                Assert.Contains("Are you sure you want to Logoff", device.Run("screen"));
                Assert.Contains("Found 1 Notice(s) un-synchronized. Logout anyway? [Yes] [No] [Sync Now]", device.Run("dialog Yes"));
                Assert.Contains("Shutting Down...", device.Run("dialog Yes"));
                DeviceFixture.WaitFor(device, () => !device.Activities.Any(a => a is Cybelor.PriroDor.Mobile.Common.View.MicroFormView));
                Assert.Null(Facade.Instance);
            }
        }

        [Fact]
        public void CameraCaptureSavesStampedJpeg()
        {
            using (var device = StartAndListen(Cybelor.PriroDor.Mobile.Common.View.Camera.CameraCaptureCompletedNotification.NAME))
            {
                device.Post(() => Facade.Instance.SendNotification("Camera_Capture"));
                DeviceFixture.WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Camera.LightCameraView);
                device.Run("photo " + Path.Combine(DeviceFixture.ServerData, "lpr", "car1.jpg"));
                device.Run("tap cameraButton");
                DeviceFixture.WaitFor(device, () => Keep.Last != null);
                var path = (string)Keep.Last["ImagePath"];
                Assert.True((bool)Keep.Last["Success"]);
                Assert.Equal(0xFF, File.ReadAllBytes(path)[0]);
                Assert.True(File.Exists(path.Replace(".jpg", ".meta.xml")));
            }
        }
    }
}
