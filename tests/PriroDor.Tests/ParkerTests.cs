using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Parker.Controller;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;
using LitJson;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// The Parker module (005): the rules its jobs rest on, then each job through the app.
    /// </summary>
    public class ParkerTests
    {
        [Fact]
        public void ScofflawListStreamsRecordsAndReadsTheLongSerial()
        {
            var records = new List<ScofflawDC>();
            var hook = ScofflawJW.ProcessScofflawDC;
            ScofflawJW.ProcessScofflawDC = records.Add;
            try
            {
                var json = "{\"x_serial\":20240501000001,\"Scofflaws\":[{\"ActionID\":\"88888888-0000-0000-0000-000000000001\","
                           + "\"PrimaryTag\":\"SCOF123\",\"TotalAmountOwed\":245.5,\"TotalNotices\":4}]}";
                var list = (ScofflawJW)JsonMapper.ToWrapper(() => new ScofflawJW(), new JsonReader(new StringReader(json)));

                Assert.Equal(20240501000001L, ((ScofflawJW)((IDictionary)list)["x_serial"]).GetLong());
                var record = Assert.Single(records);
                Assert.Equal(new Guid("88888888-0000-0000-0000-000000000001"), record.ActionID);
                Assert.Equal("SCOF123", record.PrimaryTag);
                Assert.Equal(245.5m, record.TotalAmountOwed);
                Assert.Equal(4, record.TotalNotices);
            }
            finally
            {
                ScofflawJW.ProcessScofflawDC = hook;
            }
        }

        [Fact]
        public void PlateCheckAnswersReachTheParkerNames()
        {
            // the server sends PlateCheckStatus 0 for a match and 1 for none; Parker reads them as Found and NotFound
            Assert.Equal(PlateCheckStatuses.Ok, PlateCheckStatuses.Found);
            Assert.Equal(PlateCheckStatuses.PlateNotFound, PlateCheckStatuses.NotFound);

            PlateCheckData.SetPlateCheckData(new[]
            {
                new PlateCheckResponse
                {
                    PlateCheckProvider = 1, PlateCheckStatus = (PlateCheckStatuses)0, Plate = "ABC",
                    AdditionalData = "<ArrayOfParkerVO><ParkerVO><ParkerID>99999999-0000-0000-0000-000000000001</ParkerID>"
                                     + "<VehicleTag>ABC123</VehicleTag><DisplayName>Carol Diaz</DisplayName></ParkerVO></ArrayOfParkerVO>"
                },
                new PlateCheckResponse { PlateCheckProvider = 4, PlateCheckStatus = (PlateCheckStatuses)1, Plate = "ABC" }
            });
            var parker = Assert.Single(ParkerProxy.GetParkers());
            Assert.Equal("ABC123", parker.VehicleTag);
            Assert.Equal("Carol Diaz", parker.DisplayName);
            Assert.Equal(PlateCheckStatuses.NotFound, PlateCheckData.VerifyOnlinePaymentsStatus(out _));
            PlateCheckData.SetPlateCheckData(new[] { new PlateCheckResponse { PlateCheckProvider = 4, PlateCheckStatus = (PlateCheckStatuses)0, Plate = "ABC", PaymentValidUntil = "2020-01-01T10:00:00+00:00" } });
            Assert.Equal(PlateCheckStatuses.NotFound, PlateCheckData.VerifyOnlinePaymentsStatus(out _));   // an expired payment is none

            PlateCheckData.SetPlateCheckData(new[] { new PlateCheckResponse { PlateCheckProvider = 1, PlateCheckStatus = (PlateCheckStatuses)1 } });
            Assert.Empty(ParkerProxy.GetParkers());
            PlateCheckData.Clear();
        }

        [Fact]
        public void DownloadScofflawsStoresTheListAndSendsItsVersionNextTime()
        {
            var server = new StringWriter();
            var console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(server));
            try
            {
                using (var device = StartApp())
                {
                    DeviceFixture.LogIn(device);
                    var file = ScofflawPath(device);
                    Assert.True(File.Exists(file));
                    Assert.Contains("CheckScofflaws 200", server.ToString());

                    Send(device, "LocationProxy/Location_Packages_Loaded", true);
                    DeviceFixture.WaitFor(device, () => server.ToString().Contains("CheckScofflaws 304"));
                    Assert.Equal(20240501000001L, Facade.Instance.RetrieveProxy<FileSystemProxy>().GetFileVersion(file));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void ScofflawSearchShowsAListedPlateAndSendsOthersToIssueNotice()
        {
            using (var device = InLocation())
            {
                ScofflawPath(device);
                SearchForNotice(device, "SCOF123");
                var screen = Shows(device, "ScofflawView");
                Assert.Contains("[0] Boot the vehicle", screen);
                Assert.Contains("245.00", screen);
                Assert.Contains("[3] Notices | 4", screen);
                device.Run("back");

                SearchForNotice(device, "NOPE1");
                Assert.Equal("NOPE1", ((InventoryState)Seen(device, "Issue_Notice").Body).Plate);

                // offline the list comes from the downloaded file
                DeviceFixture.StopServer();
                SearchForNotice(device, "TOW999");
                DeviceFixture.StartServer();
                screen = Shows(device, "ScofflawView");
                Assert.Contains("[3] Notices | 9", screen);
            }
        }

        [Fact]
        public void ScofflawSearchOnlineOnlyWithNoServerAsksRetryOrContinue()
        {
            using (var device = InLocation(c => c.Replace("<onlineScofflawOnly value=\"false\" />", "<onlineScofflawOnly value=\"true\" />")))
            {
                DeviceFixture.StopServer();
                SearchForNotice(device, "SCOF123");
                Shows(device, "Scofflaw lookup failed [Continue] [Retry]");
                device.Run("dialog Retry");
                Shows(device, "Scofflaw lookup failed");
                DeviceFixture.StartServer();
                device.Run("dialog Continue");
                Assert.Equal("SCOF123", ((InventoryState)Seen(device, "Issue_Notice").Body).Plate);
            }
        }

        [Fact]
        public void SearchParkerOpensOneListsManyAndRefusesNone()
        {
            using (var device = InLocation())
            {
                SearchParker(device, "ABC12");
                var screen = Shows(device, "[0] ABC123");
                Assert.Contains("[1] ABC124", screen);
                device.Run("item GridSearchItems 1");
                Shows(device, "[1] Dan Eng");
                device.Run("item ParkerListView 2");
                Assert.Equal("ABC124", ((InventoryState)Seen(device, "Issue_Notice").Body).Plate);

                SearchParker(device, "XYZ789");
                screen = Shows(device, "ParkerDisplayView");
                Assert.Contains("[1] Erin Fox", screen);
                device.Run("back");

                SearchParker(device, "NOPE1");
                Shows(device, "[dialog] Vehicle Search");
                device.Run("dialog Cancel");

                // a plate read elsewhere (LPR) with no parker: its online payment is shown, or that it can't be checked
                var lpr = new Dictionary<string, object> { { "State", new InventoryState { Plate = "PAID001" } } };
                Send(device, CommonNotifications.PARKER_SEARCHPARKER, lpr);
                Shows(device, "Plate 'PAID001' has a valid online payment at lot");
                device.Run("dialog Ok");
                DeviceFixture.StopServer();
                Send(device, CommonNotifications.PARKER_SEARCHPARKER, lpr);
                DeviceFixture.StartServer();
                Shows(device, "Unable to check online payments for plate 'PAID001'.");
            }
        }

        [Fact]
        public void CheckExternalPaymentAsksForAPaidPlateAndAddsTheViolationOtherwise()
        {
            using (var device = InLocation())
            {
                SearchParker(device, "PAID001");
                device.Run("dialog Cancel");
                Send(device, "NoticeModule/Check_external_Payments", "PAID001");
                Shows(device, "Plate 'PAID001' has a valid online payment at lot 'Main Street Lot'. Continue anyway?");
                Assert.Empty(Recorder.Notes);
                device.Run("dialog Yes");
                Assert.Equal(true, Seen(device, "NoticeModule/Add_Violation").Body);
                Shows(device, "SelectListView"); // the Notice module's violation list
                device.Run("back");

                Recorder.Notes.Clear();
                SearchParker(device, "OLD002");
                device.Run("dialog Cancel");
                Send(device, "NoticeModule/Check_external_Payments", "OLD002");
                Assert.Equal(true, Seen(device, "NoticeModule/Add_Violation").Body);
            }
        }

        [Fact]
        public void CloseModuleAnswersWithItsOwnName()
        {
            using (var device = InLocation())
            {
                ScofflawPath(device);
                // the module's part of the shell's close (the shell's Close_Modules_Command would also end the app)
                try
                {
                    device.Post(() => new CloseModuleCommand().Execute(null));
                    Assert.Equal("Parker", Seen(device, "Common/Close_Module_Complete").Body);
                    Assert.Null(Facade.Instance.RetrieveProxy<ScofflawProxy>());
                }
                finally
                {
                    // the shell counted this answer in its static list of closed modules: a later app's close would end early
                    ((ArrayList)typeof(Cybelor.PriroDor.Mobile.Shell.Controller.CloseModulesCommand)
                        .GetField("ClosedModules", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
                }
            }
        }

        /// <summary>Records the notifications other modules (not built here) would act on.</summary>
        public class Recorder : SimpleCommand
        {
            public static readonly List<INotification> Notes = new List<INotification>();

            public override void Execute(INotification notification)
            {
                lock (Notes)
                    Notes.Add(notification);
            }
        }

        static Device InLocation(Func<string, string> editConfig = null)
        {
            var device = StartApp(editConfig);
            Recorder.Notes.Clear();
            foreach (var name in new[] { "Issue_Notice", "NoticeModule/Add_Violation", "Common/Close_Module_Complete" })
                Facade.Instance.RegisterCommand(name, typeof(Recorder));
            DeviceFixture.LogIn(device);
            DeviceFixture.EnterLocation(device);
            return device;
        }

        /// <summary>The app without the Inventory module, whose payment announcements would come at any time.</summary>
        static Device StartApp(Func<string, string> editConfig = null)
        {
            return DeviceFixture.StartApp(c => System.Text.RegularExpressions.Regex.Replace(editConfig?.Invoke(c) ?? c, "<module name=\"Inventory\"[^>]*>", ""));
        }

        /// <summary>Waits for the scofflaw download that follows the location packages, and gives the file's path.</summary>
        static string ScofflawPath(Device device)
        {
            var files = Facade.Instance.RetrieveProxy<FileSystemProxy>();
            var path = files.GetDataFilePath("Scofflaw(9).bin");
            DeviceFixture.WaitFor(device, () => files.GetFileVersion(path) != 0);
            return path;
        }

        static void Send(Device device, string name, object body)
        {
            device.Post(() => Facade.Instance.SendNotification(name, body));
            device.WaitIdle();
        }

        static INotification Seen(Device device, string name)
        {
            INotification note = null;
            DeviceFixture.WaitFor(device, () => { lock (Recorder.Notes) return (note = Recorder.Notes.LastOrDefault(n => n.Name == name)) != null; });
            return note;
        }

        /// <summary>Waits until the screen shows the text.</summary>
        static string Shows(Device device, string text)
        {
            string screen = null;
            DeviceFixture.WaitFor(device, () => (screen = device.Run("screen")).Contains(text));
            return screen;
        }

        /// <summary>The switchboard's "Search Parker", then the plate.</summary>
        static void SearchParker(Device device, string plate)
        {
            DeviceFixture.Switchboard(device, "Search Parker");
            device.Run("text #0 " + plate);
            device.Run("dialog Ok");
        }

        /// <summary>What the Notice module sends for a plate to issue a notice for.</summary>
        static void SearchForNotice(Device device, string plate)
        {
            Send(device, CommonNotifications.PARKER_SEARCHPARKER, new Dictionary<string, object>
            {
                { "NotifyNoMatch", CommonNotifications.ISSUE_NOTICE }, { "State", new InventoryState { Plate = plate } }
            });
            DeviceFixture.WaitFor(device, () => !device.Run("screen").Contains("[progress]"));
        }
    }
}
