using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A line of text.
  /// </summary>
  public class FluidLabel : FluidControl
  {
    public FluidLabel(string text, int x, int y, int w, int h)
      : base(x, y, w, h)
    {
      Text = text;
    }

    public StringAlignment Alignment { get; set; } = StringAlignment.Near;

    public override void OnPaint(FluidPaintEventArgs e)
    {
      base.OnPaint(e);
      FluidLayout.DrawText(e.Graphics, Text, Font, ForeColor, e.ControlBounds, Alignment, StringAlignment.Near);
    }
  }
}
