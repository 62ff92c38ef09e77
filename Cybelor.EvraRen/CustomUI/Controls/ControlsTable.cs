using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// A grid of buttons, ControlsPerRow to a row, filling the table's width. ControlsList is the grid in order (callers
  /// may insert and remove there); it is laid out again whenever the table paints, is clicked or changes size.
  /// A click on a button that has a Command raises ButtonClick with it.
  /// </summary>
  public class ControlsTable : FluidPanel
  {
    private readonly List<FluidButton> _controlsList = new List<FluidButton>();

    public ControlsTable()
    {
    }

    public ControlsTable(int x, int y, int w, int h)
      : base(x, y, w, h)
    {
    }

    public List<FluidButton> ControlsList
    {
      get { return _controlsList; }
    }

    public int ControlsPerRow { get; set; } = 3;

    public Overflow OverflowHandling { get; set; } = Overflow.Clip;

    public int VerticalPadding { get; set; } = 2;

    public int HorizontalPadding { get; set; } = 2;

    public event EventHandler<CommandEventArgs> ButtonClick;

    public void Add(FluidButton button)
    {
      _controlsList.Add(button);
      Invalidate();
    }

    /// <summary>Places each button of ControlsList in its cell.</summary>
    private void LayoutButtons()
    {
      int count = _controlsList.Count;
      if (count == 0)
        return;
      int perRow = Math.Max(1, ControlsPerRow);
      int rows = (count + perRow - 1) / perRow;
      int cellWidth = Math.Max(0, (Width - HorizontalPadding * (perRow + 1)) / perRow);
      int rowHeight = Math.Max(0, (Height - VerticalPadding * (rows + 1)) / rows);

      for (int i = 0; i < count; i++)
      {
        var button = _controlsList[i];
        int height = rowHeight;
        if (OverflowHandling == Overflow.Clip)
          height = Math.Max(rowHeight, (int)Math.Ceiling(button.Font.GetHeight()) + 4);
        int col = i % perRow;
        int row = i / perRow;
        button.Bounds = new Rectangle(HorizontalPadding + col * (cellWidth + HorizontalPadding),
          VerticalPadding + row * (height + VerticalPadding), cellWidth, height);
      }
    }

    internal override IList<IFluidControl> ChildControls()
    {
      foreach (var button in _controlsList)
      {
        if (button.Parent != this)
          ((IFluidNode)button).SetParent(this);
      }
      LayoutButtons();
      return Controls.Concat(_controlsList.Cast<IFluidControl>()).ToList();
    }

    internal override void OnChildClick(IFluidControl child)
    {
      var button = child as FluidButton;
      var handler = ButtonClick;
      if (button != null && button.Command != null && handler != null)
        handler(this, new CommandEventArgs(button.Command, button, null));
    }
  }
}
