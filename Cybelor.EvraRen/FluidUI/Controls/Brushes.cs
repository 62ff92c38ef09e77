using System.Collections.Generic;
using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// Solid brushes shared by colour; callers don't dispose them.
  /// </summary>
  public static class Brushes
  {
    private static readonly Dictionary<int, SolidBrush> s_brushes = new Dictionary<int, SolidBrush>();

    public static Brush GetBrush(Color color)
    {
      lock (s_brushes)
      {
        SolidBrush brush;
        if (!s_brushes.TryGetValue(color.ToArgb(), out brush))
        {
          brush = new SolidBrush(color);
          s_brushes.Add(color.ToArgb(), brush);
        }
        return brush;
      }
    }
  }
}
