// Stand-in for the Windows Phone 8 Silverlight media and imaging types: only the members DrawingBoard calls.
// The renderer is the host's: WriteableBitmap draws an InkPresenter as it is, and the image work is SixLabors.ImageSharp's.
using System.IO;
using System.Windows.Controls;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color Black => new Color(255, 0, 0, 0);
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Red => new Color(255, 255, 0, 0);
        public static Color Green => new Color(255, 0, 128, 0);
        public static Color Transparent => new Color(0, 255, 255, 255);
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource { }

    public class Transform { }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) => (reference as FrameworkElement)?.Parent;
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal Image<Rgba32> Pixels { get; set; }
        public int PixelWidth => Pixels?.Width ?? 0;
        public int PixelHeight => Pixels?.Height ?? 0;
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource) => Pixels = SixLabors.ImageSharp.Image.Load<Rgba32>(streamSource);
    }

    public class WriteableBitmap : BitmapSource
    {
        // Draws the ink as it is: its background colour or picture, then each stroke's points and the lines between them.
        public WriteableBitmap(UIElement element, Transform transform)
        {
            // The transform is ignored, and an element other than an InkPresenter makes this cast
            // throw; Silverlight's constructor renders any element with the transform applied.
            var ink = (InkPresenter)element;
            int width = (int)element.RenderSize.Width, height = (int)element.RenderSize.Height;
            Pixels = ink.Background is ImageBrush { ImageSource: BitmapSource picture }
                ? picture.Pixels.Clone(image => image.Resize(width, height))
                : new Image<Rgba32>(width, height, Pixel(((SolidColorBrush)ink.Background).Color));
            foreach (var stroke in ink.Strokes)
            {
                var attributes = stroke.DrawingAttributes;
                for (int i = 0; i < stroke.StylusPoints.Count; i++)
                {
                    var from = stroke.StylusPoints[Math.Max(i - 1, 0)];
                    var to = stroke.StylusPoints[i];
                    int steps = (int)Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y)) + 1;
                    for (int step = 1; step <= steps; step++)
                    {
                        Dot(from.X + (to.X - from.X) * step / steps, from.Y + (to.Y - from.Y) * step / steps, attributes.Width / 2, attributes.Height / 2, Pixel(attributes.Color));
                    }
                }
            }
        }

        private static Rgba32 Pixel(Color color) => new Rgba32(color.R, color.G, color.B, color.A);

        private void Dot(double x, double y, double radiusX, double radiusY, Rgba32 pixel)
        {
            for (int py = (int)(y - radiusY); py <= y + radiusY; py++)
            {
                for (int px = (int)(x - radiusX); px <= x + radiusX; px++)
                {
                    if (px >= 0 && py >= 0 && px < Pixels.Width && py < Pixels.Height
                        && Math.Pow((px - x) / radiusX, 2) + Math.Pow((py - y) / radiusY, 2) <= 1)
                    {
                        Pixels[px, py] = pixel;
                    }
                }
            }
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using var scaled = bitmap.Pixels.Clone(image => image.Resize(targetWidth, targetHeight));
            scaled.SaveAsJpeg(targetStream, new JpegEncoder { Quality = quality });
        }
    }
}
