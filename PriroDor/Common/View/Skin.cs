/*
 * Abstract theme base. A static Current skin serves colors and fonts from dictionaries filled by
 * subclasses, images from embedded resources cached per instance, and sizes scaled by an integer
 * screen factor. GetColor and GetFont index their dictionaries directly, so a missing entry throws
 * rather than returning a default.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public abstract class Skin
    {
        private static int? _ratio = null;

        private static int _fontScaling = 1;

        private Dictionary<string, Bitmap> _imageCache;

        public abstract string Name { get; }

        /// <summary>
        /// Computed lazily from the display width in pixels divided by 240 with integer division:
        /// 480 gives 2, 320 gives 1, and anything under 240 gives 0. The setter overrides the
        /// computed value.
        /// </summary>
        public static int ScreenScaleFactor
        {
            get
            {
                if (!_ratio.HasValue)
                {
                    _ratio = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels/240;
                }
                return _ratio.Value;
            }
            set { _ratio = value; }
        }

        /// <summary>
        /// Set-only. True copies the scale factor at that moment, so a later change to
        /// ScreenScaleFactor does not update font scaling.
        /// </summary>
        public static bool ScaleFont
        {
            set { _fontScaling = value ? ScreenScaleFactor : 1; }
        }

        /// <summary>
        /// With scaling on and a factor of 2, a size of 8 yields a 16-point font.
        /// </summary>
        public static Font GetFont(FontFamily fontFamily, float size, FontStyle style)
        {
            return new Font(fontFamily, _fontScaling * size, style);
        }

        public static Skin Current { get; set; }

        protected Skin()
        {
            Colors = new Dictionary<SkinColor, Color>();
        }

        public virtual int HeaderHeight
        {
            // With a factor of 2 this is 70.
            get { return 35 * ScreenScaleFactor; }
        }
        public virtual int FooterHeight
        {
            get { return 25 * ScreenScaleFactor; }
        }

        public virtual Rectangle DefaultViewBounds
        {
            // The 240x320 size is fixed, but the scaled header and footer are subtracted: a factor
            // of 1 gives a height of 320-35-25 = 260.
            get { return new Rectangle(0,0,240,320 - HeaderHeight - FooterHeight); }
        }

        /// <summary>
        /// Specifies the speed of all animations used in the UI.
        /// 
        /// Equates to ~milliseconds per iteration.
        /// </summary>
        public int AnimationSpeed { get { return 5; } }


        /// <summary>
        /// Message Delay in milliseconds between stylus events for scroll events to be detected.
        /// </summary>
        public virtual int ScrollDelay { get { return 400; } }


        /// <summary>
        /// A hit returns the same Bitmap instance each time. A name with no resource returns null
        /// and is not cached, so each later call looks it up again.
        /// </summary>
        public virtual Bitmap GetImage(string imageName)
        {
            if (_imageCache == null)
            {
                _imageCache = new Dictionary<string, Bitmap>();
            }

            if (_imageCache.ContainsKey(imageName))
                return _imageCache[imageName];

            // For example, "backspace.png" becomes the skin type's namespace plus
            // ".Images.backspace.png".
            string path = EmbeddedImagePath + "." + imageName;

            using (System.IO.Stream stream = GetType().Assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                    return null;

                var toReturn = new Bitmap(stream);
                _imageCache.Add(imageName, toReturn);

                return toReturn;
            }
        }

        /// <summary>
        /// Uses the runtime type, so a subclass finds images under its own namespace in its own
        /// assembly.
        /// </summary>
        protected virtual string EmbeddedImagePath
        {
            get { return GetType().Namespace + ".Images"; }
        }

        public virtual Color GetColor(SkinColor color)
        {
            return Colors[color];
        }
        protected IDictionary<SkinColor, Color> Colors { get; set; }

        public virtual Font GetFont(SkinFont font)
        {
            return Fonts[font];
        }

        /// <summary>
        /// Returns an empty document when no switchboard.xml resource exists. With a null
        /// XmlResolver, external references are not fetched during loading.
        /// </summary>
        public XmlDocument GetSwitchBoard()
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            var path = GetType().Namespace + ".switchboard.xml";
            System.IO.Stream stream = GetType().Assembly.GetManifestResourceStream(path);

            if (stream != null)
                document.Load(stream);

            return document;
        }

        protected IDictionary<SkinFont, Font> Fonts { get; set; }

        public int ConnectivityIcon { get; set; }
    }
}
