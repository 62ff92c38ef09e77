/*
 * This launcher activity gates application start-up on a device license. OnCreate wires the
 * buttons, stores the context and screen size, runs one-time setup and shows the stored device ID.
 * The Next button runs CheckLicense on a background task. CheckLicense either prompts for a
 * license through ResetLicense or renews the password. It then goes to CheckVersion when online,
 * or to StartApp when offline. CheckVersion either downloads and launches an installer or calls
 * StartApp, which downloads the configuration and starts ApplicationFacade. Background results
 * return through DismissProgress, which shares the _progress dialog field with the UI-thread code.
 */
using System;
using System.IO;
using System.Net;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.Loader;

using JavaSystem = Java.Lang.JavaSystem;

namespace Cybelor.PriroDor.Mobile.Shell
{
    /// <summary>
    /// Portrait-only launcher. Listing Orientation in ConfigurationChanges keeps a rotation from
    /// recreating the activity.
    /// </summary>
    [Activity(MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class Shell : Activity
    {
        /// <summary>
        /// Set at the end of OnCreate. OnCreate checks it for null first, so Init runs only on the
        /// first creation within the process.
        /// </summary>
        public static Shell Instance { get; private set; }

        /// <summary>
        /// Progress dialog shared by StartApp, CheckVersion, the network check and DismissProgress.
        /// OnResume dismisses and clears it.
        /// </summary>
        ProgressDialog _progress;

        /// <summary>
        /// Current license, replaced by LicenseManager lookups, dialog results and password
        /// updates. Null hides the device ID labels.
        /// </summary>
        PriroDorLicense _license;

        public System.Threading.Thread BackgroundThread { get; set; }

        /// <summary>
        /// Backing delegate for InitComplete, invoked after ApplicationFacade has started up.
        /// </summary>
        EventHandler _onInitCompleteHandler;

        public event EventHandler InitComplete
        {
            add { _onInitCompleteHandler += value; }
            remove { _onInitCompleteHandler -= value; }
        }

        /// <summary>
        /// Public delegate field, raised only from Dispose(true).
        /// </summary>
        public EventHandler Closed;

        /// <summary>
        /// After the base handling, Finish and then JavaSystem.Exit(0) end the whole process, so
        /// static state such as Instance does not survive a back press.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            Finish();

            JavaSystem.Exit(0);
        }

        /// <summary>
        /// One-time process setup: starts the network ping timer with argument 10, initializes
        /// HttpsHelper and points the debug log at its file.
        /// </summary>
        private void Init()
        {
            NetworkManager.StartNetworkPingTimer(10);
            HttpsHelper.Initialize();

            SetupDebugLog();
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.shellMenu, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Only the reset-license item is handled here. Every item, handled or not, still
            // reaches the base implementation unless the offline branch returns early.
            switch (item.ItemId)
            {
                case Resource.Id.menu_reset_license:
                    NetworkManager.CheckNetworkConnectivity();
                    // Connected is nullable, so an unknown state counts as offline, the same as
                    // false.
                    if (NetworkManager.Connected is null or false)
                    {
                        ShowModal("(1203) Checking Network Connection... FAILED", "Network", "Ok", null, null);
                        return true;
                    }

                    var licenseDialog = new EnterLicenseDialog();
                    // On success the dialog only refreshes the displayed license. Unlike
                    // ResetLicense, it does not continue to the version check.
                    licenseDialog.Success += RefreshLicense;
                    licenseDialog.Show(FragmentManager, "Reset License");
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A dialog left open when the activity paused is dropped on resume, for example after
            // returning from the installer started by DownloadNewVersion.
            if (_progress != null)
            {
                _progress.Dismiss();
                _progress = null;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The static context is set before anything else, so helpers used later in OnCreate
            // can reach it.
            StaticContext.Context = this;

            // Java-side uncaught exceptions go to ActivityExceptionHandler. Managed unhandled
            // exceptions are logged by HandleExceptions.
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = new ActivityExceptionHandler();

            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += HandleExceptions;

            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            SetContentView(Resource.Layout.main);

            var nextBtn = FindViewById<Button>(Resource.Id.shell_lst_next);
            nextBtn.Click += OnNextButtonClick;

            var networkBtn = FindViewById<Button>(Resource.Id.shell_lst_network);
            networkBtn.Click += OnNetworkButtonClick;

            _lblDeviceID = FindViewById<TextView>(Resource.Id.shell_lb_device_id);
            _lblDeviceIDVal = FindViewById<TextView>(Resource.Id.shell_lb_device_id_value);

            base.OnCreate(bundle);

            StaticContext.ScreenWidth = WindowManager.DefaultDisplay.Width;
            StaticContext.ScreenHeight = WindowManager.DefaultDisplay.Height;

            if (Instance == null)
            {
                Init();
            }

            Instance = this;

            // Loads the stored license so the device ID shows before Next is pressed. CheckLicense
            // loads it again.
            _license = LicenseManager.GetLicense();

            RefreshLicense();
        }

        private void HandleExceptions(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // Logging failures are swallowed so the handler itself cannot throw.
                DebugLog.WriteError("Unhandeled AppDomainException: {0}", e.ExceptionObject);
            }
            catch (Exception){}
        }

        private void OnNetworkButtonClick(object sender, EventArgs e)
        {
            _progress = ProgressDialog.Show(this, "Please wait", "Verifying network connectivity", true);

            var task = new AsyncTaskHandler();

            // Runs on the background thread with a 5000 argument. The bool is mapped to a Java
            // Boolean because the task passes Java objects.
            task.ProcessInBackground += (param0) => NetworkManager.CheckNetworkConnectivity(5000) ? Java.Lang.Boolean.True : Java.Lang.Boolean.False;

            task.PostExecute += connected =>
            {
                var builder = new AlertDialog.Builder(this);
                _progress.Dismiss();
                // Compares by reference against the same Boolean.True instance that the background
                // step returned.
                builder.SetMessage(connected == Java.Lang.Boolean.True
                                       ? "Network connectivity is: up."
                                       : "Network connectivity is: down.");
                builder.SetNeutralButton("Ok", Cancel);
                builder.Show();
            };

            task.Execute();
        }

        void Cancel(object sender, DialogClickEventArgs e)
        {}

        /// <summary>
        /// Completion handler shared by StartUp and DownloadNewVersion. True returns at once
        /// without dismissing _progress. Null or False reports the configuration download failure.
        /// Integer -1 shows an update-failed toast. Any other value, such as Integer 0, only
        /// dismisses the dialog.
        /// </summary>
        protected void DismissProgress(Java.Lang.Object result)
        {
            if (result == Java.Lang.Boolean.True)
            {
                return;
            }

            if (result == null
                || result == Java.Lang.Boolean.False)
            {
                var builder = new AlertDialog.Builder(this);
                _progress.Dismiss(); _progress = null;
                builder.SetMessage("Could not download configuration file.");
                builder.SetPositiveButton("Ok", (param0, param1) => {});
                builder.Show();
                return;
            }

            // Equals is used because a new Integer instance must be compared by value.
            if (result.Equals(new Java.Lang.Integer(-1)))
            {
                Toast.MakeText(this, "Update failed!", ToastLength.Long).Show();

                _progress.Dismiss(); _progress = null;

                return;
            }

            _progress.Dismiss(); _progress = null;
        }

        /// <summary>
        /// Background work for the Next button, always returning null. With no license, the app
        /// finishes if offline or prompts if online. When online, it tries a password update: a 401
        /// clears the license and prompts again, and another WebException shows error 1413 and
        /// stops. Other exceptions are only logged, and the flow continues as if no new password
        /// arrived.
        /// </summary>
        private Java.Lang.Object CheckLicense(Java.Lang.Object[] objects)
        {
            try
            {
                var networkConnected = NetworkManager.CheckNetworkConnectivity();
                _license = LicenseManager.GetLicense();

                if (_license == null)
                {
                    if (networkConnected == false)
                    {
                        DebugLog.WriteInfo("No license and no connectivity, exiting application");

                        ShowModal("(1206) Not able to verify connection to server, exiting PriroDor", "Network",
                                  "Ok", null,
                                  (param0, param1) => Finish());
                        return null;
                    }
                    ResetLicense();
                    return null;
                }

                string updatedPassword = null;
                if(networkConnected)
                {
                    try
                    {
                        updatedPassword = LicenseManager.UpdateLicense(_license);
                    }
                    catch (WebException webEx)
                    {
                        DebugLog.WriteError("ERROR: Not able to update password");
                        DebugLog.WriteException(webEx);

                        var response = webEx.Response as HttpWebResponse;
                        if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LicenseManager.ClearLicense();
                            ResetLicense();
                            return null;
                        }
                        else
                        {
                            ShowModal(
                                "(1413) There has been an error communicating with the server.",
                                "Error", "Ok", null, (param0, param1) => { });
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteError("ERROR: Not able to update password");
                        DebugLog.WriteException(ex);
                    }
                }

                if (_license != null)
                {
                    if (String.IsNullOrEmpty(updatedPassword))
                    {
                        // With no new password, a license timestamp 30 or more whole days old
                        // blocks start. For example, an age of 29 days 23 hours gives Days 29 and
                        // passes, while exactly 30 days fails.
                        if ((DateTime.UtcNow - _license.TimeStampUTC).Days >= 30)
                        {
                            ShowModal(
                                "(1108) Your license has expired. Please try again when you have network connectivity.",
                                "Error", "Ok", null, (param0, param1) => { });
                            return null;
                        }
                    }

                    // Only a non-empty password that differs is stored. SetLicense's return value
                    // replaces _license.
                    if (!String.IsNullOrEmpty(updatedPassword) && updatedPassword != _license.Password)
                    {
                        _license = LicenseManager.SetLicense(_license.DeviceID, updatedPassword);
                    }

                    // The version check needs the server. Offline start skips it and relies on the
                    // local configuration.
                    if(networkConnected) 
                        CheckVersion(null);
                    else
                        StartApp(null);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                ShowModal("An Unexpected error has occured", "Error", "Ok", null, (param0, param1) => { });
            }

            return null;
        }

        private void OnNextButtonClick(object sender, EventArgs ev)
        {
            // This local dialog is separate from _progress. PostExecute closes it once
            // CheckLicense returns, even if CheckLicense has started further tasks.
            var progress = ProgressDialog.Show(this, "Please wait", "Checking License ...", true);

            var task = new AsyncTaskHandler();

            task.ProcessInBackground += CheckLicense;

            task.PostExecute += (param0) => progress.Dismiss();

            task.Execute();
        }

        private Java.Lang.Object StartUp(Java.Lang.Object[] arg)
        {
            // Start-up fails only when the download fails and no earlier configuration file exists
            // at ConfigPath.
            if (!NetworkManager.DownloadConfig(_license.DeviceID, _license.Password) &&
                !File.Exists(NetworkManager.ConfigPath))
            {
                return Java.Lang.Boolean.False;
            }

            // Initialized after a configuration is available and before the facade starts.
            WeakSSLPolicy.Initialize();

            StartApplicationFacade();

            return Java.Lang.Boolean.True;
        }

        private void StartApplicationFacade()
        {
            // Create must come before GetInstance. InitComplete subscribers are notified only
            // after Startup returns.
            ApplicationFacade.Create();
            ApplicationFacade.GetInstance().Startup();

            if (_onInitCompleteHandler != null)
            {
                _onInitCompleteHandler(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Closed is raised only on explicit disposal, not on the finalizer path.
            if (disposing && Closed != null)
            {
                Closed(this, new EventArgs());
            }

            base.Dispose(disposing);
        }

        private static void SetupDebugLog()
        {
            // Only Error-level messages are written, to loader.debug.log in the log directory.
            DebugLog.DebugLevel = DebugLevel.Error;
            DebugLog.DebugFile = Path.Combine(FileSystemHelper.LogDirectory, "loader.debug.log");
        }

        /// <summary>
        /// Message Dialog
        /// </summary>
        public  void ShowModal(string message, string title, string okButtonText, string cancelButtonText, EventHandler<DialogEventArgs> dismissAction)
        {
            var diag = new MessageDialogFragment
                           {
                               CancelText = cancelButtonText, OkText = okButtonText, Title = title, Message = message
                           };

            if (dismissAction != null)
            {
                // dismissAction is optional. When it is null, the dialog result is ignored.
                diag.Result += dismissAction;
            }

            diag.Show(FragmentManager, "Message Dialog");
        }

        private void StartApp(SubmitEventArgs submitEventArgs)
        {
            // Takes the license from the dialog arguments when given. Null keeps the current
            // _license.
            RefreshLicense(submitEventArgs);

            // Dialog creation is sent to the UI thread because StartApp can be reached from
            // CheckLicense on the background thread.
            this.RunOnUiThread(() =>
                {
                    _progress = ProgressDialog.Show(this, "Please wait", "Starting up ...", true);
                });
            
            var task = new AsyncTaskHandler();
            task.ProcessInBackground += StartUp;
            task.PostExecute += DismissProgress;
            task.Execute();
        }

        public void RefreshLicense(SubmitEventArgs submitEventArgs)
        {
            if (submitEventArgs != null)
            {
                _license = submitEventArgs.Value as PriroDorLicense;
            }

            RefreshLicense();
        }

        /// <summary>
        /// Label updates run on the UI thread. With a license, both labels show and hold the device
        /// ID. Without one, both become Invisible, which keeps their layout space.
        /// </summary>
        public void RefreshLicense()
        {
            this.RunOnUiThread(() =>
                                   {
                                       if (_license != null)
                                       {
                                           _lblDeviceID.Visibility = ViewStates.Visible;
                                           _lblDeviceIDVal.Text = _license.DeviceID;
                                           _lblDeviceIDVal.Visibility = ViewStates.Visible;
                                       }
                                       else
                                       {
                                           _lblDeviceID.Visibility = ViewStates.Invisible;
                                           _lblDeviceIDVal.Visibility = ViewStates.Invisible;
                                       }
                                   });
        }
        /// <summary>
        /// Prompts for a license only when the network is confirmed. Successful entry goes straight
        /// to CheckVersion rather than back through CheckLicense.
        /// </summary>
        private void ResetLicense()
        {
            NetworkManager.CheckNetworkConnectivity();
            if(NetworkManager.Connected is null or false)
            {
                ShowModal("(1203) Checking Network Connection... FAILED", "Network", "Ok", null, null);
                return;
            }
            
            var licenseDialog = new EnterLicenseDialog();
            licenseDialog.Success += CheckVersion;
            licenseDialog.Show(FragmentManager, "dialog");
        }

        private void CheckVersion(SubmitEventArgs submitEventArgs)
        {
            RefreshLicense(submitEventArgs);
            // Tri-state result: null means the check could not run, false means an update is
            // needed, and true means the version is current.
            bool? versionOk = NetworkManager.CheckVersion(_license);

            // An unknown result stops the flow with a toast, and the app is not started.
            if (versionOk is null == true)
            {
                Toast.MakeText(this, "Unable to check application version.", ToastLength.Short).Show();
                
                return;
            }

            if (versionOk is false == true)
            {
                
                this.RunOnUiThread(() =>
                {
                    _progress = ProgressDialog.Show(this, "Please wait", "Updating PriroDor ...", true);
                });

                var task = new AsyncTaskHandler();
                task.ProcessInBackground += DownloadNewVersion;
                task.PostExecute += DismissProgress;
                task.Execute();
            }
            else
            {
                StartApp(null);
            }
        }

        /// <summary>
        /// Downloads the installer for the license. On success, it opens the file through a view
        /// intent with the package-archive MIME type so the system installer handles it, and
        /// returns 0. Otherwise it returns -1, which DismissProgress reports as a failed update.
        /// </summary>
        private Java.Lang.Object DownloadNewVersion(Java.Lang.Object[] arg)
        {
            if (NetworkManager.DownloadInstaller(_license))
            {
                var file = new Java.IO.File(NetworkManager.InstallerPath);
                var intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(Android.Net.Uri.FromFile(file), "application/vnd.android.package-archive");
                StartActivity(intent);

                return new Java.Lang.Integer(0);
            }

            return new Java.Lang.Integer(-1);
        }

        public void SetWindowTitle(string title)
        {
        }

        /// <summary>
        /// Looked up in OnCreate and read only inside RefreshLicense's UI-thread callback.
        /// </summary>
        TextView _lblDeviceID { get; set; }
        TextView _lblDeviceIDVal { get; set; }
    }
}
