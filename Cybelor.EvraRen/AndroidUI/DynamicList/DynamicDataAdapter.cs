using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI.DynamicList
{
  /// <summary>
  /// A list adapter over views built in code: row N is the Nth view.
  /// </summary>
  public class DynamicDataAdapter : BaseAdapter<View>
  {
    private readonly List<View> _views;

    public DynamicDataAdapter(Context context, List<View> views)
    {
      _views = views;
    }

    public override int Count
    {
      get { return _views.Count; }
    }

    public override View this[int position]
    {
      get { return _views[position]; }
    }

    public override long GetItemId(int position)
    {
      return position;
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
      return _views[position];
    }
  }
}
