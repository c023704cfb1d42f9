using SkiaSharp;
using VL.Lib.Basics.Imaging;

namespace _VL_Skia_.Graphics.Skia.Imaging
{
    public static class _Operations_
    {
        /// <summary>A Skia image of an image's pixels (copied; with Discard Alpha the image is drawn opaque).</summary>
        public static void FromImage(IImage Input, bool Discard_Alpha, out SKImage Output)
        {
            if (Input is null || Input.Width <= 0 || Input.Height <= 0)
            {
                Output = null;
                return;
            }
            var info = new SKImageInfo(Input.Width, Input.Height, SKColorType.Rgba8888, Discard_Alpha ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            Output = SKImage.FromPixelCopy(info, Input.GetRgba());
        }
    }
}
