/*
 * Shutdown macro whose sub-commands are added in this order: stop location downloads, stop
 * activity upload, upload debug logs, then remove proxies.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class ApplicationCloseCommand : MacroCommand
    {
        protected override void InitializeMacroCommand()
        {
            AddSubCommand(typeof(StopLocationDownloadCommand));
            AddSubCommand(typeof(StopActivityUploadCommand));
            AddSubCommand(typeof(PutDebugLogCommand));
            AddSubCommand(typeof(RemoveProxysCommand));
        }
    }
}
