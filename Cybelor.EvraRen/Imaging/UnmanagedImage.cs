using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Cybelor.EvraRen.Imaging
{
    /// <summary>
    /// An image held in unmanaged memory, row after row, <see cref="Stride"/> bytes a row.
    /// The printers read its rows through <see cref="ImageData"/>.
    /// </summary>
    public class UnmanagedImage : IDisposable
    {
        private IntPtr _imageData;

        private UnmanagedImage(int width, int height, UnmanagedPixelFormat format)
        {
            Width = width;
            Height = height;
            PixelFormat = format;
            switch (format)
            {
                case UnmanagedPixelFormat.Monochrome:
                    Stride = (width + 7) / 8;
                    break;
                case UnmanagedPixelFormat.Grayscale:
                    // whole groups of 8 pixels, so a row can be packed 8 pixels at a time into Monochrome
                    Stride = (width + 7) / 8 * 8;
                    break;
                default:
                    Stride = width * 4;
                    break;
            }
            int size = Stride * height;
            _imageData = Marshal.AllocHGlobal(Math.Max(size, 1));
            for (int i = 0; i < size; i++)
                Marshal.WriteByte(_imageData, i, 0);
        }

        ~UnmanagedImage()
        {
            Dispose();
        }

        public IntPtr ImageData
        {
            get { return _imageData; }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>Bytes from the start of one row to the start of the next.</summary>
        public int Stride { get; private set; }

        public UnmanagedPixelFormat PixelFormat { get; private set; }

        /// <summary>
        /// A new image, all bytes zero (Monochrome: white; Grayscale and Argb32: black).
        /// </summary>
        public static UnmanagedImage Create(int width, int height, UnmanagedPixelFormat pixelFormat)
        {
            return new UnmanagedImage(width, height, pixelFormat);
        }

        /// <summary>
        /// Copies a bitmap's pixels, in any GDI+ format, into a new Argb32 image.
        /// </summary>
        public static UnmanagedImage FromManagedImage(Bitmap image)
        {
            var result = new UnmanagedImage(image.Width, image.Height, UnmanagedPixelFormat.Argb32);
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                var row = new byte[result.Stride];
                for (int y = 0; y < result.Height; y++)
                {
                    Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, row.Length);
                    Marshal.Copy(row, 0, new IntPtr(result._imageData.ToInt64() + (long)y * result.Stride), row.Length);
                }
            }
            finally
            {
                image.UnlockBits(data);
            }
            return result;
        }

        public void Dispose()
        {
            if (_imageData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_imageData);
                _imageData = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
