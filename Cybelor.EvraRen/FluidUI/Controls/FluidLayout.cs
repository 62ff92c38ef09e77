using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// Layout, hit-testing and text painting shared by the control classes.
  /// </summary>
  internal static class FluidLayout
  {
    internal static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 9f);

    /// <summary>Moves or stretches a child when its parent's size changes, as WinForms anchoring does.</summary>
    internal static void ApplyAnchor(IFluidControl child, Size oldSize, Size newSize)
    {
      int dx = newSize.Width - oldSize.Width;
      int dy = newSize.Height - oldSize.Height;
      if (dx == 0 && dy == 0)
        return;

      var anchor = child.Anchor;
      var b = child.Bounds;
      if ((anchor & AnchorStyles.Right) != 0)
      {
        if ((anchor & AnchorStyles.Left) != 0)
          b.Width = Math.Max(0, b.Width + dx);
        else
          b.X += dx;
      }
      if ((anchor & AnchorStyles.Bottom) != 0)
      {
        if ((anchor & AnchorStyles.Top) != 0)
          b.Height = Math.Max(0, b.Height + dy);
        else
          b.Y += dy;
      }
      if (b != child.Bounds)
        child.Bounds = b;
    }

    /// <summary>The topmost visible, enabled child under the point (in the parent's coordinates).</summary>
    internal static IFluidControl HitTest(IList<IFluidControl> children, Point p)
    {
      for (int i = children.Count - 1; i >= 0; i--)
      {
        var child = children[i];
        if (child.Visible && child.Enabled && child.Bounds.Contains(p))
          return child;
      }
      return null;
    }

    internal static void DrawText(Graphics g, string text, Font font, Color color, RectangleF rect,
      StringAlignment alignment, StringAlignment lineAlignment)
    {
      if (string.IsNullOrEmpty(text) || color.IsEmpty)
        return;
      using (var format = new StringFormat { Alignment = alignment, LineAlignment = lineAlignment })
      using (var brush = new SolidBrush(color))
        g.DrawString(text, font, brush, rect, format);
    }

    internal static void FillBack(Graphics g, Color color, Rectangle rect)
    {
      if (color.IsEmpty || color.A == 0)
        return;
      using (var brush = new SolidBrush(color))
        g.FillRectangle(brush, rect);
    }

    internal static void DescribeLine(StringBuilder text, IFluidControl control, Point origin, int depth)
    {
      text.Append(' ', depth * 2).Append(control.GetType().Name);
      if (!string.IsNullOrEmpty(control.Text))
        text.Append(' ').Append(control.Text.Replace('\n', ' ').Replace("\r", ""));
      var b = control.Bounds;
      text.Append(" @").Append(origin.X).Append(',').Append(origin.Y)
        .Append(' ').Append(b.Width).Append('x').Append(b.Height).Append('\n');
    }
  }
}
