/*
 * Builds a numeric on-screen pad: the digits, a decimal point and an icon-only backspace key in a
 * three-column table that fills the control. ButtonClick passes the backspace key's Command to
 * OnBackspaceClick and every other key's Command to OnInsertChar as text. OnSizeChanged stretches
 * the table to each new size.
 */
using System.Drawing;
using System.Windows.Forms;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.PriroDor.Mobile.Common.View.Input
{
    public class NumPad : AKeyInput
    {
        /// <summary>
        /// Twelve labels fill four rows of three: 1 2 3 / 4 5 6 / 7 8 9 / . 0 Backspace.
        /// </summary>
        private readonly string[] _labelsNumbers = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", ".", "0", Backspace };
        private const string Backspace = "Backspace";
        private ControlsTable _numButtons;

        protected override void InitControl()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            EnableDoubleBuffer = true;
            Name = "Num Pad";

            base.InitControl();

            BackColor = Skin.Current.GetColor(SkinColor.PanelKeysBackColor);
            ForeColor = Skin.Current.GetColor(SkinColor.PanelForeColor);

            _numButtons = CreateNumButtons(Skin.Current.GetColor(SkinColor.ButtonKeyPadColor));

            Controls.Add(_numButtons);
        }

        private ControlsTable CreateNumButtons(Color bColor)
        {
            // The table starts at the control's size at InitControl time, and OnSizeChanged keeps
            // it matched afterwards.
            var ct = new ControlsTable(0, 0, Width, Height)
                         {
                             ControlsPerRow = 3,
                             OverflowHandling = Overflow.Clip,
                             VerticalPadding = 0,
                             HorizontalPadding = 0
                         };
            ct.ButtonClick += ButtonClick;

            for (int i = 0; i < _labelsNumbers.Length; ++i)
            {
                FluidButton button = new FlatButton(_labelsNumbers[i])
                                         {
                                             ForeColor = Skin.Current.GetColor(SkinColor.ButtonKeysForeColor),
                                             Alignment = StringAlignment.Center,
                                             LineAlignment = StringAlignment.Center,
                                             Command = _labelsNumbers[i],
                                             Text = _labelsNumbers[i],
                                             BackColor = bColor,
                                             Font = Skin.Current.GetFont(SkinFont.Default)
                                         };


                if (_labelsNumbers[i].Equals(Backspace))
                {
                    button.Image = Skin.Current.GetImage("backspace.png");
                    button.ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor);
                    // The text is cleared so only the icon shows; Command stays Backspace, so
                    // ButtonClick still recognizes the key.
                    button.Text = "";
                }
                ct.Add(button);
            }
            return ct;
        }

        private void ButtonClick(object sender, CommandEventArgs e)
        {
            // The match is on Command rather than Text because the backspace key's Text is empty.
            if (e.Command.Equals(Backspace))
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
            _numButtons.Bounds = new Rectangle(0, 0, Width, Height);
        }
    }
}
