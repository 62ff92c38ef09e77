/*
 * Manages notices for the mobile client: it hands out notice numbers from the shared
 * NoticeNumberBook and reloads that book from the server, and it reads violations and predefined
 * comments from the current location's XML. It also uploads a notice's XML and print image
 * followed by its saved photo images, and downloads print images for reprinting. Each request type
 * keeps an AsyncRpcContext that is non-null while a request is in flight, so at most one of each
 * runs at a time. Waiters block on the context's WaitHandle until the completion callback calls
 * SetComplete and clears the field. noticeLock makes the upload callback wait until PutNotice has
 * finished recording the request's state items.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
    using static Cybelor.PriroDor.Mobile.Common.CommonNotifications.Sync;
    using Controller;
    using Cybelor.EvraRen.Diagnostics;
    using global::PriroDor.Common.Model.Rpc;
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.Printing;
    using Cybelor.PriroDor.Mobile.Common.Model;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.EvraRen.Utility;
    using Location = Cybelor.PriroDor.Mobile.Common.Model.Location;
    using Proxy = Cybelor.EvraRen.MVC.Patterns.Proxy;

    /// <summary>
    /// Proxy registered with the facade; other proxies (location, file system, print template) are
    /// looked up through Facade on each use rather than held.
    /// </summary>
    public class NoticeProxy : Proxy
    {
        /// <summary>
        /// Held by PutNotice while it starts an upload and records its state, and briefly taken by
        /// PutNoticeComplete so that the callback never reads StateItems before they exist.
        /// </summary>
        private readonly object noticeLock = new object();
        private readonly ZestClient putImageClient;
        private readonly ZestClient downloadPrintImageClient;
        private readonly ZestClient reorderBookNumberClient;
        /// <summary>
        /// Lazily built cache behind AvailableViolations; null means it is rebuilt on next read.
        /// </summary>
        private IList<NoticeViolation> _avViolations;
        /// <summary>
        /// Cache for GetAvailableComments, valid only for LastViolationScheme;
        /// ResetAvailableComments sets it to null.
        /// </summary>
        private IList<PredefinedComment> _predComments;
        /// <summary>
        /// Non-null while a reprint download is pending; DownloadPrintFile refuses new requests
        /// until PrintImageDownloadComplete clears it.
        /// </summary>
        private AsyncRpcContext printImageDownloadRpcContext;
        /// <summary>
        /// Non-null while a number book reload is pending; shared by every caller of
        /// ReloadNoticeNumberBook so only one reload runs.
        /// </summary>
        private AsyncRpcContext rpcContext_ReloadNoticeNumberBook;
        /// <summary>
        /// Non-null while a notice upload is pending; read and cleared by PutNoticeComplete.
        /// </summary>
        private AsyncRpcContext rpcContext_PutNotice;

        /// <summary>
        /// Looked up on every access, so it reflects whichever LocationProxy is registered at the
        /// time.
        /// </summary>
        private LocationProxy LocationProxy
        {
            get { return Facade.RetrieveProxy<LocationProxy>(); }
        }

        /// <summary>
        /// Result of the most recent upload, written by PutNoticeComplete; it is reset to false at
        /// the start of each completion and becomes true only on HTTP 200.
        /// </summary>
        public bool PutNoticeSuccess = false;
        private readonly DebugZestClient putNoticeClient;
        /// <summary>
        /// Has no callback; ReturnMissingNotices uses it with a blocking Send.
        /// </summary>
        private readonly ZestClient _noticesUploadedZestClient;

        /// <summary>
        /// The last violation scheme of the predefined comment we requested.
        /// </summary>
        private Guid LastViolationScheme { get; set; }

        public IList<NoticeViolation> AvailableViolations
        {
            get
            {
                // The first read parses the location XML; assigning null makes the next read parse
                // it again.
                return _avViolations ?? (_avViolations = GetNoticeViolations());
            }
            set
            {
                _avViolations = value;
            }
        }

        /// <summary>
        /// A non-empty id is parsed as a Guid (a malformed id throws); a null or empty id falls
        /// back to the current location's notice report template.
        /// </summary>
        public PrintTemplate GetPrintTemplate(string printTemplateID)
        {
            return Facade.RetrieveProxy<PrintTemplateProxy>().GetNoticePrintTemplate((!string.IsNullOrEmpty(printTemplateID)) ? new Guid?(new Guid(printTemplateID)) : Location.Current.NoticeReportTemplateID);
        }

        /// <summary>
        /// Each client is bound to its service endpoint. Clients with a Callback are used through
        /// SendAsync; putImageClient and _noticesUploadedZestClient have none and are used with
        /// blocking Send calls.
        /// </summary>
        public NoticeProxy()
        {
            putNoticeClient = new DebugZestClient
                {
                    Callback = PutNoticeComplete,
                };
            ProxyServiceHelper.SetupZestClient(putNoticeClient, "Services/NoticeProxyService.ashx/PutNotice");

            // The three expected codes are the statuses that PrintImageDownloadComplete branches
            // on.
            downloadPrintImageClient = new ZestClient
            {
                Callback = PrintImageDownloadComplete,
                Accept = new[] { "text/xml" },
                ExpectedReturnCodes = new[] { HttpStatusCode.OK, HttpStatusCode.NotFound, HttpStatusCode.PartialContent }
            };
            ProxyServiceHelper.SetupZestClient(downloadPrintImageClient, "Services/NoticeProxyService.ashx/DownloadPrintImage");

            putImageClient = new ZestClient
           {
               CompressPostedData = true,
               ContentType = "text/json"
           };

            ProxyServiceHelper.SetupZestClient(putImageClient, "Services/NoticeProxyService.ashx/PutNoticeImage");

            reorderBookNumberClient = new ZestClient
            {
                Callback = ReloadNoticeNumberBook_Complete,
                ContentType = "text/xml"
            };
            ProxyServiceHelper.SetupZestClient(reorderBookNumberClient, "Services/NoticeProxyService.ashx/ReorderNoticeBookNumbers");

            _noticesUploadedZestClient = new ZestClient
            {
                ContentType = "text/json",
                CompressPostedData=true
            };
            ProxyServiceHelper.SetupZestClient(_noticesUploadedZestClient, "Services/NoticeProxyService.ashx/ReturnMissingNoticeNums");
        }

        /// <summary>
        /// forceAsync is true so registration starts a reload if needed but never blocks waiting
        /// for it.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            CheckNoticeNumberBoook(true);
        }

        /// <summary>
        /// Returns the current number and then advances the book, e.g. a book at 1005 returns 1005
        /// and leaves 1006. When the book is exhausted, CanIssueNotice first waits for a reload; if
        /// the book is still exhausted afterwards, this throws.
        /// </summary>
        public long GetNextNoticeNumber()
        {
            if (CanIssueNotice())
            {
                long currentNum = NoticeNumberBook.Instance.NoticeNumber;
                NoticeNumberBook.Instance.NoticeNumber++;
                return currentNum;
            }
            else
            {
                throw new NoticeNumbersExceededException();
            }
        }

        /// <summary>
        /// An exhausted book reloads synchronously unless forceAsync is set, since no number can be
        /// issued until it arrives. A book that only MustReload still has usable numbers, so it
        /// always reloads in the background.
        /// </summary>
        public void CheckNoticeNumberBoook(bool forceAsync)
        {
            if (NoticeNumberBook.Instance.ReachedLast())
            {
                ReloadNoticeNumberBook(forceAsync);
            }
            else if (NoticeNumberBook.Instance.MustReload())
            {
                ReloadNoticeNumberBook(true);
            }
        }

        public bool CanIssueNotice()
        {
            // Passes false so that an exhausted book blocks here until the reload completes or
            // fails, and the check below sees the result.
            CheckNoticeNumberBoook(false);
            return !NoticeNumberBook.Instance.ReachedLast();
        }

        /// <summary>
        /// Starts at most one reload; a caller arriving while one is pending does not send another,
        /// and waits on the existing request only when it asked for a synchronous reload.
        /// </summary>
        private void ReloadNoticeNumberBook(bool async)
        {
            if (rpcContext_ReloadNoticeNumberBook != null)
            {                
                if (!async)
                {
                    rpcContext_ReloadNoticeNumberBook.WaitHandle.WaitOne();
                }
                return;
            }
            // The request body is an empty object; the new numbers arrive in
            // ReloadNoticeNumberBook_Complete.
            rpcContext_ReloadNoticeNumberBook = reorderBookNumberClient.SendAsync(new object());
            if (!async && rpcContext_ReloadNoticeNumberBook != null)
            {
                rpcContext_ReloadNoticeNumberBook.WaitHandle.WaitOne();
            }
        }

        /// <summary>
        /// The book is updated only when the server answers 200 and the response parses; any other
        /// status or exception leaves the current numbers untouched. Any response marks the network
        /// up and a WebException marks it down, logging only when SetNetworkStatus reports true. An
        /// unauthorized response raises the invalid license notification.
        /// </summary>
        private void ReloadNoticeNumberBook_Complete(ZestClient client)
        {
            OrgExtensionsVO returnData = null;
            try
            {
                HttpStatusCode status = client.CompleteAsync();
                if (status == HttpStatusCode.OK)
                {
                    returnData = client.GetResponseObject<OrgExtensionsVO>();
                }
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException e)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }
                if (ProxyServiceHelper.Unauthorized(e))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                }
            }
            catch (Exception e)
            {
                DebugLog.WriteException(e);
            }
            if (returnData != null)
            {
                NoticeNumberBook.Instance.SetValues(returnData);
            }
            // Runs whether the reload succeeded or failed: SetComplete releases callers blocked in
            // ReloadNoticeNumberBook, and clearing the field lets the next check start a new
            // reload.
            if (rpcContext_ReloadNoticeNumberBook != null)
            {
                rpcContext_ReloadNoticeNumberBook.SetComplete();
                rpcContext_ReloadNoticeNumberBook = null;
            }
        }

        /// <summary>
        /// Walks every ViolationVO in every ViolationSchemePackage of the current location. Empty
        /// ViolationID, IssueAmount or ViolationSchemeID become null, and non-empty ones must
        /// parse. IssueAmount is read with Convert.ToDecimal, which uses the current culture.
        /// Entries equal by NoticeViolation's equality are added once. Each violation keeps its XML
        /// element as XNoticeInfo.
        /// </summary>
        private IList<NoticeViolation> GetNoticeViolations()
        {
            var noticeViolations = new List<NoticeViolation>();
            XmlNodeList list = LocationProxy.CurrentLocation.XPathQuery("ViolationSchemes/ViolationSchemePackage");

            // With no matching nodes the result is an empty list rather than null.
            if (list != null)
                foreach (XmlElement vioScheme in list)
                {
                    XmlNodeList childNodeList = vioScheme.SelectNodes("Violations/ViolationVO");
                    foreach (XmlElement violationElement in childNodeList)
                    {
                        var noticeVio = new NoticeViolation
                        {
                            ViolationId = string.IsNullOrEmpty(violationElement.SafeGet("ViolationID"))
                                           ? (Guid?)null
                                           : new Guid(violationElement.SafeGet("ViolationID")),
                            Name = violationElement.SafeGet("Name"),
                            IssueAmount = string.IsNullOrEmpty(violationElement.SafeGet("IssueAmount"))
                                               ? (decimal?)null
                                               : Convert.ToDecimal(violationElement.SafeGet("IssueAmount")),
                            XNoticeInfo = violationElement,
                            NoticePrintTemplateID = violationElement.SafeGet("NoticePrintTemplateID"),
                            ViolationSchemeID = string.IsNullOrEmpty(violationElement.SafeGet("ViolationSchemeID")) ? (Guid?) null : new Guid(violationElement.SafeGet("ViolationSchemeID"))
                        };
                        var obj = noticeVio;
                        if (!noticeViolations.Contains(obj))
                        {
                            noticeViolations.Add(obj);
                        }
                    }
                }

            return noticeViolations;
        }

        /// <summary>
        /// Returns null when there is no current location, and otherwise a list that may be empty.
        /// Only comments whose ViolationSchemeID equals the argument are kept, so comments without
        /// a scheme never match. Duplicates by PredefinedComment's equality are added once.
        /// </summary>
        public IList<PredefinedComment> GetPredefinedComments(Guid violationSchemeID)
        {
            var array = new List<PredefinedComment>();
            
            var currentLocation = LocationProxy.CurrentLocation;

            if (currentLocation == null)
                return null;

            XmlNodeList list = currentLocation.XPathQuery("ViolationSchemes/ViolationSchemePackage");

            if (list != null)
                foreach (XmlElement vioScheme in list)
                {
                    XmlNodeList childNodeList = vioScheme.SelectNodes("Comments/PredefinedCommentVO");
                    foreach (XmlElement infoElement in childNodeList)
                    {
                        var obj = new PredefinedComment(infoElement);
                        if (obj.ViolationSchemeID.HasValue && obj.ViolationSchemeID.Value == violationSchemeID)
                        {
                            if (!array.Contains(obj))
                            {
                                array.Add(obj);
                            }
                        }
                    }
                }
            return array;
        }

        /// <summary>
        /// Loads Notices/{noticeId}.xml from the data folder through FileSystemProxy.
        /// </summary>
        public XmlDocument GetNotice(Guid noticeId)
        {
            FileSystemProxy fsp = Facade.RetrieveProxy<FileSystemProxy>();
            return fsp.LoadXmlDataFile(Path.Combine("Notices", noticeId + ".xml"));
        }

        /// <summary>
        /// Sends the notice XML as a multipart part named noticeXml, plus the PNG print image when
        /// given. NoticeNumber, IsAsync, checkPending and the image paths are stored on the context
        /// for PutNoticeComplete. Only one upload runs at a time: while one is pending, this notice
        /// is not sent and the pending context is returned at once, without waiting even when async
        /// is false.
        /// </summary>
        public AsyncRpcContext PutNotice(XmlDocument xmlDoc, byte[] printImage, string noticeNumber, List<string> imagePaths, bool async, bool checkPending)
        {
            AsyncRpcContext context;
            lock (noticeLock)
            {
                //It could be because new request was added while previous one failed 
                //so we dont upload notice again
                if (rpcContext_PutNotice == null)
                {
                    var xmlBytes = Encoding.UTF8.GetBytes(xmlDoc.OuterXml);
                    MultipartBody body = new MultipartBody();
                    body.Files.Add(new GZipUploadFile(xmlBytes, "noticeXml", "text/xml"));

                    if (printImage != null)
                    {
                        body.Files.Add(new UploadFile(printImage, "printImage", "image/png"));
                    }

                    rpcContext_PutNotice = putNoticeClient.SendAsync(body);
                    context = rpcContext_PutNotice;
                    context.StateItems.Add("NoticeNumber", noticeNumber);
                    context.StateItems.Add("IsAsync", async);
                    context.StateItems.Add("checkPending", checkPending);
                    if (imagePaths != null)
                        context.StateItems.Add("NoticeImagePaths", imagePaths);
                }
                else
                {
                    return rpcContext_PutNotice;
                }
            }

            // The wait happens after the lock is released, because PutNoticeComplete must take
            // noticeLock before it reaches SetComplete; waiting while holding the lock would keep
            // the callback from signalling.
            if (!async)
            {
                context.WaitHandle.WaitOne();
            }

            return context;
        }

        /// <summary>
        /// Forces the next GetAvailableComments call to re-read the location XML even for the same
        /// scheme.
        /// </summary>
        public void ResetAvailableComments()
        {
            _predComments = null;
        }

        /// <summary>
        /// The cache holds one scheme at a time, so switching A to B and back to A rebuilds the
        /// list each time. A null result (no current location) leaves the cache null, so the next
        /// call tries again.
        /// </summary>
        public IList<PredefinedComment> GetAvailableComments(Guid violationScheme)
        {
            if (_predComments == null || violationScheme != LastViolationScheme)
            {
                LastViolationScheme = violationScheme;
                _predComments = GetPredefinedComments(violationScheme);
            }
            return _predComments;
        }

        /// <summary>
        /// Records the outcome in PutNoticeSuccess, then on success deletes the saved notice XML
        /// and uploads the notice's photo images. It then releases the context and, if the upload
        /// was queued with checkPending, starts a sync of the remaining stored data. Network status
        /// and license handling follow the same pattern as the number book reload; unexpected
        /// exceptions also raise a shell exception notification.
        /// </summary>
        private void PutNoticeComplete(DebugZestClient zest)
        {
            bool batchUpload = false;
            PutNoticeSuccess = false;
            try
            {
                HttpStatusCode status = zest.CompleteAsync();
                PutNoticeSuccess = status == HttpStatusCode.OK;
                
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException e)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }
                if (ProxyServiceHelper.Unauthorized(e))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                    PutNoticeSuccess = false;
                }
            }
            catch (Exception e)
            {
                DebugLog.WriteException(e);
                SendNotification(new ShellExceptionNotification(e));
                PutNoticeSuccess = false;
            }

            // SendAsync can complete before PutNotice has added the state items. Without taking
            // the lock, the StateItems lookups below could run on an incomplete dictionary.
            lock (noticeLock)
            {
                // Wait until PutNotice has stored the request state items.
            }

            FileSystemProxy fsp = Facade.RetrieveProxy<FileSystemProxy>();
            // The saved copy Notices/Xmls/{noticeNumber}.xml is deleted only after the server
            // accepted the notice; on failure it stays on disk.
            if (PutNoticeSuccess)
            {
                object noticeNumber = rpcContext_PutNotice.StateItems["NoticeNumber"];
                if (noticeNumber != null)
                {
                    var notice_relative_path = Path.Combine("Notices", "Xmls");
                    var notice_rel_path = Path.Combine(notice_relative_path, noticeNumber + ".xml");
                    fsp.DeleteFile(notice_rel_path);
                }
                //PhotoNotice uploading. 
                if (rpcContext_PutNotice.StateItems.ContainsKey("NoticeImagePaths"))
                {
                    object paths = rpcContext_PutNotice.StateItems["NoticeImagePaths"];
                    if (paths != null)
                    {
                        // Each image is uploaded synchronously and its file is deleted only when
                        // PutNoticeImage reports true. A failing or throwing image is logged and
                        // left on disk, and the loop continues with the next path.
                        foreach (string path in (List<string>)paths)
                        {
                            try
                            {
                                var noticeImage = fsp.DeserializeObjectFromFile<NoticeImage>(path);
                                bool success = PutNoticeImage(noticeImage);
                                if (success)
                                {
                                    fsp.DeleteFile(path);
                                }
                            }
                            catch (Exception e)
                            {
                                DebugLog.WriteException(e);
                            }
                        }
                    }
                }
                
            }

            // checkPending was stored as a bool and is read back through its string form. It is
            // honoured whether or not the upload succeeded.
            if (rpcContext_PutNotice != null && Parse.IsTrue(rpcContext_PutNotice.StateItems["checkPending"].ToString()))
                batchUpload = true;

            // SetComplete wakes a synchronous PutNotice caller, and clearing the field lets the
            // next notice upload start.
            if (rpcContext_PutNotice != null)
            {
                rpcContext_PutNotice.SetComplete();
                rpcContext_PutNotice = null;
            }

            //Kick off upload of rest of the storage
            if (batchUpload)
                SendNotification(new Start(false));            
        }
        
        /// <summary>
        /// Lists the files directly inside the reprint folder for the current location's ID,
        /// without subfolders. Returns null when that folder does not exist and an empty list when
        /// it has no files.
        /// </summary>
        public List<EnumerableFile> GetPrintImages()
        {
            FileSystemProxy fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            LocationProxy proxyLocation = Facade.RetrieveProxy<LocationProxy>();
            Location location = proxyLocation.CurrentLocation;

            string relative_path = FileSystemProxy.NoticeReprintRelativePath;

            string noticeReprintPath = fileSystemProxy.GetDataFilePath(Path.Combine(relative_path, location.LocationID.ToString()));

            string[] files = Directory.Exists(noticeReprintPath) ? Directory.GetFiles(noticeReprintPath) : null;
            if (files == null)
                return null;
            List<EnumerableFile> list = new List<EnumerableFile>();
            foreach (string file in files)
            {
                var f = new EnumerableFile(file);
                list.Add(f);
            }
            return list;
        }

        /// <summary>
        /// Returns false without sending when a download is already pending, the network is marked
        /// down, or sending throws. True only means the request went out; the outcome arrives as
        /// notifications from PrintImageDownloadComplete.
        /// </summary>
        public bool DownloadPrintFile(string noticeNum)
        {
            if (printImageDownloadRpcContext != null || !NetworkProxy.GetNetworkStatus())
            {
                return false;
            }
            try
            {
                DebugLog.WriteLine(DebugLevel.Medium, "Searching for noticeNum: {0} in location", noticeNum);
                printImageDownloadRpcContext = downloadPrintImageClient.SendAsync(new {NoticeNum = noticeNum});
            }
            catch(Exception ex)
            {
                DebugLog.WriteException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the reprint root first, then each of its immediate subfolders, including the
        /// Reprint folder that downloads are saved to. Deeper folders are not searched. Returns the
        /// first matching full path or null.
        /// </summary>
        public string FindLocalPrintImageByNoticeNumber(string noticeNum)
        {
            FileSystemProxy proxyFileSystem = Facade.RetrieveProxy<FileSystemProxy>();
            string noticeReprintPath = proxyFileSystem.GetDataFilePath(FileSystemProxy.NoticeReprintRelativePath);

            if (!Directory.Exists(noticeReprintPath))
                return null;

            var noticeFile = FindFileInDir(noticeReprintPath, noticeNum);
            if (noticeFile != null)
                return noticeFile;

            foreach (string dir in Directory.GetDirectories(noticeReprintPath))
            {
                noticeFile = FindFileInDir(dir, noticeNum);
                if (noticeFile != null)
                    return noticeFile;
            } 

            return null;
        }

        /// <summary>
        /// Matches on the notice number followed by a dot, so "123" matches "123.png" or "123.txt"
        /// but not "1234.png"; if several match, the first one GetFiles returns wins.
        /// </summary>
        private string FindFileInDir(string path, string fileName )
        {
            return Directory.GetFiles(path).FirstOrDefault(file => Path.GetFileName(file).StartsWith(fileName + "."));
        }

        /// <summary>
        /// A 404 and an OK response without Data each send an error message. A full OK response is
        /// saved under Reprint/{NoticeNum}, and a PartialContent response is rebuilt by
        /// PrintFileHelper. The resulting file is announced as text or image, and other statuses
        /// send nothing. The finally block clears the pending context on every path, so
        /// DownloadPrintFile can be called again.
        /// </summary>
        private void PrintImageDownloadComplete(ZestClient obj)
        {
            try
            {
                HttpStatusCode responseCode = obj.CompleteAsync();

                if (responseCode == HttpStatusCode.NotFound)
                {
                    //Tell the reprint page that request errored
                    SendNotification(new PrintImageDownloadCompleteNotification("Could not find specified notice number."));
                    return;
                }
                if (responseCode == HttpStatusCode.OK)
                {
                    NoticePrintImageXO printImageXO = obj.GetResponseObject<NoticePrintImageXO>();
                    if (printImageXO.Data == null )
                    {
                        //Tell the reprint page that request errored
                        SendNotification(new PrintImageDownloadCompleteNotification("The specified notice has no print image."));
                        return;
                    }

                    FileSystemProxy proxyFileSystem = Facade.RetrieveProxy<FileSystemProxy>();
                    string noticeReprintPath = Path.Combine(proxyFileSystem.GetDataFilePath(FileSystemProxy.NoticeReprintRelativePath), "Reprint");

                    if (!Directory.Exists(noticeReprintPath))
                    {
                        Directory.CreateDirectory(noticeReprintPath);
                    }

                    // The file is written without an extension first, because its type is only
                    // known after the parse attempt below.
                    string filePath = Path.Combine(noticeReprintPath, printImageXO.NoticeNum);

                    // File.Create replaces any existing file of the same name.
                    using (BinaryWriter writer = new BinaryWriter(File.Create(filePath)))
                    {
                        writer.Write(printImageXO.Data);
                    }

                    try
                    {
                        // Used only as a test: if the data loads as a print file it is treated as
                        // text, and any exception makes the same bytes be treated as a PNG image.
                        PrintFile.CreateFromFile(filePath);
                        
                        File.Move(filePath, filePath + ".txt");
                        filePath = filePath + ".txt";
                        SendNotification(new PrintTextNotification(filePath));
                    }
                    catch(Exception)
                    {
                        File.Move(filePath, filePath + ".png");
                        filePath = filePath + ".png";
                        SendNotification(new PrintImageNotification(filePath));
                    }
                }
                else if (responseCode == HttpStatusCode.PartialContent)
                {
                    NoticePrintImageDataXO printImageData = obj.GetResponseObject<NoticePrintImageDataXO>();
                    string imagePath = PrintFileHelper.CreatePrintImage(printImageData);
                    if (imagePath != null)
                    {
                        // PrintFileHelper signals a text print file by the .txt extension;
                        // anything else is announced as an image.
                        if(imagePath.EndsWith(".txt"))
                        {
                             SendNotification(new PrintTextNotification(imagePath));
                        }
                        else
                        {
                            SendNotification(new PrintImageNotification(imagePath));
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                // Unlike the other callbacks, a WebException here marks the network down and
                // always logs.
                NetworkProxy.SetNetworkStatus(false);

                DebugLog.WriteException(webException);
                SendNotification(new PrintImageDownloadCompleteNotification("Could not connect to server."));
            }
            catch(Exception ex)
            {
                DebugLog.WriteException(ex);
                SendNotification(new PrintImageDownloadCompleteNotification("An error occured when searching for notice."));
            }
            finally
            {
                printImageDownloadRpcContext = null;
            }
        }

        /// <summary>
        /// Blocks until the server answers. Returns true only for HTTP 200 with a response body
        /// equal to "true" ignoring case; any other status, body or exception returns false, so
        /// PutNoticeComplete keeps the image file.
        /// </summary>
        public bool PutNoticeImage(NoticeImage image)
        {
            
            try
            {
                DebugLog.WriteLine(DebugLevel.Medium, "Uploading image:{1} for notice: {0}", image.NoticeID, image.NoticeImageID);

                HttpStatusCode status = putImageClient.Send(image);
                if (status == HttpStatusCode.OK)
                {
                    string result = putImageClient.ResponseText;
                    DebugLog.WriteLine(DebugLevel.Low, "Uploaded image:{1} for notice: {0}, result = {2}", image.NoticeID, image.NoticeImageID, result);

                    return result != null && result.ToLower() == "true";
                }
                else
                {

                    DebugLog.WriteLine(DebugLevel.Error, "Upload image:{1} for notice: {0}, HTTP Fail, Status = {2}", image.NoticeID, image.NoticeImageID, status);
                    return false;

                }
            }
            catch (Exception e)
            {
                DebugLog.WriteLine(DebugLevel.Critical, "Failed uploading image:{1} for notice: {0}", image.NoticeID, image.NoticeImageID);
                DebugLog.WriteException(e);
                return false;
            }
        }

        /// <summary>
        /// Blocks while the server receives the notice numbers, and returns the array it sends
        /// back. The HTTP status is not checked here. A WebException marks the network down and is
        /// rethrown; any other exception also reaches the caller.
        /// </summary>
        public string[] ReturnMissingNotices(string[] noticeNums)
        {
            try
            {
                _noticesUploadedZestClient.Send(noticeNums);
                return _noticesUploadedZestClient.GetResponseObject<string[]>();
                
            }
            catch (WebException e)
            {
                DebugLog.WriteException(e);
                NetworkProxy.SetNetworkStatus(false);
                throw;
            }
        }
    }

    /// <summary>
    /// Thrown by GetNextNoticeNumber when the number book is still exhausted after a synchronous
    /// reload attempt.
    /// </summary>
    public class NoticeNumbersExceededException : Exception
    {
        public NoticeNumbersExceededException()
        {
        }

        public NoticeNumbersExceededException(string message) : base(message)
        {
        }

        public NoticeNumbersExceededException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
