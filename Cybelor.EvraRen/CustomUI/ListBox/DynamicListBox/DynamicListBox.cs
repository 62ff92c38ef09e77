using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Cybelor.EvraRen.FluidUI.Adapters;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Controls.Interfaces;

namespace Cybelor.EvraRen.CustomUI.ListBox.DynamicListBox
{
  /// <summary>
  /// A scrolling list of rows painted with ItemTemplate. Group headers (IGroupHeader) take HeaderHeight; a clicked row
  /// opens to ClickedItemHeight and then passes its clicks to the template's controls (its buttons).
  /// </summary>
  public class DynamicListBox : FluidControl
  {
    private object _dataSource;
    private IList _items = new object[0];
    private FluidTemplate _itemTemplate;
    private int _clickedItemIndex = -1;
    private int _topOffset;
    private int _reportedHeight;

    public DynamicListBox()
    {
    }

    public DynamicListBox(int x, int y, int w, int h)
      : base(x, y, w, h)
    {
    }

    #region properties

    public object DataSource
    {
      get { return _dataSource; }
      set
      {
        if (!ReferenceEquals(_dataSource, value))
        {
          SelectedItemIndex = -1;
          _clickedItemIndex = -1;
        }
        _dataSource = value;
        ResetBindingList();
      }
    }

    public FluidTemplate ItemTemplate
    {
      get { return _itemTemplate; }
      set
      {
        _itemTemplate = value;
        Invalidate();
      }
    }

    public int ItemHeight { get; set; } = 20;

    public int ClickedItemHeight { get; set; } = 60;

    public int HeaderHeight { get; set; } = 20;

    public Color HeaderBackColor { get; set; }

    public Color BorderColor { get; set; }

    /// <summary>Rows are painted translucent over what lies behind the list.</summary>
    public bool IsTransparent { get; set; }

    /// <summary>The selected row keeps the colours its template gives it.</summary>
    public bool DisableColorChangeOnSelect { get; set; }

    /// <summary>How long (ms) an opening row takes to grow; rows here open at once.</summary>
    public int ResizeTime { get; set; }

    public int SelectedItemIndex { get; set; } = -1;

    /// <summary>The open row, or -1.</summary>
    public int ClickedItemIndex
    {
      get { return _clickedItemIndex; }
      set
      {
        if (_clickedItemIndex == value)
          return;
        _clickedItemIndex = value;
        Invalidate();
        CheckHeight();
      }
    }

    public bool ItemExpanded
    {
      get { return _clickedItemIndex >= 0 && _clickedItemIndex < _items.Count; }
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

    /// <summary>The height of all the rows.</summary>
    public int DisplayHeight
    {
      get { return GetItemTopOffset(_items.Count); }
    }

    public event Action HeightChanged;

    #endregion

    #region rows

    /// <summary>Reads DataSource again (after its items changed).</summary>
    public void ResetBindingList()
    {
      _items = _dataSource as IList ?? (_dataSource is IEnumerable
        ? ((IEnumerable)_dataSource).Cast<object>().ToList()
        : (IList)new object[0]);
      Invalidate();
      CheckHeight();
    }

    private int GetItemHeight(int index)
    {
      var item = _items[index];
      if (item is IGroupHeader)
        return HeaderHeight;
      if (index == _clickedItemIndex)
        return ClickedItemHeight;
      var sized = item as IItemHeight;
      return sized != null ? sized.Height : ItemHeight;
    }

    /// <summary>The top of row index, from the top of the first row.</summary>
    public int GetItemTopOffset(int index)
    {
      int top = 0;
      for (int i = 0; i < index && i < _items.Count; i++)
        top += GetItemHeight(i);
      return top;
    }

    /// <summary>Scrolls to the offset (at once: nothing here animates).</summary>
    public void AnimateTopOffset(int topOffset, int time, AnimationMode mode)
    {
      TopOffset = topOffset;
    }

    private void CheckHeight()
    {
      int height = DisplayHeight;
      if (height == _reportedHeight)
        return;
      _reportedHeight = height;
      var handler = HeightChanged;
      if (handler != null)
        handler();
    }

    #endregion

    #region painting

    public override void OnPaint(FluidPaintEventArgs e)
    {
      var g = e.Graphics;
      var r = e.ControlBounds;
      if (!IsTransparent)
        base.OnPaint(e);

      int top = r.Y - _topOffset;
      for (int i = 0; i < _items.Count && top < r.Bottom; i++)
      {
        int height = GetItemHeight(i);
        if (top + height > r.Y)
          OnPaintItem(new ListBoxItemPaintEventArgs(this, i, _items[i], g, new Rectangle(r.X, top, r.Width, height)));
        top += height;
      }
    }

    /// <summary>Paints a row unless a handler already did: a header's title, or the template.</summary>
    protected virtual void OnPaintItem(ListBoxItemPaintEventArgs e)
    {
      if (e.Handled)
        return;
      var header = e.Item as IGroupHeader;
      if (header != null)
      {
        using (var brush = new SolidBrush(HeaderBackColor.IsEmpty ? BackColor : HeaderBackColor))
          e.Graphics.FillRectangle(brush, e.ClientBounds);
        using (var brush = new SolidBrush(ForeColor))
          e.Graphics.DrawString(header.Title, Font, brush, e.ClientBounds);
      }
      else
      {
        if (!DisableColorChangeOnSelect && e.Index == SelectedItemIndex)
        {
          using (var brush = new SolidBrush(SystemColors.Highlight))
            e.Graphics.FillRectangle(brush, e.ClientBounds);
        }
        e.PaintTemplate();
      }
      e.Handled = true;
    }

    internal void PaintTemplate(int index, object item, Graphics g, Rectangle bounds)
    {
      if (_itemTemplate == null)
      {
        using (var brush = new SolidBrush(ForeColor))
          g.DrawString(Convert.ToString(item), Font, brush, bounds);
        return;
      }
      _itemTemplate.Bind(this, index, item, bounds.Width, bounds.Height);
      var state = g.Save();
      g.SetClip(bounds, CombineMode.Intersect);
      _itemTemplate.OnPaint(new FluidPaintEventArgs(g, bounds));
      g.Restore(state);
    }

    #endregion

    #region clicks

    /// <summary>A click on a closed row opens (selects) it; a click on the open row goes to the template's controls.</summary>
    public override bool OnClick(PointEventArgs p)
    {
      int y = p.Y + _topOffset;
      int top = 0;
      for (int i = 0; i < _items.Count; i++)
      {
        int height = GetItemHeight(i);
        if (y >= top && y < top + height)
          return ClickItem(i, p.X, y - top, height);
        top += height;
      }
      return false;
    }

    private bool ClickItem(int index, int x, int y, int height)
    {
      var item = _items[index];
      if (item is IGroupHeader)
        return false;
      if (index == _clickedItemIndex)
      {
        if (_itemTemplate == null)
          return true;
        _itemTemplate.Bind(this, index, item, Width, height);
        _itemTemplate.OnClick(new PointEventArgs(x, y));
        Invalidate();
        return true;
      }
      SelectedItemIndex = index;
      ClickedItemIndex = index;
      return true;
    }

    #endregion

    internal override void Describe(StringBuilder text, Point origin, int depth)
    {
      base.Describe(text, origin, depth);
      int top = -_topOffset;
      for (int i = 0; i < _items.Count; i++)
      {
        int height = GetItemHeight(i);
        if (top + height > 0 && top < Height)
        {
          text.Append(' ', (depth + 1) * 2).Append('[').Append(i).Append("] ").Append(RowText(i, height))
            .Append(" @").Append(origin.X).Append(',').Append(origin.Y + top)
            .Append(' ').Append(Width).Append('x').Append(height).Append('\n');
          if (i == _clickedItemIndex && _itemTemplate != null)
            _itemTemplate.DescribeControls(text, new Point(origin.X, origin.Y + top), depth + 2);
        }
        top += height;
      }
    }

    private string RowText(int index, int height)
    {
      var item = _items[index];
      var header = item as IGroupHeader;
      if (header != null)
        return header.Title;
      if (_itemTemplate == null)
        return Convert.ToString(item);
      _itemTemplate.Bind(this, index, item, Width, height);
      return string.Join(" | ", _itemTemplate.Controls
        .Where(c => c.Visible && !string.IsNullOrEmpty(c.Text) && !(c is FluidButton))
        .Select(c => c.Text));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && _itemTemplate != null)
        _itemTemplate.Dispose();
      base.Dispose(disposing);
    }
  }
}
