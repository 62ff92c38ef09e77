using System;

namespace Cybelor.EvraRen.Imaging.Filters
{
    /// <summary>
    /// Turns an Argb32 image into a Grayscale one, weighting red, green and blue.
    /// Transparent pixels count as white paper.
    /// </summary>
    public class Grayscale
    {
        public static class CommonAlgorithms
        {
            /// <summary>R 0.5, G 0.419, B 0.081.</summary>
            public static readonly Grayscale RMY = new Grayscale(0.5, 0.419, 0.081);
        }

        private readonly double _red;
        private readonly double _green;
        private readonly double _blue;

        public Grayscale(double red, double green, double blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
        }

        public unsafe UnmanagedImage Apply(UnmanagedImage image)
        {
            if (image.PixelFormat != UnmanagedPixelFormat.Argb32)
                throw new ArgumentException("Grayscale needs an Argb32 image.");

            var result = UnmanagedImage.Create(image.Width, image.Height, UnmanagedPixelFormat.Grayscale);
            for (int y = 0; y < image.Height; y++)
            {
                byte* source = (byte*)image.ImageData.ToPointer() + (long)y * image.Stride;
                byte* target = (byte*)result.ImageData.ToPointer() + (long)y * result.Stride;
                for (int x = 0; x < image.Width; x++, source += 4)
                {
                    double luminance = _red * source[2] + _green * source[1] + _blue * source[0];
                    int alpha = source[3];
                    double value = (luminance * alpha + 255.0 * (255 - alpha)) / 255.0;
                    target[x] = (byte)Math.Min(255, (int)(value + 0.5));
                }
                // the padding past Width is white
                for (int x = image.Width; x < result.Stride; x++)
                    target[x] = 255;
            }
            return result;
        }
    }
}
