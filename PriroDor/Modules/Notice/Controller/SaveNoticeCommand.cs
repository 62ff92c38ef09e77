#region Using Declarations

using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Printing;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.PriroDor.Mobile.Modules.Notice.View;

#endregion Using Declarations

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    public class SaveNoticeCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            this.SendNotification(new ShellLoadingNotification(true, "Saving notice..."));

            SaveNoticePackage savePack = (SaveNoticePackage)notification.Body;

            NoticeProxy noticeProxy = base.Facade.RetrieveProxy<NoticeProxy>();

            // Create it if it doesn't already exist
            if (noticeProxy == null)
            {
                noticeProxy = new NoticeProxy();
                base.Facade.RegisterProxy(noticeProxy);
            }

            FileSystemProxy fileSystemProxy = base.Facade.RetrieveProxy<FileSystemProxy>();
            UserProxy userProxy = base.Facade.RetrieveProxy<UserProxy>();
            Guid noticeID = Guid.NewGuid();
            long noticeNum;

            try
            {
                noticeNum = noticeProxy.GetNextNoticeNumber();
            }
            catch (NoticeNumbersExceededException)
            {
                var dlg = new MessageDialog
                {
                    Message = "No Available Notice Numbers. Please Connect to the Server.",
                    CancelText = null, // Remove cancel option,
                };

                dlg.Result += (sender, args) => this.SendNotification(new ShellNavigateBackNotification());
                this.SendNotification(new ShellLoadingNotification(false));
                this.SendNotification(new ShellModalDialogNotification(dlg));

                return;
            }

            // First, create the notice
            XmlDocument noticeXml = CreateNoticeXml(noticeID, noticeNum, savePack, userProxy.CurrentUser.UserID);

            // Save the XML file to disk
            string noticeXmlFileName = Path.Combine(Path.Combine("Notices", "Xmls"), noticeNum + ".xml");

            try
            {
                using (TextWriter textWriter = fileSystemProxy.OpenDataTextWriter(noticeXmlFileName))
                {
                    textWriter.Write(noticeXml.InnerXml);
                    textWriter.Flush();
                }
            }
            catch (IOException)
            {
                // Workaround for the issue where the back button places the edit Notice view in view when it
                // should clear the issuenotice and previewissuenotice views.
                this.SendNotification(new ShellNavigateBackNotification());

                MessageDialog dlg = new MessageDialog
                {
                    CancelText = "Close",
                    OkText = null,
                    Message = "There is not enough space on the disk.",
                };

                SendNotification(new ShellLoadingNotification(false));
                SendNotification(new ShellModalDialogNotification(dlg));

                return;
            }

            string filePath;
            byte[] printImage = this.CreatePrintImage(noticeNum, savePack, noticeXml, out filePath);

            List<string> imagePaths;

            try
            {
                // Save the Notice Images to disk, we'll post em seperately
                imagePaths = this.SaveNoticeImagesToDisk(savePack.NoticeImagePaths, noticeID);
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);

                if (File.Exists(fileSystemProxy.GetDataFilePath(noticeXmlFileName)))
                {
                    File.Delete(fileSystemProxy.GetDataFilePath(noticeXmlFileName));
                }

                foreach (var image in savePack.NoticeImagePaths)
                {
                    if (File.Exists(fileSystemProxy.GetDataFilePath(image.Key)))
                    {
                        File.Delete(fileSystemProxy.GetDataFilePath(image.Key));
                    }
                }

                MessageDialog dlg = new MessageDialog
                {
                    OkText = null,
                    CancelText = "Abort",
                    Message = "Some of the images could not be saved.",
                };

                this.SendNotification(new ShellModalDialogNotification(dlg));
                this.SendNotification(new ShellNavigateBackNotification());

                return;
            }

            List<string> backupList = new List<string>{noticeXmlFileName };
            backupList.AddRange(imagePaths);
            this.SendNotification(new Notification(@"Common/BackupNoticeFilesCommand", backupList));

            // Only send notification if an inventory was created
            if (savePack.InventoryState != null)
            {
                this.SendNotification(new NoticeIssuedNotification(savePack.InventoryState, noticeID));
            }

            // Move forward
            PrintTemplate template = noticeProxy.GetPrintTemplate(savePack.ViolationInfo.NoticePrintTemplateID);

            if (template != null && printImage != null)
            {
                if (template.PrintRenderTypeID == PrintRenderType.Image)
                {
                    // IF Image print
                    this.SendNotification(new PrintImageNotification(filePath)
                    {
                        PrintTwoCopies = Cybelor.PriroDor.Mobile.Common.Model.Location.Current.SettingValues.GetBool(
                            Common.Model.Location.Settings.PRINT_TWO_NOTICE_RECEIPTS, false)
                    });
                }
                else
                {
                    // ELSE Text print
                    this.SendNotification(new PrintTextNotification(filePath)
                    {
                        PrintTwoCopies = Cybelor.PriroDor.Mobile.Common.Model.Location.Current.SettingValues.GetBool(
                            Common.Model.Location.Settings.PRINT_TWO_NOTICE_RECEIPTS, false)
                    });
                }
            }

            noticeProxy.PutNotice(noticeXml, printImage, noticeNum.ToString(CultureInfo.InvariantCulture), imagePaths, true, true);

            this.SendNotification(new ShellNavigateRemoveNotification(base.Facade.RetrieveMediator<IssueNoticeMediator>()));
            Common.Model.Activity.Add(ActivityType.IssueNotice, noticeID);
        }

        /// <summary>
        /// Creates the print image of the notice needed for printing, faxing and etc...
        /// </summary>
        /// <param name="noticeNum">The notice number to associate with the Notice.</param>
        /// <param name="savePack">Package holding the notice items and the violation info of the Notice.</param>
        /// <param name="xmlDoc">The notice XML to render.</param>
        /// <param name="filePath">Out param, path of the image</param>
        /// <returns>The contents of the written print file.</returns>
        public byte[] CreatePrintImage( long noticeNum, SaveNoticePackage savePack
                                      , XmlDocument xmlDoc, out string filePath)
        {
            FileSystemProxy fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            NoticeProxy noticeProxy = Facade.RetrieveProxy<NoticeProxy>();
            PrintTemplate template = noticeProxy.GetPrintTemplate(savePack.ViolationInfo.NoticePrintTemplateID);
            byte[] imageBytes = null;
            bool image = template != null && template.PrintRenderTypeID == PrintRenderType.Image;
            string dir = Path.Combine("Notices", Path.Combine("PrintImgs", Location.Current.LocationID.ToString()));
            string locationDirPath = Path.Combine(fileSystemProxy.DataRootPath, dir);

            if (!Directory.Exists(locationDirPath))
            {
                Directory.CreateDirectory(locationDirPath);
            }

            filePath = fileSystemProxy.GetDataFilePath( Path.Combine(locationDirPath, noticeNum + (image ? ".png" : ".txt")) );

            if (template == null || template.LayoutXML == null)
            {
                // Control was too buggy to simply stop printing, but we need to stop all other
                // input AND the need to print, so we'll just bring up a message to stop them.
                // After they consume it, they'll have to go back to course page, and likely just try and print again, maybe they'll
                // realize they need a layout:)
                this.SendNotification(new ShellLoadingNotification(false));
                MessageDialog message = new MessageDialog();
                message.CancelText = null;
                message.OkText = "OK";
                message.Message = "There is no valid print template set \n on current location. Print failed.";
                this.SendNotification(new ShellModalDialogNotification(message));
            }
            else // Else Finish creating Print string and store image in isolated storage.
            {
                XmlDocument layout = new XmlDocument();
                if (File.Exists(fileSystemProxy.GetDataFilePath("Layout.xml")))
                {
                    layout.Load(fileSystemProxy.GetDataFilePath("Layout.xml"));
                }
                else
                {
                    layout.LoadXml(template.LayoutXML);
                }

                try
                {
                    if (image)
                    {
                        ImagePrintCore ip = new ImagePrintCore(layout, locationDirPath, fileSystemProxy.GetDataFilePath("Images"));
                        ip.Create(template.Name, xmlDoc);
                        ip.SaveAs(filePath, ImageFormat.Png);

                        if (ip.SignatureLoadFailed)
                        {
                            SendNotification(new ShellModalDialogNotification(new MessageDialog()
                            {
                                Message = "Digital Signature Not Available. Please Sign the Notice",
                                CancelText = null
                            }));
                        }

                        // This is ugly and terrible. We are directly reading the file we've written
                        // to again so that the layer that consumes the Library doesn't have to know
                        // if template is in image or text format.
                        using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
                        {
                            imageBytes = reader.ReadBytes((int)reader.BaseStream.Length);
                        }
                    }
                    else
                    {
                        TextPrintCore tp = new TextPrintCore(layout, locationDirPath, Path.Combine(fileSystemProxy.DataRootPath, "Images"));
                        tp.Create(template.Name, xmlDoc);
                        tp.SaveAs(filePath);

                        if (tp.SignatureLoadFailed)
                        {
                            SendNotification(new ShellModalDialogNotification(new MessageDialog()
                            {
                                Message = "Digital Signature Not Available. Please Sign the Notice",
                                CancelText = null
                            }));
                        }

                        // This is ugly and terrible too. We are directly reading the file we've written
                        // to again so that the layer that consumes the Library doesn't have to know
                        // if template is in image or text format.
                        using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
                        {
                            imageBytes = reader.ReadBytes((int)reader.BaseStream.Length);
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    var dlg = new MessageDialog();
                    dlg.CancelText = null;
                    dlg.OkText = "OK";
                    dlg.Message = "The image generated by the print template is too big. Print failed.";
                    this.SendNotification(new ShellModalDialogNotification(dlg));
                    this.SendNotification(new ShellLoadingNotification(false));
                    return null;
                }
                catch (Exception)
                {
                    var dlg = new MessageDialog();
                    dlg.CancelText = null;
                    dlg.OkText = "OK";
                    dlg.Message = "Invalid Print Template. Print failed.";
                    this.SendNotification(new ShellModalDialogNotification(dlg));
                    this.SendNotification(new ShellLoadingNotification(false));
                    return null;
                }

                this.SendNotification(new ShellLoadingNotification(false));
            }

            return imageBytes;
        }

        private List<string> SaveNoticeImagesToDisk(Dictionary<string, ImageMetadata> imagePaths, Guid noticeID)
        {
            var fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            var noticeImagePaths = new List<string>();

            DebugLog.WriteLine(DebugLevel.Info, "Saving images to disk for: {0}", noticeID);
            foreach (var image in imagePaths)
            {
                var noticeImage = new NoticeImage();

                DebugLog.WriteLine(DebugLevel.Info, "Saving image {0} to disk", image);

                using (var ms = new MemoryStream())
                {
                    using (var ourImage = new System.Drawing.Bitmap(image.Key))
                    {
                        ourImage.Save(ms, ImageFormat.Jpeg);
                        noticeImage.ImageData = ms.ToArray();
                    }
                }

                noticeImage.NoticeID = noticeID;
                noticeImage.ImageName = Path.GetFileNameWithoutExtension(image.Key);
                noticeImage.NoticeImageID = new Guid(noticeImage.ImageName);
                noticeImage.Metadata = image.Value;

                // Serialize it to disk
                string filePath = Path.Combine(Path.Combine("Notices", "AttachedImgs"), noticeImage.ImageName + ".nix");
                fileSystemProxy.SerializeObjectToFile(noticeImage, filePath);

                noticeImagePaths.Add(filePath);

                if (File.Exists(image.Key))
                {
                    File.Delete(image.Key);
                }
            }

            return noticeImagePaths;
        }
        
        /// <summary>
        /// Creates the notice XML.
        /// </summary>
        /// <param name="noticeID">The ID of the Notice.</param>
        /// <param name="noticeNum">The notice number to associate with the Notice.</param>
        /// <param name="savePack">Package holding the notice items, images, inventory and violation info of the Notice.</param>
        /// <param name="userId">The ID of the current user.</param>
        /// <returns>XmlDocument containing all notice data to be persisted</returns>
        private XmlDocument CreateNoticeXml(Guid noticeID, long noticeNum, SaveNoticePackage savePack, Guid userId)
        {
            var locationProxy = Facade.RetrieveProxy<LocationProxy>();
            var notice = new XmlDocument();
            var issueDate = DateTime.Now;
            var root = notice.CreateElement("root");
            
            notice.AppendChild(root);

            // This all comes from issuenotice page, We restore them here.
            var noticeDoc = notice.CreateElement("Notice");
            root.AppendChild(noticeDoc);

            var xid = notice.CreateElement("NoticeID");
            xid.InnerXml = noticeID.ToString();
            noticeDoc.AppendChild(xid);

            noticeDoc.AppendChild(notice.ImportNode(savePack.ViolationInfo.XNoticeInfo, true));

            var num = notice.CreateElement("NoticeNum");
            num.InnerXml = noticeNum.ToString();
            noticeDoc.AppendChild(num);

            var date = notice.CreateElement("IssueDate");
            date.InnerXml = issueDate.ToString("yyyy.MM.dd");
            noticeDoc.AppendChild(date);

            var time = notice.CreateElement("IssueTime");
            time.InnerXml = issueDate.ToShortTimeString();
            noticeDoc.AppendChild(time);

            var dateTimeOffset = notice.CreateElement("IssuedOn");
            dateTimeOffset.InnerXml = issueDate.ToDateTimeOffsetString();
            noticeDoc.AppendChild(dateTimeOffset);

            var id = notice.CreateElement("LocationID");
            id.InnerXml = locationProxy.CurrentLocation.LocationID.ToString();
            noticeDoc.AppendChild(id);

            noticeDoc.AppendChild(notice.ImportNode(Location.Current.GetLocationXInfo(), true));

            var areaID = notice.CreateElement("AreaID");
            areaID.InnerXml = locationProxy.CurrentArea.AreaID.ToString();
            noticeDoc.AppendChild(areaID);

            var areaName = notice.CreateElement("AreaName");
            areaName.InnerXml = locationProxy.CurrentArea.Name;
            noticeDoc.AppendChild(areaName);

            var uid = notice.CreateElement("UserID");
            uid.InnerXml = userId.ToString();
            noticeDoc.AppendChild(uid);

            noticeDoc.AppendChild(notice.ImportNode(User.Current.GetUserXInfo().Clone(), true));
            
            var cinfo = notice.CreateElement("NoticeViolations");
            XmlElement vio = null;

            savePack.AddMissingItems();
            
            // Scan the key list to add the expected items.
            foreach (NoticeItem item in savePack.NoticeItems)
            {
                if (item is IGroupHeader) // You are item that defines a tag
                {
                    if (item.IsViolation) // If it is a violation header, we have a special case
                    {
                        vio = notice.CreateElement("Violation");
                        cinfo.AppendChild(vio);

                        var vid = notice.CreateElement("ViolationID");

                        if (item.Value != null)
                        {
                            vid.InnerXml = item.Value.ToString();
                        }
                        
                        vio.AppendChild(vid);

                        var name = notice.CreateElement("Name");
                        name.InnerXml = item.Key;
                        vio.AppendChild(name);
                    }
                    else // Non-violation header
                    {
                        vio = notice.CreateElement(item.Key.Replace(" ", "").Trim());
                        noticeDoc.AppendChild(vio);
                    }
                }
                else
                {
                    if (item.IsViolation) // "Header Text" + "Issue Amount" or similar.
                    {
                        // This is a bit of a special case, we have two fixed items that are still not
                        // included in all ViolationInfos, so we add the string items here, not in data.

                        var header = notice.CreateElement("HeaderText");
                        header.InnerXml = item.Key;
                        if (vio != null)
                        {
                            vio.AppendChild(header);
                        }

                        var footer = notice.CreateElement("FooterText");
                        footer.InnerXml = item.Value.ToString();
                        if (vio != null)
                        {
                            vio.AppendChild(footer);
                        }

                        var iamt = notice.CreateElement("IssueAmount");
                        iamt.InnerXml = item.Value.ToString();
                        if (vio != null)
                        {
                            vio.AppendChild(iamt);
                        }
                    }
                    else
                    {
                        // It is a regular item of data
                        XmlElement element = notice.CreateElement(item.Key.Replace(" ", "").Trim());

                        if (item.Value != null)
                        {
                            // Add all available extra properties in InputBoxItem items that has data
                            var inputProps = item.Value.GetType().GetProperties();
                            
                            foreach (var prop in inputProps)
                            {
                                try
                                {
                                    if (prop.Name != "Value") // Don't include value, its included in the XMLdata.
                                    {
                                        element.SetAttribute(prop.Name, prop.GetValue(item.Value, null).ToString());
                                    }
                                }
                                catch (ArgumentException)
                                {
                                    // We bring this type of exception on us by getting and setting indexed / default props. Ignore it.
                                }
                                catch (MethodAccessException)
                                {
                                    // Second case, this exception is getting thrown because Value is read-only and we have no getter.
                                }
                            }

                            element.InnerText = item.Value.ToString();
                        }

                        if (vio != null)
                        {
                            vio.AppendChild(element);
                        }
                    }
                }
            }

            noticeDoc.AppendChild(cinfo);

            {
                var attachedImagesXml = notice.CreateElement("AttachedImages");
                noticeDoc.AppendChild(attachedImagesXml);

                foreach (var noticeImage in savePack.NoticeImagePaths)
                {
                    var xmlNoticeImage = notice.CreateElement("AttachedImageId");
                    xmlNoticeImage.SetAttribute("filename", noticeImage.Key);
                    xmlNoticeImage.InnerXml = Path.GetFileNameWithoutExtension(noticeImage.Key);

                    attachedImagesXml.AppendChild(xmlNoticeImage);
                }

                if (savePack.XInventory != null)
                {
                    var xInventory = notice.CreateElement("InventoryPackage");
                    noticeDoc.AppendChild(xInventory);
                    xInventory.InnerXml = savePack.XInventory.FirstChild.InnerXml;
                }

                if (savePack.InventoryState != null && savePack.InventoryState.ScofflawInfo != null)
                {
                    var xScofflaw = notice.CreateElement("ScofflawPackage");
                    noticeDoc.AppendChild(xScofflaw);
                    xScofflaw.InnerXml = savePack.InventoryState.ScofflawInfo.ToXml();
                }

                var gps = notice.CreateElement("GPSCoordinates");
                noticeDoc.AppendChild(gps);

                var gpsProxy = this.Facade.RetrieveProxy<GpsProxy>();
                if (gpsProxy != null && gpsProxy.Position != null)
                {
                    var xlat = notice.CreateElement("latitude");
                    xlat.InnerXml = gpsProxy.Position.Latitude.ToString(CultureInfo.InvariantCulture);
                    gps.AppendChild(xlat);

                    var xlon = notice.CreateElement("longitude");
                    xlon.InnerXml = gpsProxy.Position.Longitude.ToString(CultureInfo.InvariantCulture);
                    gps.AppendChild(xlon);
                }

                //Handling printer Name issue - add printerName element to Notice
                var printerName = notice.CreateElement("PrinterName");
                var printerConfig = this.Facade.RetrieveProxy<SystemConfigProxy>().GetConfigSection("printer");
                string printerNameFromConfig = printerConfig.GetAttribute("type");
                string printerNameBlurbStripped = printerNameFromConfig.Substring(0, printerNameFromConfig.LastIndexOf(",", StringComparison.Ordinal));
                printerName.InnerXml = printerNameBlurbStripped.Substring(printerNameBlurbStripped.LastIndexOf(".", StringComparison.Ordinal) + 1);
                root.AppendChild(printerName);
            }

            return notice;
        }
    }
}
