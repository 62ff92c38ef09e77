using System;

using Cybelor.EvraRen.Imaging;
using Bitmap = System.Drawing.Bitmap;

namespace Cybelor.PriroDor.Mobile.Printers
{
    /// <summary>
    ///     Zebra image printing: the image as a CPCL label of its own ("CG" graphics),
    ///     since Zebra prints its text in line mode.
    /// </summary>
    public partial class Zebra
    {
        private void Print(Bitmap imageSource)
        {
            if (!Open())
            {
                throw new Exception("Could not connect to printer");
            }

            // Scale image to the paper's width (200 dots per inch)
            int newWidth = this._paperWidth * 200;
            int newHeight = (newWidth * imageSource.Height) / imageSource.Width;

            using (Bitmap scaledBitmap = new Bitmap(newWidth, newHeight))
            {
                ScaleBitmap(scaledBitmap, imageSource);

                using (UnmanagedImage unmanagedImage = ImageToMonochrome(scaledBitmap, System.Drawing.Imaging.PixelFormat.Format1bppIndexed))
                {
                    Write(string.Format("! 0 200 200 {0} 1\r\n", unmanagedImage.Height));
                    Write(string.Format("CG {0} {1} 0 0 ", unmanagedImage.Stride, unmanagedImage.Height));

                    byte[] lineBuffer = new byte[unmanagedImage.Stride];
                    for (int y = 0; y < unmanagedImage.Height; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(
                            new IntPtr(unmanagedImage.ImageData.ToInt64() + (long)y * unmanagedImage.Stride), lineBuffer, 0, lineBuffer.Length);
                        Write(lineBuffer, 0, lineBuffer.Length);
                    }

                    Write("\r\nPRINT\r\n");
                }
            }
        }
    }
}
