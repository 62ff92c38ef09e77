/*
 * A full-screen camera activity that shows a live preview and returns one photo as a Bitmap
 * through ImageCaptureComplete. OnResume opens the camera, but the preview starts only after the
 * surface reports its size. InitPreview then picks the preview size, picture size, flash mode and
 * orientation once per opened camera. The shutter button triggers TakePicture, and the JPEG bytes
 * are decoded, rotated a quarter turn when the sensor orientation needs it, and passed to the
 * callback before the activity finishes. Back reports Cancel with no bitmap. OnPause releases the
 * camera and clears the configured flag, so the next surface change sets it up again.
 */
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;
using Uri = Java.Net.URI;
using Environment = System.Environment;
using File = Java.IO.File;

namespace Cybelor.PriroDor.Mobile.Shell.View.Camera
{
    using Camera = Android.Hardware.Camera;

    [Activity(Label = "Camera")]
    public class LightCameraView : MicroFormView, global::PriroDor.Common.View.Camera.ICameraView
    {
        /// <summary>
        /// The open camera, or null before OnResume, after OnPause, or when Open threw; every user
        /// of it checks for null first.
        /// </summary>
        private Camera _camera;
        private ISurfaceHolder _previewHolder;
        /// <summary>
        /// Set only when InitPreview has applied sizes and orientation to the current _camera.
        /// StartPreview requires it, and OnPause clears it.
        /// </summary>
        private bool _cameraConfigured;
        private bool _inPreview;
        /// <summary>
        /// True when the computed camera orientation is 90 or 270; OnPictureCaptured then rotates
        /// the decoded bitmap by 90 degrees.
        /// </summary>
        private bool _rotate;
        /// <summary>
        /// This is "on", "off", or null/empty when nothing is stored yet. It is persisted under the
        /// registry key PriroDor/CameraFlash so the choice survives between captures.
        /// </summary>
        private string _flashMode;
        private ImageButton _flashButton;
        
        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.CameraCapture_Portrait);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The action bar is hidden and the layout is set before base.OnCreate runs, so the
            // SurfaceView and buttons already exist when they are looked up below.
            ActionBar.Hide();

            SetContentView(Resource.Layout.CameraCapture_Portrait);
            base.OnCreate(savedInstanceState);
            
            var view = FindViewById<SurfaceView>(Resource.Id.CameraView);
            _previewHolder = view.Holder;

            _flashButton = FindViewById<ImageButton>(Resource.Id.flashButton);
            _flashButton.Click += OnFlashClick;
            
            // Only SurfaceChanged is forwarded. The surface size is the first point at which a
            // matching preview size can be chosen, so configuration and preview start wait for it.
            var cb = new SurfaceHolderCallback();
            cb.OnSurfaceChanged = OnSurfaceChanged;
            _previewHolder.AddCallback(cb);
            _previewHolder.SetType(SurfaceType.PushBuffers);

            var cameraButton = FindViewById<ImageButton>(Resource.Id.cameraButton);
            cameraButton.Click += OnCameraButtonClick;
        }

        private void OnFlashClick(object sender, EventArgs e)
        {
            // A null or empty value counts as off, so the first tap turns the flash on.
            if (_flashMode == "off" || string.IsNullOrEmpty(_flashMode))
            {
               _flashMode = "on";
            }
            else
            {
                _flashMode = "off";
            }

            // The new mode is saved even when no camera is open; InitPreview reads it back and
            // applies it the next time the camera is configured.
            RegistryHelper.SetRegistryValue(Shell.Instance, "PriroDor", "CameraFlash", _flashMode);

            if (_camera == null)
            {
                return;
            }

            var newParams = _camera.GetParameters();
            if (_flashMode == "on")
            {
                newParams.FlashMode = "on";
                _flashButton.SetImageResource(Resource.Drawable.flash_on);
            }
            else
            {
                newParams.FlashMode = "off";
                _flashButton.SetImageResource(Resource.Drawable.flash_off);
            }

            _camera.SetParameters(newParams);

        }

        private void OnCameraButtonClick(object sender, EventArgs e)
        {
            if (_camera == null)
            {
                return;
            }
            // Only the JPEG callback is supplied, with the shutter and raw callbacks null. Taps
            // are ignored while no camera is open.
            _camera.TakePicture(null, null, new PictureCallback
            {
                PictureCaptured = OnPictureCaptured
            });
        }

        private void OnPictureCaptured(byte[] data, Camera camera)
        {
            // FilePath is fixed here from the two values the mediator set, and the mediator then
            // saves to that path.
            FilePath = System.IO.Path.Combine(InitialDirectory, DefaultFileName);
            Bitmap bitmapPicture;
            // The bitmap is decoded as mutable so the mediator can draw on it through a Canvas.
            var bitmapPictureRaw = BitmapFactory.DecodeByteArray(data, 0, data.Length, new BitmapFactory.Options() {InMutable = true});
            data = null;
            if (_rotate)
            {
                using (bitmapPictureRaw)
                {
                    var matrix = new Matrix();
                    matrix.PostRotate(90);
                    // A 90-degree turn swaps the dimensions, so a 1600x1200 decode becomes
                    // 1200x1600. The using block disposes the unrotated source once the copy
                    // exists.
                    bitmapPicture = Bitmap.CreateBitmap(bitmapPictureRaw, 0, 0, bitmapPictureRaw.Width, bitmapPictureRaw.Height, matrix, true);
                }
            }
            else
            {
                bitmapPicture = bitmapPictureRaw;
            }

            if (ImageCaptureComplete != null)
            {                
                ImageCaptureComplete(System.Windows.Forms.DialogResult.OK, bitmapPicture);
            } 
            Finish();
        }
        public override void OnBackPressed()
        {
            // Back does not call the base handler. It reports Cancel with a null bitmap and
            // finishes the activity itself.
            if (ImageCaptureComplete != null)
            {
                ImageCaptureComplete(System.Windows.Forms.DialogResult.Cancel, null);
            }
            Finish();
        }

        private void OnSurfaceChanged(int width, int height)
        {
            InitPreview(width, height);
            StartPreview();
        }
        
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Camera.Open takes the first back-facing camera. Because OnPause cleared
                // _cameraConfigured, the StartPreview call below does nothing until InitPreview
                // has configured this newly opened camera.
                _camera = Camera.Open();
                StartPreview();
            }
            catch (System.Exception ex)
            {
                Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);
            }
        }
        
        private void StartPreview()
        {
            if (_cameraConfigured && _camera != null)
            {
                _camera.StartPreview();
                _inPreview = true;
            }
        }
        
        protected override void OnPause()
        {
            // The preview is stopped before Release, and the configured flag is reset so a
            // reopened camera gets its parameters applied again.
            if (_inPreview)
            {
                _camera.StopPreview();
            }

            if (_camera != null)
            {
                _camera.Release();
                _camera = null;
                _cameraConfigured = false;
            }
            _inPreview = false;

            base.OnPause();
        }
        
        /// <summary>
        /// Picks the largest supported preview size that fits within the surface and has the same
        /// orientation sign (landscape, portrait or square). Width and height are swapped first
        /// when the display rotation is 0 or 180, so a 720x1280 surface is compared as 1280x720.
        /// With sizes 1920x1080, 1280x720 and 640x480, that bound yields 1280x720. Ties keep the
        /// earlier size, and the result is null when nothing fits.
        /// </summary>
        private Camera.Size GetBestPreviewSize(int width, int height, Camera.Parameters parameters)
        {
            Camera.Size result = null;
            if (WindowManager.DefaultDisplay.Orientation == (int)Android.Views.SurfaceOrientation.Rotation0 || 
                WindowManager.DefaultDisplay.Orientation == (int)Android.Views.SurfaceOrientation.Rotation180)
            {
                var temp = width;
                width = height;
                height = temp;
            }
            foreach (Camera.Size size in parameters.SupportedPreviewSizes)
            {
                if (size.Height <= height &&
                    size.Width <= width &&
                    Math.Sign(width - height) == Math.Sign(size.Width - size.Height)) 
                {
                    if (result == null) 
                    {
                        result = size;
                    } 
                    else 
                    {
                        int resultArea = result.Width*result.Height;
                        int newArea = size.Width*size.Height;
                        
                        if (newArea > resultArea) 
                        {
                            result = size;
                        }
                    }
                }
            }
            
            return result;
        }

        private int GetDisplayOrientationDegrees()
        {
            // Maps the display rotation constant to degrees; any unrecognized value counts as 0.
            switch (WindowManager.DefaultDisplay.Orientation) 
            {
                case (int)SurfaceOrientation.Rotation180:
                    return 180;
                case (int)SurfaceOrientation.Rotation270:
                    return 270;
                case (int)SurfaceOrientation.Rotation90:
                    return 90;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Works like GetBestPreviewSize over the supported picture sizes, but without the aspect
        /// check. Its bounds are the configured Resolution, for example the default 600x800, which
        /// is compared as 800x600 at rotation 0 or 180.
        /// </summary>
        private Camera.Size GetBestImageResolution(int width, int height, Camera.Parameters parameters) 
        {
            Camera.Size result = null;
            if (WindowManager.DefaultDisplay.Orientation == (int)Android.Views.SurfaceOrientation.Rotation0 || 
                WindowManager.DefaultDisplay.Orientation == (int)Android.Views.SurfaceOrientation.Rotation180)
            {
                var temp = width;
                width = height;
                height = temp;
            }
            foreach (Camera.Size size in parameters.SupportedPictureSizes)
            {
                if (size.Height <= height && size.Width <= width) 
                {
                    if (result == null) 
                    {
                        result = size;
                    } 
                    else 
                    {
                        int resultArea = result.Width * result.Height;
                        int newArea = size.Width * size.Height;
                        
                        if (newArea > resultArea) 
                        {
                            result = size;
                        }
                    }
                }
            }
            
            return result;
        }

        private void InitPreview(int width, int height)
        {
            // Nothing happens until both the camera and the surface exist. A failed
            // SetPreviewDisplay is logged and configuration still continues.
            if (_camera != null && _previewHolder.Surface != null)
            {
                try 
                {
                    _camera.SetPreviewDisplay(_previewHolder);
                }
                catch (System.Exception ex) 
                {
                    Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);
                }
                
                if (!_cameraConfigured) 
                {
                    Camera.Parameters parameters = _camera.GetParameters();
                    Camera.Size size = GetBestPreviewSize(width, height, parameters);

                    RegistryHelper.TryGetRegistryValue(Shell.Instance, "PriroDor", "CameraFlash", out _flashMode);

                    // Only a stored "on" enables the flash; a missing or other value sets it off
                    // and shows the off icon.
                    if (!string.IsNullOrEmpty(_flashMode) && _flashMode == "on")
                    {
                        parameters.FlashMode = "on";
                        _flashButton.SetImageResource(Resource.Drawable.flash_on);
                    }
                    else
                    {
                        parameters.FlashMode = "off";
                        _flashButton.SetImageResource(Resource.Drawable.flash_off);
                    }

                    Camera.Size imageSize = GetBestImageResolution(Resolution.Width,
                                                                   Resolution.Height, parameters);
                    // If no preview size fits, no parameters are applied and _cameraConfigured
                    // stays false. The preview then does not start, and the next surface change
                    // tries again.
                    if (size != null)
                    {
                        var info = new Camera.CameraInfo();
                        Camera.GetCameraInfo(0, info);

                        var rotation = GetDisplayOrientationDegrees();
                        // Combines the orientation of camera 0 with the display rotation: sensor
                        // 90 at rotation 0 gives 90, and sensor 90 at rotation 270 gives (360 + 90
                        // - 270) % 360 = 180. Adding 360 keeps the value non-negative before the
                        // modulo.
                        var degrees = (360 + info.Orientation - rotation)%360;
                        
                        _camera.SetDisplayOrientation(degrees);


                        parameters.SetPreviewSize(size.Width, size.Height);
                        parameters.SetPictureSize(imageSize.Width, imageSize.Height);
                        parameters.SetRotation(degrees);
                        _rotate = (degrees == 90 || degrees == 270);

                        _camera.SetParameters(parameters);
                        _cameraConfigured = true;
                    }
                }
            }
        }
        /// <summary>
        /// Adapts the Java picture callback interface to a .NET delegate. A null delegate means the
        /// picture is dropped.
        /// </summary>
        private class PictureCallback : Java.Lang.Object, Camera.IPictureCallback
        {
            public Action<byte[], Camera> PictureCaptured;
            public void OnPictureTaken(byte[] data, Camera camera)
            {
                if (PictureCaptured != null)
                {
                    PictureCaptured(data, camera);
                }
            }
        }

        
        /// <summary>
        /// Adapts the Java surface interface; creation and destruction are ignored because OnResume
        /// and OnPause manage the camera's lifetime.
        /// </summary>
        public class SurfaceHolderCallback : Java.Lang.Object, ISurfaceHolderCallback
        {
            public Action<int, int> OnSurfaceChanged;

            public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
            {
                if (OnSurfaceChanged != null)
                {
                    OnSurfaceChanged(width, height);
                }
            }

            public void SurfaceCreated(ISurfaceHolder holder)
            {
            }

            public void SurfaceDestroyed(ISurfaceHolder holder)
            {
            }
        }
        /// <summary>
        /// The file to save the image to
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// The initial directory where files should be saved
        /// </summary>
        public string InitialDirectory { get; set; }
        /// <summary>
        /// A delegate to execute on completion of capture
        /// process
        /// </summary>
        public Action<System.Windows.Forms.DialogResult, Android.Graphics.Bitmap> ImageCaptureComplete { get; set; }
        /// <summary>
        /// The default file name of the file to capture
        /// </summary>
        public string DefaultFileName { get; set; }
        
        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        /// <value>
        /// The resolution.
        /// </value>
        public System.Drawing.Size Resolution { get; set; }
        
        /// <summary>
        /// Configures the specified configuration element.
        /// </summary>
        /// <param name="xConfig">The configuration element.</param>
        public void Configure(System.Xml.XmlElement xConfig)
        {
            // Set default values
            Resolution = new System.Drawing.Size(600, 800);

            // The 600x800 default is assigned first. If either value fails to parse, no Resolution
            // is built, the exception is logged, and the default stays.
            if (xConfig != null)
            {
                try
                {
                    // Set requested image resolution
                    Resolution = new System.Drawing.Size(Int32.Parse(XmlHelper.SafeGet(xConfig, "width")),
                                                         Int32.Parse(XmlHelper.SafeGet(xConfig, "height")));
                }
                catch (System.Exception ex)
                {
                    Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);
                }
            }
        }
    }
}
