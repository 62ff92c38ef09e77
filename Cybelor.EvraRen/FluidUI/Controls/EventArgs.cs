using System;
using System.Drawing;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A click at a point, in the coordinates of the control that receives it.
  /// </summary>
  public class PointEventArgs : EventArgs
  {
    public PointEventArgs(int x, int y)
    {
      X = x;
      Y = y;
    }

    public int X { get; private set; }

    public int Y { get; private set; }
  }

  /// <summary>
  /// Where a control paints: the graphics and the control's rectangle in them.
  /// </summary>
  public class FluidPaintEventArgs : EventArgs
  {
    public FluidPaintEventArgs(Graphics graphics, Rectangle controlBounds)
    {
      Graphics = graphics;
      ControlBounds = controlBounds;
    }

    public Graphics Graphics { get; private set; }

    public Rectangle ControlBounds { get; private set; }
  }

  /// <summary>
  /// A command raised by a button, with the data it acts on.
  /// </summary>
  public class CommandEventArgs : EventArgs
  {
    public CommandEventArgs(string command, object sender, object data)
    {
      Command = command;
      Data = data;
    }

    public string Command { get; private set; }

    public object Data { get; private set; }
  }

  /// <summary>
  /// A value that changed, before and after.
  /// </summary>
  public class ChangedEventArgs<T> : EventArgs
  {
    public ChangedEventArgs(T oldValue, T newValue)
    {
      OldValue = oldValue;
      NewValue = newValue;
    }

    public T OldValue { get; private set; }

    public T NewValue { get; private set; }
  }

  /// <summary>
  /// An event about one control.
  /// </summary>
  public class ControlEventArgs : EventArgs
  {
    public ControlEventArgs(IFluidControl control)
    {
      Control = control;
    }

    public IFluidControl Control { get; private set; }
  }

  /// <summary>
  /// A list item that was picked, by position.
  /// </summary>
  public class ListBoxItemEventArgs : EventArgs
  {
    public ListBoxItemEventArgs(int index, object item)
    {
      Item = item;
    }

    public object Item { get; private set; }
  }
}
