/*
 * A broadcast receiver that opens the Shell activity when Android reports a package added or
 * replaced. Its attributes export it and filter for those two actions with the package data
 * scheme, and OnReceive checks the action again before starting the activity.
 */
using System;

using Android.Content;
using Android.App;


namespace Cybelor.PriroDor.Mobile.Shell
{
    [BroadcastReceiver(Label = "PriroDorBootService", Name = "cybelor.prirodor.mobile.shell.PriroDorBootService",Enabled=true,Exported=true)]
    [IntentFilter(new string[] { "android.intent.action.PACKAGE_ADDED", "android.intent.action.PACKAGE_REPLACED" }, DataScheme = "package")]
    public class PriroDorBootService : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals("android.intent.action.PACKAGE_ADDED") || intent.Action.Equals("android.intent.action.PACKAGE_REPLACED"))
            {
                StartMainActivity(context);
            }
            
        }

        private void StartMainActivity(Context context)
        {
            Intent intent = new Intent();
            intent.SetClass(context, typeof(Shell));
            // NewTask is set because a receiver's context is not an activity, and Android requires
            // that flag to start an activity from such a context.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }


    }
}
