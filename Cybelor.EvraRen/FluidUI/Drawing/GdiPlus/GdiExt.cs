using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cybelor.EvraRen.FluidUI.Drawing.GdiPlus
{
  /// <summary>
  /// Drawing helpers over System.Drawing.
  /// </summary>
  public static class GdiExt
  {
    public enum FillDirection
    {
      Horizontal,
      Vertical
    }

    /// <summary>Fills the rectangle with a linear gradient from start to end.</summary>
    public static void GradientFill(this Graphics g, Rectangle rect, Color start, Color end, FillDirection direction)
    {
      if (rect.Width <= 0 || rect.Height <= 0)
        return;
      var mode = direction == FillDirection.Horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
      using (var brush = new LinearGradientBrush(rect, start, end, mode))
        g.FillRectangle(brush, rect);
    }

    /// <summary>Gives an Android Paint the size of a System.Drawing font, in pixels.</summary>
    public static void ApplyFontToPaint(this Font font, Android.Graphics.Paint paint)
    {
      paint.TextSize = font.Unit == GraphicsUnit.Pixel ? font.Size : font.SizeInPoints * 96f / 72f;
    }
  }
}
