namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// What a ControlsTable does with rows that don't fit its height.
  /// </summary>
  public enum Overflow
  {
    /// <summary>Rows keep at least the height of their text; rows past the bottom are cut off.</summary>
    Clip,

    /// <summary>Rows shrink so that all of them fit.</summary>
    Shrink
  }
}
