using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Drawing.GdiPlus
{
  /// <summary>
  /// Colour arithmetic, and System.Drawing colours for Android calls.
  /// </summary>
  public static class ColorConverter
  {
    /// <summary>Lays over at opacity alpha (0-255) on color.</summary>
    public static Color AlphaBlendColor(this Color color, Color over, int alpha)
    {
      int a = alpha < 0 ? 0 : alpha > 255 ? 255 : alpha;
      return Color.FromArgb(color.A,
        (over.R * a + color.R * (255 - a)) / 255,
        (over.G * a + color.G * (255 - a)) / 255,
        (over.B * a + color.B * (255 - a)) / 255);
    }

    /// <summary>The colour with opacity alpha (0-255).</summary>
    public static Color AlphaColor(this Color color, int alpha)
    {
      return Color.FromArgb(alpha < 0 ? 0 : alpha > 255 ? 255 : alpha, color);
    }

    public static Android.Graphics.Color ToAColor(this Color color)
    {
      return new Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
  }
}
