// Replacement for the ImageResizer library (not served): the members SyteDor calls, cropping and
// resizing a picture with System.Drawing and saving it in its own format.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace ImageResizer
{
    /// <summary>
    /// Crops a picture to corner points, scales the crop into the target box by the fit mode, and
    /// saves it in the source's format, or as PNG when the source is an in-memory bitmap.
    /// </summary>
    public enum FitMode { None, Max, Pad, Crop, Stretch }

    public enum ScaleMode { DownscaleOnly, UpscaleOnly, Both, UpscaleCanvas }

    public class ResizeSettings
    {
        public FitMode Mode { get; set; } = FitMode.None;
        public ContentAlignment Anchor { get; set; } = ContentAlignment.MiddleCenter;
        public ScaleMode Scale { get; set; } = ScaleMode.DownscaleOnly;
        public int Width { get; set; } = -1;
        public int Height { get; set; } = -1;
        /// <summary>Crop corners in pixels; a negative value counts from the right or bottom edge.</summary>
        public PointF CropTopLeft { get; set; }
        public PointF CropBottomRight { get; set; }
    }

    public class ImageBuilder
    {
        public static ImageBuilder Current { get; } = new ImageBuilder();

        /// <summary>Crops the source to the crop corners, then fits it into Width x Height by the mode.</summary>
        public void Build(Stream source, Stream dest, ResizeSettings settings)
        {
            using (var image = Image.FromStream(source))
            {
                var format = image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat;
                float left = Edge(settings.CropTopLeft.X, image.Width), top = Edge(settings.CropTopLeft.Y, image.Height);
                float right = Edge(settings.CropBottomRight.X, image.Width), bottom = Edge(settings.CropBottomRight.Y, image.Height);
                if (right <= left) right = image.Width;
                if (bottom <= top) bottom = image.Height;
                var crop = RectangleF.FromLTRB(left, top, right, bottom);

                float width = settings.Width > 0 ? settings.Width : crop.Width;
                float height = settings.Height > 0 ? settings.Height : crop.Height;
                // In this stub, Pad scales like Max and adds no padding, so the output can be
                // smaller than the requested box; ImageResizer's Pad mode fills the rest of the
                // box with a background.
                if (settings.Mode == FitMode.Max || settings.Mode == FitMode.Pad || settings.Mode == FitMode.None)
                {
                    var ratio = Math.Min(width / crop.Width, height / crop.Height);
                    width = crop.Width * ratio;
                    height = crop.Height * ratio;
                }
                else if (settings.Mode == FitMode.Crop)
                {
                    // Cut the crop area to the target aspect ratio around the anchor.
                    var target = width / height;
                    if (crop.Width / crop.Height > target)
                    {
                        var w = crop.Height * target;
                        crop.X += AnchorOffset(settings.Anchor, true) * (crop.Width - w);
                        crop.Width = w;
                    }
                    else
                    {
                        var h = crop.Width / target;
                        crop.Y += AnchorOffset(settings.Anchor, false) * (crop.Height - h);
                        crop.Height = h;
                    }
                }
                if (settings.Scale == ScaleMode.DownscaleOnly && (width > crop.Width || height > crop.Height))
                {
                    width = crop.Width;
                    height = crop.Height;
                }
                using (var result = new Bitmap(Math.Max(1, (int)Math.Round(width)), Math.Max(1, (int)Math.Round(height))))
                {
                    if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                    using (var g = Graphics.FromImage(result))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, new RectangleF(0, 0, result.Width, result.Height), crop, GraphicsUnit.Pixel);
                    }
                    result.Save(dest, format);
                }
            }
        }

        private static float Edge(float value, int size) => Math.Max(0, Math.Min(size, value < 0 ? size + value : value));

        private static float AnchorOffset(ContentAlignment anchor, bool horizontal)
        {
            var name = anchor.ToString();
            if (horizontal) return name.EndsWith("Left") ? 0f : name.EndsWith("Right") ? 1f : 0.5f;
            return name.StartsWith("Top") ? 0f : name.StartsWith("Bottom") ? 1f : 0.5f;
        }
    }
}
