using System;
using System.Linq;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Common.View.Input;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

    /// <summary>
    /// The reprint from archive notification retrieves the notice image from archive (if availavle) and prints it.
    /// </summary>
    internal class ReprintFromArchiveCommand : 
        SimpleCommand
    {
        /// <summary>
        /// The notification name.
        /// </summary>
        public const string NOTIFICATION_NAME = "Notice/ReprintFromArchive";

        /// <summary>
        /// Executes the specified notification.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            this.SendNotification(new ShellShowKeyInputNotification
            {
                ScreenTitle = "Enter notice #",
                SubmitDelegate = this.OnSearchSubmit,
                KeyInput = new NumPad()
            });
        }

        /// <summary>
        /// Called when a search for a notice number is submitted.
        /// </summary>
        /// <param name="noticeNum">The notice num.</param>
        /// <param name="arg2">Not in use.</param>
        private void OnSearchSubmit(string noticeNum, object arg2)
        {
            var noticeProxy = this.Facade.RetrieveProxy<NoticeProxy>();
            if (noticeProxy == null)
            {
                noticeProxy = new NoticeProxy();
                this.Facade.RegisterProxy(noticeProxy);
            }

            string path = null;

            path = noticeProxy.FindLocalPrintImageByNoticeNumber(noticeNum);

            if(path != null)
            {
                // Need to print the image here.
                if(path.EndsWith("txt"))
                {
                    this.SendNotification(new CommonNotifications.PrintTextNotification(path));
                }                
                else
                {
                    this.SendNotification(new CommonNotifications.PrintImageNotification(path));
                }
                return;
            }

            // Search the server for the notice image
            this.SendNotification(new ShellLoadingNotification("Searching ..."));

            var success = noticeProxy.DownloadPrintFile(noticeNum);

            if(!success)
            {
                this.SendNotification(new ShellLoadingNotification(false));

                // Display error message
                this.SendNotification(new ShellModalDialogNotification(
                    new MessageDialog
                        {
                            Message = "Could not contact server.",
                            OkText = null,
                            CancelText = "Close"
                        }));
            }
        }
    }
}
