using System;
using Android.App;
using Android.Content;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.Camera
{
    [Activity(Label = "Camera")]
    public class CameraView : MicroFormView
    {
        private const int CAPTURE_IMAGE_ACTIVITY_REQUEST_CODE = 100;

        /// <summary>
        /// Raised when the capture activity returns
        /// </summary>
        public EventHandler<System.Windows.Forms.DialogResult> ImageCaptureComplete;

        protected override void InitControl()
        {
        }

        public void ShowDialog()
        {
            var intent = new Intent("android.media.action.IMAGE_CAPTURE");
            // FileName is stored before launching so OnActivityResult can find the same file.
            // Path.Combine throws if InitialDirectory or DefaultFileName is null.
            FileName = System.IO.Path.Combine(InitialDirectory, DefaultFileName);
            var file = new Java.IO.File(FileName);
            // The "output" extra tells the camera app to write the full image to this file.
            intent.PutExtra("output", Android.Net.Uri.FromFile(file));
            StartActivityForResult(intent, CAPTURE_IMAGE_ACTIVITY_REQUEST_CODE);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Results for other request codes are ignored and the activity stays open.
            if (requestCode != CAPTURE_IMAGE_ACTIVITY_REQUEST_CODE)
                return;

            // Let the media scanner pick up the new photo
            var scanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
            var fileUri = Android.Net.Uri.FromFile(new Java.IO.File(FileName));
            scanIntent.SetData(fileUri);
            SendBroadcast(scanIntent);

            if (ImageCaptureComplete != null)
            {
                // Any result other than Ok, including a crash of the camera app, is reported as
                // Cancel.
                ImageCaptureComplete(this, resultCode == Result.Ok
                                               ? System.Windows.Forms.DialogResult.OK
                                               : System.Windows.Forms.DialogResult.Cancel);
            }
            // The view closes itself after every capture result, once subscribers have been told.
            Finish();
        }

        public void Configure(System.Xml.XmlElement xConfig)
        {
        }

        /// <summary>
        /// The initial directory where files should be saved
        /// </summary>
        public string InitialDirectory { get; set; }

        /// <summary>
        /// The default file name of the file to capture
        /// </summary>
        public string DefaultFileName { get; set; }

        /// <summary>
        /// The full path of the captured file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Whether the device has a camera
        /// </summary>
        public bool CameraPresent
        {
            get
            {
                // Only reports whether the feature is declared, not whether the camera is free to
                // use.
                if (ApplicationContext.PackageManager.HasSystemFeature("android.hardware.camera"))
                    return true;

                return false;
            }
        }

        public string CurrentAppDirectory { get; set; }
    }
}
