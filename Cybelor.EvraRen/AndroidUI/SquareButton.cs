using Android.Content;
using Android.Util;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI
{
  /// <summary>
  /// The switchboard's button.
  /// </summary>
  public class SquareButton : Button
  {
    public SquareButton(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
    }
  }
}
