// Stand-in for Xamarin's Mono.Android: Android.Hardware (Camera API v1) and Android.Hardware.Input.
using System.Collections.Generic;
using Android.Graphics;
using Android.Host;
using Android.Views;

namespace Android.Hardware
{
    /// <summary>The picture and preview frames are the JPEG the host's <c>photo</c> command names.</summary>
    public class Camera : Java.Lang.Object
    {
        readonly Parameters _parameters = new Parameters();
        IPreviewCallback _previewCallback;
        bool _previewing;

        Camera()
        {
        }

        public static Camera Open()
        {
            var camera = new Camera();
            Device.Current.Cameras.Add(camera);
            return camera;
        }

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => cameraInfo.Orientation = 90;

        public Parameters GetParameters() => _parameters;

        public void SetParameters(Parameters parameters)
        {
        }

        public void SetPreviewDisplay(ISurfaceHolder holder)
        {
        }

        public void SetPreviewCallback(IPreviewCallback cb) => _previewCallback = cb;

        public void SetDisplayOrientation(int degrees)
        {
        }

        public void StartPreview() => _previewing = true;

        public void StopPreview() => _previewing = false;

        public void Release()
        {
            _previewing = false;
            Device.Current.Cameras.Remove(this);
        }

        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            var picture = Device.Current.Picture();
            Device.Current.Post(() =>
            {
                shutter?.OnShutter();
                jpeg?.OnPictureTaken(picture, this);
            });
        }

        internal void DeliverFrame(byte[] frame)
        {
            if (_previewing)
                _previewCallback?.OnPreviewFrame(frame, this);
        }

        public class Parameters : Java.Lang.Object
        {
            public string FlashMode { get; set; } = "off";

            public string FocusMode { get; set; } = "auto";

            public ImageFormatType PreviewFormat { get; set; } = ImageFormatType.Jpeg;

            public Size PreviewSize { get; private set; } = new Size(640, 480);

            public Size PictureSize { get; private set; } = new Size(1280, 960);

            public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size(320, 240), new Size(640, 480), new Size(1280, 720) };

            public IList<Size> SupportedPictureSizes { get; } = new List<Size> { new Size(320, 240), new Size(640, 480), new Size(1280, 960), new Size(2048, 1536) };

            public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);

            public void SetPictureSize(int width, int height) => PictureSize = new Size(width, height);

            public void SetRotation(int rotation)
            {
            }
        }

        public class Size : Java.Lang.Object
        {
            internal Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class CameraInfo : Java.Lang.Object
        {
            public int Orientation { get; set; }
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IPreviewCallback
        {
            void OnPreviewFrame(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }
    }
}

namespace Android.Hardware.Input
{
    public class InputManager : Java.Lang.Object
    {
    }
}
