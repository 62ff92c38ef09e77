/*
 * Waits on several handles in turn under one shared timeout. It returns false if any wait fails or
 * if the timer has fired before the next handle is reached.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Cybelor.EvraRen.Utility
{
  public static class ThreadUtils
  {
    public static bool WaitAll(IEnumerable<WaitHandle> waitHandles, int msTimeout)
    {
      if (waitHandles == null)
      {
        throw new ArgumentNullException("waitHandles");
      }

      bool success = true;
      using (Timer timeUp = new Timer((state) => { success = false; }, null, msTimeout, 0))
      {
        foreach (WaitHandle wt in waitHandles)
        {
          if (!success)
          {
            return false;
          }
          // Each handle may wait up to msTimeout+1 ms. With 100, once 100 ms have passed the timer
          // clears success and the loop returns false before the next handle; with
          // Timeout.Infinite the timer never fires.
          if (!wt.WaitOne(msTimeout == Timeout.Infinite ? Timeout.Infinite : msTimeout + 1, false))
          {
            success = false;
          }
        }
      }
      return success;
    }
  }
}
