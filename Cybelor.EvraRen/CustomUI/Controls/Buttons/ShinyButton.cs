using System.Drawing;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;

namespace Cybelor.EvraRen.CustomUI.Controls.Buttons
{
  /// <summary>
  /// A button with a gloss over its upper half.
  /// </summary>
  public class ShinyButton : FluidButton
  {
    public ShinyButton(string text, int x, int y, int w, int h)
      : base(text, x, y, w, h)
    {
    }

    public override void OnPaint(FluidPaintEventArgs e)
    {
      var r = e.ControlBounds;
      if (!BackColor.IsEmpty)
      {
        using (var brush = new SolidBrush(BackColor))
          e.Graphics.FillRectangle(brush, r);
        var gloss = new Rectangle(r.X, r.Y, r.Width, r.Height / 2);
        e.Graphics.GradientFill(gloss, Color.White.AlphaColor(140), Color.White.AlphaColor(30), GdiExt.FillDirection.Vertical);
      }
      PaintImage(e.Graphics, r, Point.Empty);
      PaintText(e.Graphics, r, Point.Empty);
    }
  }
}
