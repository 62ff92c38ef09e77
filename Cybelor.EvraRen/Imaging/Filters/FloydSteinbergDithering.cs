using System;

namespace Cybelor.EvraRen.Imaging.Filters
{
    /// <summary>
    /// Reduces a Grayscale image to black (0) and white (255), spreading each pixel's error
    /// to its neighbours: 7/16 right, 3/16 down-left, 5/16 down, 1/16 down-right.
    /// </summary>
    public class FloydSteinbergDithering
    {
        private const int Threshold = 128;

        public unsafe UnmanagedImage Apply(UnmanagedImage image)
        {
            if (image.PixelFormat != UnmanagedPixelFormat.Grayscale)
                throw new ArgumentException("Dithering needs a Grayscale image.");

            int width = image.Width;
            var result = UnmanagedImage.Create(width, image.Height, UnmanagedPixelFormat.Grayscale);
            var current = new int[width + 2];
            var next = new int[width + 2];
            for (int y = 0; y < image.Height; y++)
            {
                byte* source = (byte*)image.ImageData.ToPointer() + (long)y * image.Stride;
                byte* target = (byte*)result.ImageData.ToPointer() + (long)y * result.Stride;
                for (int x = 0; x < width; x++)
                {
                    int value = source[x] + current[x + 1];
                    int output = value < Threshold ? 0 : 255;
                    int error = value - output;
                    target[x] = (byte)output;

                    current[x + 2] += error * 7 / 16;
                    next[x] += error * 3 / 16;
                    next[x + 1] += error * 5 / 16;
                    next[x + 2] += error / 16;
                }
                for (int x = width; x < result.Stride; x++)
                    target[x] = 255;

                var swap = current;
                current = next;
                next = swap;
                Array.Clear(next, 0, next.Length);
            }
            return result;
        }
    }
}
