using System.Drawing;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls.Buttons
{
  /// <summary>
  /// A button with a border, whose image and text can be moved off centre.
  /// </summary>
  public class AdvancedButton : FluidButton
  {
    public AdvancedButton(string text, int x, int y, int w, int h)
      : base(text, x, y, w, h)
    {
    }

    public Color BorderColor { get; set; }

    public Point TextOffset { get; set; }

    public Point ImageOffset { get; set; }

    public override void OnPaint(FluidPaintEventArgs e)
    {
      var g = e.Graphics;
      var r = e.ControlBounds;
      using (var brush = new SolidBrush(BackColor.IsEmpty ? Color.Transparent : BackColor))
        g.FillRectangle(brush, r);
      PaintImage(g, r, ImageOffset);
      PaintText(g, r, TextOffset);
      if (!BorderColor.IsEmpty)
      {
        using (var pen = new Pen(BorderColor))
          g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
      }
    }
  }
}
