namespace Cybelor.EvraRen.FluidUI.Controls.Interfaces
{
  /// <summary>
  /// A list item that gives its own row height.
  /// </summary>
  public interface IItemHeight
  {
    int Height { get; }
  }
}
