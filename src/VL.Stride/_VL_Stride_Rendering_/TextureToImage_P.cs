/*
 * Wraps a texture as an IImage by converting its float channel values to bytes right away. Update
 * therefore reports an image whenever a texture is given, with zero latency and never busy.
 */
using System;
using global::Stride.Core.Mathematics;
using global::Stride.Graphics;
using VL.Core;
using VL.Lib.Basics.Imaging;

namespace _VL_Stride_Rendering_.Stride.Textures
{
    /// <summary>
    /// Reads a texture back into an image (8 bits per channel, red green blue alpha). The engine
    /// stand-in keeps textures in memory, so the image is ready at once.
    /// </summary>
    public sealed class TextureToImage_P : IDisposable
    {
        public static TextureToImage_P Create(NodeContext Node_Context) => new TextureToImage_P();

        public static TextureToImage_P CreateDefault() => new TextureToImage_P();

        public TextureToImage_P Update(Texture Texture, int Max_Frame_Latency, Int2 Offset, PixelFormat New_Format, out IImage Output, out bool Has_Image, out float Latency, out bool Busy)
        {
            // A null texture gives no image, and Has_Image is then false.
            Output = Texture is null ? null : new TextureImage(Texture);
            Has_Image = Output != null;
            Latency = 0;
            Busy = false;
            return this;
        }

        public void Dispose()
        {
        }

        sealed class TextureImage : IImage
        {
            readonly byte[] rgba;

            public TextureImage(Texture texture)
            {
                Width = texture.Width;
                Height = texture.Height;
                var data = texture.Data;
                rgba = new byte[data.Length];
                // Each float is clamped to 0..1, scaled by 255 and rounded: 0.5 gives 127.5, which
                // rounds to 128; 1.2 gives 255; -0.1 gives 0. The bytes are copied here, so later
                // writes to the texture don't show in this image.
                for (int i = 0; i < data.Length; i++)
                    rgba[i] = (byte)Math.Round(Math.Max(0f, Math.Min(1f, data[i])) * 255);
            }

            public int Width { get; }

            public int Height { get; }

            /// <summary>
            /// Returns the stored array itself, not a copy, so changes made by a caller show in
            /// later calls.
            /// </summary>
            public byte[] GetRgba() => rgba;
        }
    }
}
