/*
 * An activity that shows the CheckerNotes layout and exposes its description TextView as Panel,
 * which is looked up after SetContentView so FindViewById can resolve it.
 */
using Android.App;
using Android.Widget;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.CheckerNotes
{
    [Activity]
    class CheckerNotesView : MicroFormView
    {
        public TextView Panel { get; set; }

        protected override void SetCurrentViewContent()
        {
            SetContentView(Resource.Layout.CheckerNotes);

            Panel = FindViewById<TextView>(Resource.Id.CheckerNotesDescription);

            base.SetCurrentViewContent();
        }
    }
}
