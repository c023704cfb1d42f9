/*
 * Builds and takes apart Stride ImageDescription values. ImageDescription fills a new description
 * from separate inputs, takes the texture dimension from a shared static field instead of a
 * parameter, and splits the Int2 size into width and height. Split reads each property back out
 * and joins width and height into one Int2. The two round-trip every property except Dimension:
 * Split reports the input's dimension, while ImageDescription always uses the field's current
 * value.
 */
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using VL.Lib.Mathematics;
#pragma warning disable 0169, 1591, 109, 105, 659
#pragma warning disable 162, 219, 168
#pragma warning disable 108, 114
namespace _VL_Stride_Extensions_.Stride.Graphics.ImageDescription
{
    #region PublicTypes
    [VL.Core.ElementAttribute(TracingId = 315007u, DocumentId = "RluDKLnnEijN55muv44UsZ", Name = "_Operations_")]
    public static class _Operations_
    {
    	
    	
    	/// <summary>
    	/// Static and shared by every ImageDescription call; it starts as the value deserialized
    	/// from "Texture2D", and any reassignment changes the dimension of all later descriptions.
    	/// </summary>
    	[VL.Core.ElementAttribute(TracingId = 315045u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "Qlsptc28UZkLtb5ZmR0gNv", Name = "__slot_Qlsptc28UZkLtb5ZmR0gNv")]
    	public static global::Stride.Graphics.TextureDimension __slot_Qlsptc28UZkLtb5ZmR0gNv = VL.Core.CompilationHelper.Deserialize<global::Stride.Graphics.TextureDimension>("Texture2D", false, "RluDKLnnEijN55muv44UsZ","Qlsptc28UZkLtb5ZmR0gNv");
    	
    	
    	/// <summary>
    	/// Defaults are depth 1, size 512, 512, format R8G8B8A8_UNorm, array size 1 and mip levels
    	/// 0; each value is copied into the description without range checks.
    	/// </summary>
    	public static void ImageDescription([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] int Depth_In,[VL.Core.CompilerServices.SerializedDefaultValueAttribute("512, 512", false)] global::Stride.Core.Mathematics.Int2 Size_In,[VL.Core.CompilerServices.SerializedDefaultValueAttribute("R8G8B8A8_UNorm", false)] global::Stride.Graphics.PixelFormat Pixel_Format_In,[VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] int Array_Size_In,[VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] int Mip_Levels_In,out global::Stride.Graphics.ImageDescription Output_Out)
    	{
    		var dimension = __slot_Qlsptc28UZkLtb5ZmR0gNv;
    		var imageDescription = new global::Stride.Graphics.ImageDescription()
    			{
    				Dimension = dimension,
    				Depth = Depth_In
    			};
    		// X becomes Width and Y becomes Height, so a size of 640, 480 gives a 640-wide,
    		// 480-high description.
    		_CoreLibBasics_.Primitive.Int2._Operations_.Int2_Split(Size_In, out var x, out var y);
    		imageDescription.Width = x;
    		imageDescription.Height = y;
    		imageDescription.Format = Pixel_Format_In;
    		imageDescription.MipLevels = Mip_Levels_In;
    		imageDescription.ArraySize = Array_Size_In;
    		Output_Out = imageDescription;
    	}
    	
    	/// <summary>
    	/// Output_Out hands the input on unchanged, so the description can flow onward while its
    	/// parts are read.
    	/// </summary>
    	public static void Split(global::Stride.Graphics.ImageDescription Input_In,out global::Stride.Graphics.ImageDescription Output_Out,out int Array_Size_Out,out int Depth_Out,out global::Stride.Graphics.TextureDimension Dimension_Out,out global::Stride.Graphics.PixelFormat Format_Out,out int Mip_Levels_Out,out global::Stride.Core.Mathematics.Int2 Size_Out)
    	{
    		var arraySize = Input_In.ArraySize;
    		var depth = Input_In.Depth;
    		var dimension = Input_In.Dimension;
    		var format = Input_In.Format;
    		var mipLevels = Input_In.MipLevels;
    		var height = Input_In.Height;
    		var width = Input_In.Width;
    		// Width goes into X and height into Y, the same order ImageDescription uses to split
    		// Size_In.
    		var x = new global::Stride.Core.Mathematics.Int2(width, height);
    		Output_Out = Input_In;
    		Array_Size_Out = arraySize;
    		Depth_Out = depth;
    		Dimension_Out = dimension;
    		Format_Out = format;
    		Mip_Levels_Out = mipLevels;
    		Size_Out = x;
    	}
    }
    #endregion PublicTypes
}
