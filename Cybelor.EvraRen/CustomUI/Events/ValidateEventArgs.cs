using System;

namespace Cybelor.EvraRen.CustomUI.Events
{
  /// <summary>
  /// A value to check before it is submitted; a handler clears IsValid and says why in Message.
  /// </summary>
  public class ValidateEventArgs : EventArgs
  {
    public ValidateEventArgs()
    {
    }

    public ValidateEventArgs(object value)
    {
      Value = value;
    }

    public object Value { get; private set; }

    public bool IsValid { get; set; } = true;

    public string Message { get; set; } = "";
  }
}
