using Android.Content;
using Android.Util;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI
{
  /// <summary>
  /// A button as high as it is wide.
  /// </summary>
  public class SquareButton : Button
  {
    public SquareButton(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
    }

    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
    {
      base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
    }
  }
}
