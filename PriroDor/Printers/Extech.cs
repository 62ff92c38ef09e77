/*
 * Drives a receipt printer over the serial port by sending text and run-length encoded monochrome
 * raster rows. Configure reads the paper width and a card reader flag from XML before setting up
 * the port. PrintPrintFile opens the connection and walks the layout items in order, printing each
 * as text or as an image decoded from stored bytes. It then sends a cut code and closes. Image
 * printing scales the picture to 192 dots per inch of paper width, converts it to 1-bit and
 * encodes each row separately.
 */
using System;
using System.Text;
using System.Xml;

using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Imaging;
using Cybelor.EvraRen.Printing;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View.Printing;
using Bitmap = System.Drawing.Bitmap;
using PrintRenderTypes = Cybelor.PriroDor.Mobile.Common.View.Printing.PrintRenderTypes;

namespace Cybelor.PriroDor.Mobile.Printers
{
    /// <summary>
    ///     Printer type configuration for Extech Portable Receipt Printer -
    ///     Configuration example:
    ///         
    ///         <printer type="extech">
    ///             <width>#</width>
    ///             <cutter enabled="False"/>                         
    ///             <cardreader enabled="False"/>
    ///         </printer> 
    /// </summary>
    public class Extech : PrinterView
    {
        private const int MIN_VOLTAGE = 6700;

        /// <summary>
        /// Paper width in inches from the width element. Print multiplies it by 192 to get the
        /// raster width in dots.
        /// </summary>
        private int _paperWidth;        
        /// <summary>
        /// Set from the enabled attribute of the first cardreader element, and stays false when
        /// there is no such element.
        /// </summary>
        private bool _cardReaderEnabled = false;

        /// <summary>
        /// Writes a dated header and a footer as plain text, then closes; no image is printed.
        /// </summary>
        public override void TestPrint()
        {
            // Print Text
            Write(string.Format("Begin Test Print\r\n=========================\r\nExtech Print Driver\r\n{0}\r\n", DateTime.Now.ToShortDateString()));

            // Line Feed
            Write("End Test Print\r\n\r\n\r\n");

            // Close Printing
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
            // A missing element or text that does not parse as an int gives 2 inches.
            this._paperWidth = width != null ? Parse.IfPossible<int>(width.InnerText, 2) : 2;
                       
            // GetElementsByTagName searches all descendants, not only direct children, and only
            // the first match is read.
            XmlNodeList nl = xConfig.GetElementsByTagName("cardreader");
			if (nl.Count > 0)
			{
                XmlNode cardreader = nl[0];
				this._cardReaderEnabled = Parse.IfPossible<bool>(cardreader.Attributes["enabled"], false);
			}

            this.XConfig = xConfig;

            // Set up Serial port configuration
            ConfigureSerialPort();
        }

        public string AppPath
        {
            // CodeBase is a location string in URI form, and only its directory part is returned.
            get { return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase); }
        }
        
        /// <summary>
        ///     Check on Battery - Not tested in product
        /// </summary>
        private void CheckVoltage()
        {
            Write(22);
        }

        public override void PrintImage(Bitmap imageSource, int? x, int? y)
        {
            try
            {
                // Print opens the connection itself. This wrapper only logs and rethrows failures
                // and makes sure Close runs.
                Print(imageSource);
            }
            catch (Exception e)
            {
                DebugLog.WriteException(e);                
                throw;
            }
            finally
            {
                // Close Printing
                Close();
            }
        }

        public override void PrintPrintFile(PrintFile printFile)
        {
            // The connection is opened once for the whole file, so all the text and image writes
            // below share it.
            if (!Open())
            {
                throw new Exception("Could not connect to printer");
            }
            
            // Go through each layout item and print appropriately
            foreach (PrintFile.Layout.LayoutItem layoutItem in printFile.PrintLayout.LayoutItems)
            {
                // Any item that is not LayoutText is treated as an image. The item's No value
                // indexes into Texts or Images to match.
                if (layoutItem is PrintFile.Layout.LayoutText)
                {                    
                    PrintText(printFile.Texts[layoutItem.No]);
                }
                else
                {
                    // Stored image bytes are decoded into a Bitmap through a MemoryStream before
                    // printing.
                    PrintImage(new Bitmap(new System.IO.MemoryStream(printFile.Images[layoutItem.No])));
                }
            }

            // Cut
            Write(4);

            // Close
            Close();
        }
                
        /// <summary>
        ///     Converts the image into RLE raw data and prints it out
        /// </summary>
        /// <param name="imageSource">Image to print</param>
        private void Print(Bitmap imageSource)
        {            
            // Throwing here lets the caller's catch block log the failure and its finally block
            // close the connection.
            if (!Open())
            {
                throw new Exception("Could not connect to printer");
            }

            // Uses 192 dots per inch of paper, so a width of 2 gives 384 dots. The height keeps
            // the aspect ratio: a 600x300 source gives 384*300/600 = 192 rows.
            int newWidth = this._paperWidth * 192;
            int newHeight =  (newWidth * imageSource.Height) / imageSource.Width;

            // Resize image
            Bitmap scaledBitmap = new Bitmap(newWidth, newHeight);
            ScaleBitmap(scaledBitmap, imageSource);
            
            UnmanagedImage unmanagedImage = ImageToMonochrome(scaledBitmap, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

            // The scaled bitmap is released once the monochrome copy exists; only unmanagedImage
            // is read after this point.
            scaledBitmap.Dispose();
            
            // Use RLE to encode the monochrome image
            Write("\r\n");

            // Line by line
            byte[] lineBuffer = new byte[unmanagedImage.Stride];

            unsafe
            {
                byte* pImageData = (byte*)unmanagedImage.ImageData;
                
                // Iterate each line
                for (int y = 0; y < unmanagedImage.Height; y++)
                {
                    // Byte-pointer arithmetic puts the start of row y at y*Stride bytes into the
                    // image data.
                    byte* imageLine = pImageData + y * unmanagedImage.Stride;

                    // Copy line by line
                    for (int x = 0; x < unmanagedImage.Stride; x++)
                    {
                        lineBuffer[x] = *(imageLine + x);
                    }

                    // Encoding a complete line at a time
                    byte[] encoded = RleEncoder.Encode((byte)(unmanagedImage.Stride), 1, lineBuffer);

                    // Each row is encoded on its own, with the stride cast to a byte as the row
                    // length. For 384 dots the stride is 48, which fits in that range.
                    Write(encoded);
                }
            }

            // A line break frames the raster block on each side.
            Write("\r\n");
        }
                        
        /// <summary>
        /// Encodes any buffer with a fixed row length of 8 and writes it. It neither opens nor
        /// closes the connection, so the caller must manage that.
        /// </summary>
        public void PrintBytes(byte[] buffer)
        {
            // RLE
            byte[] encoded = RleEncoder.Encode(8, 1, buffer);
            Write(encoded);
        }
        
        /// <summary>
        ///     Deprecated
        /// </summary>
        /// <param name="data"></param>
        private void ReadPrinterVoltage(string data)
        {
            try
            {
                string[] datas = data.Split((char)27);
                int voltage = Int32.Parse(datas[2].Substring(1, 4));

                if (voltage <= MIN_VOLTAGE)
                {
                    PrinterEventArgs eventArgs = new PrinterEventArgs("Printer_Warning",
                        "Warning: Printer Battery low!");

                    this.OnPrinterEvent(eventArgs);
                }
            }
            catch (Exception e)
            {
                // Invalid data
                DebugLog.WriteException(e);
            }
        }

        public override void Dispose()
        {
            // Disposal only closes the connection.
            Close();
        }
    }
}
