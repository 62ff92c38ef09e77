// Stands in for the back end's common proxy services (users, routes, type lists, print templates, scofflaw actions,
// location packages, activity, debug log, blobs): versioned XML downloads served from the data folder, uploads stored there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PriroDorServer
{
    internal sealed class CommonServices
    {
        private readonly Server _server;

        public CommonServices(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            _server.Route("Services/UserProxyService.ashx/CheckUsersXml", x => ServeVersioned(x, "Users.xml", x["x_serial"]));
            _server.Route("Services/RouteProxyService.ashx/CheckRoutesXml", x => ServeVersioned(x, "Routes.xml", x["x_serial"]));
            _server.Route("Services/TypeListProxyService.ashx/CheckTypeListsXml", x => ServeVersioned(x, "TypeLists.xml", x["x_serial"]));
            _server.Route("Services/PrintTemplateProxyService.ashx/CheckPrintTemplatesXml", x => ServeVersioned(x, "PrintTemplates.xml", x["x_serial"]));
            // ActionsProxy posts "_serial", not "x_serial".
            _server.Route("Services/ParkerProxyService.ashx/CheckActionsXml", x => ServeVersioned(x, "Actions.xml", x["_serial"]));
            _server.Route("Services/LocationProxyService.ashx/CheckLocationPackage", CheckLocationPackage);
            _server.Route("Services/ActivityProxyService.ashx/PutEvents", PutEvents);
            _server.Route("Services/DeviceProxyService.ashx/PutDebugLog", PutDebugLog);
            _server.Route("Services/BlobProxyService.ashx/GetBlob", GetBlob);
        }

        /// <summary>
        /// The x_serial protocol: the file's version is its root's <c>x-serial</c> attribute. 304 (no body) when the
        /// client already holds it, else 200 text/xml with the file and an <c>x-serial</c> header. Never 304 to 0.
        /// </summary>
        private void ServeVersioned(Exchange x, string file, string clientSerial)
        {
            string path = _server.DataPath(file);
            if (!File.Exists(path))
            {
                x.Status(404);
                return;
            }
            string text = File.ReadAllText(path);
            long serial = ReadSerial(text);
            long known;
            long.TryParse(clientSerial, out known);
            if (known != 0 && known == serial)
            {
                x.Status(304);
                return;
            }
            x.Answer(200, "text/xml; charset=utf-8", text, new Dictionary<string, string> { { "x-serial", serial.ToString() } });
        }

        internal static long ReadSerial(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            long serial;
            long.TryParse(doc.DocumentElement.GetAttribute("x-serial"), out serial);
            return serial;
        }

        /// <summary>POST <c>locationId</c>, <c>fileVersion</c> → 304, or 200 text/xml of Locations/&lt;id&gt;.xml (its
        /// root carries <c>x-serial="N"</c>); 404 for a location the data folder lacks.</summary>
        private void CheckLocationPackage(Exchange x)
        {
            Guid id;
            if (!Guid.TryParse(x["locationId"] ?? "", out id))
            {
                x.Status(400);
                return;
            }
            ServeVersioned(x, Path.Combine("Locations", id + ".xml"), x["fileVersion"]);
        }

        /// <summary>text/json (gzip) ArrayOfActivityVO → stored under uploads/activity.</summary>
        private void PutEvents(Exchange x)
        {
            lock (_server.DataLock)
                _server.Store("uploads/activity", x.DeviceId + "-" + _server.UploadName(".json"), x.Body);
            x.Answer(200, "text/json", "true");
        }

        /// <summary>Multipart, file part <c>logData</c> (gzip text) → stored under uploads/debuglog.</summary>
        private void PutDebugLog(Exchange x)
        {
            var part = x.GetPart("logData");
            lock (_server.DataLock)
                _server.Store("uploads/debuglog", x.DeviceId + "-" + _server.UploadName(".txt"), part == null ? new byte[0] : part.Data);
            x.Answer(200, "text/plain", "true");
        }

        /// <summary>POST <c>blobID</c> → 200 text/xml BlobVO (Data base64) from Blobs/&lt;id&gt;[.ext]; 500 for an unknown
        /// blob, which BlobProxy takes as a broken image and does not ask for again.</summary>
        private void GetBlob(Exchange x)
        {
            Guid id;
            string file = null;
            var dir = _server.DataPath("Blobs");
            if (Guid.TryParse(x["blobID"] ?? "", out id) && Directory.Exists(dir))
                foreach (var candidate in Directory.GetFiles(dir, id + "*"))
                    file = candidate;
            if (file == null)
            {
                x.Answer(500, "text/plain", "Blob not found");
                return;
            }
            var modified = File.GetLastWriteTimeUtc(file);
            var xml = new XmlDocument();
            var root = xml.AppendChild(xml.CreateElement("BlobVO"));
            Add(root, "BlobID", id.ToString());
            Add(root, "RowCreated", XmlConvert.ToString(modified, XmlDateTimeSerializationMode.Utc));
            Add(root, "RowModified", XmlConvert.ToString(modified, XmlDateTimeSerializationMode.Utc));
            Add(root, "RowStatus", "1");
            Add(root, "BlobTypeID", "1");
            Add(root, "Data", Convert.ToBase64String(File.ReadAllBytes(file)));
            Add(root, "SourceFileName", Path.GetFileName(file));
            x.Xml(xml.OuterXml);
        }

        internal static void Add(XmlNode parent, string name, string value)
        {
            var doc = parent as XmlDocument ?? parent.OwnerDocument;
            var e = doc.CreateElement(name);
            e.InnerText = value ?? "";
            parent.AppendChild(e);
        }
    }
}
