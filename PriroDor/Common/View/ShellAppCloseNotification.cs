/*
 * A body-less notification published under the application-close name.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellAppCloseNotification : Notification
    {
        new public const string NAME = "Shell/Application_Close";

        public ShellAppCloseNotification() : base(NAME) {}
    }
}
