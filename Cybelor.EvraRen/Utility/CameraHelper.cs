using System;
using Android.App;
using Android.Hardware;
using Android.Views;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Picks camera sizes and tells the display's rotation.
  /// </summary>
  public static class CameraHelper
  {
    /// <summary>
    /// The display's rotation in degrees (0, 90, 180 or 270).
    /// </summary>
    public static int GetDisplayOrientationDegrees(Activity activity)
    {
      switch (activity.WindowManager.DefaultDisplay.Orientation)
      {
        case (int)SurfaceOrientation.Rotation90:
          return 90;
        case (int)SurfaceOrientation.Rotation180:
          return 180;
        case (int)SurfaceOrientation.Rotation270:
          return 270;
        default:
          return 0;
      }
    }

    /// <summary>
    /// The largest preview size that fits width x height as the display is turned (camera sizes are landscape, so in
    /// portrait the bounds swap), of the same shape (landscape or portrait). A null height leaves that side unbounded
    /// and the shape free. Null when none fits.
    /// </summary>
    public static Camera.Size GetBestPreviewSize(Activity activity, int width, int? height, Camera.Parameters parameters)
    {
      int maxWidth = width;
      int maxHeight = height ?? int.MaxValue;
      if (GetDisplayOrientationDegrees(activity) % 180 == 0)
      {
        maxWidth = maxHeight;
        maxHeight = width;
      }

      Camera.Size result = null;
      foreach (Camera.Size size in parameters.SupportedPreviewSizes)
      {
        if (size.Width <= maxWidth && size.Height <= maxHeight
            && (height == null || Math.Sign(maxWidth - maxHeight) == Math.Sign(size.Width - size.Height))
            && (result == null || size.Width * size.Height > result.Width * result.Height))
        {
          result = size;
        }
      }

      return result;
    }

    /// <summary>
    /// The largest picture size within width x height, or null when none fits.
    /// </summary>
    public static Camera.Size GetBestImageResolution(int width, int height, Camera.Parameters parameters)
    {
      Camera.Size result = null;
      foreach (Camera.Size size in parameters.SupportedPictureSizes)
      {
        if (size.Width <= width && size.Height <= height
            && (result == null || size.Width * size.Height > result.Width * result.Height))
        {
          result = size;
        }
      }

      return result;
    }
  }
}
