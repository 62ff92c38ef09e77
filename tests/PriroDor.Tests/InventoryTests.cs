using System;
using System.IO;
using System.Linq;
using Android.Host;
using Cybelor.EvraRen.Utility;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>The Inventory module's jobs (003), driven from the switchboard after log in and location.</summary>
    public class InventoryTests : IDisposable
    {
        Device _device;

        /// <summary>The app closes its inventories before its device goes, so it neither uploads nor takes payments later.</summary>
        public void Dispose()
        {
            if (_device != null && Facade.Instance?.RetrieveProxy<InventoryFileProxy>() != null)
            {
                System.Threading.Tasks.Task.Run(() => Send("Close_All_Inventories")).Wait(TimeSpan.FromSeconds(15));
            }

            _device?.Dispose();
        }

        const string LocationID = "33333333-0000-0000-0000-000000000001";

        static InventoryProxy Inventory => Facade.Instance.RetrieveProxy<InventoryProxy>();

        static string ServerFile(params string[] parts) => Path.Combine(new[] { DeviceFixture.ServerData }.Concat(parts).ToArray());

        /// <summary>
        /// Logs in and enters the location with the server's inventory store emptied (or seeded) and its phone payments
        /// not yet handed out; closes the phone-payment dialog that entering brings, and waits for the stall list.
        /// </summary>
        static Device Enter(string seed = null, bool phonePayment = true, Action<string> editServerData = null, bool sameStorage = false)
        {
            var device = DeviceFixture.StartApp(sameStorage: sameStorage, editServerData: data =>
            {
                if (phonePayment)
                {
                    File.Delete(Path.Combine(data, "payments-handed-out.txt"));
                }

                if (seed != null)
                {
                    Directory.CreateDirectory(Path.Combine(data, "inventory"));
                    File.WriteAllText(Path.Combine(data, "inventory", LocationID + ".xml"), seed);
                }

                editServerData?.Invoke(data);
            });
            DeviceFixture.WaitFor(device, () => Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.UserProxy>().Users?.Count > 0);
            DeviceFixture.LogIn(device);
            DeviceFixture.EnterLocation(device);
            DeviceFixture.WaitFor(device, () => Inventory != null && Inventory.DisplayListLoaded);
            if (phonePayment)
            {
                DeviceFixture.WaitFor(device, () => device.Lines.Any(l => l.Contains("Credit Card Payment")));
                device.Run("dialog Ok");
            }

            return device;
        }

        static int Uploads(string folder) => Directory.Exists(ServerFile("uploads", folder)) ? Directory.GetFiles(ServerFile("uploads", folder)).Length : 0;

        static void RecordPlate(Device device, int row, string plate)
        {
            device.Run("item InvListView " + row);
            device.Run("tap InvDlgBtn2");
            device.Run("text VehTxt " + plate);
            device.Run("tap VehBtnEnter");
            device.Run("dialog No");
            device.Run("back");
        }

        /// <summary>Pays the rate list's first amount in cash for the stall in row <paramref name="row"/>, and goes back to the list.</summary>
        static void PayFirstRateInCash(Device device, int row)
        {
            device.Run("item InvListView " + row);
            device.Run("tap InvDlgBtn1");
            device.Run("tap RateBtn0");
            device.Run("tap PayBtn0");
            device.Run("menu ActionBarNext");
            device.Run("back");
        }

        /// <summary>The server's inventory store for the location ("" before anything is synced).</summary>
        static string ServerInventory() => File.Exists(ServerFile("inventory", LocationID + ".xml")) ? File.ReadAllText(ServerFile("inventory", LocationID + ".xml")) : "";

        /// <summary>Clicks the switchboard's Sync row: Sync runs in the background and opens no screen of its own, so nothing is waited for.</summary>
        static void Sync(Device device) => device.Run("item GridLayout " + System.Text.RegularExpressions.Regex.Match(device.Run("screen"), @"\[(\d+)\] Sync\n").Groups[1].Value);

        static void Send(string name, object body = null) => Facade.Instance.SendNotification(new Notification(name, body));

        static string OpenInventory(Device device)
        {
            DeviceFixture.Switchboard(device, "Inventory");
            DeviceFixture.WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory.InventoryView);
            return device.Run("screen");
        }

        [Fact]
        public void EnterLocationDownloadsTheInventoryIntoTheStallList()
        {
            var seed = "<Inventory CommittedOn=\"" + DateTime.UtcNow.AddMinutes(1).ToString("o") + "\"><InventoryVO>"
                + "<InventoryID>aaaaaaaa-0000-0000-0000-000000000005</InventoryID><LocationID>" + LocationID + "</LocationID>"
                + "<AreaID>44444444-0000-0000-0000-000000000001</AreaID><Stall>5</Stall><Plate>P5555</Plate><Cash>2</Cash>"
                + "<PaymentTime>" + DateTime.UtcNow.ToString("o") + "</PaymentTime><ParkingExpiresOn>" + DateTime.UtcNow.AddHours(2).ToString("o") + "</ParkingExpiresOn>"
                + "<InvSummaryID>" + Guid.NewGuid() + "</InvSummaryID></InventoryVO></Inventory>";
            var device = _device = Enter(seed);
            {
                Assert.True(File.Exists(Path.Combine(DeviceFixture.DeviceData, "sdcard/PriroDor/data/Inventory", LocationID + "(11).bin")));
                Assert.Equal("5", Inventory.SearchByPrimaryTag("P5555").Inventory.Stall);
                Assert.Contains("[4] 5 | P5555", OpenInventory(device));
            }
        }

        [Fact]
        public void InventoryScreenListsTheStallsWithPhonePayments()
        {
            var device = _device = Enter();
            {
                var screen = OpenInventory(device);
                Assert.Contains("[0] 1 | ¤0.00", screen);
                Assert.Contains("[2] 3 | PAID001 | ¤8.00", screen);
                Assert.Contains("[9] 10 | ¤0.00", screen);
                Assert.True(Inventory.SearchByPrimaryTag("PAID001").Inventory.EndTime > DateTime.Now.AddYears(1));
            }
        }

        [Fact]
        public void RecordingAPlateSavesItAndOffersANotice()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                device.Run("item InvListView 0");
                device.Run("tap InvDlgBtn2");
                device.Run("text VehTxt P1234");
                Assert.Contains("Expired Parking. Issue Notice?", device.Run("tap VehBtnEnter"));
                device.Run("dialog No");
                device.Run("back");
                Assert.Contains("[0] 1 | P1234", device.Run("screen"));
                var record = Inventory.SearchByPrimaryTag("P1234");
                Assert.True(record.RecordNumber >= 0 && record.Inventory.Valid == 1);
            }
        }

        [Fact]
        public void APlateNotMatchingTheLocationPatternIsRefused()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                device.Run("item InvListView 0");
                device.Run("tap InvDlgBtn2");
                device.Run("text VehTxt ABC123");
                device.Run("tap VehBtnEnter");
                Assert.Equal("Invalid plate number", device.TopActivity.FindViewById<Android.Widget.EditText>(Cybelor.PriroDor.Mobile.Shell.Resource.Id.VehTxt).Error);
                Assert.Null(Inventory.SearchByPrimaryTag("ABC123"));
                device.Run("back");
            }
        }

        [Fact]
        public void ACashPaymentExpiresWhenTheRatesSay()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                PayFirstRateInCash(device, 1);
                Assert.Contains("[1] 2 | ¤1.00", device.Run("screen"));
                var stall = Inventory.GetByStall(new ParkingLib.Stalls.StallNumber("2"));
                Assert.Equal(1m, stall.Inventory.CashAmount);
                if (stall.Inventory.PaymentTime.Hour < 22)
                {
                    Assert.Equal(stall.Inventory.PaymentTime.AddMinutes(60), stall.Inventory.EndTime);
                }
            }
        }

        [Fact]
        public void ACustomAmountExpiresWhenTheRatesSayAndTooLargeAnAmountIsRefused()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                device.Run("item InvListView 1");
                device.Run("tap InvDlgBtn1");
                device.Run("hold MoreBtn");
                device.Run("text #0 10000");
                device.Run("dialog Ok");
                Assert.Contains("EditText 10000 (error: Invalid value entered)", device.Run("screen"));
                device.Run("text #0 2");
                device.Run("dialog Ok");
                device.Run("tap PayBtn0");
                device.Run("menu ActionBarNext");
                device.Run("back");
                var stall = Inventory.GetByStall(new ParkingLib.Stalls.StallNumber("2"));
                Assert.Equal(2m, stall.Inventory.CashAmount);
                Assert.Equal(KioskCore.RateCalc.TimePaidFor(Inventory.GetRules(stall.StallDetail), DateTime.Now.Date, stall.Inventory.PaymentTime, 2m), stall.Inventory.EndTime);
            }
        }

        [Fact]
        public void EmptyingAStallInvalidatesItsRecord()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                device.Run("item InvListView 2");
                Assert.Contains("Empty stall 3?", device.Run("tap InvDlgBtn4"));
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => device.Run("screen").Contains("[2] 3 | ¤0.00"));
                Assert.Null(Inventory.SearchByPrimaryTag("PAID001"));
            }
        }
    
        [Fact]
        public void AnUnreachableServerOffersTheOutdatedInventory()
        {
            var device = _device = DeviceFixture.StartApp();
            try
            {
                DeviceFixture.WaitFor(device, () => Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.UserProxy>().Users?.Count > 0);
                DeviceFixture.LogIn(device);
                DeviceFixture.StopServer();
                DeviceFixture.EnterLocation(device);
                DeviceFixture.WaitFor(device, () => Inventory != null && Inventory.DisplayListLoaded);
                DeviceFixture.Switchboard(device, "Inventory");
                Assert.Contains("Unable to contact server. Continue with outdated information?", device.Run("screen"));
                device.Run("dialog Continue");
                DeviceFixture.WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory.InventoryView);
            }
            finally
            {
                DeviceFixture.StartServer();
                Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.SetNetworkStatus(true);
            }
        }

        [Fact]
        public void AnLprScanOffersThePlatesReadAndSavesThePickedOne()
        {
            var device = _device = Enter();
            {
                DeviceFixture.Switchboard(device, "LPR");
                device.Run("photo " + ServerFile("lpr", "car2.jpg"));
                DeviceFixture.WaitFor(device, () => device.Run("screen").Contains("LprBtn2 Button XYZ780"));
                Assert.Contains("LprBtn1 Button XYZ789", device.Run("screen"));
                device.Run("tap LprBtn2");
                Assert.Contains("LprTxtPlate EditText XYZ780", device.Run("screen"));
                device.Run("tap LprBtnSave");
                DeviceFixture.WaitFor(device, () => Inventory.SearchByPrimaryTag("XYZ780") != null);
                Assert.Contains(device.Lines, l => l.Contains("Inventory entry created for plate XYZ780"));
            }
        }

        [Fact]
        public void SyncSendsTheRecordedPlateToTheServer()
        {
            var device = _device = Enter();
            {
                OpenInventory(device);
                RecordPlate(device, 0, "P1234");
                var details = Uploads("inventory-details");
                device.Run("back");
                Sync(device);
                DeviceFixture.WaitFor(device, () => ServerInventory().Contains("<Plate>P1234</Plate>"));
                DeviceFixture.WaitFor(device, () => Uploads("inventory-details") > details);
            }
        }

        [Fact]
        public void ExitLocationCommitsTheInventoryToTheServer()
        {
            var device = _device = Enter();
            {
                var summaries = Uploads("inventory-summary");
                var asOf = Uploads("inventory-asof");
                DeviceFixture.Switchboard(device, "Exit Location");
                Assert.Contains("Exit current location? [No] [Exit And Commit]", device.Run("screen"));
                device.Run("dialog Exit And Commit");
                DeviceFixture.WaitFor(device, () => Uploads("inventory-summary") > summaries && Uploads("inventory-asof") > asOf);
                Assert.Contains("[0] Select Location", device.Run("screen"));
            }
        }

        [Fact]
        public void AfterARestartWithUnsentPlatesTheInventoryOpensAndExitCommitsThem()
        {
            var device = _device = Enter();
            var plates = new[] { "P1234", "P8800" };   // the location's first inventory, then its second
            for (int i = 0; i < plates.Length; i++)
            {
                var plate = plates[i];
                if (i > 0)
                {
                    DeviceFixture.EnterLocation(device);
                }

                OpenInventory(device);
                RecordPlate(device, i, plate);
                // uploaded, not committed: background uploads are 30 s apart and entering took this turn, so Sync sends the plate
                device.Run("back");
                Sync(device);
                DeviceFixture.WaitFor(device, () => ServerInventory().Contains("<Plate>" + plate + "</Plate>"));
                // the app is left with the plate uncommitted, and starts again on the same storage, the server keeping its store
                var synced = ServerInventory();
                Dispose();
                device = _device = Enter(synced, phonePayment: false, sameStorage: true);
                OpenInventory(device);
                device.Run("back");
                DeviceFixture.Switchboard(device, "Exit Location");
                Assert.Contains("[Exit And Commit]", device.Run("screen"));
                device.Run("dialog Exit And Commit");
                DeviceFixture.WaitFor(device, () => System.Text.RegularExpressions.Regex.IsMatch(ServerInventory(), "<Plate>" + plate + "</Plate>((?!</InventoryVO>).)*<InvSummaryID>(?!00000000-)", System.Text.RegularExpressions.RegexOptions.Singleline));
            }
        }

        [Fact]
        public void LogOffInALocationLeavesTheLocationAndCloses()
        {
            var device = _device = Enter();
            {
                var locations = Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.LocationProxy>();
                DeviceFixture.Switchboard(device, "Log Off");
                Assert.Contains("Are you sure you want to Logoff? [Ok] [Cancel]", device.Run("screen"));
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => device.Lines.Any(l => l.Contains("Shutting Down...")));
                Assert.Null(locations.CurrentLocation);
            }
        }

        [Fact]
        public void CheckPlateOffersToStopANoticeForAPaidPlate()
        {
            var device = _device = Enter();
            {
                Send("Check_Plate", "PAID001");
                DeviceFixture.WaitFor(device, () => device.Lines.Any(l => l.Contains("The entered plate contains a valid payment of ¤8.00. Continue with notice?")));
                device.Run("dialog No");
            }
        }

        [Fact]
        public void NoticeIssuedMarksTheInventoryRecord()
        {
            var device = _device = Enter();
            {
                var record = Inventory.SearchByPrimaryTag("PAID001").Inventory.RecordID;
                var notice = Guid.NewGuid();
                Facade.Instance.SendNotification(new Cybelor.PriroDor.Mobile.Common.CommonNotifications.NoticeIssuedNotification(
                    new Cybelor.PriroDor.Mobile.Common.Model.InventoryState { ID = record, Plate = "PAID001" }, notice));
                DeviceFixture.WaitFor(device, () => Inventory.SearchByInventoryID(record).Inventory.NoticeID == notice);
            }
        }

        [Fact]
        public void DownloadAllStartsTheDownload()
        {
            using (var device = DeviceFixture.StartApp())
            {
                DeviceFixture.WaitFor(device, () => Facade.Instance.RetrieveProxy<Cybelor.PriroDor.Mobile.Common.Model.Proxy.UserProxy>().Users?.Count > 0);
                DeviceFixture.LogIn(device);
                DeviceFixture.WaitFor(device, () => Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.GetNetworkStatus());
                DeviceFixture.Switchboard(device, "Download All");
                Assert.Contains("Download started.", device.Run("screen"));
            }
        }

        [Fact]
        public void ClosingTheModuleClosesTheInventoryFiles()
        {
            // CloseModuleCommand's second step (its first removes InventoryFileProxy; the shell then exits the app)
            var device = _device = Enter();
            {
                var file = Inventory.FileStore;
                Send("Close_All_Inventories");
                DeviceFixture.WaitFor(device, () => !file.IsFileOpen);
            }
        }

        [Fact]
        public void AVehicleRegistrationLocationOpensTheReadOnlyInventory()
        {
            var device = _device = Enter(phonePayment: false, editServerData: data => File.WriteAllText(Path.Combine(data, "Routes.xml"),
                File.ReadAllText(Path.Combine(data, "Routes.xml")).Replace("EnableVehicleRegistration=\"0\"", "EnableVehicleRegistration=\"1\"")));
            {
                Assert.IsType<ReadOnlyInventoryFileItem>(Inventory.FileStore);
                DeviceFixture.Switchboard(device, "Inventory");
                DeviceFixture.WaitFor(device, () => device.TopActivity?.GetType().Name == "ReadOnlyInventoryView");
            }
        }

        [Fact]
        public void RatesGiveTheTimePaidFor()
        {
            var package = new System.Xml.XmlDocument();
            package.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Locations", LocationID + ".xml"));
            var rates = new KioskCore.RateCollection();
            foreach (System.Xml.XmlElement rule in package.SelectNodes("//RuleVO"))
            {
                rates.Add(new KioskCore.Rate(rule));
            }

            var day = new DateTime(2026, 3, 2);
            var ten = day.AddHours(10);
            Assert.Equal(ten.AddHours(1), KioskCore.RateCalc.TimePaidFor(rates, day, ten, 1m));
            Assert.Equal(ten.AddHours(2), KioskCore.RateCalc.TimePaidFor(rates, day, ten, 2m));
            Assert.Equal(day.AddHours(23).AddMinutes(59), KioskCore.RateCalc.TimePaidFor(rates, day, ten, 8m));
            Assert.Equal(new[] { 1m, 8m }, rates.SortRates(ten).Select(r => r.Amount).Distinct().OrderBy(a => a));
        }

        [Fact]
        public void StallRangesListTheirStallsAndZones()
        {
            var stalls = new ParkingLib.Stalls.StallCollection();
            stalls.Add("1-10", "north");
            stalls.Add("11-20", "south");
            Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), stalls.Select(s => s.ToString()));
            Assert.Equal("north", stalls.GetZone(new ParkingLib.Stalls.StallNumber("10")));
            Assert.Equal("south", stalls.GetZone(new ParkingLib.Stalls.StallNumber("11")));
            Assert.Null(stalls.GetZone(new ParkingLib.Stalls.StallNumber("21")));
            stalls.Add("[B-C]1-5", "east");
            Assert.Equal("east", stalls.GetZone(new ParkingLib.Stalls.StallNumber("B3")));     // a row letter, then the stall
            stalls.Add("H1-H9", "west");                                                    // rows without brackets
            Assert.Equal("west", stalls.GetZone(new ParkingLib.Stalls.StallNumber("H4")));
        }

        /// <summary>The server's store for the location: one record of the first area, committed and synced just now (times as DateHelper writes them).</summary>
        static string Seed(string fields) => "<Inventory CommittedOn=\"" + DateTime.UtcNow.AddMinutes(1).ToString("o") + "\"><InventoryVO><InventoryID>" + Guid.NewGuid()
            + "</InventoryID><LocationID>" + LocationID + "</LocationID><AreaID>44444444-0000-0000-0000-000000000001</AreaID>" + fields
            + "<InvSummaryID>" + Guid.NewGuid() + "</InvSummaryID></InventoryVO></Inventory>";

        [Fact]
        public void SnowLotAddsAndChecksAPaidPlateWithoutAStall()
        {
            var device = _device = Enter();
            {
                device.Run("menu Snow Lot");
                DeviceFixture.WaitFor(device, () => Inventory.NoStallMode && Inventory.DisplayListLoaded);
                Assert.Contains("InvLblHdr1 TextView Payment Time", OpenInventory(device));
                device.Run("menu ActionBarNext");                                       // "+"
                device.Run("text VehTxt P7777");
                device.Run("tap VehBtnEnter");
                device.Run("tap RateBtn0");
                device.Run("tap PayBtn0");
                device.Run("menu ActionBarNext");                                       // Save: the next plate's entry opens
                DeviceFixture.WaitFor(device, () => device.TopActivity is Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle.VehicleView
                    && !device.Activities.Any(a => a is Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment.PaymentView));
                device.Run("back");
                var record = Inventory.SearchByPrimaryTag("P7777");
                Assert.True(record.RecordNumber >= 0 && record.Inventory.Stall == null && record.Inventory.CashAmount == 1m && record.Inventory.EndTime > DateTime.Now);
                var row = System.Text.RegularExpressions.Regex.Match(device.Run("screen"), @"\[(\d+)\] " + record.Inventory.PaymentTime.ToString("MM/dd HH:mm:ss") + @" \| P7777 \| ¤1\.00").Groups[1].Value;
                device.Run("item InvListView " + row);
                device.Run("tap InvDlgBtn4");                                           // Check: the sighting is recorded
                Assert.Equal(2, record.Inventory.DetailRecordCount);
                Assert.Equal(2, ((InventoryFileItem)Inventory.FileStore).DetailFileStore.RecordCount);  // each stored once
            }
        }

        [Fact]
        public void APermitOnADownloadedNoStallRecordReachesTheServer()
        {
            var seed = Seed("<Plate>P8888</Plate><VehicleFirstSeenOn>" + DateHelper.ToDateTimeOffsetString(DateTime.Now) + "</VehicleFirstSeenOn>"
                + "<ParkingExpiresOn>" + DateHelper.ToDateTimeOffsetString(DateTime.Now.AddHours(1)) + "</ParkingExpiresOn>");
            var device = _device = Enter(seed, phonePayment: false);
            {
                var row = System.Text.RegularExpressions.Regex.Match(OpenInventory(device), @"\[(\d+)\] [^\n]*P8888").Groups[1].Value;
                Assert.True(Inventory.NoStallMode);                                     // a record without a stall
                device.Run("item InvListView " + row);
                Assert.Contains("[dialog] Enter permit", device.Run("tap InvDlgBtn3"));
                device.Run("text #0 PRM42");
                device.Run("dialog Ok");
                var record = Inventory.SearchByPrimaryTag("P8888").Inventory;
                Assert.Equal(record.FirstSeen.AddDays(1), record.EndTime);              // permitGoodFor 1440
                Assert.Contains("| P8888 | PRM42", device.Run("screen"));
                device.Run("back");
                Sync(device);
                DeviceFixture.WaitFor(device, () => ServerInventory().Contains("<SecondaryTag>PRM42</SecondaryTag>"));
            }
        }

        [Fact]
        public void ClearInvalidatesTheCommittedRecordsOnly()
        {
            var seed = Seed("<Stall>5</Stall><Plate>P5555</Plate><VehicleFirstSeenOn>" + DateHelper.ToDateTimeOffsetString(DateTime.Now) + "</VehicleFirstSeenOn>");
            var device = _device = Enter(seed);
            {
                OpenInventory(device);
                RecordPlate(device, 0, "P1234");
                device.Run("menu Clear");
                Assert.Null(Inventory.SearchByPrimaryTag("P5555"));
                Assert.Equal(0, ((InventoryDC)Inventory.GetInventoryItemsByPlate("P5555").Single()).Valid);
                Assert.NotNull(Inventory.SearchByPrimaryTag("P1234"));
                var screen = device.Run("screen");
                Assert.Contains("[4] 5 | ¤0.00", screen);
                Assert.Contains("[0] 1 | P1234", screen);
            }
        }

        [Fact]
        public void PrintReportListsThePaymentsOnTheChosenPrinter()
        {
            var device = _device = Enter();
            {
                var printer = Path.Combine(DeviceFixture.DeviceData, "bluetooth", "Printer.bin");
                OpenInventory(device);
                PayFirstRateInCash(device, 1);
                device.Run("menu Print");
                device.Run("item GridSearchItems 0");                                   // the bonded printer
                device.Run("dialog Ok");
                DeviceFixture.WaitFor(device, () => File.Exists(printer) && File.ReadAllText(printer).Contains("Total:"));
                var report = File.ReadAllText(printer, System.Text.Encoding.GetEncoding(28591));
                Assert.StartsWith("* * * INVENTORY * * *\r\nMain Street Lot\r\n", report);
                Assert.Matches(@"\r\n   2  .1\.00 \d\d:\d\d\r\nTotal: .1\.00\r\n", report);    // the printer sends "?" for the invariant culture's "¤"
            }
        }
    }
}
