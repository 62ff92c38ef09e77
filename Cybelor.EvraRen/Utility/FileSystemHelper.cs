using System;
using System.IO;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Where the application keeps its files on the device's storage.
  /// </summary>
  public static class FileSystemHelper
  {
    private const string APPLICATION_FOLDER = "PriroDor";

    public static string MainApplicationDirectory
    {
      get
      {
        var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, APPLICATION_FOLDER);
        Directory.CreateDirectory(path);
        return path;
      }
    }

    public static string MainAppConfigFilePath
    {
      get { return Path.Combine(MainApplicationDirectory, "system.config"); }
    }

    public static string LogDirectory
    {
      get
      {
        var path = Path.Combine(MainApplicationDirectory, "Log");
        Directory.CreateDirectory(path);
        return path;
      }
    }

    /// <summary>
    /// The version of the running application.
    /// </summary>
    public static string GetCurrentVersion()
    {
      return StaticContext.Context.GetType().Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// Moves the data files of the previous device aside, into Archive/.
    /// </summary>
    public static void ArchiveData()
    {
      var data = Path.Combine(MainApplicationDirectory, "data");
      if (!Directory.Exists(data))
      {
        return;
      }

      var archive = Path.Combine(MainApplicationDirectory, "Archive");
      Directory.CreateDirectory(archive);
      Directory.Move(data, Path.Combine(archive, "data_" + DateTime.Now.ToString("yyyyMMddHHmmss")));
    }
  }
}
