/*
 * Startup activity that only shows the Waiting layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View
{
    public class StartingUpActivity : DroidActivity 
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Waiting);
        }
    }
}
