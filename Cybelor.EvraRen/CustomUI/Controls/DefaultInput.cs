using Cybelor.EvraRen.FluidUI.Controls.Interfaces;

namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// A key input target that only holds its text.
  /// </summary>
  public class DefaultInput : IKeyInputEnabled
  {
    public DefaultInput(string text)
    {
      Text = text;
    }

    public string Text { get; set; }
  }
}
