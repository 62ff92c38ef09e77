using System;
using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A button: its back colour, an optional image and its text. A click raises Click.
  /// </summary>
  public class FluidButton : FluidControl
  {
    private Image _image;

    public FluidButton()
    {
    }

    public FluidButton(string text)
    {
      Text = text;
    }

    public FluidButton(string text, int x, int y, int w, int h)
      : base(x, y, w, h)
    {
      Text = text;
    }

    /// <summary>What the button stands for; a ControlsTable passes it on with ButtonClick.</summary>
    public string Command { get; set; }

    public Image Image
    {
      get { return _image; }
      set
      {
        _image = value;
        Invalidate();
      }
    }

    public SizeF ImageScaling { get; set; } = new SizeF(1f, 1f);

    public StringAlignment ImageAlignment { get; set; } = StringAlignment.Center;

    public StringAlignment Alignment { get; set; } = StringAlignment.Center;

    public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;

    public event EventHandler Click;

    /// <summary>The button is drawn afresh on the next paint.</summary>
    public void ClearCachedBitmap()
    {
      Invalidate();
    }

    public override bool OnClick(PointEventArgs p)
    {
      OnButtonClick();
      var handler = Click;
      if (handler != null)
        handler(this, EventArgs.Empty);
      Invalidate();
      return true;
    }

    /// <summary>Called before Click is raised.</summary>
    internal virtual void OnButtonClick()
    {
    }

    public override void OnPaint(FluidPaintEventArgs e)
    {
      FluidLayout.FillBack(e.Graphics, PaintBackColor, e.ControlBounds);
      PaintImage(e.Graphics, e.ControlBounds, Point.Empty);
      PaintText(e.Graphics, e.ControlBounds, Point.Empty);
    }

    internal virtual Color PaintBackColor
    {
      get { return BackColor; }
    }

    internal void PaintImage(Graphics g, Rectangle bounds, Point offset)
    {
      if (_image == null)
        return;
      int w = (int)(_image.Width * ImageScaling.Width);
      int h = (int)(_image.Height * ImageScaling.Height);
      int x;
      switch (ImageAlignment)
      {
        case StringAlignment.Near:
          x = bounds.X;
          break;
        case StringAlignment.Far:
          x = bounds.Right - w;
          break;
        default:
          x = bounds.X + (bounds.Width - w) / 2;
          break;
      }
      int y = bounds.Y + (bounds.Height - h) / 2;
      g.DrawImage(_image, new Rectangle(x + offset.X, y + offset.Y, w, h));
    }

    internal void PaintText(Graphics g, Rectangle bounds, Point offset)
    {
      var rect = new RectangleF(bounds.X + offset.X, bounds.Y + offset.Y, bounds.Width, bounds.Height);
      FluidLayout.DrawText(g, Text, Font, ForeColor, rect, Alignment, LineAlignment);
    }
  }
}
