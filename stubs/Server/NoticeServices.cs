// Stands in for the back end's notice services (NoticeProxyService): uploaded notices and images kept under notices/,
// the notice-number books handed out from notice-book.xml.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace PriroDorServer
{
    internal sealed class NoticeServices
    {
        private readonly Server _server;

        public NoticeServices(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            const string svc = "Services/NoticeProxyService.ashx/";
            _server.Route(svc + "PutNotice", PutNotice);
            _server.Route(svc + "PutNoticeImage", PutNoticeImage);
            _server.Route(svc + "DownloadPrintImage", DownloadPrintImage);
            _server.Route(svc + "ReorderNoticeBookNumbers", ReorderNoticeBookNumbers);
            _server.Route(svc + "ReturnMissingNoticeNums", ReturnMissingNoticeNums);
        }

        /// <summary>Multipart: <c>noticeXml</c> (gzip XML, root/Notice/NoticeNum) and optional <c>printImage</c> (PNG) →
        /// notices/&lt;NoticeNum&gt;.xml and .png.</summary>
        private void PutNotice(Exchange x)
        {
            var xml = x.GetPart("noticeXml");
            if (xml == null)
            {
                x.Answer(400, "text/plain", "noticeXml missing");
                return;
            }
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(xml.Data).TrimStart('\uFEFF'));
            var num = doc.SelectSingleNode("//NoticeNum");
            if (num == null || num.InnerText.Trim().Length == 0)
            {
                x.Answer(400, "text/plain", "NoticeNum missing");
                return;
            }
            string name = num.InnerText.Trim();
            lock (_server.DataLock)
            {
                _server.Store("notices", name + ".xml", xml.Data);
                var image = x.GetPart("printImage");
                if (image != null)
                    _server.Store("notices", name + ".png", image.Data);
            }
            x.Answer(200, "text/plain", "true");
        }

        /// <summary>text/json (gzip) NoticeImage → notices/images/&lt;NoticeID&gt;-&lt;name&gt;.json, with ImageData (base64 or
        /// a byte array) also written out as the image file. Answers "true".</summary>
        private void PutNoticeImage(Exchange x)
        {
            var image = (JObject)InventoryServices.ParseJson(x.BodyText);
            string noticeId = (string)image["NoticeID"] ?? "unknown";
            string name = Path.GetFileName((string)image["ImageName"] ?? (string)image["NoticeImageID"] ?? _server.UploadName(".jpg"));
            var data = image["ImageData"];
            lock (_server.DataLock)
            {
                _server.Store("notices/images", noticeId + "-" + name + ".json", x.Body);
                if (data != null && data.Type == JTokenType.String)
                    _server.Store("notices/images", noticeId + "-" + name, Convert.FromBase64String((string)data));
                else if (data != null && data.Type == JTokenType.Array)
                    _server.Store("notices/images", noticeId + "-" + name, data.Select(b => (byte)(int)b).ToArray());
            }
            x.Answer(200, "text/plain", "true");
        }

        /// <summary><c>NoticeNum</c> → 200 NoticePrintImageXO (its stored print image), or 206 NoticePrintImageDataXO (the
        /// notice XML, for the client to render), or 404 for a notice the server does not hold.</summary>
        private void DownloadPrintImage(Exchange x)
        {
            string num = Path.GetFileName((x["NoticeNum"] ?? "").Trim());
            string xmlPath = _server.DataPath("notices", num + ".xml");
            string pngPath = _server.DataPath("notices", num + ".png");
            lock (_server.DataLock)
            {
                if (num.Length == 0 || !File.Exists(xmlPath))
                {
                    x.Answer(404, "text/plain", "Notice not found");
                    return;
                }
                var notice = new XmlDocument();
                notice.LoadXml(Encoding.UTF8.GetString(File.ReadAllBytes(xmlPath)).TrimStart('\uFEFF'));
                string noticeId = Text(notice, "//Notice/NoticeID");
                string locationId = Text(notice, "//Notice/LocationID");
                if (File.Exists(pngPath))
                {
                    x.Xml(new XElement("NoticePrintImageXO",
                        new XElement("Data", Convert.ToBase64String(File.ReadAllBytes(pngPath))),
                        new XElement("NoticeID", noticeId), new XElement("NoticeNum", num),
                        new XElement("LocationID", locationId)).ToString(SaveOptions.DisableFormatting));
                    return;
                }
                x.Xml(new XElement("NoticePrintImageDataXO",
                    new XElement("XmlData", notice.OuterXml),
                    new XElement("NoticeID", noticeId), new XElement("NoticeNum", num),
                    new XElement("LocationID", locationId)).ToString(SaveOptions.DisableFormatting), 206);
            }
        }

        /// <summary>→ OrgExtensionsVO: the next book of notice numbers from notice-book.xml, which then moves on a book.</summary>
        private void ReorderNoticeBookNumbers(Exchange x)
        {
            lock (_server.DataLock)
            {
                var path = _server.DataPath("notice-book.xml");
                var book = XElement.Load(path);
                long next = (long)book.Attribute("NextNoticeNumber");
                int size = (int)book.Attribute("BookSize");
                book.SetAttributeValue("NextNoticeNumber", next + size);
                book.Save(path);
                x.Xml(new XElement("OrgExtensionsVO",
                    new XElement("OrgID", (string)book.Attribute("OrgID")),
                    new XElement("NoticeNumber", next.ToString(CultureInfo.InvariantCulture)),
                    new XElement("NoticeNumberBookSize", size),
                    new XElement("NoticeNumberBookRorderPoint", (int)book.Attribute("ReorderPoint"))).ToString(SaveOptions.DisableFormatting));
            }
        }

        /// <summary>text/json (gzip) string[] of notice numbers → ArrayOfString of those the server does not hold.</summary>
        private void ReturnMissingNoticeNums(Exchange x)
        {
            var asked = InventoryServices.ParseJson(x.BodyText).Select(t => (string)t).ToList();
            XElement missing;
            lock (_server.DataLock)
                missing = new XElement("ArrayOfString", asked.Where(n => !File.Exists(_server.DataPath("notices", Path.GetFileName(n ?? "") + ".xml")))
                    .Select(n => new XElement("string", n)));
            x.Xml(missing.ToString(SaveOptions.DisableFormatting));
        }

        private static string Text(XmlDocument doc, string xpath)
        {
            var node = doc.SelectSingleNode(xpath);
            return node == null ? Guid.Empty.ToString() : node.InnerText.Trim();
        }
    }
}
