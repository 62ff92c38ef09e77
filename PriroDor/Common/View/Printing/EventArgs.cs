using System;

namespace Cybelor.PriroDor.Mobile.Common.View.Printing
{
  /// <summary>
  /// EventArgs object for the PrinterService events.
  /// </summary>
  public class PrinterEventArgs : EventArgs
  {
    private string _eventName;
    private object _body;

    public string EventName { get { return _eventName; } set { _eventName = value; } }

    public object Body { get { return _body; } set { _body = value; } }

    /// <summary>
    /// Default Constructor
    /// </summary>
    public PrinterEventArgs()
    {
    }

    /// <summary>
    /// Both values are stored as given, with no null check; the parameterless constructor leaves
    /// both null.
    /// </summary>
    public PrinterEventArgs(string eventName, object body)
    {
      _eventName = eventName;
      _body = body;
    }

  }
}
