// Stand-in for Stride.Graphics.Texture (a GPU resource of the Stride engine, served only for net10):
// there is no GPU here, so a texture is a block of memory: Width x Height texels of four floats
// (red, green, blue, alpha) that the compute stand-ins write and the read-back nodes read.
namespace Stride.Graphics
{
    public class Texture
    {
        public Texture()
        {
        }

        public Texture(int width, int height, PixelFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
            Data = new float[System.Math.Max(0, width * height * 4)];
        }

        public int Width { get; }

        public int Height { get; }

        public PixelFormat Format { get; }

        /// <summary>The texels, row by row, four floats each.</summary>
        public float[] Data { get; } = new float[0];
    }
}
