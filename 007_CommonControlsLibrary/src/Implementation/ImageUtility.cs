using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// The patient picture: read from a file, kept as a JPEG of at most MaxWidth pixels, shown as a
    /// thumbnail of ThumbnailWidth pixels.
    /// </summary>
    public static class ImageUtility
    {
        private const int MaxWidth = 640;
        private const int ThumbnailWidth = 130;

        /// <summary>
        /// The file's bytes; null when there is no such file.
        /// </summary>
        public static MemoryStream GetMemoryStreem(string fileName)
        {
            return File.Exists(fileName) ? new MemoryStream(File.ReadAllBytes(fileName)) : null;
        }

        public static BitmapImage GetThumbnail(byte[] data)
        {
            return data == null || data.Length == 0 ? null : GetThumbnail(new MemoryStream(data));
        }

        /// <summary>
        /// Throws when the stream holds no image.
        /// </summary>
        public static BitmapImage GetThumbnail(Stream stream)
        {
            stream.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = ThumbnailWidth;
            image.StreamSource = stream;
            image.EndInit();
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The picture scaled down to MaxWidth when wider, as JPEG. Throws when the stream holds
        /// no image.
        /// </summary>
        public static BitmapImage GetCompressedImage(Stream stream)
        {
            stream.Position = 0;
            BitmapSource source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            if (source.PixelWidth > MaxWidth)
            {
                double scale = (double)MaxWidth / source.PixelWidth;
                source = new TransformedBitmap(source, new ScaleTransform(scale, scale));
            }
            var encoder = new JpegBitmapEncoder { QualityLevel = 80 };
            encoder.Frames.Add(BitmapFrame.Create(source));
            var jpeg = new MemoryStream();
            encoder.Save(jpeg);
            jpeg.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = jpeg;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
