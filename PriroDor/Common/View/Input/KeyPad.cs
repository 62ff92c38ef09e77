/*
 * Builds an on-screen keyboard. A letter grid holds A to Z, a dash and a space key; a digit grid
 * holds the ten digits and a backspace key. InitControl creates both grids, and ResetKeysSize
 * arranges them for the screen orientation. Both grids send clicks to ButtonClick, which passes
 * Backspace to OnBackspaceClick and any other Command to OnInsertChar. At 0 or 180 degrees the
 * letters sit above the digits, with two blank keys padding the digit rows. At other rotations the
 * blanks are removed and the grids sit side by side.
 */
using System.Drawing;
using System.Windows.Forms;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Controls;
using Microsoft.WindowsCE.Forms;

namespace Cybelor.PriroDor.Mobile.Common.View.Input
{
    public class KeyPad : AKeyInput
    {
        /// <summary>
        /// Eleven labels, the ten digits then Backspace; CreateNumButtons indexes exactly 11.
        /// </summary>
        private readonly string[] _labelsNumbers = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", Backspace };
        /// <summary>
        /// Twenty-eight labels, four rows of seven; the last, SP, becomes the space key.
        /// </summary>
        private readonly string[] _labelsLetters = new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "-", "SP" };

        private const string Backspace = "Backspace";
        private ControlsTable _numButtons;
        private ControlsTable _letterButtons;
        private FluidButton _blank1;
        private FluidButton _blank2;
        private FluidButton _space;
        private bool _showSpaceButton;

        public bool ShowSpaceButton
        {
            get { return _showSpaceButton; }
            // _space is assigned in CreateLetterButtons, so this setter needs InitControl to have
            // run first.
            set
            {
                _space.Visible = value;
                _showSpaceButton = value;
            }
        }

        public override void OnPaint(FluidPaintEventArgs e)
        {
            base.OnPaint(e);
        }


        protected override void InitControl()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            EnableDoubleBuffer = true;
            Name = "Key Pad";

            base.InitControl();
            BackColor = Skin.Current.GetColor(SkinColor.PanelKeysBackColor);
            ForeColor = Skin.Current.GetColor(SkinColor.PanelForeColor);

            var keyForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColorDown);

            _numButtons = CreateNumButtons(Skin.Current.GetColor(SkinColor.ButtonNumPadColor));
            _letterButtons = CreateLetterButtons();

            // The two blank keys get no Command and are not added here; ResetKeysSize inserts them
            // into the digit table only in the 0 or 180 degree layout.
            _blank1 = new FlatButton("")
            {
                BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor),
                ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor)
            };
            _blank2 = new FlatButton("")
            {
                BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor),
                ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor)
            };

            Controls.Add(_letterButtons);
            Controls.Add(_numButtons);
            // Applies the layout once after both tables exist; later resizes reapply it through
            // OnSizeChanged.
            ResetKeysSize();
        }


        private ControlsTable CreateNumButtons(Color bColor)
        {
            var ct = new ControlsTable
                         {
                             ControlsPerRow = 7,
                             OverflowHandling = Overflow.Clip,
                             VerticalPadding = 0,
                             HorizontalPadding = 0
                         };
            ct.ButtonClick += ButtonClick;

            //Bottom row
            for (int i = 0; i < 11; ++i)
            {
                FluidButton button = new FlatButton(_labelsNumbers[i])
                                         {
                                             Font = Skin.Current.GetFont(SkinFont.Default),
                                             BackColor = bColor,
                                             ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                                             Command = _labelsNumbers[i]
                                         };


                // Backspace shows a scaled icon on the left with small text on the right, in the
                // key-pad colour instead of bColor.
                if (_labelsNumbers[i].Equals(Backspace))
                {
                    button.ImageAlignment = StringAlignment.Near;
                    button.Image = Skin.Current.GetImage("backspace.png");
                    button.ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor);
                    button.Text = Backspace;
                    button.Font = Skin.Current.GetFont(SkinFont.Small);
                    button.Alignment = StringAlignment.Far;
                    button.BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor);
                }
                ct.Add(button);
            }
            return ct;
        }

        private ControlsTable CreateLetterButtons()
        {
            var ct = new ControlsTable
            {
                ControlsPerRow = 7,
                VerticalPadding = 0,
                HorizontalPadding = 0
            };
            ct.ButtonClick += ButtonClick;

            foreach (string t in _labelsLetters)
            {
                FluidButton button = new FlatButton(t)
                {
                    Font = Skin.Current.GetFont(SkinFont.Default),
                    BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor),
                    ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                    Command = t
                };

                ct.Add(button);
            }

            // The last entry in ControlsList is the SP button; its Command becomes a single space,
            // so a click inserts " " while the label still reads SP.
            _space = ct.ControlsList[ct.ControlsList.Count - 1];
            _space.Command = " ";
            return ct;
        }

        private void ButtonClick(object sender, CommandEventArgs e)
        {
            // The literal matches the Backspace constant, so both tables use the same test.
            if (e.Command.Equals("Backspace"))
            {
                OnBackspaceClick(e);
            }
            else
            {
                OnInsertChar(e.Command);
            }
        }


        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            // Re-running the layout on every resize lets it follow the new size and the current
            // orientation.
            ResetKeysSize();
        }


        public void ResetKeysSize()
        {
            if (_space != null)
            {
                // ShowSpaceButton is reapplied to the space key on every layout pass.
                _space.Visible = ShowSpaceButton;
            }

            if (SystemSettings.ScreenOrientation == Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0 ||
                SystemSettings.ScreenOrientation == Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180)
            {
                _numButtons.ControlsPerRow = 7;
                // Integer division runs first: a Height of 200 gives 66*2 = 132 for the letters,
                // and the digits then start at 132 with a height of 66.
                _letterButtons.Bounds = new Rectangle(0, 0, Width, Height/3*2);


                // The Contains check stops repeated inserts on later resizes. With the blanks at
                // 10 and 11, the order is 1 to 9, 0, blank, blank, Backspace. At 7 per row, the
                // second row is then 8 9 0 blank blank Backspace.
                if (!_numButtons.ControlsList.Contains(_blank1))
                {
                    _numButtons.ControlsList.Insert(10, _blank1);
                    _numButtons.ControlsList.Insert(11, _blank2);
                }
                _numButtons.Bounds = new Rectangle(0, _letterButtons.Bottom, Width, Height/3);
            }
            else
            {
                _numButtons.ControlsPerRow = 3;
                // More than 11 controls means the blanks are present. Removing them leaves 11 keys
                // at 3 per row: 1 2 3 / 4 5 6 / 7 8 9 / 0 Backspace.
                if (_numButtons.ControlsList.Count > 11)
                {
                    _numButtons.ControlsList.Remove(_blank2);
                    _numButtons.ControlsList.Remove(_blank1);
                }

                // For a Width of 320, the letters take x 0 to 224 and the digits start at x 224,
                // 96 wide; for a Width of 325 the sizes are the same, leaving 5 pixels unused.
                _numButtons.Bounds = new Rectangle(Width/10*7, 0, Width/10*3, Height);
                _letterButtons.Bounds = new Rectangle(0, 0, Width/10*7, Height);
            }
        }

        public override bool Selectable
        {
            get { return true; }
        }
    }
}
