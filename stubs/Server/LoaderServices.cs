// Stands in for the loader's server side: ping.ashx (and its GPS upload), the licence server (LicenseService.asmx,
// LoaderService.asmx) and the installer download. The licence server ALWAYS refuses: no password, no version, no file.
using System;
using System.Xml;

namespace PriroDorServer
{
    internal sealed class LoaderServices
    {
        public const string ServerName = "PriroDorServer";
        public const string ServiceVersion = "1.38";

        private const string SoapEnvelope11 = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly Server _server;

        public LoaderServices(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            _server.Route("ping.ashx", Ping);
            _server.Route("Ping.ashx/UploadGpsData", UploadGpsData);
            _server.Route("OpenServices/LicenseService.asmx", LicenseService);
            _server.Route("Services/LoaderService.asmx", LoaderService);
            _server.Route("Services/DeviceProxyService.ashx/DownloadBigFile", x => x.Unauthorized());
        }

        /// <summary>
        /// POST <c>ping=&lt;text&gt;[&amp;gps-lat=..&amp;gps-lon=..]</c> → 200 text/plain <c>&lt;text&gt;|&lt;UTC time&gt;|&lt;server name&gt;|&lt;version&gt;</c>.
        /// NetworkManager only looks for the ping text; NetworkProxy splits on '|' for time, name and version.
        /// </summary>
        private void Ping(Exchange x)
        {
            string ping = x["ping"] ?? "";
            string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
            x.Answer(200, "text/plain; charset=utf-8", ping + "|" + now + "|" + ServerName + "|" + ServiceVersion);
        }

        /// <summary>Multipart, file part <c>gpsData</c> (gzip JSON ArrayOfGPSData) → stored under uploads/gps.</summary>
        private void UploadGpsData(Exchange x)
        {
            var part = x.GetPart("gpsData");
            if (part == null)
            {
                x.Answer(400, "text/plain", "gpsData missing");
                return;
            }
            lock (_server.DataLock)
                _server.Store("uploads/gps", (x.DeviceId ?? "unknown") + "-" + _server.UploadName(".json"), part.Data);
            x.Answer(200, "text/plain", "true");
        }

        /// <summary>
        /// SOAP 1.1 <c>VerifyDeviceAndCode(deviceId, validationCode)</c>: a proper response whose result element is
        /// absent, which SoapHttpClientProtocol reads as a null password. Never a password.
        /// </summary>
        private void LicenseService(Exchange x)
        {
            XmlElement call = ReadSoapCall(x);
            if (call == null || call.LocalName != "VerifyDeviceAndCode")
            {
                SoapFault(x, "Server did not recognize the request.");
                return;
            }
            string envelopeNs = call.OwnerDocument.DocumentElement.NamespaceURI;
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                         "<soap:Envelope xmlns:soap=\"" + envelopeNs + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                         "<soap:Body><VerifyDeviceAndCodeResponse xmlns=\"" + call.NamespaceURI + "\" /></soap:Body></soap:Envelope>";
            x.Answer(200, (envelopeNs == SoapEnvelope11 ? "text/xml" : "application/soap+xml") + "; charset=utf-8", xml);
        }

        /// <summary><c>UpdatePassword</c>, <c>CheckVersion</c>, <c>GetFile</c>: HTTP 401 whatever the credentials.</summary>
        private void LoaderService(Exchange x)
        {
            x.Unauthorized();
        }

        private static XmlElement ReadSoapCall(Exchange x)
        {
            if (x.Body.Length == 0)
                return null;
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(x.BodyText);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if (node is XmlElement && ((XmlElement)node).LocalName == "Body")
                        foreach (XmlNode call in node.ChildNodes)
                            if (call is XmlElement)
                                return (XmlElement)call;
                }
            }
            catch (XmlException)
            {
            }
            return null;
        }

        private static void SoapFault(Exchange x, string message)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                         "<soap:Envelope xmlns:soap=\"" + SoapEnvelope11 + "\"><soap:Body><soap:Fault>" +
                         "<faultcode>soap:Client</faultcode><faultstring>" + System.Security.SecurityElement.Escape(message) +
                         "</faultstring></soap:Fault></soap:Body></soap:Envelope>";
            x.Answer(500, "text/xml; charset=utf-8", xml);
        }
    }
}
