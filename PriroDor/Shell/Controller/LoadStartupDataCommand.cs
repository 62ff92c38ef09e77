/*
 * Final startup step: it starts four proxy loads asynchronously, loads the switchboard
 * synchronously while they run, then blocks until all four finish or two minutes pass. Success
 * sends the startup complete notification; a timeout shows an exit-only dialog whose result closes
 * the application.
 */
using System.Collections.Generic;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class LoadStartupDataCommand : SimpleCommand
    {
        public static string NAME = "Shell/LoadStartupDataCommand";

        public override void Execute(INotification notification)
        {
            var dataRPCs = new List<AsyncRpcContext>
                        {
                            Facade.RetrieveProxy<UserProxy>().LoadUsersAsync(),
                            Facade.RetrieveProxy<RouteProxy>().LoadRoutesAsync(),
                            Facade.RetrieveProxy<TypeListProxy>().LoadTypeListsAsync(),
                            Facade.RetrieveProxy<PrintTemplateProxy>().LoadPrintTemplatesAsync()
                        };

            // Runs on the calling thread while the four async loads started above are already in
            // progress.
            Facade.RetrieveProxy<DeviceProxy>().LoadSwitchboard();

            // 120000 ms is two minutes in total for all contexts; if any is still unfinished then,
            // the else branch shows the timeout dialog.
            if (AsyncRpcContext.WaitAll(dataRPCs.ToArray(), 120000))
            {
                SendNotification(new ApplicationStartupCompleteNotification());
            }
            else
            {
                var alert = new MessageDialog
                {
                    OkText = null,
                    CancelText = "Exit",
                    Message = "Timeout Starting Up!"
                };
                alert.Result += alert_Result;
                SendNotification(new ShellModalDialogNotification(alert));
            }
        }

        void alert_Result(object sender, DialogEventArgs e)
        {
            SendNotification("Shell/Application_Close");
        }
    }
}
