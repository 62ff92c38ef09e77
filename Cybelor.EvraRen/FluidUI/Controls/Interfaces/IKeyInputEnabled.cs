namespace Cybelor.EvraRen.FluidUI.Controls.Interfaces
{
  /// <summary>
  /// Something a key input screen types into.
  /// </summary>
  public interface IKeyInputEnabled
  {
    string Text { get; set; }
  }
}
