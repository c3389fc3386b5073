// Stand-in for ImageCreator, the renderer that 070 NOAHBSWeb.GetImageOfData loads (in an application domain
// of its own) to draw the public data of an action. No renderer is rebuilt here: the image is blank, of the
// size and type asked for.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageCreator
{
    public static class ImageCreator
    {
        /// <summary>
        /// A white image of width x height at dpi, as png, jpeg, gif or bmp (png for any other type), in
        /// base64.
        /// </summary>
        public static string GetImageOfData(int datatypecode, int dataformatcode, string publicdata, int height, int width, int dpi, string imagetype, int regioncode, int languagecode, string[] additionalProperties)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.SetResolution(dpi, dpi);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.White);
                ImageFormat format;
                switch ((imagetype ?? string.Empty).ToLowerInvariant())
                {
                    case "jpeg": case "jpg": format = ImageFormat.Jpeg; break;
                    case "gif": format = ImageFormat.Gif; break;
                    case "bmp": format = ImageFormat.Bmp; break;
                    default: format = ImageFormat.Png; break;
                }
                bitmap.Save(stream, format);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
