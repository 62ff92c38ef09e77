using System;
using Android.Content;
using Android.Views;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Runs an action when the back key closes a dialog.
  /// </summary>
  public class DialogBackKeyListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
  {
    private readonly Action _onBack;

    public DialogBackKeyListener(Action onBack)
    {
      _onBack = onBack;
    }

    public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
    {
      if (keyCode != Keycode.Back)
      {
        return false;
      }

      if (e.Action == KeyEventActions.Up)
      {
        _onBack();
      }

      return true;
    }
  }
}
