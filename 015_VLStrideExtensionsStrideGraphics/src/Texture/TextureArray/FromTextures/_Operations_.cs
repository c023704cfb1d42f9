/*
 * Creates a two-dimensional texture array on a graphics device from a texture description plus a
 * separate slice count. The description is split into its size, mip level count and format. The
 * size is then split into width and height. These pass to Stride's Texture.New2D together with
 * fixed usage, flag and option values held in static fields.
 */
using System;
using VL.Core;
using Stride.Graphics;

#pragma warning disable VL1009 // Default arguments for this parameter type may not be supported by older runtimes

namespace _VL_Stride_Extensions_.Stride.Graphics.Texture.TextureArray.FromTextures
{
    #region PublicTypes
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 6463u)]
    public static class _Operations_
    {
        public static global::Stride.Graphics.Texture New2D(global::Stride.Graphics.TextureDescription TextureDescription_In, global::Stride.Graphics.GraphicsDevice Device_In, int Array_Size_In)
        {
            
            //split input pin struct data
            var size = global::_VL_Stride_Extensions_.Stride.Graphics.TextureDescription._Operations_.Split(TextureDescription_In, out var mipLevels, out var format, out var depth, out var dimension, out var descriptionFlags, out var arraySize, out var descriptionUsage);
            
            //split input pin struct data
            var width = global::_VL_Stride_Runtime_TypeForwards_.Stride.API.Core.Mathematics.Int2.Advanced._Operations_.Split(size, out var height);
            
            //var GraphicsResourceUsage
            var usage = DefaultUsage;
            
            // The slice count comes from Array_Size_In, not from the description's array size, and
            // the description's flags and usage are not used. For example, a 512x256 single-mip
            // description with Array_Size_In 8 yields eight 512x256 slices bindable as a shader
            // resource.
            var texture = global::Stride.Graphics.Texture.New2D(Device_In, width, height, new global::Stride.Graphics.MipMapCount(mipLevels), format, ShaderResourceFlags, Array_Size_In, usage, __Options2);
            
            return (texture);
        }
        
        
        /// <summary>
        /// These three enum values are deserialized from their member names once, when the class is
        /// first initialized, and are then shared by every call.
        /// </summary>
        private static global::Stride.Graphics.GraphicsResourceUsage DefaultUsage = CompilationHelper.Deserialize<global::Stride.Graphics.GraphicsResourceUsage>("Default");
        private static global::Stride.Graphics.TextureFlags ShaderResourceFlags = CompilationHelper.Deserialize<global::Stride.Graphics.TextureFlags>("ShaderResource");
        private static global::Stride.Graphics.TextureOptions __Options2 = CompilationHelper.Deserialize<global::Stride.Graphics.TextureOptions>("None");
    }
    #endregion PublicTypes
}
