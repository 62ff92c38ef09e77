/*
 * Builds a printable inventory report and hands it to the printing pipeline. Execute first checks
 * that the InventoryProxy display list is loaded and, if it is not, offers a Retry dialog whose
 * answer comes back through OnDialogResult. CreateInventoryXML then turns the proxy's records into
 * a data document of header, stall and total elements. The location's print template renders that
 * document through an image or text print core into a new file, and a print notification carries
 * the file path on. Exceptions inside the try are logged and shown in a dialog, and both the
 * normal and the failure path end by re-enabling the switchboard.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller {
    using Cybelor.EvraRen.Diagnostics;
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.EvraRen.Printing;
    using Cybelor.EvraRen.Utility;
    using static PriroDor.Mobile.Common.CommonNotifications;
    using PriroDor.Mobile.Common;
    using PriroDor.Mobile.Common.Model;
    using PriroDor.Mobile.Common.Model.Proxy;
    using PriroDor.Mobile.Common.View;
    using PriroDor.Mobile.Modules.Inventory.Model;
    using PriroDor.Mobile.Modules.Inventory.Model.Proxy;
    using System;
    using System.Collections;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Xml;
    using Cybelor.EvraRen.FluidUI.Classes;
    using System.Windows.Forms;


    class VInventoryPrintCommand : SimpleCommand {
        /// <summary>
        /// An inline text layout: a location and date header, a column row, one line per //stall
        /// element with %%index%% in each field path, and then totals. The paths it reads
        /// (stall_no, cash, custom1, validation, expireDate, expireTime, TotalCash, TotalCustom1,
        /// TotalValidation) are element names that CreateInventoryXML writes, so renaming an
        /// element there means changing it here too.
        /// </summary>
        public const string INVENTORY_PRINT_TEMPLATE = @"<?xml version='1.0' encoding='utf-8' ?>
                    <root>
                      <config>
                        <pagelength>0</pagelength>
                        <pagewidth>300</pagewidth>
                      </config>
                      <templates>
                        <template name='Inventory'>
                          <text>\x0F\r\nLocation:</text>
                          <field>/root/header/location</field>
                          <text>\r\n</text>  
                          <text>Date:</text>
                          <field>/root/header/date_time</field>
                          <text>\r\n</text> 
                          <text format='{0,4}'>St#</text>
                          <text format='{0,7}'>Cash</text>
                          <text format='{0,7}'>Check</text>
                          <text format='{0,7}'>Valid</text>
                          <text format='{0,7}'>Exp.</text>
                          <text>\r\n</text>  
                                
                          <repeat for='//stall'>
                            <field format='{0,4}'>//stall[%%index%%]/stall_no</field>
                            <field format='{0,7:C}'>//stall[%%index%%]/cash</field>
                            <field format='{0,7:C}'>//stall[%%index%%]/custom1</field>
                            <field format='{0,7:C}'>//stall[%%index%%]/validation</field>
                            <field format='{0,7}'>//stall[%%index%%]/expireDate</field>     
                            <text>\x20\x20</text>    
                            <field format='{0,7}'>//stall[%%index%%]/expireTime</field> 
                            <text>\r\n</text>    
                          </repeat>

                          <text>\r\n\r\n</text>
                          <text>Tot.</text>
                          <field format='{0,7:C}'>//TotalCash</field>
                          <field format='{0,7:C}'>//TotalCustom1</field>
                          <field format='{0,7:C}'>//TotalValidation</field>
                          <text>\r\n\r\n\r\n\r\n\r\n\r\n</text>
                        </template>
                      </templates>
                    </root>";

        public override void Execute(INotification notification) {
            InventoryProxy inventoryProxy = Facade.RetrieveProxy<InventoryProxy>();
            try {
                // The display list is rebuilt in the background after no-stall mode is switched
                // on, and DisplayListLoaded stays false during the rebuild. Returning here skips
                // the closing ENABLE_SWITCHBOARD; OnDialogResult sends it on Cancel, or retries on
                // OK.
                if (!inventoryProxy.DisplayListLoaded) {
                    MessageDialog errorDialog = new MessageDialog {
                        Message = "The print data is not available yet.",
                        OkText = "Retry",
                        CancelText = "Cancel"
                    };
                    // The handler is bound to this command instance, so a Retry runs Execute again
                    // on the same instance and builds a fresh dialog each time.
                    errorDialog.Result += new EventHandler<DialogEventArgs>(OnDialogResult);
                    SendNotification(new ShellModalDialogNotification(errorDialog));
                    return;
                }
                IList inventoryData = inventoryProxy.InventoryData;
                // Only records paid at or after this open time get printed; CreateInventoryXML
                // filters on it.
                DateTime invStartTime = inventoryProxy.InventoryHeader.InventoryOpenTime;

                XmlDocument xmlTemplate = CreateInventoryXML(inventoryData, invStartTime);
                if (xmlTemplate != null) {
                    PrintTemplate printTemplate = inventoryProxy.InventoryPrintTemplate;
                    // A missing template, or one with no layout, stops the print with an OK dialog
                    // before any file is written.
                    if (printTemplate == null || printTemplate.LayoutXML == null) {
                        MessageDialog errorDialog = new MessageDialog {
                            CancelText = null,
                            OkText = "OK",
                            Message = "There is no valid print template set \n on current location. Print failed."
                        };
                        SendNotification(new ShellModalDialogNotification(errorDialog));
                        return;
                    }
                    // The render type picks the whole path: Image gives ImagePrintCore, a .png
                    // file and PrintImageNotification, and any other type gives TextPrintCore, a
                    // .txt file and PrintTextNotification.
                    bool isImage = (printTemplate.PrintRenderTypeID == PrintRenderType.Image);
                    XmlDocument xmlLayout = new XmlDocument();
                    xmlLayout.LoadXml(printTemplate.LayoutXML);
                    FileSystemProxy fs = Facade.RetrieveProxy<FileSystemProxy>();
                    // A new GUID on each run gives every print its own output file name in the
                    // data folder, so successive prints write separate files.
                    Guid guid = Guid.NewGuid();
                    string output;
                    if (isImage) {
                        output = fs.GetDataFilePath(guid + ".png");
                        ImagePrintCore imageGen = new ImagePrintCore(xmlLayout, fs.DataRootPath, fs.GetDataFilePath(@"Images"));
                        // Each core gets the template name and the data document through Create,
                        // and SaveAs then writes the result to the output path.
                        imageGen.Create(printTemplate.Name, xmlTemplate);
                        imageGen.SaveAs(output, ImageFormat.Png);
                        // A failed signature load only adds a warning dialog; the file is still
                        // saved and sent to print.
                        if (imageGen.SignatureLoadFailed) {
                            SendNotification(new ShellModalDialogNotification(new MessageDialog { Message = "Digital Signature Not Available. Please Sign the Notice", CancelText = null }));
                        }
                    }
                    else {
                        output = fs.GetDataFilePath(guid + ".txt");
                        TextPrintCore textGen = new TextPrintCore(xmlLayout, fs.DataRootPath, Path.Combine(fs.DataRootPath, @"Images"));
                        textGen.Create(printTemplate.Name, xmlTemplate);
                        textGen.SaveAs(output);
                        if (textGen.SignatureLoadFailed) {
                            SendNotification(new ShellModalDialogNotification(new MessageDialog { Message = "Digital Signature Not Available. Please Sign the Notice", CancelText = null }));
                        }
                    }

                    if (isImage) {
                        SendNotification(new PrintImageNotification(output, true));
                    }
                    else {
                        SendNotification(new PrintTextNotification(output, true));
                    }
                }
            }
            catch (Exception ex) {
                // Any exception above, whether from XML parsing, configuration lookup or file
                // output, is logged. The loading indicator is turned off and an error dialog
                // offering Close is shown, and execution then falls through to re-enable the
                // switchboard.
                DebugLog.WriteException(ex);
                SendNotification(new ShellLoadingNotification(false));
                SendNotification(new ShellModalDialogNotification(new MessageDialog { Message = "There was an error printing the inventory.", OkText = null, CancelText = "Close" }));
            }
            SendNotification(CommonNotifications.ENABLE_SWITCHBOARD);
        }
        private void OnDialogResult(object sender, DialogEventArgs e) {
            if (e.Result == System.Windows.Forms.DialogResult.OK) {
                // Execute never reads its notification argument, so null is enough to repeat the
                // whole print attempt, including the loaded check.
                Execute(null);
            }
            else {
                SendNotification(CommonNotifications.ENABLE_SWITCHBOARD);
            }
        }

        //create xml structure with inventory data needed for printing
        private XmlDocument CreateInventoryXML(IList data, DateTime invStartTime) {

            // Document shape: root holds header (location, date_time), the current user's info
            // node, stalls with one stall per printable record, six Total* elements and
            // PrinterName. The totals and PrinterName sit directly under root, which is where the
            // template's //Total paths find them.
            XmlDocument xmlData = new XmlDocument();
            XmlElement root = xmlData.CreateElement("root");
            xmlData.AppendChild(root);

            XmlElement header = xmlData.CreateElement("header");
            root.AppendChild(header);

            XmlElement stalls = xmlData.CreateElement("stalls");
            root.AppendChild(stalls);

            // About header
            XmlElement elm = xmlData.CreateElement("location");
            elm.InnerText = Facade.RetrieveProxy<LocationProxy>().CurrentLocation.Name;
            header.AppendChild(elm);
            // ImportNode with a deep copy is needed because a node owned by another document
            // cannot be appended directly; the copy brings its children along.
            root.AppendChild(xmlData.ImportNode(User.Current.GetUserXInfo().Clone(), true));
            elm = xmlData.CreateElement("date_time");
            // This is the print time, not the inventory open time; DateTime.ToString() uses the
            // current culture's short date plus long time pattern.
            elm.InnerXml = System.DateTime.Now.ToString();
            header.AppendChild(elm);

            decimal paidTotal = new decimal(0);
            // The decimal constructor with scale 1 gives zero written as 0.0. Formatting with "C"
            // applies the culture's currency digits, so the printed totals do not depend on this
            // scale.
            decimal cashTotal = new decimal(0, 0, 0, false, 1);
            decimal codeTotal = new decimal(0, 0, 0, false, 1);
            decimal creditTotal = new decimal(0, 0, 0, false, 1);
            decimal custom1Total = new decimal(0, 0, 0, false, 1);
            decimal custom2Total = new decimal(0, 0, 0, false, 1);


            InventoryPackage package;

            foreach (object obj in data) {
                package = (obj as InventoryPackage);
                // A record is printed only if it is an InventoryPackage, has a non-negative
                // RecordNumber, carries Inventory data, and was paid at or after the inventory
                // opened. For example, with the inventory opened at 08:00, a payment at 07:55 is
                // left out and adds nothing to any total.
                if (package != null && package.RecordNumber >= 0 && package.Inventory != null && package.Inventory.PaymentTime >= invStartTime) {
                    XmlElement stall = xmlData.CreateElement("stall");
                    stalls.AppendChild(stall);

                    XmlElement tempElement = xmlData.CreateElement("stall_no");
                    // stall_no is always appended and is left empty when StallDetail is null, so
                    // every stall keeps the same child layout.
                    if (package.StallDetail != null) {
                        tempElement.InnerXml = package.StallDetail.StallAsString();
                    }
                    stall.AppendChild(tempElement);

                    tempElement = xmlData.CreateElement("plate");
                    // InnerXml parses its value as markup, so stall or plate text containing '<'
                    // or '&' throws here and ends in Execute's catch. A null plate becomes empty.
                    tempElement.InnerXml = package.Inventory.PrimaryTag ?? "";
                    stall.AppendChild(tempElement);

                    tempElement = xmlData.CreateElement("paid");
                    // The paid amount comes from TotalAmount on its own, not from the per-method
                    // amounts below; paidTotal is added to at the end of the block.
                    tempElement.InnerXml = package.Inventory.TotalAmount.ToString("C");
                    stall.AppendChild(tempElement);

                    tempElement = xmlData.CreateElement("cash");
                    // Each amount is written to the stall in the current culture's currency format
                    // and added unformatted to its running total.
                    tempElement.InnerXml = package.Inventory.CashAmount.ToString("C");
                    stall.AppendChild(tempElement);
                    cashTotal += package.Inventory.CashAmount;

                    tempElement = xmlData.CreateElement("credit");
                    tempElement.InnerXml = package.Inventory.CreditAmount.ToString("C");
                    stall.AppendChild(tempElement);
                    creditTotal += package.Inventory.CreditAmount;

                    tempElement = xmlData.CreateElement("validation");
                    tempElement.InnerXml = package.Inventory.ValidationAmount.ToString("C");
                    stall.AppendChild(tempElement);
                    codeTotal += package.Inventory.ValidationAmount;

                    tempElement = xmlData.CreateElement("custom1");
                    tempElement.InnerXml = package.Inventory.Custom1Amount.ToString("C");
                    stall.AppendChild(tempElement);
                    custom1Total += package.Inventory.Custom1Amount;

                    tempElement = xmlData.CreateElement("custom2");
                    tempElement.InnerXml = package.Inventory.Custom2Amount.ToString("C");
                    stall.AppendChild(tempElement);
                    custom2Total += package.Inventory.Custom2Amount;

                    tempElement = xmlData.CreateElement("expireTime");
                    // Expiry time uses a 24-hour clock, so 2:05 PM prints as 14:05; the template
                    // prints expireDate and then expireTime.
                    tempElement.InnerXml = package.Inventory.EndTime.ToString("HH:mm");
                    stall.AppendChild(tempElement);

                    tempElement = xmlData.CreateElement("expireDate");
                    tempElement.InnerXml = package.Inventory.EndTime.ToString("MM/dd");
                    stall.AppendChild(tempElement);

                    paidTotal += package.Inventory.TotalAmount;
                }
            }
            // Totals are added after the loop. With no qualifying records, each one shows zero in
            // currency format.
            XmlElement totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalPaid", paidTotal.ToString("C"));
            root.AppendChild(totalElm);
            totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalCash", cashTotal.ToString("C"));
            root.AppendChild(totalElm);
            totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalCredit", creditTotal.ToString("C"));
            root.AppendChild(totalElm);
            totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalValidation", codeTotal.ToString("C"));
            root.AppendChild(totalElm);
            totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalCustom1", custom1Total.ToString("C"));
            root.AppendChild(totalElm);
            totalElm = XmlHelper.CreateSimpleElement(xmlData, "TotalCustom2", custom2Total.ToString("C"));
            root.AppendChild(totalElm);

            XmlElement printerName = xmlData.CreateElement("PrinterName");
            // The printer section's type attribute is an assembly-qualified type name. The part
            // before its last comma is the full type name, and the part after that name's last dot
            // is the short name. For example, "Ns.Drivers.LinePrinter, Drivers" gives
            // "Ns.Drivers.LinePrinter" and then "LinePrinter".
            XmlElement printerElm = Facade.RetrieveProxy<SystemConfigProxy>().GetConfigSection("printer");
            string printerType = printerElm.GetAttribute("type");
            // If there is no comma, LastIndexOf returns -1 and Substring throws, which Execute's
            // catch reports. If there is no dot, the +1 turns -1 into 0 and the whole name is
            // kept.
            string printerNS = printerType.Substring(0, printerType.LastIndexOf(",", StringComparison.Ordinal));
            printerName.InnerXml = printerNS.Substring(printerNS.LastIndexOf(".", StringComparison.Ordinal) + 1);
            root.AppendChild(printerName);

            return xmlData;
        }
    }
}
