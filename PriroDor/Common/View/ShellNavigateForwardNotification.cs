/*
 * Carries the mediator whose screen should be shown next. MediatorToShow casts the body back and
 * throws if it holds another type.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellNavigateForwardNotification : Notification
    {
        public new const string NAME = "Shell/Navigate_Forward";

        public ShellNavigateForwardNotification(MicroFormMediator mediatorToShow)
            : base(NAME, mediatorToShow)
        {
        }

        public MicroFormMediator MediatorToShow
        {
            get { return (MicroFormMediator) Body; }
        }
    }
}
