/*
 * A body-less notification published under the shell-reset name.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellResetNotification: Notification
    {
        public new const string NAME = "Shell/Reset";

        public ShellResetNotification() : base(NAME)
        {
        }
    }
}
