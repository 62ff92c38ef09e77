using System;
using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Drawing.GdiPlus
{
  /// <summary>
  /// Alpha-blended drawing over a Graphics (GDI+ blends natively; the Graphics stays the caller's).
  /// </summary>
  public class GraphicsPlus : IDisposable
  {
    private readonly Graphics _graphics;

    public GraphicsPlus(Graphics graphics)
    {
      _graphics = graphics;
    }

    public void FillRectangle(SolidBrushPlus brush, Rectangle rect)
    {
      _graphics.FillRectangle(brush.Brush, rect);
    }

    public void Dispose()
    {
    }
  }

  /// <summary>
  /// A solid brush whose colour may be translucent.
  /// </summary>
  public class SolidBrushPlus : IDisposable
  {
    public SolidBrushPlus(Color color)
    {
      Brush = new SolidBrush(color);
    }

    internal SolidBrush Brush { get; private set; }

    public void Dispose()
    {
      Brush.Dispose();
    }
  }
}
