/*
 * Component-wise helpers for Xenko Vector3: comparisons that return 0/1 mask vectors, All and Any
 * reductions, rounding, clamping, linear mapping, NaN handling, min/max, quantizing, and
 * projections down to Vector2. Most methods split the vector into X, Y and Z, apply one scalar
 * operation to each, and rebuild a Vector3, so each axis is decided independently of the others.
 * The scalar work goes either to Float32Extensions or to generic operations parameterized by the
 * private __WITNESS__ struct. That struct supplies float arithmetic, comparisons and constants to
 * those generic operations.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Mathematics;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace _CoreLibBasics_ {
    namespace _3D {

        namespace Vector3 {


            [global::System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 23860)]
            public static partial class _Operations_ {

            /// <summary>
            /// Convert.ToSingle maps true to 1 and false to 0, so the result is a mask with 1 where
            /// the components differ. For example, (1,2,3) vs (1,5,3) gives (0,1,0). A NaN
            /// component always counts as different, even when compared with another NaN.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 NE_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X != Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y != Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z != Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Strict less-than per component as a 0/1 mask: (1,5,3) vs (2,5,0) gives (1,0,0). Any
            /// comparison involving NaN yields 0.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 OperatorLess_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X < Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y < Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z < Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Uses &lt;=, so equal components also give 1: (1,5,3) vs (2,5,0) gives (1,1,0).
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 OperatorLessThan_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X <= Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y <= Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z <= Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Exact float equality per component. 0 and -0 compare equal, and NaN equals nothing,
            /// so NaN components give 0.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 OperatorEquals_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X == Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y == Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z == Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Strict greater-than mask: (3,5,0) vs (2,5,1) gives (1,0,0).
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 OperatorGreater_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X > Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y > Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z > Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Greater-or-equal mask: (3,5,0) vs (2,5,1) gives (1,1,0).
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 OperatorGreaterThan_Component(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = Convert.ToSingle(Input_In.X >= Input_2_In.X);
                var y = Convert.ToSingle(Input_In.Y >= Input_2_In.Y);
                var z = Convert.ToSingle(Input_In.Z >= Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Each component goes through the generic Abs, with __WITNESS__ supplying the float
            /// operations it needs.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Abs(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var x = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(Input_In.X);
                var y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(Input_In.Y);
                var z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(Input_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// True only when all three components are nonzero, so applied to a comparison mask it
            /// means the comparison held on every axis. NaN counts as nonzero because 0 != NaN is
            /// true. The &amp;&amp; chain stops at the first zero.
            /// </summary>
            public static bool All(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var x = Input_In.X;
                var y = Input_In.Y;
                var z = Input_In.Z;
                var Result = (0.0f != x) && (0.0f != y) && (0.0f != z);
                return Result;

            }

            /// <summary>
            /// True when at least one component is nonzero. Testing y, z, then x does not change
            /// the result, since the checks have no side effects. For example, Any(NE_Component(a,
            /// b)) is true when a and b differ on any axis.
            /// </summary>
            public static bool Any(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var x = Input_In.X;
                var y = Input_In.Y;
                var z = Input_In.Z;
                var Result = (0.0f != y) || (0.0f != z) || (0.0f != x);
                return Result;

            }

            /// <summary>
            /// Default is consulted per component, pairing Default.X with Input.X and so on. Each
            /// generic call sees only one component, so a NaN on one axis cannot change the others.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 AvoidNaN(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Default_In)
            {
                var x = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(Input_In.X, Default_In.X);
                var y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(Input_In.Y, Default_In.Y);
                var z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(Input_In.Z, Default_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Rounds each component up with Float32Extensions.Ceil; the results remain floats.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Ceil_Float(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                float x = VL.Lib.Primitive.Float32Extensions.Ceil(Input_In.X);
                float y = VL.Lib.Primitive.Float32Extensions.Ceil(Input_In.Y);
                float z = VL.Lib.Primitive.Float32Extensions.Ceil(Input_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Each axis has its own bounds, taken from the matching components of Minimum and
            /// Maximum.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Clamp(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Minimum_In, Xenko.Core.Mathematics.Vector3 Maximum_In)
            {
                var x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.X, Minimum_In.X, Maximum_In.X);
                var y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.Y, Minimum_In.Y, Maximum_In.Y);
                var z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.Z, Minimum_In.Z, Maximum_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Splitting the range yields From and To, which serve as the per-axis lower and upper
            /// bounds, the same generic calls as Clamp(Input, From, To).
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Clamp_Range(Xenko.Core.Mathematics.Vector3 Input_In, VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector3> Range_In)
            {
                Xenko.Core.Mathematics.Vector3 From, To;
                Range_In.Split(out From, out To);
                var x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.X, From.X, To.X);
                var y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.Y, From.Y, To.Y);
                var z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(Input_In.Z, From.Z, To.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Applies the generic Clamp_UnitRange to each component. MapClamp and the Range-based
            /// MapClamp_Range use it to limit their normalized factor before scaling.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Clamp_UnitRange(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(Input_In.X);
                var y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(Input_In.Y);
                var z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(Input_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// The zero vector serves as the default value.
            /// </summary>
            [VL.Core.CompilerServices.CreateDefault]
            public static Xenko.Core.Mathematics.Vector3 CreateDefault()
            {
                var Result = Xenko.Core.Mathematics.Vector3.Zero;
                return Result;

            }

            /// <summary>
            /// Rounds each component down with Float32Extensions.Floor.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Floor_Float(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                float x = VL.Lib.Primitive.Float32Extensions.Floor(Input_In.X);
                float y = VL.Lib.Primitive.Float32Extensions.Floor(Input_In.Y);
                float z = VL.Lib.Primitive.Float32Extensions.Floor(Input_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// FracFloat splits each component into an integer part and a fractional part. The
            /// integer parts form the return value and the fractional parts go to
            /// Fractional_Part_Out, so one call yields both vectors.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Frac_Float(Xenko.Core.Mathematics.Vector3 Input_In, out Xenko.Core.Mathematics.Vector3 Fractional_Part_Out)
            {
                float x_Integer, x_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracFloat(Input_In.X, out x_Integer, out x_Fractional);
                float y_Integer, y_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracFloat(Input_In.Y, out y_Integer, out y_Fractional);
                float z_Integer, z_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracFloat(Input_In.Z, out z_Integer, out z_Fractional);
                Fractional_Part_Out = new Xenko.Core.Mathematics.Vector3(x_Fractional, y_Fractional, z_Fractional);
                var Result = new Xenko.Core.Mathematics.Vector3(x_Integer, y_Integer, z_Integer);
                return Result;

            }

            /// <summary>
            /// Same split as Frac_Float, but FracSawtooth returns the integer part as an int. It is
            /// widened to float when the result is built, which is exact only up to 2^24 in
            /// magnitude.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 FracSawtooth_Float(Xenko.Core.Mathematics.Vector3 Input_In, out Xenko.Core.Mathematics.Vector3 Fractional_Part_Out)
            {
                int x_Integer;
                float x_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracSawtooth(Input_In.X, out x_Integer, out x_Fractional);
                int y_Integer;
                float y_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracSawtooth(Input_In.Y, out y_Integer, out y_Fractional);
                int z_Integer;
                float z_Fractional;
                VL.Lib.Primitive.Float32Extensions.FracSawtooth(Input_In.Z, out z_Integer, out z_Fractional);
                Fractional_Part_Out = new Xenko.Core.Mathematics.Vector3(x_Fractional, y_Fractional, z_Fractional);
                var Result = new Xenko.Core.Mathematics.Vector3(x_Integer, y_Integer, z_Integer);
                return Result;

            }

            /// <summary>
            /// True if any component is NaN; IsNaN_Component reports each axis separately instead.
            /// The || chain stops at the first NaN.
            /// </summary>
            public static bool IsNaN(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var Result = float.IsNaN(Input_In.X) || float.IsNaN(Input_In.Y) || float.IsNaN(Input_In.Z);
                return Result;

            }

            /// <summary>
            /// Mask with 1 on each axis holding NaN; for example, (NaN,2,NaN) gives (1,0,1).
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 IsNaN_Component(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var x = Convert.ToSingle(float.IsNaN(Input_In.X));
                var y = Convert.ToSingle(float.IsNaN(Input_In.Y));
                var z = Convert.ToSingle(float.IsNaN(Input_In.Z));
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Linear remap with clamping, per component. (Input − Input_Minimum) / (Input_Maximum
            /// − Input_Minimum) gives a factor that Clamp_UnitRange limits. The result is
            /// Output_Minimum + factor · (Output_Maximum − Output_Minimum). Example for X: input
            /// range 0..10, output range 100..200 and input 5 give 0.5, so the output is 150.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 MapClamp(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_Minimum_In, Xenko.Core.Mathematics.Vector3 Input_Maximum_In, Xenko.Core.Mathematics.Vector3 Output_Minimum_In, Xenko.Core.Mathematics.Vector3 Output_Maximum_In)
            {
                var Offset = Xenko.Core.Mathematics.Vector3.Subtract(Input_In, Input_Minimum_In);
                var Input_Range = Xenko.Core.Mathematics.Vector3.Subtract(Input_Maximum_In, Input_Minimum_In);
                // The Vector3 division is component-wise. A component whose input range is zero
                // divides by zero there, giving ±Infinity, or NaN when the offset is also zero.
                var Normalized = Offset / Input_Range;
                var Clamped = Clamp_UnitRange(Normalized);
                var Output_Range = Xenko.Core.Mathematics.Vector3.Subtract(Output_Maximum_In, Output_Minimum_In);
                Xenko.Core.Mathematics.Vector3 Scaled;
                // The output is start plus factor times size, so a reversed output range such as
                // 200..100 maps onto descending values: a factor of 0.25 gives 200 − 25 = 175.
                VL.Lib.Mathematics.Vector3Nodes.Multiply(ref Clamped, ref Output_Range, out Scaled);
                var Result = Xenko.Core.Mathematics.Vector3.Add(Output_Minimum_In, Scaled);
                return Result;

            }

            /// <summary>
            /// Generic Max on each pair of components; each axis is decided separately, so the
            /// result can combine components from both inputs.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Max(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(Input_In.X, Input_2_In.X);
                var y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(Input_In.Y, Input_2_In.Y);
                var z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(Input_In.Z, Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Generic Min per axis, with the same independence as Max.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Min(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(Input_In.X, Input_2_In.X);
                var y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(Input_In.Y, Input_2_In.Y);
                var z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(Input_In.Z, Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Each component uses its own step size from Step_Size, so the quantizing grid can
            /// differ per axis.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Quantize(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Step_Size_In)
            {
                var x = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(Input_In.X, Step_Size_In.X);
                var y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(Input_In.Y, Step_Size_In.Y);
                var z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(Input_In.Z, Step_Size_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Float32Extensions.Round is applied separately to each component.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 Round_Float(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                float x = VL.Lib.Primitive.Float32Extensions.Round(Input_In.X);
                float y = VL.Lib.Primitive.Float32Extensions.Round(Input_In.Y);
                float z = VL.Lib.Primitive.Float32Extensions.Round(Input_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Float32Extensions.ZMOD is applied per axis, with the matching component of Input_2
            /// as its second argument.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector3 ZMOD(Xenko.Core.Mathematics.Vector3 Input_In, Xenko.Core.Mathematics.Vector3 Input_2_In)
            {
                var x = VL.Lib.Primitive.Float32Extensions.ZMOD(Input_In.X, Input_2_In.X);
                var y = VL.Lib.Primitive.Float32Extensions.ZMOD(Input_In.Y, Input_2_In.Y);
                var z = VL.Lib.Primitive.Float32Extensions.ZMOD(Input_In.Z, Input_2_In.Z);
                var Result = new Xenko.Core.Mathematics.Vector3(x, y, z);
                return Result;

            }

            /// <summary>
            /// Drops Z, keeping X and Y in order.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector2 XY(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var Result = new Xenko.Core.Mathematics.Vector2(Input_In.X, Input_In.Y);
                return Result;

            }

            /// <summary>
            /// Drops Y; X becomes the first component and Z the second.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector2 XZ(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var Result = new Xenko.Core.Mathematics.Vector2(Input_In.X, Input_In.Z);
                return Result;

            }

            /// <summary>
            /// Drops X; Y becomes the first component and Z the second.
            /// </summary>
            public static Xenko.Core.Mathematics.Vector2 YZ(Xenko.Core.Mathematics.Vector3 Input_In)
            {
                var Result = new Xenko.Core.Mathematics.Vector2(Input_In.Y, Input_In.Z);
                return Result;

            }

            /// <summary>
            /// A field-less struct passed as a type argument to the generic Abs, AvoidNaN, Clamp,
            /// Min, Max and Quantize calls above. Through its interface methods, those operations
            /// can subtract, compare, divide, multiply, test for NaN and get default, zero and one
            /// values for float. Each method is a plain float operator or a Float32Extensions call.
            /// </summary>
            private struct __WITNESS__ :
                _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveIsNaN<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveNE<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveMax<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveMin<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveZero<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOne<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveFloor_Float<float>,
                _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide<float>
            {
                public void CreateDefault(out float Output)
                {
                    Output = VL.Core.CompilationHelper.DEFAULT<float>();
                }

                public float OperatorMinus(float Input, float Input_2)
                {
                    return Input - Input_2;
                }

                public bool OperatorLess(float Input, float Input_2)
                {
                    return Input < Input_2;
                }

                public bool IsNaN(float Input)
                {
                    return float.IsNaN(Input);
                }

                public bool NE(float Input, float Input_2)
                {
                    return Input != Input_2;
                }

                /// <summary>
                /// Max and Min route back into the generic Max and Min, with this same witness type
                /// as the type argument.
                /// </summary>
                public float Max(float Input, float Input_2)
                {
                    return _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(Input, Input_2);
                }

                public bool OperatorGreater(float Input, float Input_2)
                {
                    return Input > Input_2;
                }

                public float Min(float Input, float Input_2)
                {
                    return _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(Input, Input_2);
                }

                /// <summary>
                /// Zero and One hand out the additive and multiplicative constants from
                /// Float32Extensions through out parameters.
                /// </summary>
                public void Zero(out float Zero)
                {
                    Zero = VL.Lib.Primitive.Float32Extensions.Zero;
                }

                public void One(out float One)
                {
                    One = VL.Lib.Primitive.Float32Extensions.One;
                }

                public float OperatorMulitply(float Input, float Input_2)
                {
                    return Input * Input_2;
                }

                /// <summary>
                /// Generic operations that need flooring reach Float32Extensions.FloorFloat through
                /// this method.
                /// </summary>
                public float Floor_Float(float Input)
                {
                    return VL.Lib.Primitive.Float32Extensions.FloorFloat(Input);
                }

                public float OperatorDivide(float Input, float Input_2)
                {
                    return Input / Input_2;
                }
            }

            }
        }
    }
}
