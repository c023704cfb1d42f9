/*
 * Builds rotation quaternions that turn one 3D direction onto another. RotationBetween takes the
 * cross product of the two directions as the vector part. Its real part is the dot product plus
 * the product of their lengths, so inputs need not be unit length. RotationBetween_UnitVectors
 * replaces that length product with 1, and AlignmentBetween turns two positions into a direction
 * before calling RotationBetween. The default value is the identity quaternion.
 */
using System;
using VL.Core;
using VL.Lib.Mathematics;
using VL.Lib.Collections;
using System.Runtime.CompilerServices;

namespace _CoreLibBasics_ {
    namespace _3D {

        namespace Quaternion {

            namespace Advanced {


                [global::System.Serializable]
                [VL.Core.ElementAttribute(TracingId = 23860)]
                public static partial class _Operations_ {

            [VL.Core.CompilerServices.CreateDefault]
            public static Xenko.Core.Mathematics.Quaternion CreateDefault()
            {
                var Result = Xenko.Core.Mathematics.Quaternion.Identity;
                return Result;

            }

            /// <summary>
            /// Normalizing (From × To, From·To + |From||To|) gives the rotation through the angle
            /// between the directions about their common perpendicular. The length product is one
            /// square root of both squared lengths. Example: From (1,0,0), To (0,1,0) gives cross
            /// (0,0,1), dot 0 and root 1, so (0,0,1,1) normalizes to (0,0,0.7071,0.7071), a 90°
            /// turn about Z.
            /// </summary>
            public static Xenko.Core.Mathematics.Quaternion RotationBetween(Xenko.Core.Mathematics.Vector3 From_Direction_In, Xenko.Core.Mathematics.Vector3 To_Direction_In)
            {
                var Cross = Xenko.Core.Mathematics.Vector3.Cross(From_Direction_In, To_Direction_In);
                var x = Cross.X;
                var y = Cross.Y;
                var z = Cross.Z;
                var Dot = Xenko.Core.Mathematics.Vector3.Dot(From_Direction_In, To_Direction_In);
                var C_Squared = From_Direction_In.LengthSquared();
                var D_Squared = To_Direction_In.LengthSquared();
                var CD = C_Squared * D_Squared;
                var CD_Square_Root = VL.Lib.Primitive.Float32Extensions.Sqrt(CD);
                var DCProduct = Dot + CD_Square_Root;
                // When the directions point exactly opposite, or either has zero length, the cross
                // product and the real part are both zero, so Normalize receives an all-zero
                // quaternion.
                var Result = Xenko.Core.Mathematics.Quaternion.Normalize(new Xenko.Core.Mathematics.Quaternion(x, y, z, DCProduct));
                return Result;

            }

            /// <summary>
            /// Expects unit-length inputs. The constant 1 takes the place of the length product
            /// that RotationBetween computes, so (1,0,0) to (0,1,0) again gives (0,0,1,1) before
            /// normalizing.
            /// </summary>
            public static Xenko.Core.Mathematics.Quaternion RotationBetween_UnitVectors(Xenko.Core.Mathematics.Vector3 From_Direction_In, Xenko.Core.Mathematics.Vector3 To_Direction_In)
            {
                var A_Dot_B = Xenko.Core.Mathematics.Vector3.Dot(From_Direction_In, To_Direction_In);
                var Two = 1.0f;
                // For equal unit directions the dot product is 1, so w is 2 and the cross product
                // is zero, which normalizes to the identity.
                var w = A_Dot_B + Two;
                var Cross = Xenko.Core.Mathematics.Vector3.Cross(From_Direction_In, To_Direction_In);
                var x = Cross.X;
                var y = Cross.Y;
                var z = Cross.Z;
                var Result = Xenko.Core.Mathematics.Quaternion.Normalize(new Xenko.Core.Mathematics.Quaternion(x,y,z,w));
                return Result;

            }

            /// <summary>
            /// The target direction is To minus From, so Input_Direction is turned to point from
            /// the first position toward the second. Example: From (0,0,0), To (0,0,5), Input
            /// (0,0,1) gives cross 0, dot 5 and root 5, so (0,0,0,10) normalizes to the identity.
            /// Coincident positions give a zero direction and the all-zero case of RotationBetween.
            /// </summary>
            public static Xenko.Core.Mathematics.Quaternion AlignmentBetween(Xenko.Core.Mathematics.Vector3 From_Position_In, Xenko.Core.Mathematics.Vector3 To_Position_In, Xenko.Core.Mathematics.Vector3 Input_Direction_In)
            {
                var Direction = Xenko.Core.Mathematics.Vector3.Subtract(To_Position_In, From_Position_In);
                var Result = RotationBetween(Input_Direction_In, Direction);
                return Result;

            }

                }
    }
        }
    }
}
