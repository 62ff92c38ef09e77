using System;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// Base of the on-screen key pads: a key press comes out as InsertChar (one event per character) or BackspaceClick.
  /// </summary>
  public abstract class AKeyInput : FluidPanel
  {
    public event EventHandler BackspaceClick;

    public event EventHandler<KeyPressEventArgs> InsertChar;

    protected void OnBackspaceClick(EventArgs e)
    {
      var handler = BackspaceClick;
      if (handler != null)
        handler(this, e);
    }

    protected void OnInsertChar(string text)
    {
      var handler = InsertChar;
      if (handler == null || text == null)
        return;
      foreach (char c in text)
        handler(this, new KeyPressEventArgs(c));
    }
  }
}
