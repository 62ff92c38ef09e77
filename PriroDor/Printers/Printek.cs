/*
 * Drives a serial printer that takes run-length encoded raster rows. PrintImage opens the
 * connection and scales every image to a fixed 576 dots wide. It converts the image to 1-bit, then
 * encodes and writes each row between line breaks before closing. Failures in PrintImage are
 * logged and not rethrown. TestPrint writes a header, the test image and a footer.
 */
using System.Text;
using System;
using System.Xml;

using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Imaging;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View.Printing;
using Bitmap = System.Drawing.Bitmap;
using PrintRenderTypes = Cybelor.PriroDor.Mobile.Common.View.Printing.PrintRenderTypes;

namespace Cybelor.PriroDor.Mobile.Printers
{
    /// <summary>
    ///     Printer type configuration for Printek Printer -
    ///     Configuration example:
    ///         
    ///         <printer type="printek">
    ///             <width>#</width>
    ///         </printer> 
    /// </summary>
    public class Printek : PrinterView
    {     
        private int _paperWidth;

        public override void TestPrint()
        {
            // Print Text
            Write(string.Format("Begin Test Print\r\n=========================\r\nPrintek Print Driver\r\n{0}\r\n", DateTime.Now.ToShortDateString()));

            // Print Image
            PrintImage(GenerateTestImage());

            // Close up receipt            
            Write("End Test Print\r\n\r\n\r\n");
        }

        /// <summary>
        /// LOW_RES and HIGH_RES both return true; any other render type returns false.
        /// </summary>
        public override bool Supports(PrintRenderTypes type)
        {
            switch (type)
            {
                case PrintRenderTypes.LOW_RES:
                case PrintRenderTypes.HIGH_RES:
                    return true;
            }
            
            return false;
        }

        public override void Configure(XmlElement xConfig)
        {
            // The width is read from an attribute on the printer element itself, not from a child
            // width element, and falls back to 3.
            this._paperWidth = Parse.IfPossible<int>(xConfig.GetAttribute("width"), 3);

            this.XConfig = xConfig;

            // Set up Serial port configuration
            ConfigureSerialPort();
        }

        public override void PrintImage(Bitmap imageSource, int? xPos, int? yPos)
        {
            try
            {                
                if (!Open())
                {
                    throw new Exception("Could not connect to printer");
                }

                // The raster width is fixed. The height keeps the aspect ratio: an 800x600 source
                // gives 576*600/800 = 432 rows, and the 1-bit stride is 72 bytes.
                int newWidth = 576;
                int newHeight = newWidth * imageSource.Height / imageSource.Width;

                // Resize image
                Bitmap scaledBitmap = new Bitmap(newWidth, newHeight);
                ScaleBitmap(scaledBitmap, imageSource);
                
                UnmanagedImage unmanagedImage = ImageToMonochrome(scaledBitmap, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                
                scaledBitmap.Dispose();

                // Use RLE to encode the monochrome image                
                Write("\r\n"); 

                // Iterate each line
                byte[] lineBuffer = new byte[unmanagedImage.Stride * 3]; // 3 Line Density
                unsafe
                {                                   
                    byte* pImageData = (byte *)unmanagedImage.ImageData;

                    // Iterate each line
                    for (int y = 0; y < unmanagedImage.Height; y++)
                    {
                        // Row y starts y*Stride bytes into the unmanaged buffer. Only the first
                        // Stride bytes of lineBuffer are filled on each pass.
                        byte *imageLine = (byte *)((long)pImageData + y * unmanagedImage.Stride);

                        // Copy line by line
                        for (int x = 0; x < unmanagedImage.Stride; x++)
                        {
                            lineBuffer[x] = *((byte*)((long)imageLine + x));
                        }

                        // Encoding a complete line at a time
                        byte[] encoded = RleEncoder.Encode((byte)(unmanagedImage.Stride), 1, lineBuffer);
						// Only the encoded length is written. The row length passed to the encoder
						// is the stride cast to a byte, which is 72 at this width.
						Write(encoded, encoded.Length);
                    }
                }

                // Two line breaks close the raster block.
                Write("\r\n");
                Write("\r\n");
            } 
            catch (Exception e)
            {
                // The failure is logged but not rethrown; Close still runs in the finally block.
                DebugLog.WriteException(e);                
            }
            finally
            {
                // Close Printing
                Close();
            }
        }
                
        public override void Dispose()
        {
            Close();
        }
    }
}
