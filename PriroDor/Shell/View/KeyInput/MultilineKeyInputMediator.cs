/*
 * Connects a multiline text-entry view to the shell. The constructor hands the configuration to
 * the view and subscribes to its Submit event, and each time the view is shown it re-applies the
 * character limit and the target's text. On submit, the entered text goes out in a fixed order:
 * first to the configured delegate, then to the bound target control, then to an optional named
 * notification, and last to an optional request to remove this mediator from navigation.
 */
using System;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.KeyInput
{
    internal class MultilineKeyInputMediator : MicroFormMediator<MultilineKeyInputView>
    {
        private readonly IMultilineKeyInputConfiguration _config;

        public MultilineKeyInputMediator(MultilineKeyInputView viewComponent, IMultilineKeyInputConfiguration config)
            : base("MultilineKeyInputMediator!" + Environment.TickCount, viewComponent)
        {
            _config = config;
            ViewComponent.Submit += OnSubmit;

            ViewComponent.Configuration = _config;
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();

            // Applied on every show, so a changed MaxChars in the configuration takes effect the
            // next time the view appears.
            ViewComponent.InputText.MaxChars = _config.MaxChars;
            if (_config.Target != null)
            {
                // Without a target, the text box keeps whatever text it already holds.
                ViewComponent.InputText.Text = _config.Target.Text;
            }
        }

        private void OnSubmit(object sender, SubmitEventArgs e)
        {
            // A null or non-string value becomes the empty string, so every receiver below gets a
            // non-null string.
            var val = (e.Value as string) ?? string.Empty;
            if (_config.SubmitDelegate != null)
                _config.SubmitDelegate(val, _config.State);

            if (_config.Target != null)
            {
                _config.Target.Text = val;
            }

            if (!string.IsNullOrEmpty(_config.SubmitNotificationName))
            {
                // The notification body pairs the entered text with the configured State object.
                SendNotification(_config.SubmitNotificationName, new Tuple<string, object>(val, _config.State));
            }

            if (_config.RemoveSelf)
            {
                // This runs last, after the delegate, target and notification have all received
                // the value.
                SendNotification(new ShellNavigateRemoveNotification(this));
            }
        }

        public override void OnRemove()
        {
            // Removal only clears any visible error; the Submit subscription made in the
            // constructor stays attached.
            ViewComponent.HideError();
        }

        public override ShellConfiguration ConfigureShell()
        {
            // The shell's Save action calls the view's OnEnterClick, so it validates and submits
            // exactly like the Enter button.
            return new ShellConfiguration
            {
                ViewDebugTag = "1.1.0",


                ScreenTitle = _config.ScreenTitle,
                BackButtonLabel = "Cancel",
                NextButtonAction = ViewComponent.OnEnterClick,
                NextButtonLabel = "Save"
            };
        }
    }
}
