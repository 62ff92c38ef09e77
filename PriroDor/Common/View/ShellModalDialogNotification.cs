/*
 * Wraps a MessageDialog as the body of the modal-dialog notification; Dialog casts it back.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellModalDialogNotification : Notification
    {
        new public const string NAME = "Shell/Modal_Dialog";

        public ShellModalDialogNotification(MessageDialog dialog) : base(NAME, dialog) { }

        public MessageDialog Dialog { get { return (MessageDialog) Body; } }
    }
}
