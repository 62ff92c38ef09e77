using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;

namespace Cybelor.EvraRen.Printing
{
    /// <summary>
    /// Renders a print template's layout with a data record into a <see cref="PrintFile"/>, which
    /// <see cref="TextPrintCore"/> saves as is and <see cref="ImagePrintCore"/> draws as an image.
    /// <para>The layout (PrintTemplate.LayoutXML):</para>
    /// <code>
    /// &lt;root&gt;
    ///   &lt;config&gt;&lt;pagelength&gt;0&lt;/pagelength&gt;&lt;pagewidth&gt;300&lt;/pagewidth&gt;&lt;/config&gt;
    ///   &lt;templates&gt;
    ///     &lt;template name='Receipt'&gt;
    ///       &lt;text format='{0,4}'&gt;St#\r\n&lt;/text&gt;          C-escaped literal text
    ///       &lt;field format='{0,7:C}'&gt;//TotalCash&lt;/field&gt;   the record's value at an XPath ("" if none)
    ///       &lt;repeat for='//stall'&gt; … //stall[%%index%%]/cash … &lt;/repeat&gt;   once per node, index from 1
    ///       &lt;if expr='//First4' cond='NE' value=''&gt; … &lt;/if&gt;   cond: EQ, NE (value compare), exists
    ///       &lt;signature x='0' y='0'&gt;//@SignatureImageBlob&lt;/signature&gt;   image file named by the value
    ///     &lt;/template&gt;
    ///   &lt;/templates&gt;
    /// &lt;/root&gt;
    /// </code>
    /// <c>format</c> is a string.Format pattern; with a format specifier (":C", ":HH mm") the value is
    /// first read as a number or a date. The template is picked by name, else the first one is used.
    /// </summary>
    public abstract class PrintCore
    {
        private const string IndexToken = "%%index%%";

        private readonly XmlDocument _layout;
        private readonly string _outputPath;
        private readonly string _imagesPath;

        protected PrintCore(XmlDocument layout, string outputPath, string imagesPath)
        {
            _layout = layout;
            _outputPath = outputPath;
            _imagesPath = imagesPath;
            Output = new PrintFile();
        }

        /// <summary>When set and the file exists, the signature is read from it instead of the images folder.</summary>
        public string SpecialImagePath { get; set; }

        /// <summary>True when the last <see cref="Create"/> had a signature it could not load.</summary>
        public bool SignatureLoadFailed { get; private set; }

        /// <summary>Page width in pixels (config/pagewidth, 300 if absent).</summary>
        protected int PageWidth
        {
            get { return Parse.IfPossible(_layout, "//config/pagewidth", 300); }
        }

        /// <summary>Page length in pixels (config/pagelength); 0 fits the page to its content.</summary>
        protected int PageLength
        {
            get { return Parse.IfPossible(_layout, "//config/pagelength", 0); }
        }

        /// <summary>What the last <see cref="Create"/> rendered.</summary>
        protected PrintFile Output { get; private set; }

        public void Create(string templateName, XmlDocument data)
        {
            XmlElement template = null;
            XmlNodeList templates = _layout.SelectNodes("//template");
            foreach (XmlElement candidate in templates)
            {
                if (candidate.GetAttribute("name") == templateName)
                {
                    template = candidate;
                    break;
                }
            }
            if (template == null && templates.Count > 0)
                template = (XmlElement)templates[0];
            if (template == null)
                throw new FormatException("The print layout has no template.");

            Output = new PrintFile();
            SignatureLoadFailed = false;
            Render(template, data, null);
        }

        /// <summary>An output path; a relative one is taken under the output folder.</summary>
        protected string GetOutputPath(string fileName)
        {
            return Path.Combine(_outputPath, fileName);
        }

        private void Render(XmlElement parent, XmlDocument data, int? index)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                var element = node as XmlElement;
                if (element == null)
                    continue;

                switch (element.Name)
                {
                    case "text":
                        Output.AddText(Format(element, Parse.TranslateCString(element.InnerText)));
                        break;
                    case "field":
                        Output.AddText(Format(element, GetValue(data, element.InnerText, index)));
                        break;
                    case "repeat":
                        int count = data.SelectNodes(WithIndex(element.GetAttribute("for"), index)).Count;
                        for (int i = 1; i <= count; i++)
                            Render(element, data, i);
                        break;
                    case "if":
                        if (Test(element, data, index))
                            Render(element, data, index);
                        break;
                    case "signature":
                        AddSignature(GetValue(data, element.InnerText, index),
                            GetPosition(element, "x"), GetPosition(element, "y"));
                        break;
                    default:
                        throw new FormatException("Unknown print template element: " + element.Name);
                }
            }
        }

        private static bool Test(XmlElement element, XmlDocument data, int? index)
        {
            string expr = element.GetAttribute("expr");
            string cond = element.GetAttribute("cond");
            switch (cond.ToUpperInvariant())
            {
                case "EXISTS":
                    return data.SelectSingleNode(WithIndex(expr, index)) != null;
                case "EQ":
                    return GetValue(data, expr, index) == element.GetAttribute("value");
                case "NE":
                    return GetValue(data, expr, index) != element.GetAttribute("value");
                default:
                    throw new FormatException("Unknown print template condition: " + cond);
            }
        }

        private static string GetValue(XmlDocument data, string xpath, int? index)
        {
            XmlNode node = data.SelectSingleNode(WithIndex(xpath, index));
            return node == null ? "" : node.InnerText;
        }

        private static string WithIndex(string xpath, int? index)
        {
            xpath = xpath.Trim();
            return index.HasValue ? xpath.Replace(IndexToken, index.Value.ToString(CultureInfo.InvariantCulture)) : xpath;
        }

        private static int? GetPosition(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private static string Format(XmlElement element, string value)
        {
            string format = element.GetAttribute("format");
            if (format.Length == 0)
                return value;

            object argument = value;
            if (format.IndexOf(':') >= 0)
            {
                decimal number;
                DateTime date;
                if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
                    argument = number;
                else if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    argument = date;
            }
            return string.Format(CultureInfo.CurrentCulture, format, argument);
        }

        private void AddSignature(string name, int? x, int? y)
        {
            string path = SpecialImagePath;
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    path = Path.Combine(_imagesPath, name);
                byte[] bytes = File.ReadAllBytes(path);
                using (new Bitmap(new MemoryStream(bytes)))
                {
                }
                Output.AddImage(bytes, x, y);
            }
            catch (Exception ex)
            {
                DebugLog.WriteInfo("Signature not loaded from {0}: {1}", path, ex.Message);
                SignatureLoadFailed = true;
            }
        }
    }
}
