/*
 * Contract for list entries that supply their own Android view.
 */
using Android.Content;
using Android.Views;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    public interface IDynamicListItem
    {
        global::Android.Views.View GetView(Context context);
    }
}
