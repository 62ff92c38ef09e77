using Android.Content;
using Android.Views;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    public interface IDynamicListItem
    {
        View GetView(Context context);
    }
}
