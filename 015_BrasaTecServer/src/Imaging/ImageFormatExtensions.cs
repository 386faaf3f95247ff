/*
 * Converts the server's image format choice into the System.Drawing ImageFormat used when saving a
 * picture. Bmp, PNG, Jpeg, Gif and Tiff each map to the GDI+ format of the same kind.
 */
using System;
using System.Drawing.Imaging;
using BrasaTec.Server;

namespace BrasaTec.Common.Utils
{
}

namespace BrasaTec.Common.Imaging
{
    /// <summary>Maps the host's image format choice to the GDI+ format it is saved in.</summary>
    internal static class ImageFormatExtensions
    {
        public static ImageFormat ToImageFormat(this DNEnumImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case DNEnumImageFormat.DNEnumImageFormatBmp:
                    return ImageFormat.Bmp;
                case DNEnumImageFormat.DNEnumImageFormatPNG:
                    return ImageFormat.Png;
                case DNEnumImageFormat.DNEnumImageFormatJpeg:
                    return ImageFormat.Jpeg;
                case DNEnumImageFormat.DNEnumImageFormatGif:
                    return ImageFormat.Gif;
                case DNEnumImageFormat.DNEnumImageFormatTiff:
                    return ImageFormat.Tiff;
                // A value outside the five named members, such as an integer cast to the enum,
                // throws ArgumentOutOfRangeException carrying the parameter name and that value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(imageFormat), imageFormat, null);
            }
        }
    }
}
