namespace Cybelor.EvraRen.Imaging
{
    /// <summary>
    /// Pixel layouts of an <see cref="UnmanagedImage"/>.
    /// </summary>
    public enum UnmanagedPixelFormat
    {
        /// <summary>1 bit a pixel, leftmost pixel in the high bit; a set bit is a black (printed) dot.</summary>
        Monochrome,
        /// <summary>1 byte a pixel, 0 black .. 255 white.</summary>
        Grayscale,
        /// <summary>4 bytes a pixel, B G R A (GDI+ Format32bppArgb).</summary>
        Argb32
    }
}
