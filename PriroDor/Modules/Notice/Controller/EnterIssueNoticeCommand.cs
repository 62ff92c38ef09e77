/*
 * Starts issuing a notice. It first checks for at least 1 MiB of free space and for an available
 * notice number, and shows a modal dialog and stops if either is lacking. If the notification
 * carries an inventory object, it is serialised to namespace-free XML and stored on the
 * IssueNoticeMediator. Unless a location setting turns this off, plate, stall and record ID are
 * read from that XML into an InventoryState. Finally it sends the parker search notification, with
 * a context naming ISSUE_NOTICE as the notification to use when no match is found.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using System.Xml;
    using System.Xml.Serialization;

    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common;
    using Cybelor.PriroDor.Mobile.Common.Model;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Modules.Notice.View;

    using Cybelor.EvraRen.Utility;

    /// <summary>
    /// The enter issue notice command. Will create the notice context and switch to the data entry screen.
    ///  If the notice proxy can not assign any more working numbers the user will be prompted to connect to the server.
    ///  If there is less than 1mb of memory left the user will be prompted to free capacity.
    /// </summary>
    public class EnterIssueNoticeCommand :
        SimpleCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">The notification with the inventory package</param>
        public override void Execute(
            INotification notification)
        {
            FileSystemProxy fsp = this.Facade.RetrieveProxy<FileSystemProxy>();

            // 1048576 bytes is 1024 × 1024, that is 1 MiB.
            if (fsp.GetFreeSpace() < 1048576L)
            {
                MessageDialog dialog = new MessageDialog
                {
                    Message =
                                               "Memory low. Please free at least 1MB before issuing a notice.",
                    CancelText = null
                };

                this.SendNotification(new ShellModalDialogNotification(dialog));
                return;
            }

            NoticeProxy dataProxy = 
                this.Facade.RetrieveProxy<NoticeProxy>(); 
            if (dataProxy == null)
            {
                dataProxy = new NoticeProxy();
                this.Facade.RegisterProxy(dataProxy);
            }

            // When no notice number can be assigned, no mediator is updated and no search is
            // started.
            if (!dataProxy.CanIssueNotice())
            {
                MessageDialog dialog = new MessageDialog
                {
                    Message =
                        "No Available Notice Numbers. Please Connect to the Server.",
                    CancelText = null
                };

                this.SendNotification(new ShellModalDialogNotification(dialog));
                return;
            }

            var context = new Dictionary<string, object>();
            context.Add("NotifyNoMatch", CommonNotifications.ISSUE_NOTICE);
            XmlDocument xInventory = null;
            // A null body leaves xInventory null, so the mediator's inventory is cleared and no
            // State is put into the context.
            if (notification.Body != null)
            {
                XmlSerializer ser = XmlSerializerHelper.GetSerializer(notification.Body.GetType());
                using (StringWriter tw = new StringWriter())
                {
                    ser.Serialize(tw, notification.Body);
                    var xmlText = tw.ToString();
                    // Strips xmlns and xsi attributes so that the plain XPath queries below match
                    // without a namespace manager.
                    xmlText = System.Text.RegularExpressions.Regex.Replace(
                        xmlText,
                        "((xmlns(:\\w+)?)|(xsi(:\\w+)?))\\s*=\\s*(\"[^\"]*\")",
                        string.Empty);
                    // Removes the XML declaration before the text is loaded into the document.
                    xmlText = System.Text.RegularExpressions.Regex.Replace(
                        xmlText,
                        "<\\?xml[\\d\\D]*\\?\\>",
                        string.Empty).Trim();
                    
                    XmlDocument xPackage = new XmlDocument();
                    xPackage.InnerXml = xmlText;

                    xInventory = xPackage;
                }
            }

            // XInventory is assigned in both branches, so inventory left over from an earlier
            // issue is always replaced, with null if there is no body.
            IssueNoticeMediator mediator =
                this.Facade.RetrieveMediator<IssueNoticeMediator>();
            if (mediator == null)
            {
                mediator =
                    new IssueNoticeMediator(){ XInventory = xInventory};
                this.Facade.RegisterMediator(mediator);
            }
            else
            {
                mediator.XInventory = xInventory;
            }

            // Default plate number if the XInventory isn't null.
            if (xInventory != null)
            {
                // The setting defaults to false, so plate defaulting runs unless it is explicitly
                // switched on.
                if (!Location.Current.SettingValues.GetBool(Location.Settings.NO_PLATE_DEFAULT_FROM_INVENTORY, false))
                {
                    InventoryState invS = new InventoryState();

                    var iNode = xInventory.SelectSingleNode("InventoryPackage/Inventory/RecordID");

                    if (iNode != null && iNode.InnerText != null)
                    {
                        // new Guid needs GUID-formatted text; any other RecordID text throws here,
                        // and nothing in this method catches it.
                        invS.ID = new Guid(iNode.InnerText);
                    }

                    iNode = xInventory.SelectSingleNode("InventoryPackage/Inventory/Stall");

                    if (iNode != null && iNode.InnerText != null)
                    {
                        invS.StallNumber = iNode.InnerText;
                    }

                    iNode = xInventory.SelectSingleNode("InventoryPackage/Inventory/PrimaryTag");

                    if (iNode != null && iNode.InnerText != null)
                    {
                        invS.Plate = iNode.InnerText;
                    }
                    // State is added even when none of the three nodes exist; it then carries only
                    // InventoryState's default values.
                    context.Add("State", invS);
                }
            }
            
            // The context dictionary is the notification body; NotifyNoMatch and the optional
            // State are all it holds.
            this.SendNotification(CommonNotifications.PARKER_SEARCHPARKER, context);
        }
    }
}
