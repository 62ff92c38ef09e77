// Stand-in for Microsoft.WindowsCE.Forms (Windows Mobile): only the screen orientation the key pads read.

namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0,
        Angle90,
        Angle180,
        Angle270
    }

    public static class SystemSettings
    {
        /// <summary>
        /// The rotation of the host's display (the Android stand-in's): one wider than it is tall is turned by 90 degrees.
        /// </summary>
        public static ScreenOrientation ScreenOrientation
        {
            get
            {
                var bounds = new Android.Views.Display();
                return bounds.Width > bounds.Height ? ScreenOrientation.Angle90 : ScreenOrientation.Angle0;
            }
        }
    }
}
