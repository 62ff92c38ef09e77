using System;
using System.Windows.Forms;
using Android.Content;
using Android.OS;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.Utility;
using Android.App;

namespace Cybelor.PriroDor.Mobile.Common.View
{
  /// <summary>
  /// DialogFragment for Message Dialog. Allows tweaks to styling.
  /// </summary>
  public class MessageDialogFragment : DialogFragment
  {
    private const string TITLE = "Title";
    private const string MESSAGE = "Message";
    private const string OK_TEXT = "OkText";
    private const string CANCEL_TEXT = "CancelText";
    private const string CUSTOM_TEXT = "CustomText";

    private bool _resultSent;

    /// <summary>
    /// Title (optional)
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Message for dialog.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Ok button text. Omit to disable the Ok button.
    /// </summary>
    public string OkText { get; set; }

    /// <summary>
    /// Cancel button text. Omit to disable the Cancel button.
    /// </summary>
    public string CancelText { get; set; }

    /// <summary>
    /// Custom button text. Omit to disable the Custom button.
    /// </summary>
    public string CustomText { get; set; }

    /// <summary>
    /// Result from the dialog.
    /// </summary>
    public event EventHandler<DialogEventArgs> Result;

    private void SetInstanceVariables(Bundle savedInstanceState)
    {
      Title = savedInstanceState.GetString(TITLE);
      Message = savedInstanceState.GetString(MESSAGE);
      OkText = savedInstanceState.GetString(OK_TEXT);
      CancelText = savedInstanceState.GetString(CANCEL_TEXT);
      CustomText = savedInstanceState.GetString(CUSTOM_TEXT);

    }

    /// <summary>
    /// Create the AlertDialog instance to return
    /// </summary>
    public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
    {

      if (savedInstanceState != null)
      {
        SetInstanceVariables(savedInstanceState);
      }
      AlertDialog.Builder b = new AlertDialog.Builder(Activity)
        .SetOnKeyListener(new DialogBackKeyListener(
          () =>
          {
            OnCancelClick(null, null);
          }

        ))
        .SetMessage(Message);

      if (OkText != null)
      {
        b.SetPositiveButton(OkText, OnOkClick);
      }

      if (CancelText != null)
      {
        b.SetNegativeButton(CancelText, OnCancelClick);
      }
      if (CustomText != null)
      {
        b.SetNeutralButton(CustomText, OnCustomClick);

      }


      return b.Create();
    }



    /// <summary>
    /// Store our key stuff when saving.
    /// </summary>
    public override void OnSaveInstanceState(Bundle outState)
    {
      base.OnSaveInstanceState(outState);
      outState.PutString(TITLE, Title);
      outState.PutString(MESSAGE, Message);
      outState.PutString(OK_TEXT, OkText);
      outState.PutString(CANCEL_TEXT, CancelText);
      outState.PutString(CUSTOM_TEXT, CustomText);
    }

    private void OnOkClick(object sender, DialogClickEventArgs e)
    {
      _resultSent = true;
      if (Result != null)
      {
        Result(this, new DialogEventArgs { Result = DialogResult.OK, Payload = Payload });
      }
    }

    private void OnCancelClick(object sender, DialogClickEventArgs e)
    {
      _resultSent = true;
      if (Result != null)
      {
        Result(this, new DialogEventArgs { Result = DialogResult.Cancel, Payload = Payload });
      }
    }

    private void OnCustomClick(object sender, DialogClickEventArgs e)
    {
      _resultSent = true;
      if (Result != null)
      {
        Result(this, new DialogEventArgs { Result = DialogResult.Yes, Payload = Payload });
      }
    }

    /// <summary>
    /// allows us to create a return value when back used to dismiss dialog.
    /// </summary>
    public object Payload
    {
      get; set;
    }

    /// <summary>
    /// allows us to create a return value when back used to dismiss dialog.
    /// </summary>
    public override void OnCancel(IDialogInterface dialog)
    {
      base.OnCancel(dialog);
      //onCancel is fired afterwards, so we need to get around this
      if (!_resultSent)
      {
        if (Result != null)
        {
          Result(this, new DialogEventArgs { Result = DialogResult.Cancel, Payload = Payload });
        }
        _resultSent = true; // belt and braces
      }
    }

    /// <summary>
    /// allows us to create a return value when back used to dismiss dialog  OR if the activity itself is destroyed.
    /// </summary>
    public override void Dismiss()
    {
      base.Dismiss();
      if (!_resultSent)
      {
        if (Result != null)
        {
          Result(this, new DialogEventArgs { Result = DialogResult.Cancel, Payload = Payload });
        }
        _resultSent = true;
      }

    }



  }
}
