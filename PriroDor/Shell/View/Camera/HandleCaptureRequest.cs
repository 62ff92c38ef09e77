/*
 * Connects the shell to LightCameraView. A "Camera_Capture" notification starts that activity, and
 * when its view is created the mediator hands it a save directory, a GUID-based JPEG name, the
 * "camera" config section and a completion callback. When the callback reports OK, a timestamp is
 * drawn into the bitmap, the bitmap is saved as JPEG at the view's FilePath, and an ImageMetadata
 * record is serialized beside it. The outcome goes out as a CameraCaptureCompletedNotification,
 * with path and metadata on success or just false on failure. Setup and processing exceptions are
 * logged and shown as a modal error dialog.
 */
using System;
using System.Drawing;
using Android.Content;
using Framework.Utility;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Camera;

namespace Cybelor.PriroDor.Mobile.Shell.View.Camera
{
    public class CameraMediator : MicroFormMediator
    {
        public CameraMediator() :
            base(typeof (LightCameraView), null)
        {
        }

        /// <summary>
        /// An explicit cast on each access: a null view stays null, and a view that does not
        /// implement ICameraView throws InvalidCastException.
        /// </summary>
        private global::PriroDor.Common.View.Camera.ICameraView Camera { get { return (global::PriroDor.Common.View.Camera.ICameraView)ViewComponent; } }

        public override bool KeepRegistered { get { return true; } }

        public override void OnViewCreated()
        {
            base.OnViewCreated();

            try
            {
                // Any exception from setup is caught here, so a broken camera configuration ends
                // in the error dialog rather than propagating out of view creation.
                InitializeCameraView();
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);

                var dlgError = new MessageDialog { Message = "Error Accessing the Camera", OkText = null };
                SendNotification(new ShellModalDialogNotification(dlgError));
            }
        }

        /// <summary>
        /// Assigned to the view's ImageCaptureComplete in InitializeCameraView. LightCameraView
        /// calls it with OK and the bitmap after a shot, or with Cancel and null on Back. Only OK
        /// leads to processing, so a cancelled capture sends no notification. Drawing errors escape
        /// ProcessImage and land in this catch.
        /// </summary>
        private void OnImageCaptured(System.Windows.Forms.DialogResult dialogResult, Android.Graphics.Bitmap data)
        {
            try
            {
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // Process image
                    ProcessImage(data);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);

                var dlgError = new MessageDialog { Message = "Error Accessing the Camera", OkText = null };
                SendNotification(new ShellModalDialogNotification(dlgError));
            }
        }

        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();

            Handlers.Add("Camera_Capture", HandleCaptureRequest);
        }

        private void HandleCaptureRequest(INotification notification)
        {
            // Start photo capture
            var intent = new Intent(Shell.Instance, typeof (LightCameraView));
            // The started activity receives this mediator's name under the extra key "Mediator
            // Name", so any reader of the intent must use that exact key.
            intent.PutExtra("Mediator Name", MediatorName);
            Shell.Instance.StartActivity(intent);
        }

        /// <summary>
        /// The timestamp is drawn into the bitmap's own pixels through a Canvas, so the bitmap must
        /// be mutable; LightCameraView decodes it with InMutable set. The JPEG write and the
        /// metadata write share one try, so a failure in either makes success false.
        /// </summary>
        private void ProcessImage(Android.Graphics.Bitmap image)
        {
            Common.Model.ImageMetadata imgMetadata;
            bool success;

            // Draw timestamp on the captured photo
            using (var g = new Android.Graphics.Canvas(image))
            {
                DrawTimestamp(g);

                // UTCOffset holds whole hours. Convert.ToInt64 rounds TotalHours to the nearest
                // integer with halves to even, so +5:30 becomes 6 and +4:30 becomes 4.
                imgMetadata = new Common.Model.ImageMetadata
                                  {
                                      UtcDate = DateTime.UtcNow,
                                      UTCOffset = Convert.ToInt64(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours)
                                  };

                var systemConfigProxy = Facade.RetrieveProxy<SystemConfigProxy>();

                try
                {
                    // Save captured image
                    Framework.Utility.BitmapHelper.Save(image, Camera.FilePath, Android.Graphics.Bitmap.CompressFormat.Jpeg);

                    // Save image metadata
                    var fsProxy = Facade.RetrieveProxy<FileSystemProxy>();
                    // The metadata path comes from the image path by string replacement, for
                    // example "data/3f2a.jpg" becomes "data/3f2a.meta.xml".
                    fsProxy.SerializeObjectToFile(imgMetadata, Camera.FilePath.Replace(".jpg", ".meta.xml"));

                    success = true;
                }
                catch (Exception ex)
                {
                    DebugLog.WriteException(ex);
                    success = false;
                }
            }

            // This is sent after the using block, so the Canvas is disposed before listeners
            // receive the notification.
            SendNotification(success ? new CameraCaptureCompletedNotification(true, Camera.FilePath, imgMetadata)
                                : new CameraCaptureCompletedNotification(false));
        }

        /// <summary>
        /// Positive latitude is labelled N, while zero or negative latitude is labelled S with its
        /// absolute value; longitude is handled the same way with E and W. For example, -33.8688
        /// and 151.2093 give "lat. 33.869 S" and "lon. 151.209 E". Images narrower than 640 px join
        /// the two parts with a newline and draw at x = 10. Wider images join them with a space and
        /// right-align the caption 10 px from the edge, using the measured text width.
        /// </summary>
        private static void DrawGpsStamp(Android.Graphics.Canvas image, double latitude, double longitude)
        {
            var gpsOverlay = (latitude > 0
                                  ? ("lat. " + latitude.ToString("N3") + " N")
                                  : ("lat. " + Math.Abs(latitude).ToString("N3") + " S"))
                                  + (image.Width < 640 ? "\n" : " ")
                                  + (longitude > 0 
                                  ? ("lon. " + longitude.ToString("N3") + " E") 
                                  : ("lon. " + Math.Abs(longitude).ToString("N3") + " W"));

            var oldFont = Skin.Current.GetFont(SkinFont.SmallFont);
            var gpsFontSize = oldFont.Size/Skin.ScreenScaleFactor;

            var gpsFont = Skin.GetFont(System.Drawing.FontFamily.GenericSansSerif, gpsFontSize, oldFont.Style);

            var gpsColor = Skin.Current.GetColor(SkinColor.LightText);
            Android.Graphics.Paint gpsPaint = new Android.Graphics.Paint { Color = gpsColor.ToAColor() };
            
            GdiExt.ApplyFontToPaint(gpsFont, gpsPaint);
            var gpsOverlaySize = gpsPaint.MeasureText(gpsOverlay);

            var keyWidth = image.Width < 640 ? 10 : (image.Width - 10 - gpsOverlaySize);
            var keyHeight = image.Width < 640 ? image.Height - 10 - oldFont.Size - Skin.Current.GetFont(SkinFont.SmallFont).Size : image.Height - 10 - oldFont.Size;
            image.DrawText(gpsOverlay, keyWidth, keyHeight, gpsPaint);
        }

        /// <summary>
        /// The text size follows the photo, not the screen: Math.Min(height, width)/30 gives 40 for
        /// a 1200x1600 bitmap. The baseline sits at height - 10 - size (1550 here) with x = 10,
        /// which puts the stamp in the lower-left corner.
        /// </summary>
        private static void DrawTimestamp(Android.Graphics.Canvas image)
        {
            // Define Fonts and Colors
            var smallFont = Skin.Current.GetFont(SkinFont.SmallFont);
            var smallFontColor = Skin.Current.GetColor(SkinColor.LightText);

            // The requested timestamp font is unscaled, so first get the unscaled size of the skin's small font
            var oldFontSize = smallFont.Size/Skin.ScreenScaleFactor;

            // Create a font based on the skin small font but in the requested unscaled size
            var nDateFont = Skin.GetFont(System.Drawing.FontFamily.GenericSansSerif, oldFontSize, smallFont.Style);

            // Set the size of the timestamp font for the device's image size
            nDateFont = new Font(nDateFont.FontFamily, Math.Min(image.Height, image.Width)/30f, nDateFont.Style);

            Android.Graphics.Paint nDatePaint = new Android.Graphics.Paint() {Color = smallFontColor.ToAColor()};
            GdiExt.ApplyFontToPaint(nDateFont, nDatePaint);

            // Create the timestamp string
            var strDate = DateTime.Now.ToString("g");

            var xCoord = 10;
            var yCoord = image.Height - 10 - nDateFont.Size;
            
            // Draw timestamp
            image.DrawText(strDate, xCoord, yCoord, nDatePaint);
        }

        /// <summary>
        /// This must run before any capture. OnPictureCaptured builds FilePath from
        /// InitialDirectory and DefaultFileName, and the completion callback is assigned only here.
        /// Each time the view is created it gets a new GUID name, so successive photos get distinct
        /// files.
        /// </summary>
        private void InitializeCameraView()
        {
            // Set default directory for file selection
            var fsProxy = Facade.RetrieveProxy<FileSystemProxy>();
            Camera.InitialDirectory = fsProxy.DataRootPath;

            // Set callback for image capture
            Camera.ImageCaptureComplete = OnImageCaptured;

            // Generate default file name
            Guid uid = Guid.NewGuid();
            Camera.DefaultFileName = String.Format("{0}.jpg", uid);

            // Load configuration from system config
            var proxy = Facade.RetrieveProxy<SystemConfigProxy>();
            // This section supplies the width and height that Configure turns into the requested
            // picture resolution; if the section is null or unreadable, Configure keeps 600x800.
            var xConfig = proxy.GetConfigSection("camera");

            // Initialize camera
            if (Camera != null)
                Camera.Configure(xConfig);
        }
    }
}
