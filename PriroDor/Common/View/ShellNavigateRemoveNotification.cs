/*
 * Carries the mediator to take off navigation. MediatorToRemove casts the body back and throws if
 * it holds another type.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellNavigateRemoveNotification: Notification
    {
        public new const string NAME = "Shell/Navigate_Remove";

        public ShellNavigateRemoveNotification(MicroFormMediator mediatorToRemove)
            : base(NAME, mediatorToRemove)
        {
        }

        public MicroFormMediator MediatorToRemove
        {
            get { return (MicroFormMediator) Body; }
        }
    }
}
