namespace Cybelor.EvraRen.FluidUI.Classes
{
  /// <summary>
  /// How a scrolling control moves to a new offset.
  /// </summary>
  public enum AnimationMode
  {
    UnAccelerated,
    EaseOut
  }
}
