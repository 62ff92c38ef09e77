using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A one-line box showing the text typed into it.
  /// </summary>
  public class FluidTextBox : FluidControl
  {
    public override void OnPaint(FluidPaintEventArgs e)
    {
      base.OnPaint(e);
      FluidLayout.DrawText(e.Graphics, Text, Font, ForeColor, e.ControlBounds, StringAlignment.Near, StringAlignment.Center);
    }
  }
}
