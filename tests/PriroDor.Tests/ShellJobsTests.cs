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
    /// <summary>The shell's jobs on the switchboard, driven through the host.</summary>
    public class ShellJobsTests
    {
        /// <summary>Keeps the last notification it is registered for.</summary>
        public class Keep : SimpleCommand
        {
            public static INotification Last;

            public override void Execute(INotification notification) => Last = notification;
        }

        /// <summary>One notice waiting for upload, where the Notice module counts them.</summary>
        static void OneUnsyncedNotice()
        {
            var folder = Path.Combine(DeviceFixture.DeviceData, "sdcard", "PriroDor", "data", "Notices", "Xmls");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "900.xml"), "<root><Notice><NoticeNum>900</NoticeNum></Notice></root>");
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
        public void TheRouteListOffersTheUsersOwnRoutesInTheirSortOrder()
        {
            // Alice's Downtown moves after her Harbour; Bob Kerr has Harbour only.
            using (var device = DeviceFixture.StartApp(editServerData: d => File.WriteAllText(Path.Combine(d, "Users.xml"),
                File.ReadAllText(Path.Combine(d, "Users.xml")).Replace("Downtown\" SortOrder=\"1", "Downtown\" SortOrder=\"3"))))
            {
                DeviceFixture.Switchboard(device, "Log In");
                device.Run("item GridSearchItems 0");
                device.Run("text #0 1111");
                device.Run("dialog Ok");
                Assert.Matches(@"GridView\s+\[0\] Harbour\s+\[1\] Downtown\s*$", device.Run("screen"));
                device.Run("back");
                DeviceFixture.Switchboard(device, "Log In");
                device.Run("item GridSearchItems 1");
                device.Run("text #0 2222");
                device.Run("dialog Ok");
                Assert.Matches(@"GridView\s+\[0\] Harbour\s*$", device.Run("screen"));
            }
        }

        [Fact]
        public void WrongPasswordKeepsUserLoggedOut()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.Switchboard(device, "Log In");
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
                DeviceFixture.Switchboard(device, "Select Area");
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
                DeviceFixture.Switchboard(device, "Select Location");
                device.Run("item GridSearchItems 0");
                Assert.Contains("No areas are defined for this location.", device.Run("dialog Yes"));
                Assert.Null(Location.Current);
            }
        }

        [Fact]
        public void ExitLocationDontExitStaysExitLeaves()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.LogIn(device);
                DeviceFixture.EnterLocation(device);
                DeviceFixture.Switchboard(device, "Exit Location");
                Assert.Contains("No changes detected. [Exit] [Don't Exit]", device.Run("screen"));
                device.Run("dialog Don't Exit");
                Assert.NotNull(Location.Current);
                DeviceFixture.Switchboard(device, "Exit Location");
                device.Run("dialog Exit");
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
                DeviceFixture.Switchboard(device, "Location Notes");
                Assert.Contains("CheckerNotesDescription TextView Lot opens at 07:00.", device.Run("screen"));
            }
        }

        [Fact]
        public void DiagnosticsListsValues()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.Switchboard(device, "Diagnostics");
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
            using (var device = DeviceFixture.StartApp(editServerData: BlockNoticeStore))
            {
                var uploads = Uploads("activity");
                DeviceFixture.LogIn(device);
                device.Post(() => Activity.Add(ActivityType.UserEnteredLocation, "Trg bana Jelačića"));  // text that is not ASCII
                LogOffWithANoticeTheServerHasNotTaken(device);
                DeviceFixture.WaitFor(device, () => Facade.Instance.RetrieveProxy<NetworkProxy>().HasHttpAccess);   // its first ping
                device.Run("dialog Sync Now");
                DeviceFixture.WaitFor(device, () => device.Run("screen").Contains("ProgressLabel TextView Sending activity"));
                var bar = (Android.Widget.ProgressBar)device.TopActivity.FindViewById(Cybelor.PriroDor.Mobile.Shell.Resource.Id.ProgressBar);
                DeviceFixture.WaitFor(device, () => bar.Progress == 100);
                Assert.True(Uploads("activity") > uploads);
                Assert.Contains(Directory.GetFiles(Path.Combine(DeviceFixture.ServerData, "uploads", "activity")), f => File.ReadAllText(f).Contains("Trg bana Jelačića"));
                Keep.Last = null;
                Facade.Instance.RegisterCommand(Cybelor.PriroDor.Mobile.Common.View.ShellNavigateBackNotification.NAME, typeof(Keep));
                device.Run("back");                                             // the sync screen's own back handler
                DeviceFixture.WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Shell.View.Switchboard.SwitchboardView);
                Assert.NotNull(Keep.Last);
            }
        }

        /// <summary>Log Off, Yes, with a notice waiting that the server cannot take (its notice store is blocked).</summary>
        static string LogOffWithANoticeTheServerHasNotTaken(Device device)
        {
            OneUnsyncedNotice();
            DeviceFixture.Switchboard(device, "Log Off");
            Assert.Contains("Are you sure you want to Logoff", device.Run("screen"));
            return device.Run("dialog Yes");
        }

        static void BlockNoticeStore(string serverData) => File.WriteAllText(Path.Combine(serverData, "notices"), "");

        [Fact]
        public void LogOffClosesApp()
        {
            using (var device = DeviceFixture.StartApp(editServerData: BlockNoticeStore))
            {
                DeviceFixture.LogIn(device);
                Assert.Contains("Found 1 Notice(s) un-synchronized. Logout anyway? [Yes] [No] [Sync Now]", LogOffWithANoticeTheServerHasNotTaken(device));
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
