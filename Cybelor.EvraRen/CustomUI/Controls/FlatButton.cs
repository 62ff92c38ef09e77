using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// A key of a key pad: a plain filled rectangle with its text or image.
  /// </summary>
  public class FlatButton : FluidButton
  {
    public FlatButton(string text)
      : base(text)
    {
    }
  }
}
