// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;

namespace TortaVia.Utility.FileHelper
{
    /// <summary>
    /// Picture resizing.
    /// </summary>
    public static class ImageChange
    {
        /// <summary>
        /// Writes a copy of the picture that fits within <paramref name="width"/> × <paramref name="height"/> (aspect
        /// kept, never enlarged) and takes at most <paramref name="maxBytes"/> bytes (lower JPEG quality first, then
        /// smaller), in the format named by the extension of <paramref name="destPath"/> (JPEG when unknown).
        /// Returns false when the source is not a picture.
        /// </summary>
        public static bool GetThumbnail(string sourcePath, int width, int height, int maxBytes, string destPath)
        {
            Image image;
            try
            {
                image = Image.Load(sourcePath);
            }
            catch (UnknownImageFormatException)
            {
                return false;
            }
            catch (InvalidImageContentException)
            {
                return false;
            }
            using (image)
            {
                if (image.Width > width || image.Height > height)
                {
                    image.Mutate(x => x.Resize(new ResizeOptions { Mode = ResizeMode.Max, Size = new Size(width, height) }));
                }
                string extension = Path.GetExtension(destPath).TrimStart('.');
                IImageFormat format = Configuration.Default.ImageFormatsManager.FindFormatByFileExtension(extension) ?? JpegFormat.Instance;
                int quality = 90;
                byte[] bytes = Encode(image, format, quality);
                while (bytes.Length > maxBytes && image.Width > 16 && image.Height > 16)
                {
                    if (format is JpegFormat && quality > 30)
                    {
                        quality -= 10;
                    }
                    else
                    {
                        image.Mutate(x => x.Resize(image.Width * 4 / 5, image.Height * 4 / 5));
                    }
                    bytes = Encode(image, format, quality);
                }
                string folder = Path.GetDirectoryName(Path.GetFullPath(destPath));
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(destPath, bytes);
                return true;
            }
        }

        private static byte[] Encode(Image image, IImageFormat format, int quality)
        {
            IImageEncoder encoder = format is JpegFormat
                ? new JpegEncoder { Quality = quality }
                : Configuration.Default.ImageFormatsManager.FindEncoder(format);
            using var stream = new MemoryStream();
            image.Save(stream, encoder);
            return stream.ToArray();
        }
    }
}
