using Cybelor.EvraRen.Diagnostics;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Logs exceptions that no Java thread caught.
  /// </summary>
  public class ActivityExceptionHandler : Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
  {
    public void UncaughtException(Java.Lang.Thread thread, Java.Lang.Throwable ex)
    {
      DebugLog.WriteError("Uncaught exception: {0}", ex);
    }
  }
}
