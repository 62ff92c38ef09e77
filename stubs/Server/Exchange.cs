// Stands in for the back end's ASP.NET request/response plumbing: one HTTP exchange (form, multipart, gzip, Basic auth).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace PriroDorServer
{
    /// <summary>A part of a multipart/form-data body.</summary>
    public sealed class Part
    {
        public string Name;
        public string FileName;
        public string ContentType;
        public byte[] Data;
    }

    /// <summary>One request and its answer.</summary>
    public sealed class Exchange
    {
        private readonly HttpListenerContext _context;
        private NameValueCollection _form;
        private List<Part> _parts;

        public Exchange(HttpListenerContext context, string path)
        {
            _context = context;
            Path = path;
            ContentType = context.Request.ContentType ?? "";
            using (var ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                Body = Gunzip(ms.ToArray());
            }
            ReadCredentials(context.Request.Headers["Authorization"]);
        }

        /// <summary>The path after the prefix, as sent.</summary>
        public string Path { get; private set; }

        /// <summary>The body, un-gzipped when it starts with the gzip magic (the client may not send Content-Encoding).</summary>
        public byte[] Body { get; private set; }

        public string ContentType { get; private set; }
        public string DeviceId { get; private set; }
        public string Password { get; private set; }
        public HttpListenerRequest Request { get { return _context.Request; } }

        public bool HasCredentials
        {
            get { return !string.IsNullOrEmpty(DeviceId) && !string.IsNullOrEmpty(Password); }
        }

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(Body); }
        }

        /// <summary>Form fields of a urlencoded body, plus the query string.</summary>
        public NameValueCollection Form
        {
            get
            {
                if (_form == null)
                {
                    _form = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                    _form.Add(HttpUtility.ParseQueryString(_context.Request.Url.Query));
                    if (ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                        _form.Add(HttpUtility.ParseQueryString(Encoding.ASCII.GetString(Body)));
                    foreach (var part in Parts)
                        if (part.FileName == null)
                            _form[part.Name] = Encoding.ASCII.GetString(part.Data);
                }
                return _form;
            }
        }

        public string this[string field]
        {
            get { return Form[field]; }
        }

        /// <summary>Parts of a multipart body (header lines may end in LF or CRLF, as MultipartBody writes them).</summary>
        public List<Part> Parts
        {
            get
            {
                if (_parts == null)
                    _parts = ParseMultipart();
                return _parts;
            }
        }

        public Part GetPart(string name)
        {
            foreach (var part in Parts)
                if (string.Equals(part.Name, name, StringComparison.OrdinalIgnoreCase))
                    return part;
            return null;
        }

        // ---- answers ----

        public void Answer(int status, string contentType, byte[] body, IDictionary<string, string> headers = null)
        {
            var response = _context.Response;
            response.StatusCode = status;
            if (headers != null)
                foreach (var h in headers)
                    response.AddHeader(h.Key, h.Value);
            if (contentType != null)
                response.ContentType = contentType;
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            if (body.Length > 0)
                response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        public void Answer(int status, string contentType, string text, IDictionary<string, string> headers = null)
        {
            Answer(status, contentType, Encoding.UTF8.GetBytes(text), headers);
        }

        public void Status(int status)
        {
            Answer(status, null, (byte[])null);
        }

        public void Xml(string xml, int status = 200)
        {
            Answer(status, "text/xml; charset=utf-8", xml);
        }

        public void Json(string json)
        {
            Answer(200, "text/json; charset=utf-8", json);
        }

        public void Unauthorized()
        {
            Answer(401, "text/plain", "Unauthorized", new Dictionary<string, string> { { "WWW-Authenticate", "Basic realm=\"PriroDor\"" } });
        }

        // ---- helpers ----

        public static byte[] Gunzip(byte[] data)
        {
            if (data == null || data.Length < 2 || data[0] != 0x1F || data[1] != 0x8B)
                return data;
            using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                gz.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private void ReadCredentials(string header)
        {
            if (string.IsNullOrEmpty(header) || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return;
            try
            {
                var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                int colon = pair.IndexOf(':');
                DeviceId = colon < 0 ? pair : pair.Substring(0, colon);
                Password = colon < 0 ? "" : pair.Substring(colon + 1);
            }
            catch (FormatException)
            {
            }
        }

        private List<Part> ParseMultipart()
        {
            var parts = new List<Part>();
            int b = ContentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (!ContentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) || b < 0)
                return parts;
            var boundary = Encoding.ASCII.GetBytes("--" + ContentType.Substring(b + 9).Trim('"', ' '));
            int pos = IndexOf(Body, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length;
                if (start + 1 < Body.Length && Body[start] == '-' && Body[start + 1] == '-')
                    break;
                start = SkipLine(start);
                var part = new Part();
                int length = -1;
                // headers until an empty line
                while (start < Body.Length)
                {
                    int end = LineEnd(start);
                    var line = Encoding.ASCII.GetString(Body, start, end - start).TrimEnd('\r');
                    start = SkipLine(start);
                    if (line.Length == 0)
                        break;
                    int colon = line.IndexOf(':');
                    if (colon < 0)
                        continue;
                    var name = line.Substring(0, colon).Trim();
                    var value = line.Substring(colon + 1).Trim();
                    if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        part.ContentType = value;
                    else if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        int.TryParse(value, out length);
                    else if (name.Equals("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    {
                        part.Name = DispositionValue(value, "name");
                        part.FileName = DispositionValue(value, "filename");
                    }
                }
                int next = IndexOf(Body, boundary, start);
                int dataEnd = next < 0 ? Body.Length : next;
                if (length >= 0 && start + length <= dataEnd)
                    dataEnd = start + length;
                else
                {
                    if (dataEnd > start && Body[dataEnd - 1] == '\n') dataEnd--;
                    if (dataEnd > start && Body[dataEnd - 1] == '\r') dataEnd--;
                }
                part.Data = new byte[dataEnd - start];
                Array.Copy(Body, start, part.Data, 0, part.Data.Length);
                part.Data = Gunzip(part.Data);
                parts.Add(part);
                pos = next;
            }
            return parts;
        }

        private static string DispositionValue(string disposition, string key)
        {
            foreach (var item in disposition.Split(';'))
            {
                var kv = item.Trim();
                if (kv.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                    return kv.Substring(key.Length + 1).Trim('"');
            }
            return null;
        }

        private int LineEnd(int start)
        {
            int i = start;
            while (i < Body.Length && Body[i] != '\n')
                i++;
            return i;
        }

        private int SkipLine(int start)
        {
            int end = LineEnd(start);
            return end < Body.Length ? end + 1 : end;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
