/*
 * Loads an image file, shrinks it to fit optional width and height limits, then re-encodes it as
 * JPEG at falling quality until it fits a size limit, returning Base64 text or raw bytes. The
 * default limits of int.MaxValue leave the image unscaled and accept the first quality-100
 * encoding.
 */
using System;
using System.IO;
using System.Text;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;

namespace Evtanix.DesktopAssistant.Client.Helpers;

public class ImageHelper
{
    public static string ToOptimizedBase64(string ImagePath, int MaxWidth = int.MaxValue, int MaxHeight = int.MaxValue, int MaxSize = int.MaxValue)
    {
        using (var image = Image.Load(ImagePath))
        {
            ResizeImage(image, MaxWidth, MaxHeight);
            return CompressToBase64Jpeg(image, MaxSize);
        }
    }

    public static byte[] ToOptimizedByteArray(string ImagePath, int MaxWidth = int.MaxValue, int MaxHeight = int.MaxValue, int MaxSize = int.MaxValue)
    {
        using (var image = Image.Load(ImagePath))
        {
            ResizeImage(image, MaxWidth, MaxHeight);
            return CompressToByteArrayJpeg(image, MaxSize);
        }
    }

    private static void ResizeImage(Image Image, int MaxWidth, int MaxHeight)
    {
        // Images already inside both limits are left untouched; ResizeMode.Max keeps the aspect
        // ratio, so 4000x3000 with limits 1024x1024 becomes 1024x768.
        if (Image.Width <= MaxWidth && Image.Height <= MaxHeight) return;            
        
        var resizeOptions = new ResizeOptions
        {
            Mode = ResizeMode.Max,
            Size = new SixLabors.ImageSharp.Size(MaxWidth, MaxHeight),
        };
        Image.Mutate(x => x.Resize(resizeOptions));
    }

    private static string CompressToBase64Jpeg(Image Image, int MaxSize)
    {
        // Each pass re-encodes the full image one quality step lower, up to 100 encodes; quality 1
        // is returned whatever its size, so the result can exceed MaxSize.
        for (int quality = 100; quality > 0; quality--)
        {
            var encoder = new JpegEncoder { Quality = quality };
            using (var ms = new MemoryStream())
            {
                Image.SaveAsJpeg(ms, encoder);
                var base64 = Convert.ToBase64String(ms.ToArray());
                // The limit applies to the Base64 text, which takes 4 characters per 3 bytes, so a
                // 30,000-byte JPEG counts as 40,000.
                if (Encoding.UTF8.GetByteCount(base64) <= MaxSize || quality == 1)
                {
                    return base64;
                }
            }
        }
        throw new Exception($"Failed to compress image to size less than {MaxSize} bytes.");
    }

    private static byte[] CompressToByteArrayJpeg(Image image, int maxSize)
    {
        for (int quality = 100; quality > 0; quality--)
        {
            var encoder = new JpegEncoder { Quality = quality };
            using (var ms = new MemoryStream())
            {
                image.SaveAsJpeg(ms, encoder);
                var byteArray = ms.ToArray();
                // Here the limit applies to the raw JPEG bytes, not to any encoded text.
                if (byteArray.Length <= maxSize || quality == 1)
                {
                    return byteArray;
                }
            }
        }
        throw new Exception($"Failed to compress image to size less than {maxSize} bytes.");
    }
}
