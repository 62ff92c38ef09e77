using Android.Views;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// Small helpers for the Android views of a screen.
  /// </summary>
  public static class UIHelper
  {
    /// <summary>Shows the view, or takes it out of the layout.</summary>
    public static void SetVisible(Android.Views.View view, bool visible)
    {
      view.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>Lets the view be pressed and held (its LongClick); true when it can.</summary>
    public static bool EnableTapNHold(Android.Views.View view)
    {
      view.LongClickable = true;
      return view.LongClickable;
    }
  }
}
