/*
 * Keeps a local copy of the server's print templates and serves single templates from it.
 * LoadPrintTemplatesAsync sends the stored file version to the server; LoadPrintTemplatesComplete
 * saves a new document and its serial on 200, otherwise refreshes the file timestamp, and reports
 * the outcome through LoadedPrintTemplatesNotification. The Get*PrintTemplate methods look a
 * template up by ID, scanning the saved XML with a forward-only reader and rebuilding its layout
 * as a string, and each remembers the last template it returned. The download outcome is also
 * passed to NetworkProxy as network status.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using Cybelor.EvraRen.Utility;
using System.IO;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class PrintTemplateProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        #region Constants

        /// <summary>
        /// File name that FileSystemProxy maps to a full data path and whose version and timestamp
        /// it keeps.
        /// </summary>
        private const string PATH = "PrintTemplates.xml";

        /// <summary>
        /// Built-in receipt layout returned by GetEventPrintTemplate when no template ID is given.
        /// Because the string is verbatim, its backslash sequences are stored as literal
        /// characters, and the text, field and if elements are interpreted by whatever consumes
        /// LayoutXML.
        /// </summary>
        public const string PRINT_TEMPLATE = @"<?xml version='1.0' encoding='utf-8' ?>
                <root>
                  <config>
                    <pagelength>0</pagelength>
                    <pagewidth>300</pagewidth>
                  </config>
                  <templates>
                    <template name='Payment Receipt'>
                      <text>\x1Bk1\r\n</text>
                      <text>* * * * Receipt * * * *\r\n</text>
                      <text>Place Face Up On Dash\r\n</text>
                      <text>\r\n</text>
                      <field>/root/header/location</field>
                      <text>\r\n\r\nTime:</text>
                      <field>/root/header/date_time</field>
                      <text>\r\n\r\nParking Fee:</text>
                      <field format='{0,7:C}'>//TotalFee</field>
                      <if expr='//TotalValidation' cond='NE' value=''>
                        <text>\r\nDiscount:</text>
                        <field format='{0,7:C}'>//validation/discount</field>
                        <text>\r\n_______________________</text>
                        <text>\r\n\x1BU1Amount Due:</text>
                        <field format='{0,7:C}'>//TotalAmountPaid</field>
                      </if>
                      <text>\r\n\r\nParking Expires:\r\n</text>
                      <field format='{0:HH mm ss}'>//Expires</field>
                      <text>\r\n\r\n\x1BU0\x1Bk5</text>

                      <!-- if there is a balance then this is from either a PPCard or Validation -->
                      <if expr='//extra/usesleft' cond='NE' value=''>
                        <text>VIP Access\r\n</text>
                      </if>

                      <!-- do we have a name? If so throw it on the receipt -->
                      <if expr='//NameOnCard' cond='NE' value=''>
                          <text>\r\nCard Holder:</text>
                          <field>//CardHolder</field>
                      </if>

                      <if expr='//First4' cond='NE' value=''>
                        <text>\r\nAcc. Number: </text>
                        <field>//First4</field>
                        <text>****</text>
                        <field>//Last4</field>
                      </if>
                            
                      <!-- If there is an expiration data (real credit card) then print it -->
                      <if expr='//CardExp' cond='NE' value='0/0'>
                        <text>\r\nCard Expires:</text>
                        <field>//CardExp</field>
                      </if>

                      <if expr='//First4' cond='EQ' value=''>
                        <text>\r\nCASH</text>
                      </if>

                      <!-- print a balance if there is one -->
                      <if expr='//extra/usesleft' cond='exists'>
                        <text>\r\nBalance:</text>
                        <field>//extra/usesleft</field>
                      </if>
                      <text>\r\n</text>
                      <text>\r\n\r\n\x1Bk1 Place Face Up On Dash\r\n</text>
                      <text>* * * * Receipt * * * *\r\n</text>
                      <text>\r\n\r\n\r\n\r\n\r\n\r\n</text>
                    </template>
                  </templates>
                </root>";

        #endregion

        #region Fields

        /// <summary>
        /// One client reused for every download; its callback is LoadPrintTemplatesComplete.
        /// </summary>
        private readonly ZestClient _zest_DownloadPrintTemplates;

        /// <summary>
        /// Context of the download in progress; while it is set, LoadPrintTemplatesAsync hands it
        /// back instead of starting another request.
        /// </summary>
        private AsyncRpcContext _rpcContext_LoadPrintTemplatesComplete;

        #endregion

        #region Constructors

        public PrintTemplateProxy()
        {
            // Both OK and NotModified are accepted; the callback saves the body only for OK and
            // otherwise just refreshes the file timestamp.
            _zest_DownloadPrintTemplates = new ZestClient
            {
                Callback = LoadPrintTemplatesComplete,
                Accept = new string[] { "text/xml" },
                ExpectedReturnCodes = new[] { System.Net.HttpStatusCode.OK, System.Net.HttpStatusCode.NotModified }
            };

            ProxyServiceHelper.SetupZestClient(
                _zest_DownloadPrintTemplates,
                "Services/PrintTemplateProxyService.ashx/CheckPrintTemplatesXml");
        }

        #endregion

        /// <summary>
        /// Sends the version stored for the local file as x_serial.
        /// </summary>
        public AsyncRpcContext LoadPrintTemplatesAsync()
        {
            if (_rpcContext_LoadPrintTemplatesComplete != null)
                return _rpcContext_LoadPrintTemplatesComplete;

            var fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            var serial = fileSystemProxy.GetFileVersion(PATH);
            return _rpcContext_LoadPrintTemplatesComplete = _zest_DownloadPrintTemplates.SendAsync(new { x_serial = serial });
        }

        /// <summary>
        /// Completion callback: on success, or when the local copy is still fresh after a network
        /// error, it completes and clears the context and reports success. An unauthorized reply or
        /// an expired local copy ends instead with a license or failure notification.
        /// </summary>
        private void LoadPrintTemplatesComplete(ZestClient zest)
        {
            var fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            var fullFilename = fileSystemProxy.GetDataFilePath(PATH);

            try
            {
                // Returns the HTTP status; failures thrown as WebException are handled below.
                var response = zest.CompleteAsync();

                if (response == HttpStatusCode.OK)
                {
                    var xml = zest.ResponseXml;
                    // Saved first; the root element's x-serial attribute then becomes the stored
                    // version sent with the next request.
                    xml.Save(fullFilename);
                    if (xml.DocumentElement != null)
                    {
                        var serial = long.Parse(xml.DocumentElement.GetAttribute("x-serial"));
                        fileSystemProxy.SetFileVersion(PATH, serial);
                    }
                }
                else
                {
                    // Any other accepted status, such as NotModified, keeps the file and only
                    // marks it as checked now.
                    fileSystemProxy.UpdateFileTimestamp(PATH);
                }
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                // SetNetworkStatus returns true only on a transition, so the exception is logged
                // once per outage.
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);

                // An unauthorized reply reports an invalid license and returns without completing
                // or clearing the context.
                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }

                // if the last date stamp of print templates is expired we should not allow device to work
                var lastDownload = fileSystemProxy.GetDataFileDateStamp(PATH);
                // The local copy stays usable only if it was downloaded within
                // LOCAL_FILE_EXPIRE_DAYS; a copy exactly at that age fails because the comparison
                // is strict, and so does a missing date stamp.
                if (!lastDownload.HasValue ||
                    !(lastDownload > DateTime.Now.AddDays(-GlobalConstants.LOCAL_FILE_EXPIRE_DAYS)))
                {
                    SendNotification(new LoadedPrintTemplatesNotification(false));
                    return;
                }
            }

            // Reached after a download or a tolerated network error; clearing the context lets the
            // next LoadPrintTemplatesAsync start a new download.
            if (_rpcContext_LoadPrintTemplatesComplete != null)
            {
                _rpcContext_LoadPrintTemplatesComplete.SetComplete();
                _rpcContext_LoadPrintTemplatesComplete = null;
            }

            SendNotification(new LoadedPrintTemplatesNotification(true));
        }

        #region Public Methods

        /// <summary>
        /// One cache slot per template kind; a getter returns its slot when the ID matches,
        /// otherwise it rereads the file and replaces the slot, even with null.
        /// </summary>
        private PrintTemplate _lastNoticePrintTemplate;
        private PrintTemplate _lastEventPrintTemplate;
        private PrintTemplate _inventoryPrintTemplate;
        private PrintTemplate _lastCollectionPrintTemplate;

        public PrintTemplate GetNoticePrintTemplate(Guid? printTemplateID)
        {
            if (!printTemplateID.HasValue)
                return null;

            if (_lastNoticePrintTemplate != null && _lastNoticePrintTemplate.PrintTemplateID == printTemplateID)
                return _lastNoticePrintTemplate;

            _lastNoticePrintTemplate = GetPrintTemplateByID(printTemplateID.Value);
            return _lastNoticePrintTemplate;
        }

        public PrintTemplate GetInventoryPrintTemplate(Guid? printTemplateID)
        {
            if (!printTemplateID.HasValue)
                return null;

            if (_inventoryPrintTemplate != null && _inventoryPrintTemplate.PrintTemplateID == printTemplateID)
                return _inventoryPrintTemplate;

            _inventoryPrintTemplate = GetPrintTemplateByID(printTemplateID.Value);
            return _inventoryPrintTemplate;
        }

        public PrintTemplate GetEventPrintTemplate(Guid? printTemplateID)
        {
            // Without an ID the event getter falls back to the built-in receipt layout, creating a
            // new instance on each call, whereas the other getters return null.
            if (!printTemplateID.HasValue)
                return new PrintTemplate() { LayoutXML = PRINT_TEMPLATE, Name = "Payment Receipt" };

            if (_lastEventPrintTemplate != null && _lastEventPrintTemplate.PrintTemplateID == printTemplateID)
                return _lastEventPrintTemplate;

            _lastEventPrintTemplate = GetPrintTemplateByID(printTemplateID.Value);
            return _lastEventPrintTemplate;
        }

        public PrintTemplate GetCollectionBoxPrintTemplate(Guid? printTemplateID)
        {
            if (!printTemplateID.HasValue)
                return null;

            if (_lastCollectionPrintTemplate != null && _lastCollectionPrintTemplate.PrintTemplateID == printTemplateID)
                return _lastCollectionPrintTemplate;

            _lastCollectionPrintTemplate = GetPrintTemplateByID(printTemplateID.Value);
            return _lastCollectionPrintTemplate;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Scans the PrintTemplates elements in document order and returns the first whose
        /// PrintTemplateID attribute matches, with its layout; returns null when the file is absent
        /// or nothing matches.
        /// </summary>
        private PrintTemplate GetPrintTemplateByID(Guid printTemplateID)
        {
            var fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
            var fullfilename = fileSystemProxy.GetDataFilePath(PATH);

            if (!File.Exists(fullfilename))
                return null;

            using (var reader = XmlReader.Create(fullfilename))
            {
                // ReadToFollowing leaves the reader on the element so its attributes can be read
                // next; for a non-matching element, the next call moves past its content.
                while (reader.ReadToFollowing("PrintTemplates"))
                {
                    var printTemplate = ReadTemplateAttributes(reader, printTemplateID);
                    if (printTemplate.PrintTemplateID == printTemplateID)
                    {
                        printTemplate.LayoutXML = ReadLayout(reader);
                        return printTemplate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the known attributes of the current element into a new template and ignores all
        /// others; Convert.ToInt32 and the Guid constructor throw on malformed values.
        /// </summary>
        private static PrintTemplate ReadTemplateAttributes(XmlReader reader, Guid templateID)
        {
            var printTemplate = new PrintTemplate();

            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "PrintTemplateID":
                        {
                            printTemplate.PrintTemplateID = new Guid(reader.Value);
                            break;
                        }
                    case "Name":
                        {
                            printTemplate.Name = reader.Value;
                            break;
                        }
                    case "OrgID":
                        {
                            printTemplate.OrgID = Convert.ToInt32(reader.Value);
                            break;
                        }
                    case "OrgUnitID":
                        {
                            printTemplate.OrgUnitID = reader.Value;
                            break;
                        }
                    case "PrintTemplateTypeID":
                        {
                            printTemplate.PrintTemplateTypeID = Convert.ToInt32(reader.Value);
                            break;
                        }
                    case "PrintRenderTypeID":
                        {
                            printTemplate.PrintRenderTypeID = Convert.ToInt32(reader.Value);
                            break;
                        }
                }
            }

            return printTemplate;
        }

        /// <summary>
        /// Rebuilds the XML of the next root element, starting from the current position, and stops
        /// at the first root end tag; returns null if no root follows or the document ends first.
        /// </summary>
        private static string ReadLayout(XmlReader reader)
        {
            var sb = new StringBuilder();

            // position to LayoutXML of current template
            if (!reader.ReadToFollowing("root"))
                return null;

            do
            {
                // Only elements, text and end tags are copied; comments, CDATA and whitespace
                // nodes are dropped.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            sb.Append("<" + reader.Name);

                            // Read before moving to the attributes, because once the reader sits
                            // on an attribute, IsEmptyElement no longer describes the element.
                            var isEmptyElement = reader.IsEmptyElement;
                            while (reader.MoveToNextAttribute())
                            {
                                // Attributes are written as name = "value" with spaces around the
                                // equals sign, and their values do not pass through ReplaceChars.
                                sb.Append(" " + reader.Name + " = \"" + reader.Value + "\" ");
                            }

                            sb.Append(isEmptyElement ? "/>" : ">");
                            break;
                        }
                    case XmlNodeType.Text:
                        {
                            // The reader returns text unescaped, so it is escaped again to keep
                            // the rebuilt string well-formed XML.
                            sb.Append(ReplaceChars(reader.Value));
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            sb.Append("</" + reader.Name);
                            sb.Append(">");

                            // Ends at the first root end tag, so only this template's layout is
                            // returned.
                            if (reader.Name == "root")
                                return sb.ToString();

                            break;
                        }
                }
            } while (reader.Read());

            return null;
        }

        /// <summary>
        /// Escapes &amp;, &lt;, &gt; and double quotes; e.g. a&lt;b &amp; "c" becomes a&amp;lt;b
        /// &amp;amp; &amp;quot;c&amp;quot;. Apostrophes are left unchanged.
        /// </summary>
        private static string ReplaceChars(string str)
        {
            var searchChars = new StringBuilder();
            foreach (var c in str)
            {
                if (c == '&')
                {
                    searchChars.Append("&amp;");
                }
                else if (c == '<')
                {
                    searchChars.Append("&lt;");
                }
                else if (c == '>')
                {
                    searchChars.Append("&gt;");
                }
                else if (c == '"')
                {
                    searchChars.Append("&quot;");
                }
                else
                {
                    searchChars.Append(c);
                }
            }

            return searchChars.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Body is the success flag: true after a download or a tolerated network error, false when the
    /// local copy has expired.
    /// </summary>
    public class LoadedPrintTemplatesNotification : Notification
    {
        #region Constructors

        public const string NAME = "Proxy/PrintTemplates/Loaded_PrintTemplates";

        public LoadedPrintTemplatesNotification(bool success)
            : base(NAME, success)
        { }

        #endregion

        #region Properties

        public bool Success
        {
            get { return (bool)Body; }
            set { Body = value; }
        }

        #endregion
    }
}
