using System;

namespace Cybelor.EvraRen.CustomUI.Events
{
  /// <summary>
  /// A value submitted by an input screen; a handler clears Close to keep the screen open.
  /// </summary>
  public class SubmitEventArgs : EventArgs
  {
    public SubmitEventArgs(object value)
    {
      Value = value;
      Close = true;
    }

    public object Value { get; private set; }

    public bool Close { get; set; }
  }
}
