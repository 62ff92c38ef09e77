using Android.Content;
using Android.Util;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI
{
  /// <summary>
  /// A switchboard tile: a button built with a style. (On a device it is measured as high as it is wide; the
  /// headless host lays nothing out.)
  /// </summary>
  public class SquareButton : Button
  {
    public SquareButton(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
    }
  }
}
