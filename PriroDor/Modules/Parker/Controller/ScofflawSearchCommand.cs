using System.Windows.Forms;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    class ScofflawSearchCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            var inventoryState = ((ScofflawSearchNotification)notification).InventoryState;
            var scofflawProxy = Facade.RetrieveProxy<ScofflawProxy>();

            if (scofflawProxy == null)
            {
                scofflawProxy = new ScofflawProxy();
                Facade.RegisterProxy(scofflawProxy);
            }
            var systemProxy = Facade.RetrieveProxy<SystemConfigProxy>();
            var plateCheckResponse = PlateCheckData.GetScofflaw(inventoryState.Plate);
            if (plateCheckResponse == null || plateCheckResponse.PlateCheckStatus == PlateCheckStatuses.RequestFailed || plateCheckResponse.PlateCheckStatus == PlateCheckStatuses.ProivderUnavailable || plateCheckResponse.PlateCheckStatus == PlateCheckStatuses.Expired || plateCheckResponse.PlateCheckStatus == PlateCheckStatuses.Error)
            {
                // only honor expired calls if the system settings specify it.
                if (systemProxy.OnlineScofflawOnly)
                {
                    SendNotification(new ShellLoadingNotification(false));

                    var dialog = new MessageDialog
                    {
                        CancelText = "Retry",
                        OkText = "Continue",
                        Message = "Scofflaw lookup failed",
                        Payload = inventoryState
                    };
                    dialog.Result += AlertResult;
                    this.SendNotification(new ShellModalDialogNotification(dialog));


                    return;
                }

                scofflawProxy.FillScofflawForPrimaryTag(inventoryState);
                SendNotification(new ShellLoadingNotification("Scofflaw lookup ..."));
                return;
            }

            // make sure a null ScofflawInfo object is not set into the invenoryState 
            // with an ambiguous 'status' property of 0 (meaning it is not a ScofflawPlate)
            // before the Mediator launches.
            if (plateCheckResponse.PlateCheckStatus == PlateCheckStatuses.Found)
            {
                inventoryState.ScofflawInfo = plateCheckResponse.ToScofflawDC();

            }
            
            SendNotification(new ShellLoadingNotification(false));
            SendNotification(new ScofflawSearchCompleteNotification(inventoryState));

        }

        private void AlertResult(object sender, DialogEventArgs e)
        {
            if (e.Result == DialogResult.OK)
            {
                SendNotification(new ScofflawSearchCompleteNotification(e.Payload));
                return;
            }
            SendNotification(new ShellLoadingNotification("Scofflaw lookup ..."));

            var proxy = Facade.RetrieveProxy<ParkerProxy>();
            proxy.SearchScofflawAndOnlinePayments(e.Payload as InventoryState);
        }
    }
}
