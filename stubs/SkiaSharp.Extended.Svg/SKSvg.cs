// Stand-in for SkiaSharp.Extended.Svg.SKSvg (package not served): loads an SVG file into an
// SKPicture by handing on to Svg.Skia.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        public SKPicture Picture { get; private set; }

        public SKPicture Load(string filename)
        {
            using (var stream = File.OpenRead(filename))
                return Load(stream);
        }

        public SKPicture Load(Stream stream)
        {
            var svg = new global::Svg.Skia.SKSvg();
            Picture = svg.Load(stream);
            return Picture;
        }
    }
}
