using Android.Content;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI.DynamicList
{
  /// <summary>
  /// A button shown as a row of a dynamic list.
  /// </summary>
  public class ButtonListItem : Button
  {
    public ButtonListItem(Context context)
      : base(context)
    {
    }
  }
}
