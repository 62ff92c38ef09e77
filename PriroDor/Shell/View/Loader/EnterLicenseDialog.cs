/*
 * Asks for a device ID and a code, checks the pair with the license service, and on success stores
 * the returned password as the license. The Ok Click handler calls Validate, which does the
 * network check and leaves the password in _password. OnSubmit then reads _password, archives data
 * when the device ID changes, writes the registry license and raises Success. A failed check shows
 * a red message and keeps the dialog open.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Shell.View.Loader
{
    public class EnterLicenseDialog : DialogFragment
    {
        private EditText _deviceID;
        private EditText _passCode;
        private TextView _errorMessage;
        /// <summary>
        /// This is filled by Validate and read by the click handler and OnSubmit, so Validate must
        /// run before either of them uses it.
        /// </summary>
        private string _password;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var alert = new AlertDialog.Builder(Activity);

            var layout = new LinearLayout(Activity)
            {
                Orientation = Orientation.Vertical
            };
            layout.SetGravity(GravityFlags.CenterVertical);

            var deviceID = new TextView(Activity) { Text = "Device ID" };
            layout.AddView(deviceID);
            
            _deviceID = new EditText(Activity)
            {
                InputType = InputTypes.TextFlagCapCharacters,
                Gravity = GravityFlags.Left | GravityFlags.Top,
            };
            
            layout.AddView(_deviceID);

            var pin = new TextView(Activity) { Text = "Code" };
            pin.SetPadding(0, 10, 0, 0);
            layout.AddView(pin);

            _passCode = new EditText(Activity)
            {
                InputType = InputTypes.TextFlagCapCharacters,
                Gravity = GravityFlags.Left | GravityFlags.Top,
            };
            layout.AddView(_passCode);

            // Invisible rather than Gone keeps the message's space reserved, so the layout does
            // not move when it appears.
            _errorMessage = new TextView(Activity) { Text = "Invalid DeviceID/Code combination.", Visibility = ViewStates.Invisible, Gravity = GravityFlags.CenterHorizontal};
            _errorMessage.SetTextAppearance(Activity, Android.Resource.Style.TextAppearanceSmallInverse);
            _errorMessage.SetTextColor(Color.Red);
            layout.AddView(_errorMessage);
            
            alert.SetTitle("Reset License");
            alert.SetView(layout);
            alert.SetPositiveButton("Ok", ClickHandler);
            alert.SetNegativeButton("Cancel", CancelClickHandler);
            var dialog = alert.Create();

            dialog.Show();
            _deviceID.RequestFocus();
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            // This forced toggle opens the keyboard, and the identical toggle in Dismiss closes it
            // again.
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
            
            Button b = dialog.GetButton((int)Android.Content.DialogButtonType.Positive);
            b.Click += (sender, args) =>
                {
                        // The message is hidden at the start of each attempt, so it reflects only
                        // the latest check.
                        _errorMessage.Visibility = ViewStates.Invisible;

                        // Validate calls the license web service through
                        // LicenseManager.VerifyLicense and returns false for empty fields, a
                        // rejected pair, or any exception.
                        bool sucess = Validate(_deviceID.Text, _passCode.Text);
                        if(sucess)
                        {
                            // The license object carries the current UTC ticks as its time stamp.
                            var args2 = new SubmitEventArgs(new PriroDorLicense(_deviceID.Text, _password, DateTime.UtcNow.Ticks));
                            OnSubmit(args2);

                            if (args2.Close)
                            {
                                Dismiss();
                            }
                        }
                        else
                        {
                            _errorMessage.Visibility = ViewStates.Visible;
                        }
                };

            return dialog;
        }

        private void OnSubmit(SubmitEventArgs sargs)
        {
            var license = (PriroDorLicense)sargs.Value;

            // If a license is already stored for a different device ID, the data files are
            // archived before the new one overwrites it; with no stored license, nothing is
            // archived.
            var existingLicense = LicenseManager.GetLicense();
            if (existingLicense != null)
            {
                if (existingLicense.DeviceID != license.DeviceID)
                {
                    // save data files
                    FileSystemHelper.ArchiveData();
                }
            }

            // SetLicense takes its own UtcNow time stamp, so the stored time can differ slightly
            // from the one in the submitted license object.
            LicenseManager.SetLicense(license.DeviceID, _password);

            // Copying the handler to a local means a subscriber removed between the null test and
            // the call cannot cause a null invocation.
            var handler = Success;
            
            if (handler != null)
                handler(sargs);
        }

        private bool Validate(string deviceID, string code)
        {
            _password = LicenseManager.VerifyLicense(deviceID, code);

            // A null or empty password from the service counts as a failed check.
            return !string.IsNullOrEmpty(_password);
        }

        public event Action<SubmitEventArgs> Success;

        private void CancelClickHandler(object sender, DialogClickEventArgs e)
        {
            Dismiss();
        }

        private void ClickHandler(object sender, DialogClickEventArgs e)
        {
        }

        public override void Dismiss()
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);

            base.Dismiss();
        }
    }
}
