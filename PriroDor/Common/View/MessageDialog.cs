using System;
using Android.App;
using Cybelor.EvraRen.FluidUI.Classes;
using Android.Content;
using System.Windows.Forms;

namespace Cybelor.PriroDor.Mobile.Common.View
{
  /// <summary>
  /// Class for displaying a message dialog to users
  /// Uses DialogEventArgs to return the user's choice (ok, cancel).
  /// </summary>
  public class MessageDialog
  {
    /// <summary>
    /// The Result event... pretty self explanatory
    /// </summary>
    public EventHandler<DialogEventArgs> Result;

    /// <summary>
    /// The Message property.
    /// </summary>
    public string Message { get; set; }
    /// <summary>
    /// The Ok Text property. Defaults to "Ok"
    /// </summary>
    public string OkText { get; set; }
    /// <summary>
    /// The Cancel Text property. Defaults to "Cancel"
    /// </summary>
    public string CancelText { get; set; }
    /// <summary>
    /// The Custom Text property. Defaults to null.
    /// </summary>
    public string CustomText { get; set; }

    /// <summary>
    /// An optional Payload that is passed with event
    /// </summary>
    public object Payload { get; set; }


    /// <summary>
    /// The constructor. Sets defaults for the Ok and Cancel text.
    /// </summary>
    public MessageDialog()
    {
      OkText = "Ok";
      CancelText = "Cancel";
    }

    /// <summary>
    /// Display the dialog window.
    /// </summary>
    /// <param name="fragmentManager">Needed by Android to know how and where to display the window. </param>
    public void ShowModal(FragmentManager fragmentManager)
    {
      // Each call builds a new fragment from the current property values, so later property
      // changes do not reach a dialog already shown.
      MessageDialogFragment fragment = new MessageDialogFragment
      {
        CancelText = CancelText,
        CustomText = CustomText,
        Payload = Payload,
        OkText = OkText,
        Message = Message

      };

      // Handlers are read from Result at this moment; handlers added to Result after ShowModal are
      // not called by this dialog.
      fragment.Result += Result;
      // "Message Dialog" is the tag the FragmentManager registers this fragment under.
      fragment.Show(fragmentManager, "Message Dialog");
    }


  }

}
