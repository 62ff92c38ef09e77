using System.Windows.Forms;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using static Cybelor.PriroDor.Mobile.Common.Model.Location;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    public class CheckExternalPaymentCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            var plate = notification.Body.ToString();
            if (Settings.CheckOnlinePayments)
            {
                VerifyOnlinePayment(plate);
            }
        }

        private void OnDialogResult(object valusnder, DialogEventArgs e)
        {
            if (e.Result == DialogResult.OK)
            {
                this.SendNotification("NoticeModule/Add_Violation", true);
            }
        }

        private void VerifyOnlinePayment(string plate)
        {
            PlateCheckResponse response;
            var status = PlateCheckData.VerifyOnlinePaymentsStatus(out response);
            if (status != PlateCheckStatuses.NotFound && status != PlateCheckStatuses.Found)
            {
                var dialog = new MessageDialog
                {
                    Message = string.Format("Unable to check online payments for plate '{0}'. Continue Anyway?", plate),
                    OkText = "Yes", 
                    CancelText = "No"
                };
                dialog.Result += OnDialogResult;

                this.SendNotification(new ShellModalDialogNotification(dialog));
            }
            else if (status == PlateCheckStatuses.NotFound)
            {
                this.SendNotification("NoticeModule/Add_Violation", true);
                return;
            }
            // check if an online payment is valid
            else if (response != null)
            {
                var dialog = new MessageDialog
                {
                    OkText = "Yes",
                    CancelText = "No",
                    Message = string.Format("Plate '{0}' has a valid online payment{1}. Continue anyway?", plate, response.Location != null ? " at lot '" + response.Location + "'" : "")
                };
                dialog.Result += OnDialogResult;

                this.SendNotification(new ShellModalDialogNotification(dialog));
            }
            this.SendNotification(new ShellLoadingNotification(false));
        }
    }
}
