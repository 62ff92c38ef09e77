namespace Cybelor.EvraRen.Diagnostics
{
  /// <summary>
  /// Severity of a debug log line, most severe first. A line is written when its level
  /// is at or above (not after) DebugLog.DebugLevel.
  /// </summary>
  public enum DebugLevel
  {
    Critical,
    Alert,
    Error,
    Warning,
    Medium,
    Info,
    Low,
    Verbose,
    DebugInfo
  }
}
