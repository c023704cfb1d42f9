/*
 * Creates a 2D texture array on a Stride graphics device from a texture description and an array
 * size. New2D splits the description into its parts, keeps the width, height and pixel format, and
 * combines them with fixed bind flags, usage and options held in static fields before calling
 * Stride's Texture.New2D. Those fields are read once when the class is initialized, so every call
 * shares the same settings.
 */
using System;
using VL.Core;
using VL.Lib.Collections;
using Stride.Graphics;
using Stride.Core.Mathematics;
using VL.Stride.Graphics;
using VL.Stride.Rendering.Materials;
using RenderTexture = Stride.Graphics.Texture;
using _VL_Stride_Extensions_.Stride.Graphics.TextureDescription;
using _VL_Stride_Core_.Stride.API.Core.Mathematics.Int2;

namespace _VL_Stride_Extensions_.Stride.Graphics.Texture.TextureArray.FromTextures
{
    using VL.Stride.Engines;
    using VL.Stride.Games;
    using VL.Stride.Input;
    using VL.Stride.Scripts;
    using VL.Stride.Shaders.ShaderFX;
    using VL.Stride.Shaders.ShaderFX.Library;

    #pragma warning disable 612, 618
    #pragma warning disable 1591
    
    namespace Internal
    {
        using global::VL.Core;
        using global::VL.Core.Diagnostics;
        using global::VL.Lang;
        using global::System;
        using global::System.Collections.Generic;
        using global::System.Linq;
        
        #pragma warning disable 1591
        
        [global::System.Serializable]
        [global::VL.Core.ElementAttribute(TracingId = 379U)]
        public static class _Operations_
        {
            /// <summary>
            /// Width, height, format and depth come from the description, while its own bind flags,
            /// usage, sample count and mip count outputs are not used. For example, a 512x256
            /// description with an array size of 6 yields a texture of six 512x256 slices.
            /// </summary>
            public static global::Stride.Graphics.Texture New2D(global::Stride.Graphics.TextureDescription TextureDescription_In, global::Stride.Graphics.GraphicsDevice Device_In, int Array_Size_In)
            {
                global::Stride.Graphics.TextureFlags BindFlags = __BindFlags;
                global::Stride.Core.Mathematics.Int2 Size_Out;
                int Depth_Out;
                global::Stride.Graphics.PixelFormat Format_Out;
                int Mip_Count_Out;
                global::Stride.Graphics.TextureDimension Primitive_Type_Out;
                global::Stride.Graphics.TextureFlags Bind_Flags_Out;
                int Sample_Count_Out;
                global::Stride.Graphics.GraphicsResourceUsage Resource_Usage_Out;
                global::Stride.Graphics.TextureDescription Proper_Texture_Description_Out;
                Size_Out = _VL_Stride_Extensions_.Stride.Graphics.TextureDescription._Operations_.Split(TextureDescription_In, out Depth_Out, out Format_Out, out Mip_Count_Out, out Primitive_Type_Out, out Bind_Flags_Out, out Sample_Count_Out, out Resource_Usage_Out, out Proper_Texture_Description_Out);
                int x;
                int y;
                // The Int2 split returns X and hands back Y through the out parameter, so x is the
                // width and y is the height.
                x = _VL_Stride_Core_.Stride.API.Core.Mathematics.Int2.Advanced._Operations_.Split(Size_Out, out y);
                global::Stride.Graphics.MipMapCount x1 = new global::Stride.Graphics.MipMapCount(Depth_Out);
                global::Stride.Graphics.GraphicsResourceUsage x2 = __Usage;
                global::Stride.Graphics.TextureOptions x3 = __Options2;
                // Array_Size_In becomes the number of slices, and the fixed ShaderResource flags
                // replace whatever flags the description carried.
                global::Stride.Graphics.Texture result = global::Stride.Graphics.Texture.New2D(Device_In, x, y, x1, Format_Out, BindFlags, Array_Size_In, x2, x3);
                return result;
            }
            
            /// <summary>
            /// Parsed from its enum name once, at type initialization; ShaderResource alone lets
            /// shaders read the array but not bind it as a render target.
            /// </summary>
            private static global::Stride.Graphics.TextureFlags __BindFlags = global::VL.Core.CompilationHelper.Deserialize<global::Stride.Graphics.TextureFlags>("ShaderResource");
            
            /// <summary>
            /// Default usage and, below, no texture options are likewise fixed for every texture
            /// this class creates.
            /// </summary>
            private static global::Stride.Graphics.GraphicsResourceUsage __Usage = global::VL.Core.CompilationHelper.Deserialize<global::Stride.Graphics.GraphicsResourceUsage>("Default");
            
            private static global::Stride.Graphics.TextureOptions __Options2 = global::VL.Core.CompilationHelper.Deserialize<global::Stride.Graphics.TextureOptions>("None");
        }
    }
}
