using System;
using System.IO;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// The device clock and file times. An app may not set the system clock, so the clock set here is the
  /// system clock moved by the difference last set.
  /// </summary>
  public static class APIHelper
  {
    private static TimeSpan _clockOffset = TimeSpan.Zero;

    /// <summary>
    /// The device's local time.
    /// </summary>
    public static DateTime GetSystemTime()
    {
      return DateTime.Now + _clockOffset;
    }

    /// <summary>
    /// Sets the device's local time.
    /// </summary>
    public static void SetSystemTime(DateTime localTime)
    {
      _clockOffset = localTime - DateTime.Now;
    }

    public static void SetLastWriteTime(string path, DateTime lastWriteTime)
    {
      File.SetLastWriteTime(path, lastWriteTime);
    }
  }
}
