/*
 * Drives a select-list screen from an ISelectListConfiguration. Data, confirmation and width
 * settings are copied into the view when the screen shows. A submit is passed, in this order, to
 * the configured delegate, to a removal of the screen and to a named notification, each only if
 * configured.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.SelectList
{
    class SelectListMediator : MicroFormMediator<SelectListView>
    {
        private readonly ISelectListConfiguration _config;

        private bool _hideBackButton = false;
        /// <summary>
        /// Without a configured name, one is built from the tick count, e.g.
        /// "SelectListMediator!123456".
        /// </summary>
        public SelectListMediator(ISelectListConfiguration config)
            : base(config.MediatorName ?? "SelectListMediator!" + System.Environment.TickCount)
        {
            _config = config;
        }

        public override void OnShowBegin()
        {
            // Captured here so that ConfigureShell can decide whether to show the back button.
            _hideBackButton = _config.HideBackButton;
            ViewComponent.DataSource = _config.DataSource;
            ViewComponent.ShowConfirmationDialog = _config.ShowConfirmationDialog;
            ViewComponent.AutoComputeWidth = !_config.DisableAutoComputeWidth;
            if (_config.ShowConfirmationDialog)
                ViewComponent.ConfirmationDialogMessage = _config.ConfirmationDialogMessage;
        }
        public override void OnShowComplete()
        {
            base.OnShowComplete();
            ViewComponent.CheckScrollBarButtons();
        }
        public override void OnViewCreated()
        {
            base.OnViewCreated();
            // The width setting is applied when the view is created as well as when it is shown.
            ViewComponent.AutoComputeWidth = !_config.DisableAutoComputeWidth;
            ViewComponent.Submit += OnSubmit;
        }

        /// <summary>
        /// The delegate gets the chosen value plus the configured State, and the notification body
        /// is an anonymous object carrying the same Value and State.
        /// </summary>
        private void OnSubmit(object sender, SubmitEventArgs e)
        {
            if (_config.SubmitDelegate != null)
                _config.SubmitDelegate(e.Value, _config.State);

            if (_config.RemoveSelf)
                SendNotification(new ShellNavigateRemoveNotification(this));

            if (!string.IsNullOrEmpty(_config.SubmitNotificationName))
                SendNotification(_config.SubmitNotificationName, new { Value = e.Value, State = _config.State });
        }

        public override ShellConfiguration ConfigureShell()
        {
            // The back button reads Cancel unless HideBackButton was set when the screen was
            // shown; if it was, the label is null.
            return new ShellConfiguration()
            {
                ViewDebugTag = "1.1.0"
                 ,
                ScreenTitle = _config.ScreenTitle
                 ,
                BackButtonLabel = _hideBackButton ? null : "Cancel"
            };
        }
    }
}
