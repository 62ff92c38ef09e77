using System;
using System.Windows.Forms;

namespace Cybelor.EvraRen.FluidUI.Classes
{
  /// <summary>
  /// The button a dialog was closed with, and what it carried.
  /// </summary>
  public class DialogEventArgs : EventArgs
  {
    public DialogResult Result { get; set; }

    public object Payload { get; set; }
  }
}
