/*
 * A body-less notification published under the navigate-back name.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellNavigateBackNotification : Notification
    {
        public new const string NAME = "Shell/Navigate_Back";

        public ShellNavigateBackNotification() : base(NAME)
        {
        }
    }
}
