using System;
using global::Stride.Core.Mathematics;
using global::Stride.Graphics;
using VL.Core;
using VL.Stride.Graphics;

namespace _VL_Stride_Graphics_.Stride.Textures
{
    /// <summary>
    /// A texture compute shaders write into, of the given size and format; made anew when the size or
    /// format changes or Recreate is on (on the engine stand-in: texels in memory).
    /// </summary>
    public sealed class ComputeTexture2D_P : IDisposable
    {
        Texture texture;

        public static ComputeTexture2D_P Create(NodeContext Node_Context) => new ComputeTexture2D_P();

        public static ComputeTexture2D_P CreateDefault() => new ComputeTexture2D_P();

        public ComputeTexture2D_P Update(Int2 Size, IGraphicsDataProvider[] Initial_Data, int Mip_Levels, int Array_Size, PixelFormat Format, PixelFormat Shader_Resource_View_Format,
            bool Is_Unordered_Access, bool Is_Render_Target, bool Is_Shader_Resource, bool Is_Multisampled, bool Recreate, ref Texture Output, ref bool Changed)
        {
            Changed = texture is null || Recreate || texture.Width != Size.X || texture.Height != Size.Y || texture.Format != Format;
            if (Changed)
                texture = new Texture(Math.Max(0, Size.X), Math.Max(0, Size.Y), Format);
            Output = texture;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
