namespace Cybelor.EvraRen.FluidUI.Classes
{
  /// <summary>
  /// How a panel comes into view or leaves it.
  /// </summary>
  public enum ShowTransition
  {
    Slide
  }
}
