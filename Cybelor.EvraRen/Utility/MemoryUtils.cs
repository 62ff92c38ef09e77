using System;
using System.IO;
using System.Linq;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Storage figures.
  /// </summary>
  public static class MemoryUtils
  {
    /// <summary>
    /// The free space of the volume that holds the path.
    /// </summary>
    public static DiskFreeSpace GetDiskFreeSpace(string path)
    {
      var fullPath = Path.GetFullPath(path);
      var drive = DriveInfo.GetDrives()
        .Where(d => IsUnder(fullPath, d.RootDirectory.FullName))
        .OrderByDescending(d => d.RootDirectory.FullName.Length)
        .First();
      return new DiskFreeSpace { FreeBytesAvailable = drive.AvailableFreeSpace };
    }

    private static bool IsUnder(string path, string root)
    {
      var folder = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
      return path == root || (path + Path.DirectorySeparatorChar).StartsWith(folder, StringComparison.Ordinal);
    }
  }

  /// <summary>
  /// What <see cref="MemoryUtils.GetDiskFreeSpace"/> found.
  /// </summary>
  public class DiskFreeSpace
  {
    public long FreeBytesAvailable { get; set; }
  }
}
