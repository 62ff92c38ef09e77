/*
 * Navigates forward to the checker notes screen, reusing the mediator already registered with the
 * facade or creating and registering one the first time.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View;
using Cybelor.PriroDor.Mobile.Shell.View.CheckerNotes;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class LoadCheckerNotesCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            var checkerNotesMediator = Facade.RetrieveMediator<CheckerNotesMediator>();

            // Registering only when absent keeps a single mediator across repeated runs.
            if (checkerNotesMediator == null)
            {
                checkerNotesMediator = new CheckerNotesMediator();
                Facade.RegisterMediator(checkerNotesMediator);
            }

            SendNotification(new ShellNavigateForwardNotification(checkerNotesMediator));
        }
    }
}
