// Stands in for the ANPR/LPR recognition server (lpr@serverUri): no package here reads plates, so it answers the
// plates that lpr/plates.txt lists for the posted image.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace PriroDorServer
{
    internal sealed class LprService
    {
        private readonly Server _server;

        public LprService(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            _server.Route("lpr/process", Process);
        }

        /// <summary>
        /// POST image/jpeg (query id, dvc, h) → 200 text/xml <c>&lt;result&gt;&lt;plate country="US" text="…"/&gt;…&lt;/result&gt;</c>.
        /// lpr/plates.txt has one line per image: its key, then its plates (<c>KEY PLATE [PLATE…]</c>, # for comments).
        /// The key is the image's SHA-1 in hex, or the name of a file in lpr/ holding the same bytes. An image not listed has no plates.
        /// </summary>
        private void Process(Exchange x)
        {
            string hash;
            using (var sha1 = SHA1.Create())
                hash = BitConverter.ToString(sha1.ComputeHash(x.Body)).Replace("-", "");
            var result = new XElement("result");
            var list = _server.DataPath("lpr", "plates.txt");
            lock (_server.DataLock)
            {
                if (File.Exists(list))
                {
                    foreach (var line in File.ReadAllLines(list))
                    {
                        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length < 2 || words[0].StartsWith("#") || !Matches(words[0], hash, x.Body))
                            continue;
                        foreach (var plate in words.Skip(1))
                            result.Add(new XElement("plate", new XAttribute("country", "US"), new XAttribute("text", plate)));
                        break;
                    }
                }
            }
            x.Xml(result.ToString(SaveOptions.DisableFormatting));
        }

        private bool Matches(string key, string hash, byte[] image)
        {
            if (string.Equals(key, hash, StringComparison.OrdinalIgnoreCase))
                return true;
            var file = _server.DataPath("lpr", Path.GetFileName(key));
            return File.Exists(file) && File.ReadAllBytes(file).SequenceEqual(image);
        }
    }
}
