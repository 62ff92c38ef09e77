using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// Base of the drawn controls (labels, buttons, text and list boxes): a rectangle in its parent, painted with
  /// System.Drawing and clicked at a point.
  /// </summary>
  public class FluidControl : IFluidControl, IFluidNode
  {
    private Rectangle _bounds;
    private IFluidControl _parent;
    private Color _foreColor;
    private Color _backColor;
    private Font _font;
    private string _text = "";
    private bool _visible = true;

    public FluidControl()
    {
      InitControl();
    }

    public FluidControl(int x, int y, int w, int h)
    {
      _bounds = new Rectangle(x, y, w, h);
      InitControl();
    }

    /// <summary>Sets the control up; called once by the constructor, after the bounds it was given.</summary>
    protected virtual void InitControl()
    {
    }

    public Rectangle Bounds
    {
      get { return _bounds; }
      set
      {
        if (_bounds == value)
          return;
        var oldSize = _bounds.Size;
        _bounds = value;
        if (oldSize != value.Size)
          OnSizeChanged(oldSize, value.Size);
        Invalidate();
      }
    }

    public int Left
    {
      get { return _bounds.Left; }
      set { Bounds = new Rectangle(value, _bounds.Y, _bounds.Width, _bounds.Height); }
    }

    public int Width
    {
      get { return _bounds.Width; }
      set { Bounds = new Rectangle(_bounds.X, _bounds.Y, value, _bounds.Height); }
    }

    public int Height
    {
      get { return _bounds.Height; }
      set { Bounds = new Rectangle(_bounds.X, _bounds.Y, _bounds.Width, value); }
    }

    public int Right
    {
      get { return _bounds.Right; }
    }

    public int Bottom
    {
      get { return _bounds.Bottom; }
    }

    public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;

    public IFluidControl Parent
    {
      get { return _parent; }
    }

    public virtual string Text
    {
      get { return _text; }
      set
      {
        _text = value ?? "";
        Invalidate();
      }
    }

    public bool Visible
    {
      get { return _visible; }
      set
      {
        if (_visible == value)
          return;
        _visible = value;
        Invalidate();
        if (_parent != null)
          _parent.Invalidate();
      }
    }

    public bool Enabled { get; set; } = true;

    /// <summary>The text colour; an empty colour takes the parent's.</summary>
    public Color ForeColor
    {
      get { return !_foreColor.IsEmpty ? _foreColor : _parent != null ? _parent.ForeColor : Color.Black; }
      set
      {
        _foreColor = value;
        Invalidate();
      }
    }

    /// <summary>The fill colour; an empty colour paints nothing.</summary>
    public Color BackColor
    {
      get { return _backColor; }
      set
      {
        _backColor = value;
        Invalidate();
      }
    }

    /// <summary>The font; none takes the parent's.</summary>
    public Font Font
    {
      get { return _font ?? (_parent != null ? _parent.Font : FluidLayout.DefaultFont); }
      set
      {
        _font = value;
        Invalidate();
      }
    }

    public virtual void Focus()
    {
    }

    public virtual void OnPaint(FluidPaintEventArgs e)
    {
      FluidLayout.FillBack(e.Graphics, BackColor, e.ControlBounds);
    }

    /// <summary>A click at p (in this control's coordinates); true when the control acted on it.</summary>
    public virtual bool OnClick(PointEventArgs p)
    {
      return false;
    }

    protected virtual void OnSizeChanged(Size oldSize, Size newSize)
    {
    }

    public void Invalidate()
    {
      if (_parent != null)
        _parent.Invalidate();
    }

    public virtual void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    internal virtual void Describe(StringBuilder text, Point origin, int depth)
    {
      FluidLayout.DescribeLine(text, this, origin, depth);
    }

    void IFluidNode.SetParent(IFluidControl parent)
    {
      _parent = parent;
    }

    void IFluidNode.Describe(StringBuilder text, Point origin, int depth)
    {
      Describe(text, origin, depth);
    }
  }
}
