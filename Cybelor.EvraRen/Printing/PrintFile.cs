using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Cybelor.EvraRen.Utility;

namespace Cybelor.EvraRen.Printing
{
    /// <summary>
    /// A rendered text print job, as <see cref="TextPrintCore"/> saves it: runs of printer text and
    /// images (the signature), in print order.
    /// <para>On disk it is XML:</para>
    /// <code>
    /// &lt;PrintFile&gt;
    ///   &lt;Text&gt;Location:Main St\r\n\x1BU1Amount Due:\r\n&lt;/Text&gt;
    ///   &lt;Image X="0" Y="10"&gt;(the image file's bytes, base64)&lt;/Image&gt;
    /// &lt;/PrintFile&gt;
    /// </code>
    /// Text is C-escaped (<c>\\ \r \n \t \xHH</c>), since printer control codes can't stand in XML, and is
    /// read back with <see cref="Parse.TranslateCString"/>. X and Y are optional.
    /// </summary>
    public class PrintFile
    {
        private const string RootName = "PrintFile";

        public class Layout
        {
            public abstract class LayoutItem
            {
                /// <summary>Index into <see cref="PrintFile.Texts"/> or <see cref="PrintFile.Images"/>.</summary>
                public int No { get; set; }
            }

            public class LayoutText : LayoutItem
            {
            }

            public class LayoutImage : LayoutItem
            {
                public int? X { get; set; }
                public int? Y { get; set; }
            }

            public Layout()
            {
                LayoutItems = new List<LayoutItem>();
            }

            public List<LayoutItem> LayoutItems { get; private set; }
        }

        public PrintFile()
        {
            PrintLayout = new Layout();
            Texts = new List<string>();
            Images = new List<byte[]>();
        }

        public Layout PrintLayout { get; private set; }

        public List<string> Texts { get; private set; }

        /// <summary>Image files' bytes (PNG, JPEG …), as <c>new Bitmap(new MemoryStream(bytes))</c> reads them.</summary>
        public List<byte[]> Images { get; private set; }

        /// <summary>
        /// Reads a print file. Throws (XmlException, FormatException) when the file is not one,
        /// e.g. a PNG print image.
        /// </summary>
        public static PrintFile CreateFromFile(string path)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.Load(path);
            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != RootName)
                throw new FormatException("Not a print file: " + path);

            var printFile = new PrintFile();
            foreach (XmlNode node in root.ChildNodes)
            {
                var element = node as XmlElement;
                if (element == null)
                    continue;
                if (element.Name == "Text")
                    printFile.AddText(Parse.TranslateCString(element.InnerText));
                else if (element.Name == "Image")
                    printFile.AddImage(Convert.FromBase64String(element.InnerText),
                        ReadPosition(element, "X"), ReadPosition(element, "Y"));
                else
                    throw new FormatException("Unknown print file element: " + element.Name);
            }
            return printFile;
        }

        internal void AddText(string text)
        {
            int count = PrintLayout.LayoutItems.Count;
            if (count > 0 && PrintLayout.LayoutItems[count - 1] is Layout.LayoutText)
            {
                Texts[Texts.Count - 1] += text;
                return;
            }
            PrintLayout.LayoutItems.Add(new Layout.LayoutText { No = Texts.Count });
            Texts.Add(text);
        }

        internal void AddImage(byte[] image, int? x, int? y)
        {
            PrintLayout.LayoutItems.Add(new Layout.LayoutImage { No = Images.Count, X = x, Y = y });
            Images.Add(image);
        }

        internal void Save(string path)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement(RootName);
            document.AppendChild(root);
            foreach (Layout.LayoutItem item in PrintLayout.LayoutItems)
            {
                XmlElement element;
                if (item is Layout.LayoutText)
                {
                    element = document.CreateElement("Text");
                    element.InnerText = Escape(Texts[item.No]);
                }
                else
                {
                    var image = (Layout.LayoutImage)item;
                    element = document.CreateElement("Image");
                    if (image.X.HasValue)
                        element.SetAttribute("X", image.X.Value.ToString(CultureInfo.InvariantCulture));
                    if (image.Y.HasValue)
                        element.SetAttribute("Y", image.Y.Value.ToString(CultureInfo.InvariantCulture));
                    element.InnerText = Convert.ToBase64String(Images[item.No]);
                }
                root.AppendChild(element);
            }
            document.Save(path);
        }

        private static int? ReadPosition(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            if (value.Length == 0)
                return null;
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The inverse of <see cref="Parse.TranslateCString"/>.</summary>
        private static string Escape(string text)
        {
            var builder = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ' || c == '\x7F')
                            builder.Append("\\x").Append(((int)c).ToString("X2", CultureInfo.InvariantCulture));
                        else
                            builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
