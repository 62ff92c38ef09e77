using System;
using Android.OS;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// An AsyncTask whose work and completion are given as events.
  /// </summary>
  public class AsyncTaskHandler : AsyncTask
  {
    public event Func<Java.Lang.Object[], Java.Lang.Object> ProcessInBackground;

    public event Action<Java.Lang.Object> PostExecute;

    protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms)
    {
      var handler = ProcessInBackground;
      return handler != null ? handler(native_parms) : null;
    }

    protected override void OnPostExecute(Java.Lang.Object result)
    {
      var handler = PostExecute;
      if (handler != null)
      {
        handler(result);
      }
    }
  }
}
