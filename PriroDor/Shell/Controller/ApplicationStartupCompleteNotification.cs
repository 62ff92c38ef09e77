/*
 * Notification with a fixed name that LoadStartupDataCommand sends once all startup data loads
 * finish in time.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class ApplicationStartupCompleteNotification : Notification
    {
        public const string NAME = "Application/Startup_Complete";

        public ApplicationStartupCompleteNotification()
            : base(NAME)
        {
        }
    }
}
