using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Text;
using System.Xml;

namespace Cybelor.EvraRen.Printing
{
    /// <summary>
    /// Renders a print template into an image for a graphics printer: black monospace text on white,
    /// line under line, PageWidth pixels wide. A line longer than the page wraps at its last space that
    /// fits (or mid-word if none). Control characters other than line breaks are dropped. An image starts
    /// on a line of its own, moved right by x and down by y, shrunk to fit the page's width.
    /// The page is PageLength pixels long, or as long as its content when that is 0.
    /// </summary>
    public class ImagePrintCore : PrintCore
    {
        private const float FontSize = 12f;

        public ImagePrintCore(XmlDocument layout, string outputPath, string imagesPath)
            : base(layout, outputPath, imagesPath)
        {
        }

        public void SaveAs(string fileName, ImageFormat format)
        {
            using (Bitmap page = Render())
            {
                page.Save(GetOutputPath(fileName), format);
            }
        }

        private Bitmap Render()
        {
            int pageWidth = PageWidth;
            using (var font = new Font(FontFamily.GenericMonospace, FontSize, GraphicsUnit.Pixel))
            using (var measure = new Bitmap(1, 1))
            using (Graphics measureGraphics = Graphics.FromImage(measure))
            {
                SizeF charSize = measureGraphics.MeasureString("MMMMMMMMMM", font, PointF.Empty, StringFormat.GenericTypographic);
                int charsPerLine = Math.Max(1, (int)(pageWidth / (charSize.Width / 10)));
                int lineHeight = (int)Math.Ceiling(font.GetHeight(measureGraphics));

                // lay out: a block is a line of text (string) or an image (LayoutImage)
                var blocks = new List<object>();
                foreach (PrintFile.Layout.LayoutItem item in Output.PrintLayout.LayoutItems)
                {
                    if (item is PrintFile.Layout.LayoutText)
                        AddLines(blocks, Output.Texts[item.No], charsPerLine);
                    else
                        blocks.Add(item);
                }

                var images = new Dictionary<int, Bitmap>();
                try
                {
                    int height = 0;
                    foreach (object block in blocks)
                    {
                        var image = block as PrintFile.Layout.LayoutImage;
                        if (image == null)
                            height += lineHeight;
                        else
                        {
                            images[image.No] = new Bitmap(new MemoryStream(Output.Images[image.No]));
                            height += (image.Y ?? 0) + FitSize(images[image.No], image, pageWidth).Height;
                        }
                    }

                    var page = new Bitmap(pageWidth, Math.Max(1, PageLength > 0 ? PageLength : height), PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                        int y = 0;
                        foreach (object block in blocks)
                        {
                            var image = block as PrintFile.Layout.LayoutImage;
                            if (image == null)
                            {
                                g.DrawString((string)block, font, Brushes.Black, 0, y, StringFormat.GenericTypographic);
                                y += lineHeight;
                            }
                            else
                            {
                                Size size = FitSize(images[image.No], image, pageWidth);
                                y += image.Y ?? 0;
                                g.DrawImage(images[image.No], new Rectangle(image.X ?? 0, y, size.Width, size.Height));
                                y += size.Height;
                            }
                        }
                    }
                    return page;
                }
                finally
                {
                    foreach (Bitmap image in images.Values)
                        image.Dispose();
                }
            }
        }

        private static Size FitSize(Bitmap image, PrintFile.Layout.LayoutImage item, int pageWidth)
        {
            int room = Math.Max(1, pageWidth - (item.X ?? 0));
            if (image.Width <= room)
                return image.Size;
            return new Size(room, Math.Max(1, image.Height * room / image.Width));
        }

        private static void AddLines(List<object> blocks, string text, int charsPerLine)
        {
            var line = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    AddLine(blocks, line.ToString(), charsPerLine);
                    line.Length = 0;
                }
                else if (c >= ' ' && c != '\x7F')
                    line.Append(c);
            }
            if (line.Length > 0)
                AddLine(blocks, line.ToString(), charsPerLine);
        }

        private static void AddLine(List<object> blocks, string line, int charsPerLine)
        {
            while (line.Length > charsPerLine)
            {
                int cut = line.LastIndexOf(' ', charsPerLine);
                if (cut <= 0)
                    cut = charsPerLine;
                blocks.Add(line.Substring(0, cut));
                line = line.Substring(cut).TrimStart(' ');
            }
            blocks.Add(line);
        }
    }
}
