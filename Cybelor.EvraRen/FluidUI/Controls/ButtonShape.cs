namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// The outline or icon of a shell navigation button.
  /// </summary>
  public enum ButtonShape
  {
    Rectangle,
    RoundedRight,
    ActionIcon,
    Labeled,
    SUCCESS,
    EXTERNAL_LINK,
    Minus,
    Star
  }
}
