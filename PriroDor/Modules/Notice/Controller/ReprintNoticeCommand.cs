/*
 * Lets the user pick and reprint a locally stored notice print file. The NoticeProxy lists the
 * available files and they are shown in a selection screen. PrintImage receives the chosen item
 * and sends a text or image print notification, based on the file extension. If the proxy returns
 * null, a No data dialog is shown instead.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using System.Collections.Generic;

    using Common;
    using Common.View;

    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;

    using Model.Proxy;

    using Common.Model;
    using Cybelor.EvraRen.CustomUI.Controls;
    using Notice.Model;

    /// <summary>
    /// Reprint notice command. Retrives all local available images and shows them. Print associated with the selected object.
    /// </summary>
    public class ReprintNoticeCommand : SimpleCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">The notification object</param>
        public override void Execute(
            INotification notification)
        {
            NoticeProxy dataProxy =
                this.Facade.RetrieveProxy<NoticeProxy>();
            if (dataProxy == null)
            {
                dataProxy = new NoticeProxy();
                this.Facade.RegisterProxy(dataProxy);
            }

            // Only null counts as no data; a non-null empty list still opens the selection screen.
            List<EnumerableFile> refs = 
                dataProxy.GetPrintImages();

            if (refs != null)
            {
                this.SendNotification(new ShellShowSelectListNotification
                {
                    DataSource = refs,
                    ScreenTitle = "Select image",
                    SubmitDelegate = this.PrintImage
                });
            }
            else
            {
                var notiDialog = new MessageDialog
                {
                    Message = "No data available.",
                    CancelText = "Cancel",
                    OkText = null
                };
                this.SendNotification(
                     new ShellModalDialogNotification(notiDialog));
            }
        }

        /// <summary>
        /// Submit callback of the selection screen: value is the chosen list item and state is
        /// ignored.
        /// </summary>
        private void PrintImage(object value, object state)
        {
            // Works because the list's data source holds only EnumerableFile objects; any other
            // value would throw InvalidCastException.
            var printFile = (EnumerableFile)value;

            // The loading overlay is shown before printing and is not cleared here.
            this.SendNotification(
               new ShellLoadingNotification(true, "Printing ..."));

            // The check is case-sensitive, so a file ending in .TXT is sent as an image print.
            if (printFile.ImagePath.EndsWith(".txt"))
            {
                this.SendNotification(new CommonNotifications.PrintTextNotification(printFile.ImagePath));
            }
            else
            {
                this.SendNotification(new CommonNotifications.PrintImageNotification(printFile.ImagePath));
            }
        }
    }
}
