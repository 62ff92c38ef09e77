/*
 * Sends plain text to a serial printer and has no image support. Configure only stores the XML and
 * sets up the port. Only HIGH_RES rendering is reported as supported, and PrintImage throws
 * NotSupportedException.
 */
using System;
using System.Xml;

using Cybelor.PriroDor.Mobile.Common.View.Printing;
using Bitmap = System.Drawing.Bitmap;
using PrintRenderTypes = Cybelor.PriroDor.Mobile.Common.View.Printing.PrintRenderTypes;

namespace Cybelor.PriroDor.Mobile.Printers
{
    /// <summary>
    ///     Printer type configuration for simply putting the text pages together -
    ///     Configuration example:
    ///         
    ///         <printer type="generic">
    ///             <width>#</width>
    ///         </printer>        
    /// </summary>
    public class GenericText : PrinterView
    {
        /// <summary>
        /// The whole test page, dated with the current short date, is sent in a single Write.
        /// </summary>
        public override void TestPrint()
        {
            // Print Text
            Write(string.Format("Begin Test Print\r\n======================\r\nGenericText Print Driver\r\n{0}\r\n======================\r\nEnd Test Print\r\n\r\n\r\n", DateTime.Now.ToShortDateString()));
        }

        public override bool Supports(PrintRenderTypes type)
        {
            switch (type)
            {                
                // LOW_RES is not listed, so it falls through to false.
                case PrintRenderTypes.HIGH_RES:
                    return true;
            }

            return false;
        }

        public override void Configure(XmlElement xConfig)
        {
            this.XConfig = xConfig;

            // Set up Serial port configuration
            ConfigureSerialPort();
        }

        public override void PrintImage(Bitmap imageSource, int? x, int? y)
        {
            throw new NotSupportedException();
        }
                
        public override void Dispose()
        {
            // Disposal only closes the connection.
            Close();
        }
    }
}
