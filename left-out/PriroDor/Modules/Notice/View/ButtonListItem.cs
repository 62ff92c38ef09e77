/*
 * An Android Button that serves as an IDynamicListItem by returning itself as its view and
 * ignoring the context it is given. Its constructors pass straight to Button's, for creation from
 * code or from XML.
 */
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Widget;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    public class ButtonListItem : Button, IDynamicListItem
    {
        public global::Android.Views.View GetView(Context context)
        {
            return this;
        }

        public ButtonListItem(Context context)
            : base(context)
        {
        }

        public ButtonListItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public ButtonListItem(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
