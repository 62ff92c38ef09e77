/*
 * Shows error text in a bottom-anchored, gradient-filled panel. Setting ErrorMessages sizes the
 * panel to fit the text. The resulting OnSizeChanged refits the label below a 5-pixel top margin.
 * A click on the panel closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.PriroDor.Mobile.Common.View.Input
{
    public class ErrorPanel : FluidPanel
    {
        private FluidLabel _errorMessages;

        protected override void InitControl()
        {
            base.InitControl();

            Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            ForeColor = Skin.Current.GetColor(SkinColor.NavBarBackGradientStart);
            BackColor = Skin.Current.GetColor(SkinColor.NavBarBackColor);
            GradientFill = true;
            GradientFillOffset = -10;
            GradientFillAlpha = 150;

            // The inner Bounds refers to the panel's own bounds; OnSizeChanged later replaces them
            // with a local rectangle starting at y 5.
            _errorMessages = new FluidLabel("", 0, 5, Width, Height)
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right,
                Bounds = Bounds,
                Alignment = StringAlignment.Center,
                Font = Skin.Current.GetFont(SkinFont.Default),
                ForeColor = Skin.Current.GetColor(SkinColor.ErrorColor)
            };


            Controls.Add(_errorMessages);
        }

        public string ErrorMessages
        {
            set
            {
                using (var g = CreateGraphics())
                {
                    // The text is measured in the label's font and 10 is added; e.g. a 16-pixel
                    // text height makes the panel 26 high, and OnSizeChanged gives the label 21 of
                    // that, starting at y 5.
                    Height = (int) g.MeasureString(value, Skin.Current.GetFont(SkinFont.Default)).Height + 10;
                }

                _errorMessages.Text = value;
            }
        }

        public override bool Selectable
        {
            get { return true; }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            _errorMessages.Bounds = new Rectangle(0, 5, Width, Height - 5);
        }

        public override bool OnClick(PointEventArgs p)
        {
            // Close runs before the base handler, so a click dismisses the panel and still passes
            // through to the base.
            Close();
            return base.OnClick(p);
        }
    }
}
