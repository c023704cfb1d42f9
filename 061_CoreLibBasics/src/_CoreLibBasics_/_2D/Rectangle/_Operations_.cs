/*
 * Works on Xenko RectangleF values, mostly by splitting a rectangle at an anchor into position and
 * size through RectangleNodes, replacing one part, and joining it again. Splitting and joining at
 * the same anchor carries every untouched component through unchanged. FromQuadTransformation and
 * ToQuadTransformation convert between a rectangle and a matrix that holds the size on its
 * diagonal and the center in its fourth row; both read their Center anchor from static fields.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using XenkoMatrix = Xenko.Core.Mathematics.Matrix;
using XenkoVector2 = Xenko.Core.Mathematics.Vector2;
using XenkoVector3 = Xenko.Core.Mathematics.Vector3;
using XenkoRectangle = Xenko.Core.Mathematics.Rectangle;
using XenkoRectangleF = Xenko.Core.Mathematics.RectangleF;

namespace _CoreLibBasics_._2D.Rectangle
{
    [Serializable]
    [ElementAttribute(TracingId = 23860U)]
	public static class _Operations_
	{
		#region Fields

		/// <summary>
		/// The first and last anchors are deserialized from the text Center and serve the two quad
		/// conversions. The middle two come from the RectangleAnchor default and are the split and
		/// join anchors of Offset.
		/// </summary>
		private static VL.Lib.Mathematics.RectangleAnchor ____slot_K4SguOeBqMkL2Pjo7ZKXq30 = VL.Core.CompilationHelper.Deserialize<VL.Lib.Mathematics.RectangleAnchor>("Center");private static VL.Lib.Mathematics.RectangleAnchor __Anchor2 = _CoreLibBasics_._2D.RectangleAnchor._Operations_.CreateDefault();private static VL.Lib.Mathematics.RectangleAnchor __Anchor3 = _CoreLibBasics_._2D.RectangleAnchor._Operations_.CreateDefault();private static VL.Lib.Mathematics.RectangleAnchor ____slot_EfJ3o4HsycrNvVIatogzlQ1 = VL.Core.CompilationHelper.Deserialize<VL.Lib.Mathematics.RectangleAnchor>("Center");
		#endregion Fields

        #region CreateDefault
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static XenkoRectangleF CreateDefault()
        {
            var Output_Out = VL.Lib.Mathematics.RectangleNodes.DefaultRect;
            return Output_Out;
        }
        #endregion CreateDefault

        #region GeneratedOperations
        /// <summary>
        /// M41 and M42 become the center, and M11 and M22 become the width and height; any rotation
        /// or shear in the other entries is dropped. For example, M11 = 2, M22 = 4, M41 = 10 and
        /// M42 = 20 give a rectangle centred at (10, 20) that is 2 wide and 4 high.
        /// </summary>
        public static XenkoRectangleF FromQuadTransformation(XenkoMatrix Input_In)
        {
            VL.Lib.Mathematics.MatrixNodes.MatrixSplit(ref Input_In, out var __M11__, out var __M12__, out var __M13__, out var __M14__, out var __M21__, out var __M22__, out var __M23__, out var __M24__, out var __M31__, out var __M32__, out var __M33__, out var __M34__, out var __M41__, out var __M42__, out var __M43__, out var __M44__);
            var Anchor_In = ____slot_K4SguOeBqMkL2Pjo7ZKXq30;
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(__M41__, __M42__, __M11__, __M22__, Anchor_In, out var Output_Out);
            return Output_Out;
        }

        /// <summary>
        /// Returns the top-left corner and hands back the other three through out parameters, each
        /// read from the matching RectangleF property.
        /// </summary>
        public static XenkoVector2 Corners(XenkoRectangleF Input_In, out XenkoVector2 Top_Right_Out, out XenkoVector2 Bottom_Right_Out, out XenkoVector2 Bottom_Left_Out)
        {
            var Top_Right_Out_ = Input_In.TopRight;
            var Bottom_Left_Out_ = Input_In.BottomLeft;
            var Top_Left_Out = Input_In.TopLeft;
            var Bottom_Right_Out_ = Input_In.BottomRight;
            Top_Right_Out = Top_Right_Out_;
            Bottom_Right_Out = Bottom_Right_Out_;
            Bottom_Left_Out = Bottom_Left_Out_;
            return Top_Left_Out;
        }

        /// <summary>
        /// Width goes to M11, height to M22 and the center to M41 and M42, with M33 and M44 set to
        /// 1. For example, a 2 by 4 rectangle centred at (10, 20) yields the diagonal 2, 4, 1, 1
        /// with translation (10, 20, 0), which FromQuadTransformation reads back as the same
        /// rectangle.
        /// </summary>
        public static XenkoMatrix ToQuadTransformation(XenkoRectangleF Input_In)
        {
            var Factor_Out = (float)1;
            var Anchor_In = ____slot_EfJ3o4HsycrNvVIatogzlQ1;
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Offset_X_Out, out var Offset_Y_Out, out var Scale_X_Out, out var Scale_Y_Out);
            var __M12__ = (float)0;
            var __M13__ = (float)0;
            var __M14__ = (float)0;
            var __M21__ = (float)0;
            var __M23__ = (float)0;
            var __M24__ = (float)0;
            var __M31__ = (float)0;
            var __M32__ = (float)0;
            var __M34__ = (float)0;
            var __M43__ = (float)0;
            var Output_Out = 
            #pragma warning disable CS0612
            new global::Xenko.Core.Mathematics.Matrix(Scale_X_Out, __M12__, __M13__, __M14__, __M21__, Scale_Y_Out, __M23__, __M24__, __M31__, __M32__, Factor_Out, __M34__, Offset_X_Out, Offset_Y_Out, __M43__, Factor_Out);
            #pragma warning restore CS0612
            return Output_Out;
        }

        /// <summary>
        /// Divides by scaling with the reciprocal, so a scalar of 4 gives a uniform scale of 0.25.
        /// A scalar of 0 yields float infinity rather than an exception, and that value goes on to
        /// ScaleUniform.
        /// </summary>
        public static XenkoRectangleF OperatorDivide_Scale(XenkoRectangleF Input_In, float Scalar_In)
        {
            var Factor_Out = (float)1;
            var Scale_Out = (float)Factor_Out / Scalar_In;
            VL.Lib.Mathematics.RectangleNodes.ScaleUniform(ref Input_In, Scale_Out, out var Output_Out);
            return Output_Out;
        }

        /// <summary>
        /// The size is kept, and the position read at the source anchor is passed to Join as the
        /// position at the destination anchor.
        /// </summary>
        public static XenkoRectangleF SetAnchor(XenkoRectangleF Input_In, VL.Lib.Mathematics.RectangleAnchor Source_Anchor_In, VL.Lib.Mathematics.RectangleAnchor Destination_Anchor_In)
        {
            VL.Lib.Mathematics.RectangleNodes.Split(ref Input_In, Source_Anchor_In, out var Position_Out, out var Size_Out);
            VL.Lib.Mathematics.RectangleNodes.Join(ref Position_Out, ref Size_Out, Destination_Anchor_In, out var Output_Out);
            return Output_Out;
        }

        /// <summary>
        /// Split and join use the same anchor, so the position at that anchor stays as it was while
        /// the incoming height replaces the old one. The three setters below follow the same
        /// pattern for one other component each.
        /// </summary>
        public static XenkoRectangleF SetHeight(XenkoRectangleF Input_In, float Height_In, VL.Lib.Mathematics.RectangleAnchor Anchor_In)
        {
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Position_X_Out, out var Position_Y_Out, out var Width_Out, out var Height_Out);
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(Position_X_Out, Position_Y_Out, Width_Out, Height_In, Anchor_In, out var Output_Out);
            return Output_Out;
        }

        public static XenkoRectangleF SetPositionY(XenkoRectangleF Input_In, float Position_Y_In, VL.Lib.Mathematics.RectangleAnchor Anchor_In)
        {
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Position_X_Out, out var Position_Y_Out, out var Width_Out, out var Height_Out);
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(Position_X_Out, Position_Y_In, Width_Out, Height_Out, Anchor_In, out var Output_Out);
            return Output_Out;
        }

        public static XenkoRectangleF SetWidth(XenkoRectangleF Input_In, float Width_In, VL.Lib.Mathematics.RectangleAnchor Anchor_In)
        {
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Position_X_Out, out var Position_Y_Out, out var Width_Out, out var Height_Out);
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(Position_X_Out, Position_Y_Out, Width_In, Height_Out, Anchor_In, out var Output_Out);
            return Output_Out;
        }

        public static XenkoRectangleF SetPositionX(XenkoRectangleF Input_In, float Position_X_In, VL.Lib.Mathematics.RectangleAnchor Anchor_In)
        {
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Position_X_Out, out var Position_Y_Out, out var Width_Out, out var Height_Out);
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(Position_X_In, Position_Y_Out, Width_Out, Height_Out, Anchor_In, out var Output_Out);
            return Output_Out;
        }

        public static XenkoRectangleF Offset(XenkoRectangleF Input_In, XenkoVector2 Offset_In)
        {
            // Both anchors come from the same CreateDefault call, so the size passes through and
            // only the position moves.
            var Anchor_In = __Anchor2;
            VL.Lib.Mathematics.RectangleNodes.SplitComponentwise(ref Input_In, Anchor_In, out var Position_X_Out, out var Position_Y_Out, out var Width_Out, out var Height_Out);
            VL.Lib.Mathematics.Vector2Nodes.Vector(ref Offset_In, out var X_Out, out var Y_Out);
            // Example: a position of (5, 5) with an offset of (2, -1) becomes (7, 4) before the
            // join.
            var Position_X_Out_ = Position_X_Out + X_Out;
            var Position_Y_Out_ = Position_Y_Out + Y_Out;
            var Anchor_In_ = __Anchor3;
            VL.Lib.Mathematics.RectangleNodes.JoinComponentwise(Position_X_Out_, Position_Y_Out_, Width_Out, Height_Out, Anchor_In_, out var Output_Out);
            return Output_Out;
        }

        #endregion GeneratedOperations
	}
}
