/*
 * A body-less notification published under the invalid-license name.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellInvalidLicenseNotification : Notification
    {
        new public const string NAME = "Shell/Invalid_License";

        public ShellInvalidLicenseNotification() : base(NAME)
        {
        }
    }
}
