using System.IO;
using Android.Graphics;

namespace Framework.Utility
{
  /// <summary>
  /// Writes bitmaps to files.
  /// </summary>
  public static class BitmapHelper
  {
    public static void Save(Bitmap bitmap, string path, Bitmap.CompressFormat format)
    {
      using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
      {
        bitmap.Compress(format, 100, stream);
      }
    }
  }
}
