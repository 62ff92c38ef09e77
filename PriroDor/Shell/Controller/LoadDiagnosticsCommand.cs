/*
 * Navigates forward to the diagnostics screen, reusing the mediator already registered with the
 * facade or creating and registering one the first time.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.Diagnostics;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class LoadDiagnosticsCommand : SimpleCommand
    {
        public const string SWITCHBOARD_DIAGNOSTICS_CLICKED = "Switchboard_Diagnostics_Clicked";

        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            var diagnosticsMediator = Facade.RetrieveMediator<DiagnosticsMediator>();

            // A missing mediator is created and registered once; later runs find it and navigate
            // to that same instance.
            if (diagnosticsMediator == null)
            {
                diagnosticsMediator = new DiagnosticsMediator();
                Facade.RegisterMediator(diagnosticsMediator);
            }

            SendNotification(new ShellNavigateForwardNotification(diagnosticsMediator));
        }
    }
}
