/*
 * Handles the end of a location package load: the loading indicator is hidden first, then success
 * moves the switchboard to its NoLocation state and failure shows a dialog whose result closes the
 * application.
 */
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.Switchboard;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class LocationPackagesLoadedCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            SendNotification(new ShellLoadingNotification(false));

            // The body must be a boxed bool; any other value makes the cast throw after the
            // loading notification has already gone out.
            var success = (bool)notification.Body;

            if (success)
            {
                SendNotification(new SwitchboardStateChangedNotification("NoLocation"));
                return;
            }

            var alert = new MessageDialog
                            {
                                Message = "Please try again with network connected",
                                OkText = null
                            };

            alert.Result += alert_Result;

            SendNotification(new ShellModalDialogNotification(alert));
        }

        void alert_Result(object sender, DialogEventArgs e)
        {
            SendNotification("Shell/Application_Close");
        }
    }
}
