using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    /// <summary>
    /// Module start up notification (not in use)
    /// </summary>
    internal class ModuleStartupNotification : Notification
    {
        /// <summary>
        /// The notification
        /// </summary>
        public const string NAME = "Notice/Module_Startup";

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleStartupNotification"/> class.
        /// </summary>
        public ModuleStartupNotification()
            : base(NAME)
        {
        }
    }
}
