/*
 * Bridges print requests on the notification bus to a configured printer view and a paired
 * Bluetooth printer. On registration it builds the printer view from the type attribute of the
 * "printer" config section, and it re-sends the printer's own events as notifications. Each print
 * request goes through VerifyPrinter, which stores it in _currentNotification, checks for bonded
 * Bluetooth devices and a saved printer name, and then either asks the user to pick a printer or
 * moves on to DoThePrint. DoThePrint either prints text at once or first shows a confirmation
 * dialog, whose result sends the stored request to the image, text or test handler.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Android.Bluetooth;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View.Printing;
using System.Drawing;
using Cybelor.EvraRen.Printing;
using Cybelor.EvraRen.Diagnostics;

using Cybelor.PriroDor.Mobile.Common;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.PriroDor.Mobile.Common.View;
namespace Cybelor.PriroDor.Mobile.Shell.View.Printing
{
    #region PrinterMediator
    public class PrinterMediator : Mediator
    {
        #region Fields
        /// <summary>
        /// Holds the print request in progress between VerifyPrinter and the dialog or select-list
        /// callbacks that finish it; each new request overwrites it.
        /// </summary>
        private INotification _currentNotification;
        #endregion

        /// <summary>
        /// Typed view of ViewComponent, which InitializePrinterView sets from the configured
        /// printer type.
        /// </summary>
        private PrinterView Printer
        {
            get
            {
                return (PrinterView)ViewComponent;
            }
        }

        public PrinterMediator() : base(typeof(PrinterView)) { }

        public override void OnRegister()
        {
            base.OnRegister();
            // The printer view is built and wired only after base registration has run.
            InitializePrinterView();
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // The printer connection is closed before the view is disposed.
            if (Printer != null)
                Printer.Close();

            if (Printer != null)
                Printer.Dispose();
        }

        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();
            // All three print requests first go through VerifyPrinter; ProcessNotification later
            // picks the handler by notification name.
            Handlers.Add("Printing/Print_Image_File", VerifyPrinter);
            Handlers.Add("Printing/Print_Text_File", VerifyPrinter);
            Handlers.Add("Printing/Print_Test", VerifyPrinter);
            Handlers.Add(CommonNotifications.DISCONNECT_PRINTER, DisconnectPrinter);
            Handlers.Add("Printer_Warning", PrinterWarning);
        }

        /// <summary>
        /// Drops the printer connection on request; nothing happens if no printer view exists.
        /// </summary>
        private void DisconnectPrinter(INotification notification)
        {
            if (Printer != null)
                Printer.CloseNow(false);
        }

        private void PrinterWarning(INotification notification)
        {
            // The warning text comes from the notification body, and the dialog offers only a
            // Continue button.
            MessageDialog dlg = new MessageDialog()
            {
                Message = notification.Body.ToString()
                ,
                OkText = "Continue"
                ,
                CancelText = null
            };
            SendNotification(new ShellModalDialogNotification(dlg));
        }

        /// <summary>
        /// Handles the result of the "verify printer is on" dialog raised in DoThePrint. Cancel
        /// clears the loading indicator and prints nothing. Any other result shows "Printing ...",
        /// runs the handler for _currentNotification (image file, text file, or anything else as a
        /// test page) and then hides the indicator.
        /// </summary>
        private void ProcessNotification(object sender, Cybelor.EvraRen.FluidUI.Classes.DialogEventArgs e)
        {
            if (e.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                SendNotification(new ShellLoadingNotification(false));
                return;
            }

            // can take a second to render, this lets the UI update first
            SendNotification(new ShellLoadingNotification(true, "Printing ..."));
            if (_currentNotification.Name == "Printing/Print_Image_File")
                HandlePrintImage(_currentNotification);
            else if (_currentNotification.Name == "Printing/Print_Text_File")
                HandlePrintText(_currentNotification);
            else
                HandlePrintTest();

            // Runs after the handler returns, including when it returned early after showing an
            // alert.
            SendNotification(new ShellLoadingNotification(false));
        }

        /// <summary>
        /// Errors are logged and shown to the user so they do not propagate into the dialog
        /// callback.
        /// </summary>
        private void HandlePrintTest()
        {
            try
            {
                Printer.TestPrint();
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                ShowAlert("Error Printing Test Page");
            }
        }

        private void HandlePrintImage(INotification notification)
        {
            // A notification that is not a PrintImageNotification is treated as a file path in its
            // body, and the converted request never deletes that file.
            PrintImageNotification myNotification = notification as PrintImageNotification;
            // Support auto conversion of print image notification from string to PrintImageNotification
            if (!(notification is PrintImageNotification))
                myNotification = new PrintImageNotification(notification.Body as string) { DeleteAfterPrint = false };
            PrintImageNotification printImageNotification = myNotification;
            // Stops without any alert when there is no file path.
            if (printImageNotification.FilePath == null)
                return;

            try
            {
                if (!Printer.Supports(PrintRenderTypes.Image))
                {
                    ShowAlert("Printer does not support graphics");
                    return;
                }

                if (Printer == null || !Printer.CanPrint)
                {
                    ShowAlert("Printer Not Ready");
                    return;
                }

                #region Print

                // The bitmap is disposed as soon as it has been sent, before the file deletion
                // below.
                using (Bitmap bitmap = new Bitmap(printImageNotification.FilePath))
                {
                    Printer.PrintImage(bitmap);
                }

                // For a second copy the flag is cleared and the same notification is sent again,
                // so it goes back through VerifyPrinter and prints once more. With PrintTwoCopies
                // and DeleteAfterPrint both true, the first pass prints and re-sends the request,
                // and the second pass prints and then deletes the file.
                if (printImageNotification.PrintTwoCopies)
                {
                    printImageNotification.PrintTwoCopies = false;
                    SendNotification(printImageNotification);
                }
                else
                {
                    if (printImageNotification.DeleteAfterPrint && File.Exists(printImageNotification.FilePath))
                        File.Delete(printImageNotification.FilePath);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // A failure in the checks or in printing ends with one generic alert, and the file
                // is left in place because deletion comes after printing.
                DebugLog.WriteException(ex);
                ShowAlert("Error Printing");
                return;
            }
        }

        private void HandlePrintText(INotification notification)
        {
            // Same string-body conversion as for images: the body is taken as a file path, and
            // that file is never deleted.
            PrintTextNotification myNotification = notification as PrintTextNotification;
            // Support auto conversion of print text notification from string to PrintTextNotification
            if (!(notification is PrintTextNotification))
                myNotification = new PrintTextNotification(notification.Body as string) { DeleteAfterPrint = false };
            PrintTextNotification printTextNotification = myNotification;

            if (printTextNotification.FilePath == null)
                return;

            try
            {
                if (!Printer.Supports(PrintRenderTypes.Text))
                {
                    ShowAlert("Printer does not support text");
                    return;
                }

                if (Printer == null || !Printer.CanPrint)
                {
                    ShowAlert("Printer Not Ready");
                    return;
                }

                #region Print

                // The text file is loaded into a PrintFile before it is sent to the printer.
                var printFile = PrintFile.CreateFromFile(printTextNotification.FilePath);
                
                Printer.PrintPrintFile(printFile);

                // Follows the same two-copy and delete-after-print rules as HandlePrintImage.
                if (printTextNotification.PrintTwoCopies)
                {
                    printTextNotification.PrintTwoCopies = false;
                    SendNotification(printTextNotification);
                }
                else
                {
                    if (printTextNotification.DeleteAfterPrint && File.Exists(printTextNotification.FilePath))
                        File.Delete(printTextNotification.FilePath);
                }

                #endregion
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                ShowAlert("Error Printing");
                return;
            }
        }

        /// <summary>
        /// Shows a modal alert with a single Ok button.
        /// </summary>
        private void ShowAlert(string message)
        {
            MessageDialog dlg = new MessageDialog()
            {
                Message = message
                ,
                OkText = "Ok"
                ,
                CancelText = null
            };
            SendNotification(new ShellModalDialogNotification(dlg));
        }

        private void InitializePrinterView()
        {
            // The type attribute names the PrinterView subclass to create, and the whole section
            // is then passed to Configure.
            SystemConfigProxy config = Facade.RetrieveProxy<SystemConfigProxy>();
            System.Xml.XmlElement printerSection = config.GetConfigSection("printer");
            string type = printerSection.GetAttribute("type");

            // create view using printer TYPE passed in config file
            // Note: Printer can be any class that derives from PrinterView
            ViewComponent = TypeHelper.CreateInstance<PrinterView>(type);
            if (Printer != null)
            {
                Printer.Configure(printerSection);
                // Printer events are re-sent as notifications with their event name and body
                // unchanged.
                Printer.PrinterEvent += new EventHandler<PrinterEventArgs>(OnPrinterEvent);
            }
        }

        private void OnPrinterEvent(object sender, PrinterEventArgs e)
        {
            SendNotification(e.EventName, e.Body);
        }

        /// <summary>
        /// Entry point for all print notifications. The checks run in order: the view exists, the
        /// shell instance is attached, the request is stored, the device has bonded devices, and
        /// finally the saved printer name is checked.
        /// </summary>
        private void VerifyPrinter(INotification notification)
        {
            if (Printer == null)
            {
                ShowAlert("Printer Not Ready");
                return;
            }
            Printer.ShellInstance = Shell.Instance;

            _currentNotification = notification;
            var bluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            // With no adapter or no bonded devices the user gets only a Close dialog, and the
            // request is dropped.
            if (bluetoothAdapter == null || !bluetoothAdapter.BondedDevices.Any())
            {
                SendNotification(new ShellModalDialogNotification(new MessageDialog()
                {
                    CancelText = "Close"
                    ,
                    OkText = null
                    ,
                    Message = "No paired printers available."
                }));
                return;
            }
            string printerName;

            // The name is the one OnPrinterSelected stored after an earlier selection.
            if (RegistryHelper.TryGetRegistryValue(Shell.Instance, "PriroDor", "PrinterName", out printerName))
            {
                // An empty saved name is deleted so the user chooses again.
                if (string.IsNullOrEmpty(printerName))
                {
                    // remove registry and show list
                    RegistryHelper.DeleteRegistryKey(Shell.Instance, "PriroDor", "PrinterName");
                    SelectPrinter();
                    return;
                }


                // verify that printer is paired
                var printer = bluetoothAdapter.BondedDevices.Where(dvc => dvc.Name == printerName && dvc.BondState == Bond.Bonded).FirstOrDefault();
                if (printer == null)
                {
                    SelectPrinter();
                    return;
                }

                DoThePrint();
            }
            else
                SelectPrinter();
        }

        /// <summary>
        /// Text requests whose ShowVerifyPrinterMsg is false print immediately. Every other
        /// request, including image and test prints, waits for the user to confirm in a dialog
        /// whose result goes to ProcessNotification.
        /// </summary>
        private void DoThePrint()
        {
            if (_currentNotification.Name == "Printing/Print_Text_File" &&
                _currentNotification is PrintTextNotification &&
                !((PrintTextNotification)_currentNotification).ShowVerifyPrinterMsg)
            {
                SendNotification(new ShellLoadingNotification(true, "Printing ..."));
                HandlePrintText(_currentNotification);
                SendNotification(new ShellLoadingNotification(false));
            }
            else
            {
                var dlg = new MessageDialog()
                {
                    Message = "Please verify if your printer is turned on"
                    ,
                    CancelText = "Cancel"
                };

                dlg.Result += ProcessNotification;

                SendNotification(new ShellModalDialogNotification(dlg));
            }
        }

        /// <summary>
        /// Offers the names of bonded devices; the LINQ query is deferred, so it is evaluated when
        /// the list enumerates it.
        /// </summary>
        private void SelectPrinter()
        {
            var bluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            var bondedDevices = bluetoothAdapter
                                .BondedDevices
                                .Where(dvc => dvc.BondState == Bond.Bonded)
                                .Select(dvc => dvc.Name);

            var notification = new ShellShowSelectListNotification()
            {
                DataSource = bondedDevices
                  ,
                SubmitDelegate = OnPrinterSelected
                  ,
                ScreenTitle = "Select Printer"
            };
            SendNotification(notification);
        }

        /// <summary>
        /// Stores the chosen name for later requests, then continues with the request already held
        /// in _currentNotification.
        /// </summary>
        private void OnPrinterSelected(object value, object arg2)
        {
            RegistryHelper.SetRegistryValue(Shell.Instance, "PriroDor", "PrinterName", value.ToString());
            DoThePrint();
        }
    }
    #endregion
}
