using Android.Content;
using Android.Views;
using Android.Widget;

namespace Cybelor.EvraRen.AndroidUI
{
  /// <summary>
  /// A list row that shows a property's name beside its value (layout PropertyItem).
  /// </summary>
  public class PropertyView : LinearLayout
  {
    private readonly TextView _name;
    private readonly TextView _value;

    public PropertyView(Context context)
      : base(context)
    {
      LayoutInflater.From(context).Inflate(Resource.Layout.PropertyItem, this, true);
      _name = FindViewById<TextView>(Resource.Id.PropertyName);
      _value = FindViewById<TextView>(Resource.Id.PropertyValue);
    }

    public PropertyView(Context context, string name, string value)
      : this(context)
    {
      Name = name;
      Value = value;
    }

    public string Name
    {
      get { return _name.Text; }
      set { _name.Text = value; }
    }

    public string Value
    {
      get { return _value.Text; }
      set { _value.Text = value; }
    }
  }
}
