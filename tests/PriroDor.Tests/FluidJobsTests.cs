using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Input;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace PriroDor.Tests
{
    /// <summary>
    /// The Windows Mobile views the Android build carries. Nothing in the running app shows the key pads,
    /// the error panel or the multiline key input, so these drive the views the program creates, by points.
    /// </summary>
    public class FluidJobsTests
    {
        public FluidJobsTests()
        {
            if (Skin.Current == null)
                Skin.Current = new Cybelor.PriroDor.Mobile.Skins.DarkGlass.DarkGlassSkin();
        }

        /// <summary>The centre of the control the screen dump lists with this type and text.</summary>
        internal static Point Find(object screen, string type, string text)
        {
            var m = Regex.Match(screen.ToString(), @"^\s*" + type + (text.Length > 0 ? " " + Regex.Escape(text) : "") + @" @(-?\d+),(-?\d+) (\d+)x(\d+)\r?$", RegexOptions.Multiline);
            Assert.True(m.Success, type + " " + text + " is not on the screen:\n" + screen);
            int N(int i) => int.Parse(m.Groups[i].Value);
            return new Point(N(1) + N(3) / 2, N(2) + N(4) / 2);
        }

        static void Tap(FluidPanel screen, string type, string text)
        {
            var p = Find(screen, type, text);
            screen.OnClick(new PointEventArgs(p.X, p.Y));
        }

        static string Typed(AKeyInput pad, FluidPanel screen, params string[] keys)
        {
            var typed = "";
            pad.InsertChar += (s, e) => typed += e.KeyChar;
            pad.BackspaceClick += (s, e) => typed = typed.Substring(0, typed.Length - 1);
            foreach (var key in keys)
                Tap(screen, "FlatButton", key);
            return typed;
        }

        static FluidPanel Screen(AKeyInput pad)
        {
            var screen = new FluidPanel(0, 0, 480, 300);
            screen.Controls.Add(pad);
            pad.Bounds = new Rectangle(0, 0, 480, 300);
            return screen;
        }

        static bool Portrait => SystemSettings.ScreenOrientation == ScreenOrientation.Angle0 || SystemSettings.ScreenOrientation == ScreenOrientation.Angle180;

        [Fact]
        public void KeyPadTypesLettersDigitsAndSpaceAndBackspaceRemovesOne()
        {
            var pad = new KeyPad { ShowSpaceButton = true };
            var screen = Screen(pad);

            Assert.Equal("AB 7", Typed(pad, screen, "A", "B", "C", "Backspace", "SP", "7"));
            var one = Find(screen, "FlatButton", "1");
            Assert.True(Portrait ? one.Y > 200 : one.X > 336, "the digits sit below (portrait) or right of (landscape) the letters:\n" + screen);
        }

        [Fact]
        public void NumPadTypesDigitsAndDecimalPointAndItsImageKeyIsBackspace()
        {
            var pad = new NumPad();
            var screen = Screen(pad);

            Assert.Equal("1.", Typed(pad, screen, "1", ".", "0", ""));
        }

        [Fact]
        public void PlateKeyPadTypesAPlateLaysOutForTheOrientationAndItsPermitKeyRaisesPermitButtonClick()
        {
            var pad = new PlateKeyPad();
            var screen = Screen(pad);
            int permits = 0;
            pad.PermitButtonClick += (s, e) => permits++;

            Assert.Equal("XY9", Typed(pad, screen, "X", "Y", "Z", "Backspace", "9", "Permit"));
            Assert.Equal(1, permits);
            var zero = Find(screen, "FlatButton", "0");
            Assert.True(Portrait ? zero.Y > 200 : zero.X > 336, screen.ToString());
            Assert.Equal(Portrait ? 2 : 0, Regex.Matches(screen.ToString(), @"FlatButton @").Count);
        }

        [Fact]
        public void ErrorPanelShowsItsMessageAtTheHeightItMeasuresAndClosesOnAClick()
        {
            var screen = new FluidPanel(0, 0, 480, 300);
            var panel = new ErrorPanel { Visible = false };
            screen.Controls.Add(panel);
            panel.Bounds = new Rectangle(0, 200, 480, 20);

            panel.ErrorMessages = "Invalid Entry";
            panel.Show(ShowTransition.Slide);

            int measured;
            using (var g = panel.CreateGraphics())
                measured = (int)g.MeasureString("Invalid Entry", Skin.Current.GetFont(SkinFont.Default)).Height + 10;
            Assert.Equal(measured, panel.Height);
            Assert.Contains($"FluidLabel Invalid Entry @0,205 480x{measured - 5}", screen.ToString());
            using (var bitmap = new Bitmap(480, 300))
            {
                using (var g = Graphics.FromImage(bitmap))
                    screen.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, 480, 300)));
                var red = false;
                for (int x = 0; x < 480 && !red; x++)
                    for (int y = 205; y < 200 + measured && !red; y++)
                        red = bitmap.GetPixel(x, y).ToArgb() == Skin.Current.GetColor(SkinColor.ErrorColor).ToArgb();
                Assert.True(red, "the message is not painted in the skin's error colour");
            }

            Tap(screen, "FluidLabel", "Invalid Entry");
            Assert.False(panel.Visible);
            Assert.DoesNotContain("Invalid Entry", screen.ToString());
        }

        [Fact]
        public void MultilineKeyInputTakesTypedLinesRefusesAnInvalidEntryAndSubmitsToItsTarget()
        {
            // As UIShowMultilineKeyInputCommand creates it (the command is registered by nothing).
            var shell = typeof(MicroFormView).Assembly;
            var view = (MicroFormView)Activator.CreateInstance(shell.GetType("Cybelor.PriroDor.Mobile.Shell.View.KeyInput.MultilineKeyInputView"), true);
            var target = new DefaultInput("NOTE");
            string submitted = null;
            var note = new ShellShowMultilineKeyInputNotification
            {
                Target = target,
                ValidationRegex = new Regex("^[A-Z ]+$"),
                SubmitDelegate = (text, state) => submitted = text,
                RemoveSelf = false
            };
            var mediator = (MicroFormMediator)Activator.CreateInstance(shell.GetType("Cybelor.PriroDor.Mobile.Shell.View.KeyInput.MultilineKeyInputMediator"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { view, note }, null);
            mediator.OnShowBegin();
            view.Bounds = new Rectangle(0, 0, 480, 700);
            var input = (MultilineTextBox)view.GetType().GetField("InputText").GetValue(view);
            int oneLine = input.DisplayHeight;

            foreach (var key in Enumerable.Repeat(new[] { "SP", "W" }, 30).SelectMany(k => k))
                Tap(view, "FlatButton", key);
            Assert.True(input.DisplayHeight > oneLine, "the typed text does not wrap onto a second line");
            Tap(view, "FlatButton", "7");
            mediator.ConfigureShell().NextButtonAction(view, EventArgs.Empty);

            var error = (ErrorPanel)view.GetType().GetField("ErrorPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            Assert.True(error.Visible);
            Assert.Contains("FluidLabel Invalid Entry", error.ToString());
            Assert.Null(submitted);

            Tap(view, "FlatButton", "Backspace");
            Assert.False(error.Visible);
            mediator.ConfigureShell().NextButtonAction(view, EventArgs.Empty);
            Assert.Equal("NOTE" + string.Concat(Enumerable.Repeat(" W", 30)), submitted);
            Assert.Equal(submitted, target.Text);
        }

        /// <summary>
        /// A second location on the first route, with vehicle registration (a read-only inventory file) and three
        /// records on the server; only this test enters it.
        /// </summary>
        static void AddVehicleRegistrationLocation(string d)
        {
            const string id = "33333333-0000-0000-0000-000000000002";
            var routes = System.IO.Path.Combine(d, "Routes.xml");
            System.IO.File.WriteAllText(routes, System.IO.File.ReadAllText(routes).Replace("x-serial=\"201\"", "x-serial=\"202\"")
                .Replace("EnableVehicleRegistration=\"0\" />\n  </Route>", "EnableVehicleRegistration=\"0\" />\n    <Location LocationID=\"" + id + "\" Name=\"Harbour Permits\" NickName=\"Harbour\" SortOrder=\"2\" EnableVehicleRegistration=\"1\" />\n  </Route>"));
            var main = System.IO.File.ReadAllText(System.IO.Path.Combine(d, "Locations", "33333333-0000-0000-0000-000000000001.xml"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(d, "Locations", id + ".xml"), main.Replace("33333333-0000-0000-0000-000000000001", id).Replace("Main Street Lot", "Harbour Permits").Replace("x-serial=\"601\"", "x-serial=\"611\""));
            var until = DateTime.Now.AddHours(2).ToString("yyyy/MM/dd HH:mm:ss tt K", System.Globalization.CultureInfo.InvariantCulture);
            string Vo(string stall, string plate, string permit) => $"<InventoryVO><InventoryID>{Guid.NewGuid()}</InventoryID><LocationID>{id}</LocationID><AreaID>44444444-0000-0000-0000-000000000001</AreaID><Stall>{stall}</Stall><Plate>{plate}</Plate><SecondaryTag>{permit}</SecondaryTag><Cash>2</Cash><TotalPaid>2</TotalPaid><ParkingExpiresOn>{until}</ParkingExpiresOn></InventoryVO>";
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(d, "inventory"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(d, "inventory", id + ".xml"), "<Inventory>" + Vo("1", "ABC123", "P1001") + Vo("2", "XYZ789", "") + Vo("3", "KLM456", "P2002") + "</Inventory>");
        }

        /// <summary>Logs in, enters the vehicle-registration location and opens its inventory (ReadOnlyInventoryView).</summary>
        static Android.Host.Device OpenReadOnlyInventory(Action<string> editServerData)
        {
            var device = DeviceFixture.StartApp(editServerData: editServerData);
            DeviceFixture.LogIn(device);
            foreach (var command in new[] { "item GridLayout 0", "item GridSearchItems 1", "dialog Yes", "item GridSearchItems 0", "dialog Yes" })
            {
                device.Run("screen");
                device.Run(command);
            }
            DeviceFixture.WaitFor(device, () => device.Run("screen").Contains("] Inventory\n"));
            DeviceFixture.Switchboard(device, "Inventory");
            DeviceFixture.WaitFor(device, () => device.Run("screen").Contains("[3] KLM456"));
            return device;
        }

        [Fact]
        public void InventoryRowsPaintAnExpiredRecordAndAPermittedRecordInTheSkinsColours()
        {
            // the server hands out only unexpired records: XYZ789 expires once it is on the device
            var expiry = DateTime.Now.AddSeconds(20);
            using (var device = OpenReadOnlyInventory(d =>
            {
                AddVehicleRegistrationLocation(d);
                var file = System.IO.Path.Combine(d, "inventory", "33333333-0000-0000-0000-000000000002.xml");
                System.IO.File.WriteAllText(file, Regex.Replace(System.IO.File.ReadAllText(file), "(XYZ789<.*?<ParkingExpiresOn>)[^<]*", "${1}" + expiry.ToString("yyyy/MM/dd HH:mm:ss tt K", System.Globalization.CultureInfo.InvariantCulture)));
            }))
            {
                var view = (FluidPanel)device.TopActivity;
                DeviceFixture.WaitFor(device, () => DateTime.Now > expiry);
                var screen = device.Run("screen");
                var bitmap = new Bitmap(view.Width, view.Height);
                using (var g = Graphics.FromImage(bitmap))
                    view.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, view.Width, view.Height)));
                List<int> Row(string plate)
                {
                    var m = Regex.Match(screen, @"\] " + plate + @".* @(\d+),(\d+) (\d+)x(\d+)");
                    int N(int i) => int.Parse(m.Groups[i].Value);
                    return (from x in Enumerable.Range(N(1), N(3)) from y in Enumerable.Range(N(2), N(4)) select bitmap.GetPixel(x, y).ToArgb()).ToList();
                }
                int Colour(SkinColor c) => Skin.Current.GetColor(c).ToArgb();
                Assert.Contains(Colour(SkinColor.InventoryExpiredHightlightColor), Row("XYZ789"));
                Assert.Contains(Colour(SkinColor.LostTicketModeHighlightColor), Row("ABC123"));
                Assert.DoesNotContain(Colour(SkinColor.LostTicketModeHighlightColor), Row("XYZ789"));
            }
        }

        [Fact]
        public void ReadOnlyInventoryOpensForAVehicleRegistrationLocationTypingFiltersAndARowButtonSendsItsCommand()
        {
            using (var device = OpenReadOnlyInventory(AddVehicleRegistrationLocation))
            {
                var facade = Cybelor.PriroDor.Mobile.Shell.ApplicationFacade.GetInstance();

                var screen = device.Run("key P2");
                screen = device.Run("screen");
                Assert.Contains("[1] KLM456 | ¤2.00 | P2002 | 3", screen);
                Assert.DoesNotContain("ABC123", screen);
                device.Run("key \b");
                Assert.Contains("[2] KLM456", device.Run("screen"));

                var sent = new List<object>();
                facade.RegisterCommand(CommonNotifications.INVENTORY_NOTICE_CLICKED, typeof(Record));
                Record.Sent = sent;
                device.Run("touch 100 100");
                screen = device.Run("screen");
                var button = Find(screen, "AdvancedButton", "Notice");
                device.Run($"touch {Math.Max(2, button.X)} {button.Y}");
                DeviceFixture.WaitFor(device, () => sent.Count > 0);
                Assert.Equal("KLM456", ((Cybelor.PriroDor.Mobile.Modules.Inventory.Model.InventoryPackage)sent[0]).Inventory.PrimaryTag);
            }
        }

        public class Record : Cybelor.EvraRen.MVC.Patterns.SimpleCommand
        {
            public static List<object> Sent;

            public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification) => Sent.Add(notification.Body);
        }
    }
}
