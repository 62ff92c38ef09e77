using System;
using System.IO;
using System.Threading;

namespace Cybelor.EvraRen.Diagnostics
{
  /// <summary>
  /// Application debug log: lines at or above DebugLevel are appended to DebugFile.
  /// </summary>
  public static class DebugLog
  {
    private static readonly object _lock = new object();

    public static DebugLevel DebugLevel { get; set; } = DebugLevel.Error;

    public static string DebugFile { get; set; }

    /// <summary>
    /// The log files written so far: DebugFile and those rolled beside it.
    /// </summary>
    public static string[] DebugFiles
    {
      get
      {
        if (string.IsNullOrEmpty(DebugFile))
        {
          return null;
        }

        var dir = Path.GetDirectoryName(DebugFile);
        return Directory.Exists(dir)
                 ? Directory.GetFiles(dir, Path.GetFileNameWithoutExtension(DebugFile) + "*" + Path.GetExtension(DebugFile))
                 : new string[0];
      }
    }

    public static void WriteLine(DebugLevel level, string format, params object[] args)
    {
      if (level > DebugLevel)
      {
        return;
      }

      var text = args == null || args.Length == 0 ? format : string.Format(format, args);
      var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, text);

      lock (_lock)
      {
        if (string.IsNullOrEmpty(DebugFile))
        {
          Console.Error.WriteLine(line);
          return;
        }

        try
        {
          var dir = Path.GetDirectoryName(DebugFile);
          if (!string.IsNullOrEmpty(dir))
          {
            Directory.CreateDirectory(dir);
          }
          File.AppendAllText(DebugFile, line + Environment.NewLine);
        }
        catch (IOException)
        {
          Console.Error.WriteLine(line);
        }
      }
    }

    public static void WriteInfo(string format, params object[] args)
    {
      WriteLine(DebugLevel.Info, format, args);
    }

    public static void WriteError(string format, params object[] args)
    {
      WriteLine(DebugLevel.Error, format, args);
    }

    public static void WriteException(Exception ex)
    {
      WriteLine(DebugLevel.Error, "{0}", ex);
    }
  }
}
