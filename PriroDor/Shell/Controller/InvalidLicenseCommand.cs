/*
 * Shows one license failure dialog whose only button leads to application close; a static flag
 * checked under a lock makes every later run a no-op, even from other threads.
 */
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class InvalidLicenseCommand : SimpleCommand
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Set once and never reset in this class, so the dialog appears at most once per process.
        /// </summary>
        private static bool _triggered;

        public override void Execute(INotification notification)
        {
            lock (SyncRoot)
            {
                if (_triggered)
                {
                    return;
                }

                _triggered = true;

                var alert = new MessageDialog
                {
                    CancelText = "Exit",
                    OkText = null,
                    Message = "License Check Failed"
                };
                alert.Result += AlertResult;

                SendNotification(new ShellModalDialogNotification(alert));
            }
        }

        /// <summary>
        /// Runs for any dialog result, so dismissing the dialog always requests close.
        /// </summary>
        private void AlertResult(object sender, DialogEventArgs e)
        {
            SendNotification("Shell/Application_Close");
        }
    }
}
