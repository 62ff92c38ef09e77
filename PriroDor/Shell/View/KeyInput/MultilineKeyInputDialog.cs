/*
 * Shows a multi-line text entry dialog and routes the accepted text according to a static
 * ShellShowMultilineKeyInputNotification. Configuration, Text and MaxChars are static, so every
 * instance reads the configuration last passed to the notification constructor. The parameterless
 * constructor also finds that configuration still set when the system recreates the fragment. Ok
 * runs OnValidate, then OnSubmit, then Dismiss if the submit args ask to close. Both OnSubmit and
 * Dismiss raise Close.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.Views;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.KeyInput
{
    public class MultilineKeyInputDialog : DialogFragment
    {
        /// <summary>
        /// Close is a plain delegate field, so any holder can assign or invoke it directly.
        /// </summary>
        public EventHandler Close;

        /// <summary>
        /// Being static, this is shared by all instances; building a new dialog replaces the
        /// configuration that any open dialog reads.
        /// </summary>
        internal static ShellShowMultilineKeyInputNotification Configuration { get; set; }
        /// <summary>
        /// This class only reads Text, as the field's starting content.
        /// </summary>
        public static string Text { get; set; }

        private EditText InputText { get; set; }

        public static int MaxChars { get; set; }

        public MultilineKeyInputDialog() { }
        public MultilineKeyInputDialog(ShellShowMultilineKeyInputNotification note)
        {
            Configuration = note;
        }

        private void OnSubmit(SubmitEventArgs e)
        {
            // A null or non-string value becomes "", so no outlet receives null.
            var value = (e.Value as string) ?? "";

            if (Configuration.SubmitDelegate != null)
            {
                Configuration.SubmitDelegate(value, Configuration.State);
            }

            if (Configuration.Target != null)
            {
                Configuration.Target.Text = value;
            }

            if (!string.IsNullOrEmpty(Configuration.SubmitNotificationName))
            {
                // The notification body is a pair: the entered text as Key and State as Value.
                Facade.Instance.SendNotification(Configuration.SubmitNotificationName, new KeyValuePair<string, object>(value, Configuration.State));
            }

            // When the submit args also request closing, Dismiss raises Close again, so a closing
            // submit raises Close twice.
            if (Close != null)
            {
                Close(this, new EventArgs());
            }
        }

        private void OnValidate(ValidateEventArgs e)
        {
            if (Configuration.ValidationRegex != null)
            {
                // A regex mismatch returns early, so the validation delegate sees only input the
                // regex accepts.
                if (!Configuration.ValidationRegex.IsMatch(((string)e.Value) ?? ""))
                {
                    e.IsValid = false;
                    e.Message = "Invalid Entry";
                    return;
                }
            }

            if (Configuration.ValidationDelegate != null)
            {
                // The delegate can clear IsValid and set Message on the same args.
                Configuration.ValidationDelegate(Configuration.State, e);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var alert = new AlertDialog.Builder(Activity);

            InputText = new EditText(Activity) { Text = Text, InputType = InputTypes.TextFlagMultiLine, 
                Gravity = GravityFlags.Left | GravityFlags.Top };
            // SetSingleLine(false) comes after the input type and max lines so that the field
            // stays multi-line; the height of 200 is in pixels.
            InputText.SetMaxLines(1000);
            InputText.SetHeight(200);
            InputText.SetSingleLine(false);

            alert.SetTitle(Configuration.ScreenTitle);
            alert.SetView(InputText);
            alert.SetPositiveButton("Ok", ClickHandler);
            alert.SetNegativeButton("Cancel", CancelClickHandler);
            var dialog = alert.Create();

            // Show must come before GetButton, because the buttons exist only after the dialog is
            // shown.
            dialog.Show();
            InputText.RequestFocus();
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            // ToggleSoftInput flips the keyboard state, so the same call here and in Dismiss opens
            // it and then hides it again.
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, 0);

            Button b = dialog.GetButton((int)Android.Content.DialogButtonType.Positive);
            // If validation fails, the error goes on the field and the dialog stays open for
            // correction.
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

        private void CancelClickHandler(object sender, DialogClickEventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// Only passed to SetPositiveButton; Ok is handled by the Click handler set in
        /// OnCreateDialog.
        /// </summary>
        private void ClickHandler(object sender, DialogClickEventArgs e)
        {
        }

        public override void Dismiss()
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, 0);

            if (Close != null)
            {
                Close(this, new EventArgs());
            }

            base.Dismiss();
        }
    }
}
