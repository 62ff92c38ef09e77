using System;
using System.Drawing;

namespace Cybelor.EvraRen.CustomUI.ListBox.DynamicListBox
{
  /// <summary>
  /// One row to paint: its item and where. A handler that paints the row itself sets Handled;
  /// PaintTemplate paints the list's item template for the row.
  /// </summary>
  public class ListBoxItemPaintEventArgs : EventArgs
  {
    private readonly DynamicListBox _list;
    private readonly int _index;

    internal ListBoxItemPaintEventArgs(DynamicListBox list, int index, object item, Graphics graphics, Rectangle clientBounds)
    {
      _list = list;
      _index = index;
      Item = item;
      Graphics = graphics;
      ClientBounds = clientBounds;
    }

    public object Item { get; private set; }

    public Graphics Graphics { get; private set; }

    public Rectangle ClientBounds { get; private set; }

    public bool Handled { get; set; }

    internal int Index
    {
      get { return _index; }
    }

    public void PaintTemplate()
    {
      _list.PaintTemplate(_index, Item, Graphics, ClientBounds);
    }
  }
}
