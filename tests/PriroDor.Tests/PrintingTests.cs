using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using Cybelor.EvraRen.Imaging;
using Cybelor.EvraRen.Imaging.Filters;
using Cybelor.EvraRen.Printing;
using Xunit;

namespace PriroDor.Tests
{
    public class PrintingTests
    {
        private const string Record =
            "<root><header><location>Main St</location></header>" +
            "<stalls><stall><no>1</no><cash>2.5</cash></stall><stall><no>12</no><cash>10</cash></stall></stalls>" +
            "<User SignatureImageBlob='sig' /><First4>4111</First4></root>";

        private static XmlDocument Xml(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        private static XmlDocument Layout(string template, int pageWidth = 300)
        {
            return Xml("<root><config><pagelength>0</pagelength><pagewidth>" + pageWidth + "</pagewidth></config>" +
                       "<templates><template name='Other'><text>wrong</text></template>" +
                       "<template name='T'>" + template + "</template></templates></root>");
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static PrintFile RenderText(string template, string imagesPath, out TextPrintCore core)
        {
            string folder = NewFolder();
            core = new TextPrintCore(Layout(template), folder, imagesPath ?? folder);
            core.Create("T", Xml(Record));
            core.SaveAs("out.txt");
            return PrintFile.CreateFromFile(Path.Combine(folder, "out.txt"));
        }

        [Fact]
        public void TextTemplateRendersRecordWithFormatsRepeatsAndConditions()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                TextPrintCore core;
                PrintFile file = RenderText(
                    @"<text>\x1Bk1Loc:</text><field>/root/header/location</field><text>\r\n</text>
                      <repeat for='//stall'>
                        <field format='{0,3}'>//stall[%%index%%]/no</field>
                        <field format='{0,6:0.00}'>//stall[%%index%%]/cash</field><text>\r\n</text>
                      </repeat>
                      <if expr='//First4' cond='NE' value=''><text>Card </text><field>//First4</field></if>
                      <if expr='//First4' cond='EQ' value=''><text>CASH</text></if>
                      <if expr='//Missing' cond='exists'><text>never</text></if>",
                    null, out core);

                Assert.Single(file.PrintLayout.LayoutItems);
                Assert.IsType<PrintFile.Layout.LayoutText>(file.PrintLayout.LayoutItems[0]);
                Assert.Equal("\x1Bk1Loc:Main St\r\n  1  2.50\r\n 12 10.00\r\nCard 4111", file.Texts[0]);
                Assert.False(core.SignatureLoadFailed);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SignatureBecomesAnImageItemBetweenTexts()
        {
            string images = NewFolder();
            using (var signature = new Bitmap(20, 10))
                signature.Save(Path.Combine(images, "sig"), ImageFormat.Png);

            TextPrintCore core;
            PrintFile file = RenderText(
                "<text>A</text><signature x='5' y='7'>//User/@SignatureImageBlob</signature><text>B</text>",
                images, out core);

            Assert.False(core.SignatureLoadFailed);
            Assert.Equal(3, file.PrintLayout.LayoutItems.Count);
            var image = Assert.IsType<PrintFile.Layout.LayoutImage>(file.PrintLayout.LayoutItems[1]);
            Assert.Equal(5, image.X);
            Assert.Equal(7, image.Y);
            using (var bitmap = new Bitmap(new MemoryStream(file.Images[image.No])))
                Assert.Equal(20, bitmap.Width);
            Assert.Equal("B", file.Texts[file.PrintLayout.LayoutItems[2].No]);

            RenderText("<signature>//User/@SignatureImageBlob</signature>", NewFolder(), out core);
            Assert.True(core.SignatureLoadFailed);
        }

        [Fact]
        public void PngIsNotAPrintFile()
        {
            string path = Path.Combine(NewFolder(), "notice");
            using (var bitmap = new Bitmap(4, 4))
                bitmap.Save(path, ImageFormat.Png);
            Assert.ThrowsAny<System.Exception>(() => PrintFile.CreateFromFile(path));
        }

        private static Bitmap RenderImage(string template, int pageWidth)
        {
            string folder = NewFolder();
            var core = new ImagePrintCore(Layout(template, pageWidth), folder, folder);
            core.Create("T", Xml(Record));
            core.SaveAs("out.png", ImageFormat.Png);
            return new Bitmap(Path.Combine(folder, "out.png"));
        }

        private static bool HasDarkPixel(UnmanagedImage gray, int top, int bottom)
        {
            for (int y = top; y < bottom; y++)
                for (int x = 0; x < gray.Width; x++)
                    if (Marshal.ReadByte(gray.ImageData, y * gray.Stride + x) == 0)
                        return true;
            return false;
        }

        [Fact]
        public void ImageTemplateDrawsTextDarkOnWhiteAndWrapsLongLines()
        {
            int lineHeight;
            using (Bitmap one = RenderImage("<field>/root/header/location</field>", 300))
            {
                Assert.Equal(300, one.Width);
                lineHeight = one.Height;
                using (var unmanaged = UnmanagedImage.FromManagedImage(one))
                using (var gray = Grayscale.CommonAlgorithms.RMY.Apply(unmanaged))
                using (var dithered = new FloydSteinbergDithering().Apply(gray))
                {
                    Assert.True(HasDarkPixel(dithered, 0, lineHeight));
                    // nothing drawn right of the text
                    for (int y = 0; y < lineHeight; y++)
                        Assert.Equal(255, Marshal.ReadByte(dithered.ImageData, y * dithered.Stride + 250));
                }
            }

            // 9 to 13 characters fit in 70 pixels: three lines, broken at spaces
            using (Bitmap wrapped = RenderImage("<text>MMMM MMMM MMMM MMMM MMMM</text>", 70))
            using (var unmanaged = UnmanagedImage.FromManagedImage(wrapped))
            using (var gray = Grayscale.CommonAlgorithms.RMY.Apply(unmanaged))
            {
                Assert.Equal(3 * lineHeight, wrapped.Height);
                for (int line = 0; line < 3; line++)
                    Assert.True(HasDarkPixel(gray, line * lineHeight, (line + 1) * lineHeight));
            }
        }

        [Fact]
        public void MonochromeImageIsPackedEightPixelsABytePaddedToWholeBytes()
        {
            using (var image = UnmanagedImage.Create(10, 3, UnmanagedPixelFormat.Monochrome))
            {
                Assert.Equal(2, image.Stride);
                Assert.Equal(3, image.Height);
                Assert.Equal(0, Marshal.ReadByte(image.ImageData, 5));
            }
        }
    }
}
