using System;
using Android.Hardware;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Hands each camera preview frame on as an event.
  /// </summary>
  public class PreviewCallback : Java.Lang.Object, Camera.IPreviewCallback
  {
    public event Action<byte[], Camera> FrameChanged;

    public void OnPreviewFrame(byte[] data, Camera camera)
    {
      var handler = FrameChanged;
      if (handler != null)
      {
        handler(data, camera);
      }
    }
  }
}
