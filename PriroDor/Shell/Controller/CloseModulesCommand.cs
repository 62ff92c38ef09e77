/*
 * Drives module shutdown: a close request either exits at once or asks every loaded module to
 * close, and each completion reply is counted until all modules have answered, when the app exits.
 */
using System;
using System.Collections;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class CloseModulesCommand : SimpleCommand
    {
        /// <summary>
        /// Static, so replies handled by separate command instances add to one tally; it is cleared
        /// once exit is sent.
        /// </summary>
        static private readonly ArrayList ClosedModules = new ArrayList();

        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            switch (notification.Name)
            {
                case "Common/Close_Module_Complete":
                    ModuleClosedReceived(notification.Body);
                    break;
                default:
                    if (Program.LoadedModules.Count == 0)
                        SendNotification(CommonNotifications.APP_EXIT);
                    else
                        SendNotification("Common/Close_Modules_Command");
                    break;
            }
        }

        private void ModuleClosedReceived(object moduleName)
        {
            ClosedModules.Add(moduleName);

            // With 3 loaded modules, the third reply brings the count to 3 and triggers exit; a
            // repeated name still counts again toward the total.
            if (ClosedModules.Count >= Program.LoadedModules.Count)
            {
                Program.LoadedModules.Clear();
                ClosedModules.Clear();
                SendNotification(CommonNotifications.APP_EXIT);
            }
        }
    }
}
