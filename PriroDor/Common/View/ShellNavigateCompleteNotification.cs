/*
 * Carries the mediator whose screen has just been shown. MediatorShown casts the body back and
 * throws if it holds another type.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellNavigateCompleteNotification: Notification
    {
        public new const string NAME = "Shell/Navigate_Complete";

        public ShellNavigateCompleteNotification(MicroFormMediator mediatorShown)
            : base(NAME, mediatorShown)
        {
        }

        public MicroFormMediator MediatorShown
        {
            get { return (MicroFormMediator) Body; }
        }
    }
}
