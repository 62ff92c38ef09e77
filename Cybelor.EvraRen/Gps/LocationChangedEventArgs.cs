using System;

namespace Cybelor.EvraRen.Gps
{
  /// <summary>
  /// A new position fix.
  /// </summary>
  public class LocationChangedEventArgs : EventArgs
  {
    public LocationChangedEventArgs(IGpsPosition position)
    {
      Position = position;
    }

    public IGpsPosition Position { get; private set; }
  }
}
