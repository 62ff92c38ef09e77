using System.Collections.Generic;
using System.Drawing;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.ListBox.DynamicListBox;
using Cybelor.EvraRen.FluidUI.Adapters;
using Cybelor.EvraRen.FluidUI.Controls;
using Xunit;

namespace PriroDor.Tests
{
    public class FluidUITests
    {
        [Fact]
        public void AClickReachesTheControlUnderThePointAndNotTheOneBesideIt()
        {
            var panel = new FluidPanel(0, 0, 200, 100);
            var inner = new FluidPanel(100, 50, 100, 50);
            var left = new FluidButton("left", 0, 0, 100, 50);
            var right = new FluidButton("right", 100, 0, 100, 50);
            var nested = new FluidButton("nested", 10, 10, 20, 20);
            var clicked = new List<string>();
            foreach (var button in new[] { left, right, nested })
                button.Click += (s, e) => clicked.Add(((FluidButton)s).Text);
            panel.Controls.Add(left);
            panel.Controls.Add(right);
            inner.Controls.Add(nested);
            panel.Controls.Add(inner);

            Assert.True(panel.OnClick(new PointEventArgs(150, 25)));
            Assert.True(panel.OnClick(new PointEventArgs(115, 65)));
            Assert.False(panel.OnClick(new PointEventArgs(50, 75)));

            Assert.Equal(new[] { "right", "nested" }, clicked);
        }

        [Fact]
        public void PaintingALabelAndAButtonDrawsIntoTheBitmap()
        {
            var panel = new FluidPanel(0, 0, 100, 60) { BackColor = Color.White };
            panel.Controls.Add(new FluidLabel("WWWW", 0, 0, 100, 30) { ForeColor = Color.Black, Font = new Font(FontFamily.GenericSansSerif, 14f) });
            var buffered = new FluidPanel(0, 30, 100, 30) { EnableDoubleBuffer = true, GradientFill = true, ForeColor = Color.Blue };
            buffered.Controls.Add(new FluidButton("", 0, 0, 100, 30) { BackColor = Color.Red });
            panel.Controls.Add(buffered);
            panel.Refresh();

            using (var bitmap = new Bitmap(100, 60))
            {
                using (var g = Graphics.FromImage(bitmap))
                    panel.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, 100, 60)));

                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(99, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 45).ToArgb());
                bool ink = false;
                for (int x = 0; x < 100 && !ink; x++)
                    for (int y = 0; y < 30 && !ink; y++)
                        ink = bitmap.GetPixel(x, y).GetBrightness() < 0.5f;
                Assert.True(ink, "the label's text left no dark pixel");
            }
        }

        [Fact]
        public void AControlsTableLaysOutItsButtonsAndRaisesButtonClickWithTheCommand()
        {
            var table = new ControlsTable(0, 0, 300, 200) { ControlsPerRow = 3, VerticalPadding = 0, HorizontalPadding = 0 };
            for (int i = 1; i <= 6; i++)
                table.Add(new FlatButton(i.ToString()) { Command = "key" + i });
            table.Add(new FlatButton("no command"));
            var commands = new List<string>();
            table.ButtonClick += (s, e) => commands.Add(e.Command);

            table.OnClick(new PointEventArgs(150, 100));
            table.OnClick(new PointEventArgs(250, 40));
            table.OnClick(new PointEventArgs(20, 150));

            Assert.Equal(new Rectangle(100, 66, 100, 66), table.ControlsList[4].Bounds);
            Assert.Equal(new[] { "key5", "key3" }, commands);
            Assert.Contains("FlatButton 5 @100,66 100x66", table.ToString());
        }

        private class RowTemplate : FluidTemplate
        {
            public FluidButton Open;
            public FluidLabel Plate;

            protected override void InitControl()
            {
                base.InitControl();
                Plate = new FluidLabel("", 0, 0, 100, 20);
                Open = new FluidButton("Open", 0, 20, 50, 20) { Visible = false };
                Controls.Add(Plate);
                Controls.Add(Open);
            }

            protected override void OnItemUpdate(object value)
            {
                Plate.Text = (string)value;
                Open.Visible = ItemIndex == ((DynamicListBox)Parent).ClickedItemIndex;
            }
        }

        [Fact]
        public void AListBoxOpensTheClickedRowAndPassesItsClicksToTheTemplate()
        {
            var template = new RowTemplate();
            var list = new DynamicListBox(0, 0, 100, 200) { ItemHeight = 20, ClickedItemHeight = 40, ItemTemplate = template };
            var screen = new FluidPanel(0, 0, 100, 200);
            screen.Controls.Add(list);
            list.DataSource = new List<string> { "AAA111", "BBB222", "CCC333" };
            string opened = null;
            template.Open.Click += (s, e) => opened = template.Plate.Text;

            screen.OnClick(new PointEventArgs(5, 25));
            Assert.Equal(1, list.ClickedItemIndex);
            Assert.Equal(80, list.DisplayHeight);

            screen.OnClick(new PointEventArgs(5, 45));
            Assert.Equal("BBB222", opened);
            Assert.Contains("[2] CCC333 @0,60 100x20", screen.ToString());
        }
    }
}
