/*
 * Builds 2D matrix transforms by lifting their 2D arguments into 3D vectors and handing them to
 * the 3D Transform operations. A rotation becomes a rotation about the Z axis with X and Y set to
 * zero. Scale factors get a Z of 1 so depth is left unchanged. Translations and centers get a Z of
 * 0 so they stay on the XY plane. Rotate and UniformScale instead build a standalone matrix and
 * combine it with the input through MatrixNodes.Transform.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using XenkoMatrix = Xenko.Core.Mathematics.Matrix;
using XenkoVector2 = Xenko.Core.Mathematics.Vector2;
using XenkoVector3 = Xenko.Core.Mathematics.Vector3;
using XenkoRectangle = Xenko.Core.Mathematics.Rectangle;
using XenkoRectangleF = Xenko.Core.Mathematics.RectangleF;

namespace _CoreLibBasics_._2D.Transform
{
    [Serializable]
    [ElementAttribute(TracingId = 23860U)]
	public static class _Operations_
	{
		#region Fields

		/// <summary>
		/// Default matrix from the 3D Matrix operations; Rotate applies its rotation to this matrix
		/// before combining the result with the input.
		/// </summary>
		private static XenkoMatrix __Input0 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
		#endregion Fields

        #region GeneratedOperations
        public static XenkoMatrix Rotate(XenkoMatrix Input_In, float Rotation_In)
        {
            var __X__ = (float)0;
            var __Y__ = (float)0;
            var RotationVector_Out = 
            #pragma warning disable CS0612
            new global::Xenko.Core.Mathematics.Vector3(__X__, __Y__, Rotation_In);
            #pragma warning restore CS0612
            // The rotation is applied to the stored default matrix to get a standalone rotation
            // matrix, and only then combined with the input, which is never passed to the 3D
            // Rotate itself.
            var matrix_2 = __Input0;
            var __M = _CoreLibBasics_._3D.Transform._Operations_.Rotate(matrix_2, RotationVector_Out);
            VL.Lib.Mathematics.MatrixNodes.Transform(ref Input_In, ref __M, out var __M__);
            return __M__;
        }

        public static XenkoMatrix Rotate_Center(XenkoMatrix Input_In, float Rotation_In, XenkoVector2 Center_In)
        {
            const float x = 0f;
            const float y = 0f;
            var RotationVector_Out = new XenkoVector3(x, y, Rotation_In);
            const float z = 0f;
            // The center gets Z = 0, so the pivot lies on the XY plane that the 2D rotation works
            // in.
            var vector3 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Center_In, z);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.Rotate_Center(Input_In, RotationVector_Out, vector3);
            return matrix;
        }

        public static XenkoMatrix Scale(XenkoMatrix Input_In, XenkoVector2 Scaling_In)
        {
            // A Z scale of 1 leaves depth unchanged, whereas 0 would flatten every point onto Z =
            // 0.
            const float __Z__ = 1f;
            VL.Lib.Mathematics.Vector2Nodes.Vector(ref Scaling_In, out var __X__, out var __Y__);
            var ScaleVector_Out = new XenkoVector3(__X__, __Y__, __Z__);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.Scale(Input_In, ScaleVector_Out);
            return matrix;
        }

        public static XenkoMatrix Scale_Center(XenkoMatrix Input_In, XenkoVector2 Scaling_In, XenkoVector2 Center_In)
        {
            const float z = 1f;
            var vector3 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Scaling_In, z);
            float z1 = 0.0f;
            var vector3_1 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Center_In, z1);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.Scale_Center(Input_In, vector3, vector3_1);
            return matrix;
        }

        public static XenkoMatrix TransformSRT(XenkoMatrix Input_In, XenkoVector2 Scaling_In, float Rotation_In, XenkoVector2 Translation_In)
        {
            VL.Lib.Mathematics.Vector2Nodes.Vector(ref Scaling_In, out var __X__, out var __Y__);
            const float __Z__ = 1f;
            var ScaleVector_Out = new global::Xenko.Core.Mathematics.Vector3(__X__, __Y__, __Z__);
            const float y = 0.0f;
            const float x = 0.0f;
            // The constants are named y and x, but both are zero, so only the third component, the
            // 2D rotation, has any effect.
            var RotationVector_Out = new global::Xenko.Core.Mathematics.Vector3(y, x, Rotation_In);
            const float z = 0.0f;
            var vector3 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Translation_In, z);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.TransformSRT(Input_In, ScaleVector_Out, RotationVector_Out, vector3);
            return matrix;
        }

        public static XenkoMatrix TransformSRT_Center(XenkoMatrix Input_In, XenkoVector2 Scaling_In, float Rotation_In, XenkoVector2 Translation_In, XenkoVector2 Center_In)
        {
            const float z = 1f;
            var vector3 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Scaling_In, z);
            const float y = 0f;
            const float x = 0f;
            var RotationVector_Out = new global::Xenko.Core.Mathematics.Vector3(y, x, Rotation_In);
            const float z1 = 0f;
            var vector3_1 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Translation_In, z1);
            // The center gets Z = 0, so the pivot stays on the XY plane.
            const float z2 = 0f;
            var vector3_2 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Center_In, z2);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.TransformSRT_Center(Input_In, vector3, RotationVector_Out, vector3_1, vector3_2);
            return matrix;
        }

        public static XenkoMatrix Translate(XenkoMatrix Input_In, XenkoVector2 Translation_In)
        {
            const float z = 0f;
            var vector3 = VL.Lib.Mathematics.Vector2Nodes.ToVector3(ref Translation_In, z);
            var matrix = _CoreLibBasics_._3D.Transform._Operations_.Translate(Input_In, vector3);
            return matrix;
        }

        public static XenkoMatrix UniformScale(XenkoMatrix Input_In, float Scaling_In)
        {
            const float __Z__ = 1f;
            // Example: Scaling_In = 2 gives the scale vector (2, 2, 1). The matrix comes from
            // Xenko Matrix.Scaling rather than from the 3D Scale operation.
            var ScaleVector_Out = new global::Xenko.Core.Mathematics.Vector3(Scaling_In, Scaling_In, __Z__);
            XenkoMatrix.Scaling(ref ScaleVector_Out, out var __M);
            VL.Lib.Mathematics.MatrixNodes.Transform(ref Input_In, ref __M, out var __M__);
            return __M__;
        }

        #endregion GeneratedOperations
	}
}
