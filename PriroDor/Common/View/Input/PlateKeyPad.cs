/*
 * A touch keypad for entering plate text, built from two button tables: one of letters (with an
 * optional Permit key) and one of digits plus a Backspace key. Letter and digit presses carry
 * their label as the command, and ButtonClick passes them to the base class as a character insert
 * or a backspace. The Permit key instead raises PermitButtonClick. InitControl must build both
 * tables before ResetKeysSize runs, because that method positions them and moves two blank spacer
 * buttons in or out of the digit table, depending on the screen orientation.
 */
using System;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.PriroDor.Mobile.Common.View.Input
{
    public class PlateKeyPad : AKeyInput
    {
        /// <summary>
        /// This string is both the label and the command of the delete key, and ButtonClick matches
        /// commands against it, so renaming it changes both.
        /// </summary>
        private const string Backspace = "Backspace";

        /// <summary>
        /// Eleven entries, read by index in CreateNumButtons, whose loop is fixed at 11.
        /// ResetKeysSize also relies on Backspace sitting at index 10 when it inserts the spacers.
        /// </summary>
        private readonly string[] _labelsNumbers = {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "0",
            Backspace
        };

        /// <summary>
        /// The last entry, "Permit", is recognised by CreateLetterButtons by comparing the final
        /// element, so it must stay last.
        /// </summary>
        private readonly string[] _labelsLetters = {
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J",
            "K",
            "L",
            "M",
            "N",
            "O",
            "P",
            "Q",
            "R",
            "S",
            "T",
            "U",
            "V",
            "W",
            "X",
            "Y",
            "Z",
            "Permit"
        };

        private ControlsTable _numButtons;
        private ControlsTable _letterButtons;
        /// <summary>
        /// Empty spacer buttons. They are never added to Controls directly, only inserted into the
        /// digit table's list by ResetKeysSize.
        /// </summary>
        private FlatButton _blank1;
        private FlatButton _blank2;

        /// <summary>
        /// Keeps the default letter set, so the Permit key is shown.
        /// </summary>
        public PlateKeyPad() {}

        /// <summary>
        /// With hidePermit the field is replaced by the 26 letters alone, so CreateLetterButtons
        /// finds no trailing "Permit" and builds no Permit key.
        /// </summary>
        public PlateKeyPad(bool hidePermit)
        {
            if (hidePermit)
                _labelsLetters = new[]
                                     {
                                         "A","B","C","D","E","F","G",
                                         "H","I","J","K","L","M","N","O",
                                         "P","Q","R","S","T","U",
                                         "V","W","X","Y","Z"
                                     };
        }

        /// <summary>
        /// Each button's Command equals its label, so ButtonClick receives "1".."0" or the
        /// Backspace string. Digits get bColor as background; Backspace overrides it with the
        /// keypad color.
        /// </summary>
        private ControlsTable CreateNumButtons(System.Drawing.Color bColor)
        {
            ControlsTable numButtons = new ControlsTable
                                      {
                                          ControlsPerRow = 7,
                                          OverflowHandling = Overflow.Shrink,
                                          VerticalPadding = 0,
                                          HorizontalPadding = 0
                                      };
            numButtons.ButtonClick += ButtonClick;

            for (int i = 0; i < 11; i++)
            {
                FlatButton btn = new FlatButton(_labelsNumbers[i])
                                       {
                                           Font = Skin.Current.GetFont(SkinFont.Default),
                                           BackColor = bColor,
                                           ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                                           Command = _labelsNumbers[i]
                                       };

                // Backspace shows an image on the near side and its text on the far side in a
                // smaller font.
                if (_labelsNumbers[i].Equals(Backspace))
                {
                    btn.ImageAlignment = System.Drawing.StringAlignment.Near;
                    btn.Image = Skin.Current.GetImage("backspace.png");
                    btn.ImageScaling = new System.Drawing.SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor);
                    btn.Text = Backspace;
                    btn.Font = Skin.Current.GetFont(SkinFont.Small);
                    btn.Alignment = System.Drawing.StringAlignment.Far;
                    btn.BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor);
                }

                numButtons.Add(btn);
            }

            return numButtons;
        }

        private ControlsTable CreateLetterButtons()
        {
            ControlsTable letterButtons = new ControlsTable
                                         {
                                             ControlsPerRow = 7,
                                             VerticalPadding = 0,
                                             HorizontalPadding = 0,
                                             OverflowHandling = Overflow.Shrink
                                         };

            letterButtons.ButtonClick += ButtonClick;

            // Example with the defaults: 27 labels end in "Permit", so 26 letter keys are made in
            // the loop and Permit is appended after them. That gives 27 controls, which at 7 per
            // row is rows of 7, 7, 7 and 6.
            bool hasPermit = _labelsLetters[_labelsLetters.Length - 1].Equals("Permit");
            int letterCount = hasPermit ? _labelsLetters.Length - 1 : _labelsLetters.Length;

            for (int i = 0; i < letterCount; i++)
            {
                FlatButton btn = new FlatButton(_labelsLetters[i])
                                       {
                                           Font = Skin.Current.GetFont(SkinFont.Default),
                                           BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor),
                                           ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                                           Command = _labelsLetters[i]
                                       };

                letterButtons.Add(btn);
            }

            if (hasPermit)
            {
                // No Command is set on this button. Its Click goes to OnPermitButtonClick instead
                // of inserting text.
                var b = new FlatButton(_labelsLetters[_labelsLetters.Length - 1]) {
                    BackColor = Skin.Current.GetColor(SkinColor.ButtonKeyPadColor),
                    ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                    Font = Skin.Current.GetFont(SkinFont.Small)
                };
                b.Click += OnPermitButtonClick;
                letterButtons.Add( b );
            }
            
            return letterButtons;
        }

        /// <summary>
        /// Any command other than the Backspace string is passed through as text to insert.
        /// </summary>
        void ButtonClick(object sender, CommandEventArgs e)
        {
            if (e.Command.Equals(Backspace))
                OnBackspaceClick(e);
            else
                OnInsertChar(e.Command);
        }
        /// <summary>
        /// The handler is copied to a local before the null test, so a subscriber removed between
        /// the test and the call cannot cause a null call. The sender passed on is the keypad, not
        /// the button.
        /// </summary>
        private void OnPermitButtonClick(object sender, EventArgs e)
        {
            EventHandler handler = PermitButtonClick;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Order matters here: the base is initialised before the colors are set, and both tables
        /// exist before ResetKeysSize dereferences them.
        /// </summary>
        protected override void InitControl()
        {

            Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;

            this.EnableDoubleBuffer = true;

            base.InitControl();

            BackColor = Skin.Current.GetColor(SkinColor.PanelKeysBackColor);
            ForeColor = Skin.Current.GetColor(SkinColor.PanelForeColor);

            var fColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColorDown);

            _numButtons = CreateNumButtons(Skin.Current.GetColor(SkinColor.ButtonNumPadColor));

            _letterButtons = CreateLetterButtons();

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

            // Only the two tables are direct children; the spacers live inside the digit table's
            // list.
            Controls.Add(_letterButtons);
            Controls.Add(_numButtons);

            ResetKeysSize();
        }

        public event EventHandler PermitButtonClick;

        /// <summary>
        /// Every size change re-runs the layout so both tables follow the new bounds.
        /// </summary>
        protected override void OnSizeChanged(System.Drawing.Size oldSize, System.Drawing.Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            ResetKeysSize();
        }

        public void ResetKeysSize()
        {
            // This branch is taken when the orientation is neither 90 nor 270 degrees; letters go
            // above digits.
            if (Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation != Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90 &&
            Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation != Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270)
            {
                _numButtons.ControlsPerRow = 7;

                // Integer division: with Height 320, letters get 320/3*2 = 212 and digits get
                // 320/3 = 106 starting at y 212, leaving 2 pixels unused.
                _letterButtons.Bounds = new System.Drawing.Rectangle(0, 0, Width, Height / 3 * 2);

                // The Contains check keeps repeated resizes from inserting the spacers twice.
                if (!_numButtons.ControlsList.Contains(_blank1))
                {
                    // Inserting at 10 and then 11 pushes Backspace from index 10 to 12. The 13
                    // controls then form rows of 7 (1 to 7) and 6 (8, 9, 0, blank, blank,
                    // Backspace), so Backspace lands at the right end.
                    _numButtons.ControlsList.Insert(10, _blank1);
                    _numButtons.ControlsList.Insert(11, _blank2);
                }

                _numButtons.Bounds = new System.Drawing.Rectangle(0, _letterButtons.Bottom, Width, Height / 3);
            }
            else
            {
                // Side by side with 3 per row. Once the spacers are removed, the 11 keys form rows
                // 1-2-3, 4-5-6, 7-8-9 and 0-Backspace.
                _numButtons.ControlsPerRow = 3;

                // A count above 11 means the spacers were inserted by the other branch.
                if (_numButtons.ControlsList.Count > 11)
                {
                    _numButtons.ControlsList.Remove(_blank2);
                    _numButtons.ControlsList.Remove(_blank1);
                }

                // With Width 320, digits start at 320/10*7 = 224 and are 96 wide, while letters
                // take 0 to 224. With Width 325 the same numbers come out, leaving 5 pixels unused
                // on the right.
                _numButtons.Bounds = new System.Drawing.Rectangle(Width / 10 * 7, 0, Width / 10 * 3, Height);
                _letterButtons.Bounds = new System.Drawing.Rectangle(0, 0, Width / 10 * 7, Height);
            }
        }

        public override bool Selectable
        {
            get { return true; }
        }
    }
}
