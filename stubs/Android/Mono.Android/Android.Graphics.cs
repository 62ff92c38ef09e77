// Stand-in for Xamarin's Mono.Android: Android.Graphics and Android.Graphics.Drawables, over System.Drawing.
using System;
using System.IO;
using System.Linq;
using SD = System.Drawing;
using SDI = System.Drawing.Imaging;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | b & 255;
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));

        internal SD.Color ToDrawing() => SD.Color.FromArgb(_argb);
    }

    public enum Format
    {
        Opaque = -1,
        Rgba8888 = 1
    }

    public enum ImageFormatType
    {
        Nv21 = 17,
        Jpeg = 256
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class LightingColorFilter : ColorFilter
    {
        public LightingColorFilter(int mul, int add)
        {
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Degrees;

        public bool PostRotate(float degrees)
        {
            Degrees += degrees;
            return true;
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly SD.Bitmap Image;

        internal Bitmap(SD.Bitmap image)
        {
            Image = image;
        }

        public int Width => Image.Width;

        public int Height => Image.Height;

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var image = source.Image.Clone(new SD.Rectangle(x, y, width, height), SD.Imaging.PixelFormat.Format24bppRgb);
            switch ((((int)Math.Round((m?.Degrees ?? 0) / 90) % 4) + 4) % 4)
            {
                case 1: image.RotateFlip(SD.RotateFlipType.Rotate90FlipNone); break;
                case 2: image.RotateFlip(SD.RotateFlipType.Rotate180FlipNone); break;
                case 3: image.RotateFlip(SD.RotateFlipType.Rotate270FlipNone); break;
            }
            return new Bitmap(image);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(new SD.Bitmap(src.Image, dstWidth, dstHeight));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Png)
            {
                Image.Save(stream, SDI.ImageFormat.Png);
                return true;
            }
            var codec = SDI.ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == SDI.ImageFormat.Jpeg.Guid);
            var parameters = new SDI.EncoderParameters(1);
            parameters.Param[0] = new SDI.EncoderParameter(SDI.Encoder.Quality, (long)quality);
            Image.Save(stream, codec, parameters);
            return true;
        }

        protected override void Dispose(bool disposing) => Image.Dispose();

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();
            public static readonly CompressFormat Png = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length))
            using (var image = SD.Image.FromStream(stream))
                return new Bitmap(new SD.Bitmap(image));
        }

        public class Options : Java.Lang.Object
        {
            public bool InMutable { get; set; }
        }
    }

    /// <summary>Host camera frames are JPEG; their size is scaled to the image's width and height.</summary>
    public class YuvImage : Java.Lang.Object
    {
        readonly byte[] _data;

        public YuvImage(byte[] yuv, ImageFormatType format, int width, int height, int[] strides)
        {
            _data = yuv;
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public bool CompressToJpeg(Rect rectangle, int quality, Stream stream)
        {
            using (var frame = BitmapFactory.DecodeByteArray(_data, 0, _data.Length))
            using (var scaled = Bitmap.CreateScaledBitmap(frame, Width, Height, true))
            using (var part = Bitmap.CreateBitmap(scaled, rectangle.Left, rectangle.Top, rectangle.Right - rectangle.Left, rectangle.Bottom - rectangle.Top, null, false))
                return part.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public float TextSize { get; set; } = 12;

        internal SD.Font CreateFont() => new SD.Font(SD.FontFamily.GenericSansSerif, TextSize, SD.GraphicsUnit.Pixel);

        public float MeasureText(string text)
        {
            using (var image = new SD.Bitmap(1, 1))
            using (var graphics = SD.Graphics.FromImage(image))
            using (var font = CreateFont())
                return graphics.MeasureString(text, font, SD.PointF.Empty, SD.StringFormat.GenericTypographic).Width;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap _bitmap;
        readonly SD.Graphics _graphics;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
            _graphics = SD.Graphics.FromImage(bitmap.Image);
        }

        public int Width => _bitmap.Width;

        public int Height => _bitmap.Height;

        /// <summary>y is the baseline, as on Android.</summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            using (var font = paint.CreateFont())
            using (var brush = new SD.SolidBrush(paint.Color.ToDrawing()))
            {
                var family = font.FontFamily;
                var ascent = font.Size * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
                _graphics.DrawString(text, font, brush, x, y - ascent, SD.StringFormat.GenericTypographic);
            }
        }

        protected override void Dispose(bool disposing) => _graphics.Dispose();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public void SetColorFilter(ColorFilter cf)
        {
        }
    }
}
