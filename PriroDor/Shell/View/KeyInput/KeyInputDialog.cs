/*
 * Shows a one-line text entry dialog and routes the accepted text according to an
 * IKeyInputConfiguration built from a show-input notification. The positive button's Click handler
 * runs OnValidate, then OnSubmit, then Dismiss when the submit args ask to close. OnValidate
 * checks a regex before any validation delegate. OnSubmit hands the value to up to three outlets.
 * Back, Cancel and a closing submit all end in the overridden Dismiss, which toggles the soft
 * keyboard and raises Close.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Text;
using Android.Views.InputMethods;
using Android.Content;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.KeyInput
{
    public class KeyInputDialog : DialogFragment
    {
        /// <summary>
        /// Every handler below reads this, so it must be set before the dialog is created; only the
        /// notification constructor assigns it.
        /// </summary>
        internal IKeyInputConfiguration Configuration { get; set; }
        /// <summary>
        /// Holds the starting text, copied once from the target at construction; it does not follow
        /// later edits in InputText.
        /// </summary>
        private string Text { get; set; }

        public KeyInputDialog() { }
        public KeyInputDialog(ShellShowKeyInputNotification note)
        {
            Configuration = note;
            // A retained fragment keeps this instance, and with it Configuration and Text, when
            // the activity is recreated; nothing is saved to the bundle.
            RetainInstance = true;
            if (Configuration.Target != null)
            {
                Text = Configuration.Target.Text;
            }
        }

        private void OnSubmit(SubmitEventArgs e)
        {
            // A null or non-string value becomes "", so no outlet ever receives null.
            var value = (e.Value as string) ?? "";

            if (Configuration.SubmitDelegate != null)
            {
                Configuration.SubmitDelegate(value, Configuration.State);
            }

            // The outlets run in a fixed order: delegate, then the target control's text, then the
            // notification whose Key is the entered text and whose Value is State.
            if (Configuration.Target != null)
            {
                Configuration.Target.Text = value;
            }

            if (!string.IsNullOrEmpty(Configuration.SubmitNotificationName))
            {
                Facade.Instance.SendNotification(Configuration.SubmitNotificationName, new KeyValuePair<string, object>(value, Configuration.State));
            }
        }

        private void OnValidate(ValidateEventArgs e)
        {
            // A regex mismatch returns early, so the validation delegate runs only for input the
            // regex accepts.
            if (Configuration.ValidationRegex != null)
            {
                if (!Configuration.ValidationRegex.IsMatch(((string)e.Value) ?? ""))
                {
                    e.IsValid = false;
                    e.Message = "Invalid Entry";
                    return;
                }
            }

            if (Configuration.ValidationDelegate != null)
            {
                // The delegate receives the same args and can clear IsValid or set Message, which
                // the Click handler shows as the field error.
                Configuration.ValidationDelegate(Configuration.State, e);
            }
        }

        public event EventHandler Close;

        private EditText InputText { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var alert = new AlertDialog.Builder(Activity);

            // The hardware back key takes the same path as Cancel, so Close is raised there too.
            alert.SetOnKeyListener(new DialogBackKeyListener(() => CancelClickHandler(null, null)));

            InputText = new EditText(Activity) { Text = Text };
            switch (Configuration.InputType)
            {
                case Cybelor.EvraRen.CustomUI.Controls.InputType.Numeric:
                    InputText.InputType = InputTypes.NumberFlagDecimal;
                    break;
                case Cybelor.EvraRen.CustomUI.Controls.InputType.Decimal:
                    InputText.InputType = InputTypes.TextVariationUri;
                    break;
                case Cybelor.EvraRen.CustomUI.Controls.InputType.Text:
                default:
                    InputText.InputType = InputTypes.TextFlagCapCharacters;
                    break;
            }
            // With no IME action, the keyboard's action key does not submit; only the Ok button
            // does.
            InputText.ImeOptions = ImeAction.None;
            alert.SetTitle(Configuration.ScreenTitle);
            alert.SetView(InputText);
            alert.SetPositiveButton("Ok", ClickHandler);
            alert.SetNegativeButton("Cancel", CancelClickHandler);
            var dialog = alert.Create();

            // The dialog must be shown before GetButton, because AlertDialog creates its buttons
            // only when it is shown.
            dialog.Show();
            InputText.RequestFocus();
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

            Button b = dialog.GetButton((int)Android.Content.DialogButtonType.Positive);
            // On a failed check the error is shown on the field and the dialog stays open; on
            // success it closes only if the submit args still request it.
            b.Click += (sender, args) =>
            {
                var validate = new ValidateEventArgs(InputText.Text);

                OnValidate(validate);

                if (validate.IsValid)
                {
                    var submit = new SubmitEventArgs(InputText.Text);
                    OnSubmit(submit);

                    if (submit.Close)
                    {
                        Dismiss();
                    }
                }
                else
                {
                    InputText.SetError(validate.Message, null);
                }
            };

            return dialog;
        }

        public override void OnDestroyView()
        {
            // Clearing the dismiss message on a retained dialog stops the destroy-view step during
            // recreation from dismissing it.
            if (Dialog != null && RetainInstance)
            {
                Dialog.SetDismissMessage(null);
            }
            base.OnDestroyView();
        }

        private void CancelClickHandler(object sender, DialogClickEventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// This is passed to SetPositiveButton only; the Ok behaviour comes from the Click handler
        /// added in OnCreateDialog.
        /// </summary>
        private void ClickHandler(object sender, DialogClickEventArgs e)
        {
        }

        public override void Dismiss()
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

            // Close is raised before base.Dismiss, while the fragment is still attached.
            if (Close != null)
            {
                Close(this, new EventArgs());
            }

            base.Dismiss();
        }
    }
}
