using Android.Content;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// The application's context and screen size, set by the launcher activity.
  /// </summary>
  public static class StaticContext
  {
    public static Context Context { get; set; }

    public static int ScreenWidth { get; set; }

    public static int ScreenHeight { get; set; }
  }
}
