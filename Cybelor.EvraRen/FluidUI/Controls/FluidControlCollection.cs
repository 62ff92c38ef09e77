using System.Collections.ObjectModel;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// The controls of a panel, in painting order (the last one is on top). Adding a control makes the panel its parent.
  /// </summary>
  public class FluidControlCollection : Collection<IFluidControl>
  {
    private readonly IFluidControl _owner;

    internal FluidControlCollection(IFluidControl owner)
    {
      _owner = owner;
    }

    protected override void InsertItem(int index, IFluidControl item)
    {
      base.InsertItem(index, item);
      ((IFluidNode)item).SetParent(_owner);
      _owner.Invalidate();
    }

    protected override void SetItem(int index, IFluidControl item)
    {
      ((IFluidNode)this[index]).SetParent(null);
      base.SetItem(index, item);
      ((IFluidNode)item).SetParent(_owner);
      _owner.Invalidate();
    }

    protected override void RemoveItem(int index)
    {
      var item = this[index];
      base.RemoveItem(index);
      ((IFluidNode)item).SetParent(null);
      _owner.Invalidate();
    }

    protected override void ClearItems()
    {
      foreach (var item in this)
        ((IFluidNode)item).SetParent(null);
      base.ClearItems();
      _owner.Invalidate();
    }
  }
}
