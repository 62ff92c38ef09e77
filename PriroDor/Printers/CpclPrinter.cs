/*
 * Drives a printer through CPCL text commands sent over the serial port that the base class sets
 * up. Configure reads the paper width from XML, derives the image width in dots and prepares the
 * port, so it must run before printing. PrintImage opens the connection, scales the bitmap to that
 * dot width while keeping its aspect ratio, converts it to 1-bit and streams it as a CG graphics
 * command one stride-wide row at a time, then closes. TestPrint runs on a thread-pool worker,
 * writes text lines and a test image, and logs any failure instead of throwing.
 */
using System;
using System.Threading;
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
    ///     Printer type configuration for Cognitive Printer -
    ///     Uses the the CPCL language used by Zebra printers.
    ///     Configuration example:
    ///         
    ///         <printer type="cpcl">
    ///             <width>#</width>
    ///         </printer> 
    /// </summary>
    /// <remarks>
    ///     Treat as a 2-Inch Paper
    ///     
    ///     Reference Manual:
    ///         http://www.zebra.com/us/en/products/software/barcode-printers/link-os/cpcl-programming-manual-.html
    /// </remarks>
    public class CpclPrinter : PrinterView
    {
        /// <summary>
        /// Paper width in inches. Configure replaces it, using 2 when the width element is missing
        /// or does not parse as an int.
        /// </summary>
        private int _paperWidth = 200;
        /// <summary>
        /// Image width in dots that PrintImage scales to. Configure sets it to the paper width
        /// times 200.
        /// </summary>
        private int _dotsWide = 400;
        
        public CpclPrinter()
        {
        }

        public override void TestPrint()
        {
            // The work is queued so the caller is not blocked while the label is sent. Exceptions
            // are caught inside the work item because an unhandled exception on a pool thread
            // would end the process.
            ThreadPool.QueueUserWorkItem(param =>  {
              try
              {
                if (Open())
                {
                    // Print Text
                    Write("! 50 200 200 600 1\r\n");
                    // Each TEXT line gives font, size, x and y, and the rows step down 40 dots at
                    // a time inside the label started by the header line.
                    Write("TEXT 0 3 0 40 Begin Test Print\r\n");
                    Write(string.Format("TEXT 0 3 0 80 CPCL Print Driver\r\n{0}\r\n", DateTime.Now.ToShortDateString()));
                    Write("TEXT 0 0 0 120 Font 0, Size 0\r\n");
                    Write("TEXT 0 3 0 160 Font 0, Size 3\r\n");
                    Write("TEXT 1 0 0 200 Font 1\r\n");
                    Write("TEXT 4 0 0 240 Font 4\r\n");
                    Write("TEXT 5 0 0 300 Font 5\r\n");
                    Write("TEXT 7 0 0 340 Font 7\r\n");

                    // Print Image
                    PrintImage(GenerateTestImage(), 0, 420);

                    // Line Feed
                    Write("\r\n\r\n\r\nPRINT\r\n");
                }
              }
              catch (Exception e)
              {
                DebugLog.WriteException(e);
              }
            });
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
            XmlElement width = xConfig["width"];

            // Parse.IfPossible falls back to 2 when the text is not an int, so a missing element
            // and a malformed value both give 2 inches.
            this._paperWidth = width != null ? Parse.IfPossible<int>(width.InnerText, 2) : 2;
            // Uses 200 dots per inch. For example, a width of 3 gives 600 dots, which becomes the
            // width of the scaled bitmap.
            this._dotsWide = this._paperWidth * 200;
                        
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
                
                // Scale image to be printed given the dots per inch and image size
                int newHeight = (this._dotsWide * imageSource.Height) / imageSource.Width;

                // Resize image
                Bitmap scaledBitmap = new Bitmap(this._dotsWide, newHeight);
                // The target height comes from the source aspect ratio with integer division. For
                // example, a 300x150 source at 400 dots gives 400*150/300 = 200 rows.
                ScaleBitmap(scaledBitmap, imageSource);

                // Get black/white image
                UnmanagedImage unmanagedImage = ImageToMonochrome(scaledBitmap, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

                // Print graphics
                Write(string.Format("CG {0} {1} {2} {3} ", unmanagedImage.Stride, unmanagedImage.Height, xPos ?? 0, yPos ?? 0));

                // Line by line
                byte[] lineBuffer = new byte[unmanagedImage.Stride];

                unsafe 
                {
                    // CG takes the row width in bytes (the stride), the row count, and the x and y
                    // position, with null positions sent as 0, followed by the raw bytes. Rows are
                    // copied from the unmanaged pointer into a managed buffer so that Write can
                    // take an array.
                    byte* pImageData = (byte *)unmanagedImage.ImageData;

                    // Iterate each line
                    for (int y = 0; y < unmanagedImage.Height; y++)
                    {
                        // Row y starts y*Stride bytes past the base pointer. Any padding bytes at
                        // the end of a row are sent along with the pixel bits.
                        byte *imageLine = (byte *)((long)pImageData + y * unmanagedImage.Stride);

                        // Copy line by line
                        for (int x = 0; x < unmanagedImage.Stride; x++)
                        {
                            lineBuffer[x] = *((byte*)((long)imageLine + x));
                        }

                        // The full stride goes out for every row, matching the byte width declared
                        // in the CG header.
                        Write(lineBuffer, 0, unmanagedImage.Stride);
                    }
                }
            } 
            catch (Exception e)
            {
                DebugLog.WriteException(e);                
                // Rethrown after logging so the caller sees the failure; the finally block still
                // closes the connection.
                throw;
            }
            finally
            {
                // Close Printing
                Close();
            }
        }
                
        public override void Dispose()
        {
            // Disposal calls the base class's CloseNow with false rather than Close.
            this.CloseNow(false);
        }
    }
}
