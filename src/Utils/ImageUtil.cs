/*
 * Re-encodes a Base64 image into another format. Base64ToImage decodes the text and loads it with
 * System.Drawing, then imageToByteArray saves it in the format that getFormat picks from an
 * extension string.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DM2WebLib.Utils
{
    public class ImageUtil
    {
        public static byte[] Base64ToImage(string base64String, string extension = "jpeg")
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            ms.Write(imageBytes, 0, imageBytes.Length);
            // The true argument makes the loader use any colour-management data embedded in the
            // image; data that is not an image throws.
            return (imageToByteArray(Image.FromStream(ms, true), extension));
        }

        public static byte[] imageToByteArray(Image imageIn, string extension)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, getFormat(extension));
            return ms.ToArray();
        }

        public static ImageFormat getFormat(string extension)
        {
            if (extension != null)
            {
                // Upper-casing makes the match case-insensitive, so "png" gives Png. Null or
                // unknown extensions, such as "TIF", fall back to Jpeg.
                extension = extension.ToUpper();
                switch (extension)
                {
                    case "EXIF":
                        return ImageFormat.Exif;
                    case "BMP":
                        return ImageFormat.Bmp;
                    case "WMF":
                        return ImageFormat.Wmf;
                    case "EMF":
                        return ImageFormat.Emf;
                    case "GIF":
                        return ImageFormat.Gif;
                    case "ICO":
                        return ImageFormat.Icon;
                    case "JPG":
                    case "JPEG":
                        return ImageFormat.Jpeg;
                    case "PNG":
                        return ImageFormat.Png;
                    case "TIFF":
                        return ImageFormat.Tiff;
                    default:
                        return ImageFormat.Jpeg;
                }
            }
            return ImageFormat.Jpeg;
        }
    }
}
