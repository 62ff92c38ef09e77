namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// A list item that heads a group of rows rather than being a row.
  /// </summary>
  public interface IGroupHeader
  {
    string Title { get; }
  }
}
