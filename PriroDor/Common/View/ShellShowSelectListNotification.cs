/*
 * Describes a select-list screen for the shell: the items from DataSource, the submit and cancel
 * callbacks with a caller State object, an optional confirmation message, and options for the back
 * button and width. RemoveSelf starts at true; every other flag starts false.
 */
using System;
using System.Collections;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellShowSelectListNotification: Notification, ISelectListConfiguration
    {
        public new const string NAME = "Shell/Show_Select_List";

        public ShellShowSelectListNotification() : base(NAME)
        {
            RemoveSelf = true;
        }

        public string ScreenTitle { get; set; }

        public string SubmitNotificationName { get; set; }

        /// <summary>
        /// Receives two values, object-typed; what each holds is up to the list screen.
        /// </summary>
        public Action<object, object> SubmitDelegate { get; set; }

        public Action CancelDelegate { get; set; }

        public IEnumerable DataSource { get; set; }

        public object State { get; set; }

        public bool RemoveSelf { get; set; }

        public bool ShowConfirmationDialog { get; set; }

        public string ConfirmationDialogMessage { get; set; }

        public bool HideBackButton { get; set; }

        public bool DisableAutoComputeWidth { get; set; }

        public string MediatorName { get; set; }
    }
}
