using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A panel of drawn controls. In this Android version it is an Activity too: the app's screens derive from it, and a
  /// touch on the screen reaches the control under the point as <see cref="OnClick"/>. It still works as a plain
  /// control inside another panel (key pads, error panel, list templates). It paints with System.Drawing into a bitmap.
  /// </summary>
  public class FluidPanel : Activity, IFluidControl, IFluidNode
  {
    private static FluidPanel s_foreground;

    private Rectangle _bounds;
    private IFluidControl _parent;
    private Color _foreColor;
    private Color _backColor;
    private Font _font;
    private string _text = "";
    private bool _visible = true;
    private Bitmap _buffer;
    private FluidPanel _shownOn;
    private bool _keyboardShown;

    public FluidPanel()
    {
      Controls = new FluidControlCollection(this);
      InitControl();
    }

    public FluidPanel(int x, int y, int w, int h)
    {
      Controls = new FluidControlCollection(this);
      _bounds = new Rectangle(x, y, w, h);
      InitControl();
    }

    /// <summary>Sets the panel up; called once by the constructor, after the bounds it was given.</summary>
    protected virtual void InitControl()
    {
    }

    #region control properties

    public FluidControlCollection Controls { get; private set; }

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

    public string Name { get; set; }

    public string Text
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

    /// <summary>The fill colour; an empty colour leaves the panel transparent.</summary>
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

    /// <summary>Paint the panel into a bitmap of its own, then copy that into the parent.</summary>
    public bool EnableDoubleBuffer { get; set; }

    /// <summary>Shade the background with a vertical gradient from ForeColor (at GradientFillAlpha) into BackColor.</summary>
    public bool GradientFill { get; set; }

    /// <summary>Where the gradient starts, in pixels below the top (negative: above it).</summary>
    public int GradientFillOffset { get; set; }

    /// <summary>The opacity (0-255) of the gradient's ForeColor end.</summary>
    public int GradientFillAlpha { get; set; } = 255;

    public virtual bool Selectable
    {
      get { return false; }
    }

    #endregion

    #region layout and painting

    protected virtual void OnSizeChanged(Size oldSize, Size newSize)
    {
      foreach (var child in Controls.ToList())
        FluidLayout.ApplyAnchor(child, oldSize, newSize);
    }

    /// <summary>The controls painted and clicked, in painting order.</summary>
    internal virtual IList<IFluidControl> ChildControls()
    {
      return Controls;
    }

    public virtual void OnPaint(FluidPaintEventArgs e)
    {
      PaintPanelBackground(e);
      PaintControls(e);
    }

    internal virtual void PaintPanelBackground(FluidPaintEventArgs e)
    {
      var g = e.Graphics;
      var r = e.ControlBounds;
      FluidLayout.FillBack(g, BackColor, r);
      if (GradientFill && !ForeColor.IsEmpty)
      {
        var gradient = new Rectangle(r.X, r.Y + GradientFillOffset, r.Width, r.Height - GradientFillOffset);
        var end = BackColor.IsEmpty ? Color.Transparent : BackColor;
        var state = g.Save();
        g.SetClip(r, CombineMode.Intersect);
        GdiExt.GradientFill(g, gradient, Color.FromArgb(Math.Max(0, Math.Min(255, GradientFillAlpha)), ForeColor), end,
          GdiExt.FillDirection.Vertical);
        g.Restore(state);
      }
    }

    internal void PaintControls(FluidPaintEventArgs e)
    {
      var g = e.Graphics;
      foreach (var child in ChildControls().ToList())
      {
        if (!child.Visible)
          continue;
        var b = child.Bounds;
        var r = new Rectangle(e.ControlBounds.X + b.X, e.ControlBounds.Y + b.Y, b.Width, b.Height);
        if (r.Width <= 0 || r.Height <= 0)
          continue;
        var state = g.Save();
        g.SetClip(r, CombineMode.Intersect);
        if (!g.IsVisibleClipEmpty)
        {
          var panel = child as FluidPanel;
          if (panel != null && panel.EnableDoubleBuffer)
            panel.PaintBuffered(g, r);
          else
            child.OnPaint(new FluidPaintEventArgs(g, r));
        }
        g.Restore(state);
      }
    }

    private Bitmap EnsureBuffer(Size size)
    {
      if (size.Width <= 0 || size.Height <= 0)
        return null;
      if (_buffer == null || _buffer.Size != size)
      {
        if (_buffer != null)
          _buffer.Dispose();
        _buffer = new Bitmap(size.Width, size.Height);
      }
      return _buffer;
    }

    private void PaintBuffered(Graphics target, Rectangle r)
    {
      var buffer = EnsureBuffer(r.Size);
      using (var g = Graphics.FromImage(buffer))
      {
        g.Clear(Color.Transparent);
        OnPaint(new FluidPaintEventArgs(g, new Rectangle(Point.Empty, r.Size)));
      }
      target.DrawImageUnscaled(buffer, r.X, r.Y);
    }

    /// <summary>Marks the panel for repainting; the top panel repaints its bitmap on Refresh and after a touch.</summary>
    public void Invalidate()
    {
      if (_parent != null)
        _parent.Invalidate();
    }

    /// <summary>Repaints the top panel holding this one into its bitmap now.</summary>
    public void Refresh()
    {
      var root = RootOf(this);
      if (root != null)
        root.PaintRoot();
    }

    private void PaintRoot()
    {
      var buffer = EnsureBuffer(_bounds.Size);
      if (buffer == null)
        return;
      using (var g = Graphics.FromImage(buffer))
      {
        g.Clear(Color.Black);
        OnPaint(new FluidPaintEventArgs(g, new Rectangle(Point.Empty, _bounds.Size)));
      }
    }

    internal static FluidPanel RootOf(IFluidControl control)
    {
      while (control.Parent != null)
        control = control.Parent;
      return control as FluidPanel;
    }

    /// <summary>A Graphics over the panel's bitmap (or a 1x1 one while the panel has no size), e.g. to measure text.</summary>
    public Graphics CreateGraphics()
    {
      return Graphics.FromImage(EnsureBuffer(_bounds.Size) ?? new Bitmap(1, 1));
    }

    #endregion

    #region input

    /// <summary>A click at p (in this panel's coordinates) goes to the topmost visible, enabled control under it.</summary>
    public virtual bool OnClick(PointEventArgs p)
    {
      var child = FluidLayout.HitTest(ChildControls().ToList(), new Point(p.X, p.Y));
      if (child == null)
        return false;
      var handled = child.OnClick(new PointEventArgs(p.X - child.Bounds.X, p.Y - child.Bounds.Y));
      OnChildClick(child);
      return handled;
    }

    /// <summary>Called after a child has had its click.</summary>
    internal virtual void OnChildClick(IFluidControl child)
    {
    }

    /// <summary>The host's touches: a touch that lifts at a point is a click there.</summary>
    public override bool DispatchTouchEvent(MotionEvent ev)
    {
      if (!Enabled)
        return false;
      if (ev.Action != MotionEventActions.Up)
        return true;
      var handled = OnClick(new PointEventArgs((int)ev.GetX(), (int)ev.GetY()));
      Refresh();
      return handled;
    }

    /// <summary>The host's keys: a key going down that types a character raises KeyPress with it.</summary>
    public override bool DispatchKeyEvent(KeyEvent e)
    {
      if (e.Action != KeyEventActions.Down || e.UnicodeChar == 0)
        return false;
      var args = new KeyPressEventArgs((char)e.UnicodeChar);
      OnKeyPress(args);
      Refresh();
      return args.Handled;
    }

    public event KeyPressEventHandler KeyPress;

    protected virtual void OnKeyPress(KeyPressEventArgs e)
    {
      var handler = KeyPress;
      if (handler != null)
        handler(this, e);
    }

    public virtual void Focus()
    {
    }

    public void ShowKeyboard()
    {
      if (_keyboardShown)
        return;
      var manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
      manager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
      _keyboardShown = true;
    }

    public void HideKeyboard()
    {
      if (!_keyboardShown)
        return;
      var manager = (InputMethodManager)GetSystemService(Context.InputMethodService);
      manager.ToggleSoftInput(0, HideSoftInputFlags.None);
      _keyboardShown = false;
    }

    #endregion

    #region threading

    /// <summary>True off the UI thread.</summary>
    public bool InvokeRequired
    {
      get { return Looper.MyLooper() != Looper.MainLooper; }
    }

    /// <summary>Runs the delegate on the UI thread and waits for it.</summary>
    public object Invoke(Delegate method)
    {
      if (!InvokeRequired)
        return Run(method);

      object result = null;
      ExceptionDispatchInfo error = null;
      using (var done = new ManualResetEventSlim())
      {
        RunOnUiThread(() =>
        {
          try
          {
            result = Run(method);
          }
          catch (Exception ex)
          {
            error = ExceptionDispatchInfo.Capture(ex);
          }
          finally
          {
            done.Set();
          }
        });
        done.Wait();
      }
      if (error != null)
        error.Throw();
      return result;
    }

    private static object Run(Delegate method)
    {
      try
      {
        return method.DynamicInvoke();
      }
      catch (TargetInvocationException ex)
      {
        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        throw;
      }
    }

    #endregion

    #region showing and closing

    /// <summary>
    /// Shows the panel. A panel that belongs to no other panel and is no running screen opens over the screen in front.
    /// </summary>
    public void Show(ShowTransition transition)
    {
      var host = s_foreground;
      if (_parent == null && Intent == null && host != null && host != this)
      {
        host.Controls.Add(this);
        _shownOn = host;
      }
      Visible = true;
      OnShowing();
      Invalidate();
    }

    protected virtual void OnShowing()
    {
    }

    /// <summary>Hides the panel; a panel opened by Show leaves the screen it was opened on, and a running screen finishes.</summary>
    public void Close()
    {
      Visible = false;
      if (_shownOn != null)
      {
        _shownOn.Controls.Remove(this);
        _shownOn = null;
      }
      else if (_parent == null && Intent != null && !IsFinishing)
      {
        Finish();
      }
    }

    public void Close(ShowTransition transition)
    {
      Close();
    }

    #endregion

    #region activity

    /// <summary>A screen the host starts without bounds fills the display.</summary>
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      if (_bounds.IsEmpty)
      {
        var display = WindowManager.DefaultDisplay;
        Bounds = new Rectangle(0, 0, display.Width, display.Height);
      }
    }

    protected override void OnResume()
    {
      base.OnResume();
      s_foreground = this;
    }

    protected override void OnPause()
    {
      if (s_foreground == this)
        s_foreground = null;
      base.OnPause();
    }

    /// <summary>The visible controls, one a line: type, text, and top-left (screen coordinates) and size, for the host's screen dump.</summary>
    public override string ToString()
    {
      var text = new StringBuilder();
      DescribeControls(text, Point.Empty, 0);
      return text.Length == 0 ? base.ToString() : text.ToString().TrimEnd('\n');
    }

    internal void DescribeControls(StringBuilder text, Point origin, int depth)
    {
      foreach (var child in ChildControls().ToList())
      {
        if (child.Visible)
          ((IFluidNode)child).Describe(text, new Point(origin.X + child.Bounds.X, origin.Y + child.Bounds.Y), depth);
      }
    }

    void IFluidNode.Describe(StringBuilder text, Point origin, int depth)
    {
      FluidLayout.DescribeLine(text, this, origin, depth);
      DescribeControls(text, origin, depth + 1);
    }

    void IFluidNode.SetParent(IFluidControl parent)
    {
      _parent = parent;
    }

    #endregion

    #region disposing

    public new virtual void Dispose()
    {
      Dispose(true);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        foreach (var child in Controls.ToList())
          child.Dispose();
        if (_buffer != null)
        {
          _buffer.Dispose();
          _buffer = null;
        }
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
