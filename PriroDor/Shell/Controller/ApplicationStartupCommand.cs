/*
 * Startup macro that adds its steps in this order: system config, modules, GPS, LPR
 * initialization, file cleanup, and last the startup data load, which reports completion or a
 * timeout.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class ApplicationStartupCommand : MacroCommand
    {
        protected override void InitializeMacroCommand()
        {
            AddSubCommand(typeof(LoadSystemConfigCommand));
            AddSubCommand(typeof(LoadModulesCommand));
            AddSubCommand(typeof(StartGpsCommand));
            AddSubCommand(typeof(InitializeLprCommand));
            AddSubCommand(typeof(StartupCleanupCommand));
            AddSubCommand(typeof(LoadStartupDataCommand));
        }
    }
}
