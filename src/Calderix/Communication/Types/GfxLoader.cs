using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Loads the skin images by name. An image shipped as embedded resource "CalveZa.gfx.NAME" is
    /// returned as it is; for any other name a blank, transparent placeholder is made, sized as
    /// the layout needs it: a name carrying "WxH" (widget260x220.png) gets that size, the images
    /// the program names itself get their known sizes, all others 24x24. The GUI elements draw
    /// their frame, text and state themselves on a placeholder (IsBlank). Images are cached and
    /// shared by all loaders.
    /// </summary>
    public class GfxLoader
    {
        private const string ResourcePrefix = "CalveZa.gfx.";
        private const string BlankTag = "blank";
        private static readonly Dictionary<string, Image> cache = new Dictionary<string, Image>();
        private static readonly Regex sizeInName = new Regex(@"(\d+)x(\d+)", RegexOptions.IgnoreCase);

        public GfxLoader()
        {
        }

        /// <summary>
        /// Returns null for an empty name.
        /// </summary>
        public Image Image(string img)
        {
            if (String.IsNullOrWhiteSpace(img))
            {
                return null;
            }
            string name = img.Trim();

            lock (cache)
            {
                Image image;
                if (!cache.TryGetValue(name, out image))
                {
                    image = loadResource(name);
                    if (image == null)
                    {
                        Size size = placeholderSize(name);
                        image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                        image.Tag = BlankTag;
                    }
                    cache.Add(name, image);
                }
                return image;
            }
        }

        /// <summary>
        /// True for null and for a placeholder without art.
        /// </summary>
        public static bool IsBlank(Image image)
        {
            return image == null || BlankTag.Equals(image.Tag);
        }

        private static Image loadResource(string name)
        {
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePrefix + name);
            if (s == null)
            {
                return null;
            }
            return new Bitmap(s);
        }

        private static Size placeholderSize(string name)
        {
            Match m = sizeInName.Match(name);
            if (m.Success)
            {
                return new Size(Math.Max(1, Convert.ToInt32(m.Groups[1].Value)), Math.Max(1, Convert.ToInt32(m.Groups[2].Value)));
            }

            string n = name.ToLowerInvariant();
            if (n.StartsWith("speaker_widget"))
            {
                return new Size(100, 100);
            }
            if (n.StartsWith("btn_100_"))
            {
                return new Size(100, 25);
            }
            if (n.StartsWith("btn_on_"))
            {
                return new Size(36, 14);
            }
            if (n.StartsWith("btn_"))
            {
                return new Size(80, 25);
            }
            if (n.StartsWith("icon_speaker_"))
            {
                return new Size(14, 20);
            }
            if (n.StartsWith("signal"))
            {
                return new Size(16, 40);
            }
            if (n.StartsWith("widget"))
            {
                return new Size(260, 220);
            }
            return new Size(24, 24);
        }
    }
}
