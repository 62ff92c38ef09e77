using System;
using System.Drawing;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// A box of text that wraps at its width and scrolls by TopOffset; a key pad types into it with InsertChar and
  /// BackspaceClick. TextHeightChanged tells when the wrapped text's height (DisplayHeight) changes.
  /// </summary>
  public class MultilineTextBox : FluidControl
  {
    private int _displayHeight;
    private int _topOffset;

    public MultilineTextBox(string text, int x, int y, int w, int h)
      : base(x, y, w, h)
    {
      Text = text;
    }

    /// <summary>The most characters the box takes; 0 or less: no limit.</summary>
    public int MaxChars { get; set; }

    public event Action TextHeightChanged;

    public override string Text
    {
      get { return base.Text; }
      set
      {
        base.Text = value;
        UpdateDisplayHeight();
      }
    }

    /// <summary>The height of the wrapped text.</summary>
    public int DisplayHeight
    {
      get { return _displayHeight; }
    }

    public int TopOffset
    {
      get { return _topOffset; }
      set
      {
        _topOffset = value;
        Invalidate();
      }
    }

    public SizeF ScaleFactor
    {
      get { return new SizeF(1f, 1f); }
    }

    public void SetFont(Font font)
    {
      Font = font;
      UpdateDisplayHeight();
    }

    public void InsertChar(char c)
    {
      if (MaxChars > 0 && Text.Length >= MaxChars)
        return;
      Text = Text + c;
    }

    public void BackspaceClick()
    {
      if (Text.Length > 0)
        Text = Text.Substring(0, Text.Length - 1);
    }

    /// <summary>Scrolls to the offset (at once: nothing here animates).</summary>
    public void AnimateTopOffset(int topOffset, int time, AnimationMode mode)
    {
      TopOffset = topOffset;
    }

    protected override void OnSizeChanged(Size oldSize, Size newSize)
    {
      base.OnSizeChanged(oldSize, newSize);
      UpdateDisplayHeight();
    }

    private void UpdateDisplayHeight()
    {
      int height;
      using (var image = new Bitmap(1, 1))
      using (var g = Graphics.FromImage(image))
      {
        var text = Text.Length == 0 ? " " : Text;
        height = (int)Math.Ceiling(g.MeasureString(text, Font, Math.Max(1, Width)).Height);
      }
      if (height == _displayHeight)
        return;
      _displayHeight = height;
      var handler = TextHeightChanged;
      if (handler != null)
        handler();
    }

    public override void OnPaint(FluidPaintEventArgs e)
    {
      base.OnPaint(e);
      var r = e.ControlBounds;
      var rect = new RectangleF(r.X, r.Y - _topOffset, r.Width, Math.Max(r.Height, _displayHeight));
      using (var brush = new SolidBrush(ForeColor))
        e.Graphics.DrawString(Text, Font, brush, rect);
    }
  }
}
