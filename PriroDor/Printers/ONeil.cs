/*
 * Drives a receipt printer that takes bracketed text tags and an encoded raster image. Configure
 * reads the paper width and sets up the serial port. PrintImage opens the connection, scales the
 * picture to 192 dots per inch, converts it to 1-bit and sends the whole image through
 * RleONeilEncoder in one write. TestPrint writes sample text with font tags, the test image and a
 * footer, then closes.
 */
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
    ///     Printer type configuration for ONeil Printer -
    ///     Configuration example:
    ///         
    ///         <printer type="oneil">
    ///             <width>#</width>
    ///         </printer> 
    /// </summary>
    public class ONeil : PrinterView
    {     
        /// <summary>
        /// Paper width in inches; it is 2 when the width element is missing or does not parse as an
        /// int.
        /// </summary>
        private int _paperWidth;

        public override void TestPrint()
        {
            // Print Text
            string testString = string.Format("Begin Test Print\r\n=========================\r\nONeil Print Driver\r\n[normal]Normal\r\n[bold]Bold Font\r\n[f1]Font 1\r\n[f2]Font 2\r\n[f3]Font 3\r\n[f4]Font 4\r\n[f5]Font 5\r\n[f6]Font 6\r\n[f7]Font 7\r\n[f8]Font 8\r\n[f9]Font 9\r\n[f10]Font 10\r\n[f11]Font 11\r\n[f12]Font 12\r\n[f13]Font 13\r\n[f14]Font 14\r\n[f15]Font 15\r\n{0}\r\n", DateTime.Now.ToShortDateString());
           
            // The [normal], [bold] and [fN] tags are passed through TranslateControlCodes before
            // anything is sent.
            Write(TranslateControlCodes(testString));
                        
            // Print Image
            PrintImage(GenerateTestImage());

            // Close up receipt            
            Write("End Test Print\r\n\r\n\r\n");
            Close();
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
            this._paperWidth = width != null ? Parse.IfPossible<int>(width.InnerText, 2) : 2;

            this.XConfig = xConfig;

            // Set up Serial port configuration
            ConfigureSerialPort();
        }

        public override void PrintImage(Bitmap imageSource, int? x, int? y)
        {
            try
            {                
                if (!Open())
                {
                    throw new Exception("Could not connect to printer");
                }

                // A width of 3 gives 576 dots. A 1152x400 source then scales to 576*400/1152 = 200
                // rows.
                int newWidth = this._paperWidth * 192;
                int newHeight = (newWidth * imageSource.Height) / imageSource.Width;

                // Resize image
                Bitmap scaledBitmap = new Bitmap(newWidth, newHeight);
                ScaleBitmap(scaledBitmap, imageSource);

                UnmanagedImage unmanagedImage = ImageToMonochrome(scaledBitmap, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

                // The scaled bitmap is released after the monochrome copy is made. The encoder
                // then gets the pixel width and height, not the stride.
                scaledBitmap.Dispose();

                // Use RLE to encode the monochrome image              
                Write(RleONeilEncoder.Encode(newWidth, newHeight, unmanagedImage.ImageData));
            } 
            catch (Exception e)
            {
                // The failure is logged but not rethrown, so the caller gets no exception; Close
                // still runs in the finally block.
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
