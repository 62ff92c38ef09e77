using System;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model;

    /// <summary>
    /// The notification for marking a download on the server as completed and initiates the preparation for printing a notice image.
    /// </summary>
    public class PrintImageDownloadCompleteCommand :
        SimpleCommand
    {
        /// <summary>
        /// Executes the specified notification.
        /// </summary>
        /// <param name="notification">The notification with the error message or the downloaded notice image</param>
        public override void Execute(INotification notification)
        {
            base.Execute(notification);
            var imageDownloadNotification = (PrintImageDownloadCompleteNotification) notification;

            // remove any modals up to dialog
            this.SendNotification(new ShellLoadingNotification(false));
            
            if(imageDownloadNotification.ErrorMessage != null)
            {
                // Show an error message and return
                var notiDialog = new MessageDialog
                {
                    Message = imageDownloadNotification.ErrorMessage,
                    OkText = null,
                    CancelText = "Close"
                };
                this.SendNotification(
                    new ShellModalDialogNotification(notiDialog));
                return;
            }

            var pNoticeImage = imageDownloadNotification.ImageFile;
            
            this.SendNotification(
                new ShellLoadingNotification(true, "Printing ..."));

            if(pNoticeImage.ImagePath.EndsWith(".txt"))
            {
                this.SendNotification(new CommonNotifications.PrintTextNotification(pNoticeImage.ImagePath));
            }
            else
            {
                this.SendNotification(new CommonNotifications.PrintImageNotification(pNoticeImage.ImagePath));
            }
        }
    }

    /// <summary> 
    /// The notification for marking a download on the server as completed and initiates the preparation for printing a notice image.
    /// </summary>
    public class PrintImageDownloadCompleteNotification :
        Notification
    {
        /// <summary>
        /// The notification
        /// </summary>
        public const string NAME = "Notices/PrintImageDownloadCompleteCommand";

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintImageDownloadCompleteNotification"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="noticePrintImage">The notice print image.</param>
        public PrintImageDownloadCompleteNotification(string errorMessage, EnumerableFile noticePrintImage = null) :
            base(NAME)
        {
            this.ErrorMessage = errorMessage;
            this.ImageFile = noticePrintImage;
        }

        /// <summary>
        /// Gets or sets the image file.
        /// </summary>
        /// <value>
        /// The image file.
        /// </value>
        public EnumerableFile ImageFile
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
