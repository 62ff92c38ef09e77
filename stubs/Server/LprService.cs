// Stands in for the ANPR/LPR recognition server (lpr@serverUri): no package here reads plates, so it answers the
// plates that lpr/plates.txt lists for the posted image.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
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
        /// lpr/plates.txt has one line per image: a file in lpr/, then its plates (<c>FILE PLATE [PLATE…]</c>, # for comments).
        /// The app re-encodes, scales and turns its camera frames, so a posted image is that file when their 8×8 grey
        /// fingerprints differ by at most 0.05 a cell on average, the file turned by 0, 90, 180 or 270°.
        /// An image not listed, or not an image, has no plates.
        /// </summary>
        private void Process(Exchange x)
        {
            var grey = Fingerprint(x.Body, RotateFlipType.RotateNoneFlipNone);
            var result = new XElement("result");
            var list = _server.DataPath("lpr", "plates.txt");
            lock (_server.DataLock)
            {
                if (File.Exists(list))
                {
                    foreach (var line in File.ReadAllLines(list))
                    {
                        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length < 2 || words[0].StartsWith("#") || !Matches(words[0], grey))
                            continue;
                        foreach (var plate in words.Skip(1))
                            result.Add(new XElement("plate", new XAttribute("country", "US"), new XAttribute("text", plate)));
                        break;
                    }
                }
            }
            x.Xml(result.ToString(SaveOptions.DisableFormatting));
        }

        private bool Matches(string key, float[] grey)
        {
            var file = _server.DataPath("lpr", Path.GetFileName(key));
            if (grey == null || !File.Exists(file))
                return false;
            var bytes = File.ReadAllBytes(file);
            return new[] { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone }
                .Any(turn => Fingerprint(bytes, turn)?.Zip(grey, (a, b) => Math.Abs(a - b)).Average() <= 0.05);
        }

        /// <summary>The image (turned) scaled to 8×8 cells, their grey levels (0 to 1); null if it is no image.</summary>
        private static float[] Fingerprint(byte[] image, RotateFlipType turn)
        {
            try
            {
                using (var source = new Bitmap(new MemoryStream(image)))
                using (var small = new Bitmap(8, 8))
                {
                    source.RotateFlip(turn);
                    using (var g = Graphics.FromImage(small))
                        g.DrawImage(source, 0, 0, 8, 8);
                    return Enumerable.Range(0, 64).Select(i => small.GetPixel(i % 8, i / 8).GetBrightness()).ToArray();
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
