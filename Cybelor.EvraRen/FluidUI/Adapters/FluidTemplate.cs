using System;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.FluidUI.Adapters
{
  /// <summary>
  /// The panel a list box paints each row with: the list sets ItemIndex and calls OnItemUpdate with the row's item,
  /// then paints the template (PaintBackground first, then its controls) or passes it the row's clicks.
  /// </summary>
  public class FluidTemplate : FluidPanel
  {
    public FluidTemplate()
    {
    }

    public FluidTemplate(int x, int y, int w, int h)
      : base(x, y, w, h)
    {
    }

    public int ItemIndex { get; private set; } = -1;

    public event EventHandler<FluidPaintEventArgs> PaintBackground;

    /// <summary>Fits the template to the row's item.</summary>
    protected virtual void OnItemUpdate(object value)
    {
    }

    /// <summary>Sets the template up for one row: its index, the row's size, and its item.</summary>
    internal void Bind(IFluidControl list, int index, object item, int width, int height)
    {
      if (Parent != list)
        ((IFluidNode)this).SetParent(list);
      ItemIndex = index;
      Bounds = new System.Drawing.Rectangle(0, 0, width, height);
      OnItemUpdate(item);
    }

    internal override void PaintPanelBackground(FluidPaintEventArgs e)
    {
      base.PaintPanelBackground(e);
      var handler = PaintBackground;
      if (handler != null)
        handler(this, e);
    }
  }
}
