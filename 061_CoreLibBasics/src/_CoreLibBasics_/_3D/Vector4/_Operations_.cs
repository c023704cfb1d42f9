/*
 * Per-component math and comparison nodes for Xenko Vector4 values. Most methods split each
 * argument into X, Y, Z and W with Vector4Nodes.Vector, apply a float operation to each component
 * on its own, and build a new Vector4 from the four results. Comparison nodes encode each result
 * as 1 or 0, so their output can be passed straight to All and Any, which reduce a vector to a
 * single bool. Generic float helpers are reached through the private __WITNESS__ struct, which
 * implements the adaptive float operations listed on it. MapClamp reuses Clamp_UnitRange from this
 * class.
 */
#region Header

using System;
using System.Runtime.CompilerServices;

using static _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced;
using VL.Lib.Primitive;

#endregion

namespace _CoreLibBasics_._3D.Vector4
{
    /// <summary>
    /// Holds only static methods and a field-less nested struct, so calls share no state and may
    /// come in any order.
    /// </summary>
    [Serializable]
    [VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        #region NonGeneric
        ////////////////////////////////////////////////////////////////////////////
        /// NonGeneric
        ////////////////////////////////////////////////////////////////////////////// 

        #region NE_Component

        /// <summary>
        /// For each component, output is true when the input is not equal to the corresponding component in the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 NE_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            // Both inputs are split first, and the tests below pair X with X, Y with Y, Z with Z
            // and W with W.
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);
            // Convert.ToSingle maps true to 1 and false to 0. NaN is unequal to everything, so a
            // NaN in either input gives 1: (1, NaN, 3, 4) against (1, 2, 3, 5) gives (0, 1, 0, 1).
            Output_X = Convert.ToSingle(input_x != input_2_x);
            Output_Y = Convert.ToSingle(input_y != input_2_y);
            Output_Z = Convert.ToSingle(input_z != input_2_z);
            Output_W = Convert.ToSingle(input_w != input_2_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion

        #region <'

        /// <summary>
        /// For each component, outputs true when an input value is smaller than the corresponding component of the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 OperatorLess_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);

            // Strict per-component test: (1, 2, 3, 4) against (2, 2, 2, 2) gives (1, 0, 0, 0). Any
            // comparison involving NaN is false and gives 0.
            Output_X = Convert.ToSingle(input_x < input_2_x);
            Output_Y = Convert.ToSingle(input_y < input_2_y);
            Output_Z = Convert.ToSingle(input_z < input_2_z);
            Output_W = Convert.ToSingle(input_w < input_2_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }
        #endregion


        #region <=

        /// <summary>
        /// For each component, output is true when an input value is smaller than or equal to the corresponding component of the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 OperatorLessThan_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            // Input_2_In is split before Input_In; the order of splitting has no effect on the
            // result.
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z, 
                out var input_2_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w); 

            // Equal components count as true: (1, 2, 3, 4) against (2, 2, 2, 2) gives (1, 1, 0,
            // 0). A NaN component still gives 0.
            Output_X = Convert.ToSingle(input_x <= input_2_x);
            Output_Y = Convert.ToSingle(input_y <= input_2_y);
            Output_Z = Convert.ToSingle(input_z <= input_2_z);
            Output_W = Convert.ToSingle(input_w <= input_2_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region ==

        /// <summary>
        /// For each component, output is true when an input value is equal to the corresponding component of the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 OperatorEquals_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Exact float equality with no tolerance, so values that differ only by rounding error
            // give 0. NaN never equals itself and gives 0, while 0 and -0 compare equal and give
            // 1.
            Output_X = Convert.ToSingle(input_x == input_2_x);
            Output_Y = Convert.ToSingle(input_y == input_2_y);
            Output_Z = Convert.ToSingle(input_z == input_2_z);
            Output_W = Convert.ToSingle(input_w == input_2_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region >'

        /// <summary>
        /// For each component, output is true when an input value is greater than the corresponding component of the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 OperatorGreater_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // The locals are filled crosswise: Output_X holds the Y test and Output_Y holds the X
            // test. Any change here must be matched in the constructor order below.
            Output_X = Convert.ToSingle(input_y > input_2_y);
            Output_Y = Convert.ToSingle(input_x > input_2_x);
            Output_Z = Convert.ToSingle(input_z > input_2_z);
            Output_W = Convert.ToSingle(input_w > input_2_w);

            // Passing Output_Y first puts the X test back under X and the Y test under Y. Example:
            // (3, 1, 2, 0) against (2, 2, 2, -1) gives (1, 0, 0, 1).
            return new Xenko.Core.Mathematics.Vector4(Output_Y, Output_X, Output_Z, Output_W);
        }

        #endregion


        #region >=

        /// <summary>
        /// For each component, output is true when an input value is greater than or equal to the corresponding component of the other input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 OperatorGreaterThan_Component(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);  
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);

            // Each local is filled one component off: Output_X holds the W test, Output_Y the X
            // test, Output_Z the Y test and Output_W the Z test.
            Output_X = Convert.ToSingle(input_w >= input_2_w);              
            Output_Y = Convert.ToSingle(input_x >= input_2_x);               
            Output_Z = Convert.ToSingle(input_y >= input_2_y);               
            Output_W = Convert.ToSingle(input_z >= input_2_z);

            // Passing the locals in the order Y, Z, W, X puts each test back under its own
            // component. Example: (3, 2, 1, 0) against (2, 2, 2, 2) gives (1, 1, 0, 0).
            return new Xenko.Core.Mathematics.Vector4(Output_Y, Output_Z, Output_W, Output_X);
        }

        #endregion


        #region Abs

        /// <summary>
        /// For each component, output is the absolute value of the component of the input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Abs(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Each component goes through the generic Abs with __WITNESS__ supplying the float
            // operations. Example: (-1, 2, -0.5, 0) gives (1, 2, 0.5, 0).
            Output_X = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(input_x);
            Output_Y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(input_y);
            Output_Z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(input_z);
            Output_W = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Abs<__WITNESS__, float>(input_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region All

        /// <summary>
        /// Returns true only if all components are true.
        /// </summary>
        public static bool All(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // A component counts as true when it is nonzero, which matches the 1/0 output of the
            // comparison nodes. NaN is nonzero and so counts as true. The && chain stops at the
            // first zero component.
            return input_x != 0 && input_y != 0 && input_z != 0 && input_w != 0;
        }

        #endregion


        #region Any

        /// <summary>
        /// Returns true if any single component is true.
        /// </summary>
        public static bool Any(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // True as soon as one component is nonzero, with NaN counting as nonzero. Only vectors
            // made entirely of 0 or -0 give false, because -0 compares equal to 0.
            return input_x != 0 || input_y != 0 || input_z != 0 || input_w != 0;
        }

        #endregion


        #region AvoidNaN

        /// <summary>
        /// For each component, return Default if Input is NaN for that component, otherwise return Input.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 AvoidNaN(
            Xenko.Core.Mathematics.Vector4 Input_In,
            Xenko.Core.Mathematics.Vector4 Default_In
        )
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            // Default is split alongside Input so that each component has its own fallback value.
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Default_In, out var default_x, out var default_y, out var default_z,
                out var default_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Replacement happens per component: Input (1, NaN, 3, NaN) with Default (0, 9, 0, 8)
            // gives (1, 9, 3, 8).
            Output_X = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(input_x, default_x);
            Output_Y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(input_y, default_y);
            Output_Z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(input_z, default_z);
            Output_W = _CoreLibBasics_.Math.Generic.Advanced._Operations_.AvoidNaN<__WITNESS__, float>(input_w, default_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Ceil_Float

        /// <summary>
        /// For each component, return the next larger integer. If the component is already an integer, use the same value.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Ceil_Float(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // The components are independent, so the order of these assignments does not matter.
            // Ceil rounds toward positive infinity: (1.2, -1.2, 3, 4.7) gives (2, -1, 3, 5).
            Output_Y = input_y.Ceil();
            Output_X = input_x.Ceil();
            Output_W = input_w.Ceil();
            Output_Z = input_z.Ceil();

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Clamp

        /// <summary>
        /// Clamps the input between the minimum and maximum value.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Clamp(
            Xenko.Core.Mathematics.Vector4 Input_In,
            Xenko.Core.Mathematics.Vector4 Minimum_In,
            Xenko.Core.Mathematics.Vector4 Maximum_In
        )
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            // Maximum, Input and Minimum are split in that order; only the pairing of components
            // below matters.
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Maximum_In, out var maximum_x, out var maximum_y, out var maximum_z,
                out var maximum_w);  
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Minimum_In, out var minimum_x, out var minimum_y, out var minimum_z,
                out var minimum_w);

            // Each component is clamped against its own bounds. Example: Input (5, -5, 0.5, 2)
            // with Minimum all 0 and Maximum all 1 gives (1, 0, 0.5, 1). The generic Clamp decides
            // what happens when a minimum is larger than its maximum.
            Output_X = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_x, minimum_x, maximum_x);
            Output_Y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_y, minimum_y, maximum_y);
            Output_Z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_z, minimum_z, maximum_z);
            Output_W = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_w, minimum_w, maximum_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Clamp_Range

        /// <summary>
        /// Clamps each component to the matching components of the range's two ends, as Clamp does
        /// with separate minimum and maximum vectors.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Clamp_Range(
            Xenko.Core.Mathematics.Vector4 Input_In,
            VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector4> Range_In
        )
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            // Split returns the two ends of the range, and they are used as minimum and maximum
            // without being reordered here.
            Range_In.Split(out var range_out_min, out var range_out_max);

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref range_out_min, out var range_out_min_x, out var range_out_min_y, out var range_out_min_z, 
                out var range_out_min_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref range_out_max, out var range_out_max_x, out var range_out_max_y, out var range_out_max_z,
                out var range_out_max_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // The locals are filled crosswise: Output_X holds the clamped Z, Output_Y the clamped
            // X and Output_Z the clamped Y, while W stays in place.
            Output_X = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_z, range_out_min_z, range_out_max_z);
            Output_Y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_x, range_out_min_x, range_out_max_x);
            Output_Z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_y, range_out_min_y, range_out_max_y);
            Output_W = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp<__WITNESS__, float>(input_w, range_out_min_w, range_out_max_w);

            // The constructor order Y, Z, X, W undoes that shuffle, so each clamped value returns
            // to its own component.
            return new Xenko.Core.Mathematics.Vector4(Output_Y, Output_Z, Output_X, Output_W);
        }

        #endregion


        #region Clamp_UnitRange

        /// <summary>
        /// For each component support, clamp the value between 0 and 1.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Clamp_UnitRange(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Output_Y holds the Z result and Output_Z holds the Y result; the constructor order
            // below swaps them back so X, Y, Z and W each keep their own value.
            Output_X = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(input_x);
            Output_Y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(input_z);
            Output_Z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(input_y);
            Output_W = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Clamp_UnitRange<__WITNESS__, float>(input_w);

            // Example: (-0.5, 0.25, 1.5, 1) gives (0, 0.25, 1, 1). MapClamp here and
            // MapClamp_Range in the Advanced class rely on this method to bound the normalized
            // value before rescaling.
            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Z, Output_Y, Output_W);
        }

        #endregion


        #region Create Default

        /// <summary>
        /// Gets the vector with components (0,0,0,1).
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static Xenko.Core.Mathematics.Vector4 CreateDefault()
        {
            // The CreateDefault attribute marks this method as the provider of the type's default
            // value, so a new vector starts with W at 1 rather than all zeros.
            return Xenko.Core.Mathematics.Vector4.UnitW;
        }


        #endregion


        #region Floor_Float

        /// <summary>
        /// For each component, return the next smaller integer. If the component is already an integer, use the same value.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Floor_Float(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Floor rounds toward negative infinity, so negative fractions move away from zero:
            // (1.7, -1.2, 3, -0.5) gives (1, -2, 3, -1).
            Output_X = input_x.Floor();
            Output_Y = input_y.Floor();
            Output_Z = input_z.Floor();
            Output_W = input_w.Floor();

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Frac_Float

        /// <summary>
        /// Obtains the whole number part of the input and returns the signed number of the fractional part.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Frac_Float(
            Xenko.Core.Mathematics.Vector4 Input_In,
            out Xenko.Core.Mathematics.Vector4 Fractional_Part_Out
        )
        {
            //node outputs 
            
            float Remainder_Out_Z;
            float Remainder_Out_Y;
            float Remainder_Out_X; 
            float Remainder_Out_W;

            float Fractional_Part_Out_X;
            float Fractional_Part_Out_Y;
            float Fractional_Part_Out_Z;
            float Fractional_Part_Out_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // FracFloat produces two results per component. The first goes into the returned
            // vector and the second into Fractional_Part_Out. The components are read straight
            // from Input_In's fields, and the calls are independent, so their order has no effect.
            Input_In.W.FracFloat(out Remainder_Out_W, out Fractional_Part_Out_W);
            Input_In.Z.FracFloat(out Remainder_Out_Z, out Fractional_Part_Out_Z); 
            Input_In.X.FracFloat(out Remainder_Out_X, out Fractional_Part_Out_X);
            Input_In.Y.FracFloat(out Remainder_Out_Y, out Fractional_Part_Out_Y);

            // C# requires the out parameter to be assigned before the method returns, so it is set
            // here, ahead of the return.
            Fractional_Part_Out = new Xenko.Core.Mathematics.Vector4(Fractional_Part_Out_X, Fractional_Part_Out_Y,
                Fractional_Part_Out_Z, Fractional_Part_Out_W);

            return new Xenko.Core.Mathematics.Vector4(Remainder_Out_X, Remainder_Out_Y, Remainder_Out_Z, 
                Remainder_Out_W);
        }

        #endregion


        #region FracSawtooth_Float

        /// <summary>
        /// For each component, applies FracSawtooth, returns the whole number parts and outputs the fractional parts in Fractional_Part_Out.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 FracSawtooth_Float(
            Xenko.Core.Mathematics.Vector4 Input_In,
            out Xenko.Core.Mathematics.Vector4 Fractional_Part_Out
        )
        {
            //node outputs 
            float Output_Y;
            float Output_X;
            float Output_Z;
            float Output_W;

            int _Sawtooth_Out_X;
            float Remainder_Out_X;
            float Remainder_Out_Y;

            float Remainder_Out_Z;
            int _Sawtooth_Out_Z;

            int _Sawtooth_Out_Y;
            float Remainder_Out_W;

            int _Sawtooth_Out_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // FracSawtooth gives an int part and a float remainder for each component. The int
            // parts become the returned vector, and the remainders form Fractional_Part_Out.
            Input_In.X.FracSawtooth(out _Sawtooth_Out_X, out Remainder_Out_X);
            Input_In.Y.FracSawtooth(out _Sawtooth_Out_Y, out Remainder_Out_Y);
            Input_In.Z.FracSawtooth(out _Sawtooth_Out_Z, out Remainder_Out_Z);
            Input_In.W.FracSawtooth(out _Sawtooth_Out_W, out Remainder_Out_W);

            // Implicit int-to-float conversion. Ints whose magnitude is above 2^24 may not be
            // represented exactly as a float.
            Output_X = _Sawtooth_Out_X;
            Output_Y = _Sawtooth_Out_Y;
            Output_Z = _Sawtooth_Out_Z;
            Output_W = _Sawtooth_Out_W;

            Fractional_Part_Out = new Xenko.Core.Mathematics.Vector4(Remainder_Out_X, Remainder_Out_Y,
                Remainder_Out_Z, Remainder_Out_W);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region IsNaN

        /// <summary>
        /// Returns true if one of the components of the Input value is NaN.
        /// </summary>
        public static bool IsNaN(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // A float is unequal to itself only when it is NaN, so this is true if at least one
            // component is NaN. Infinities give false.
            return input_x != input_x || input_y != input_y || input_z != input_z || input_w != input_w;
        }

        #endregion


        #region IsNaN_Component

        /// <summary>
        /// For each component of the Input value, the Output value is true if that component is NaN.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 IsNaN_Component(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // The locals are filled crosswise: Output_X tests Z, Output_Y tests X, Output_Z tests
            // W and Output_W tests Y.
            Output_X = Convert.ToSingle(input_z != input_z);
            Output_Y = Convert.ToSingle(input_x != input_x);
            Output_Z = Convert.ToSingle(input_w != input_w);
            Output_W = Convert.ToSingle(input_y != input_y);

            // The constructor order Y, W, X, Z undoes the shuffle. Example: (1, NaN, 3, NaN) gives
            // (0, 1, 0, 1).
            return new Xenko.Core.Mathematics.Vector4(Output_Y, Output_W, Output_X, Output_Z);
        }

        #endregion

        #region MapClamp

        /// <summary>
        /// Maps the Input from Input_Min-Input_Max to Output_Min-Output_Max, clamping the result to the output range. 
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 MapClamp(
            Xenko.Core.Mathematics.Vector4 Input_In,
            Xenko.Core.Mathematics.Vector4 Input_Minimum_In,
            Xenko.Core.Mathematics.Vector4 Input_Maximum_In,
            Xenko.Core.Mathematics.Vector4 Output_Minimum_In,
            Xenko.Core.Mathematics.Vector4 Output_Maximum_In
        )
        {
            // The input is first normalized per component as (Input - Input_Minimum) /
            // (Input_Maximum - Input_Minimum). This gives 0 at the input minimum and 1 at the
            // input maximum.
            Xenko.Core.Mathematics.Vector4.Subtract(ref Input_In, ref Input_Minimum_In, out Xenko.Core.Mathematics.Vector4 temp_output_1);
            Xenko.Core.Mathematics.Vector4.Subtract(ref Input_Maximum_In, ref Input_Minimum_In, out Xenko.Core.Mathematics.Vector4 temp_output_2);

            // Component-wise division. Where the input range has zero width, this divides by zero
            // and gives an infinity, or NaN when the input also equals the minimum, before the
            // clamp sees it.
            Xenko.Core.Mathematics.Vector4 temp_output_3 = temp_output_1 / temp_output_2;

            // Clamping in normalized space keeps the result between Output_Minimum and
            // Output_Maximum, whichever of the two is larger.
            Xenko.Core.Mathematics.Vector4 temp_Z_Out = Clamp_UnitRange(temp_output_3);

            Xenko.Core.Mathematics.Vector4.Subtract(ref Output_Maximum_In, ref Output_Minimum_In, out Xenko.Core.Mathematics.Vector4 temp_output_1_2);

            Xenko.Core.Mathematics.Vector4 temp_output_multi = temp_Z_Out * temp_output_1_2;

            // Example for one component: Input 5 in 0..10 mapped to 100..200 gives t = 0.5 and
            // 150. Input 20 gives t = 2, clamped to 1, and 200. Input -5 gives 100.
            Xenko.Core.Mathematics.Vector4.Add(ref Output_Minimum_In, ref temp_output_multi, out Xenko.Core.Mathematics.Vector4 result);

            return result;
        }


        #endregion

        #region Max

        /// <summary>
        /// For each component, returns the larger of the two input components. If one of the components is NaN, the other value is used. 
        /// If both components are NaN, NaN is returned. -0.0 is considered smaller than 0.0.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Max(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z, 
                out var input_w);

            // Output_X receives the Z result and Output_Z the X result. The constructor below
            // passes them in the order Z, Y, X, W, so each maximum returns to its own component.
            Output_X = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(input_z, input_2_z);
            Output_Y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(input_y, input_2_y);
            Output_Z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(input_x, input_2_x);
            Output_W = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(input_w, input_2_w);

            // Example: (1, 5, 3, 0) and (4, 2, 3, -1) give (4, 5, 3, 0).
            return new Xenko.Core.Mathematics.Vector4(Output_Z, Output_Y, Output_X, Output_W);
        }

        #endregion


        #region Min

        /// <summary>
        /// For each component, returns the smaller of the two input components. If one of the components is NaN, the other value is used. 
        /// If both components are NaN, NaN is returned. -0.0 is considered smaller than 0.0.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Min(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);

            // Matching components are passed in order, with Input first. Example: (1, 5, 3, 0) and
            // (4, 2, 3, -1) give (1, 2, 3, -1).
            Output_X = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(input_x, input_2_x);
            Output_Y = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(input_y, input_2_y);
            Output_Z = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(input_z, input_2_z);
            Output_W = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(input_w, input_2_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Quantize

        /// <summary>
        /// Quantize the input with the given step size.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Quantize(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Step_Size_In)
        {
            //node outputs 
            float Output_Y;
            float Output_X;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Step_Size is split too, so each component is quantized with its own step.
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Step_Size_In, out var step_x, out var step_y, out var step_z,
                out var step_w);

            // The rounding rule and the handling of a zero step come from the generic Quantize,
            // which is called with __WITNESS__ for its float operations.
            Output_X = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(input_x, step_x);
            Output_Y = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(input_y, step_y);
            Output_Z = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(input_z, step_z);
            Output_W = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Quantize<__WITNESS__, float>(input_w, step_w);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region Round_Float

        /// <summary>
        /// Round the input towards the nearest whole number, output value is an integer.
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 Round_Float(Xenko.Core.Mathematics.Vector4 Input_In)
        {
            //node outputs 
            float Output_X;
            float Output_Y;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // Each component is rounded on its own, and the result stays a float: (1.4, 2.6, -1.4,
            // -2.6) gives (1, 3, -1, -3). The Round extension decides how halves such as 0.5 are
            // rounded.
            Output_X = input_x.Round();
            Output_Y = input_y.Round();
            Output_Z = input_z.Round();
            Output_W = input_w.Round();

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion


        #region ZMOD

        /// <summary>
        /// <para>Z-Mod. Return zero on Zero-Modulo instead of nan (or the corresponding
        /// peculiar results when using different precision float types.)</para>
        /// <para>a(m) = {a - nm | n=[floor(a/m)], 0&lt;=?&lt;m?a ; ?a?a ? 0, a=nm}</para>
        /// <para><see cref="http://en.wikipedia.org/wiki/Modular_arithmetic#Euclidean_division"/></para>
        /// <para><see cref="http://mathworld.wolfram.com/Modulus.html"/> eq. (1)-(5)</para>
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 ZMOD(Xenko.Core.Mathematics.Vector4 Input_In, Xenko.Core.Mathematics.Vector4 Input_2_In)
        {
            //node outputs 
            float Output_Y;
            float Output_X;
            float Output_Z;
            float Output_W;

            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_2_In, out var input_2_x, out var input_2_y, out var input_2_z,
                out var input_2_w);
            VL.Lib.Mathematics.Vector4Nodes.Vector(ref Input_In, out var input_x, out var input_y, out var input_z,
                out var input_w);

            // The components are computed independently, so computing W first has no effect. Each
            // call takes the dividend from Input_In and the modulus from the matching Input_2_In
            // component.
            Output_W = VL.Lib.Primitive.Float32Extensions.ZMOD(input_w, input_2_w);
            Output_X = VL.Lib.Primitive.Float32Extensions.ZMOD(input_x, input_2_x);
            Output_Y = VL.Lib.Primitive.Float32Extensions.ZMOD(input_y, input_2_y);
            Output_Z = VL.Lib.Primitive.Float32Extensions.ZMOD(input_z, input_2_z);

            return new Xenko.Core.Mathematics.Vector4(Output_X, Output_Y, Output_Z, Output_W);
        }

        #endregion
        #endregion

        #region Witness

        /// <summary>
        /// Implements the adaptive interfaces for float so that the generic Math operations can be
        /// instantiated with float. It has no fields and is only named as a type argument, never
        /// passed as a value.
        /// </summary>
        private struct __WITNESS__ :
            IAdaptiveCreateDefault<float>,
            IAdaptiveOperatorMinus<float>,
            IAdaptiveOperatorLess<float>,
            IAdaptiveIsNaN<float>,
            IAdaptiveNE<float>,
            IAdaptiveMax<float>,
            IAdaptiveOperatorGreater<float>,
            IAdaptiveMin<float>,
            IAdaptiveZero<float>,
            IAdaptiveOne<float>,
            IAdaptiveOperatorMulitply<float>,
            IAdaptiveFloor_Float<float>,
            IAdaptiveOperatorDivide<float>
        {
            /// <summary>
            /// Takes float's default value from VL's compilation helper instead of writing a
            /// literal.
            /// </summary>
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
                // Uses the same self-inequality NaN test as the public IsNaN above.
                return Input != Input;
            }

            public bool NE(float Input, float Input_2)
            {
                return Input != Input_2;
            }

            public float Max(float Input, float Input_2)
            {
                // Forwards to the same generic Max that the public Max node calls, so both paths
                // share its NaN and signed-zero handling.
                return _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, float>(Input, Input_2);
            }

            public bool OperatorGreater(float Input, float Input_2)
            {
                return Input > Input_2;
            }

            public float Min(float Input, float Input_2)
            {
                // Forwards to the same generic Min that the public Min node calls, so both paths
                // share its NaN and signed-zero handling.
                return _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(Input, Input_2);
            }

            public void Zero(out float Zero)
            {
                // Zero and One come from Float32Extensions constants rather than literals.
                Zero = VL.Lib.Primitive.Float32Extensions.Zero;
            }

            public void One(out float One)
            {
                One = VL.Lib.Primitive.Float32Extensions.One;
            }

            /// <summary>
            /// The interface spells this member OperatorMulitply, and the name must match it
            /// exactly for the struct to compile.
            /// </summary>
            public float OperatorMulitply(float Input, float Input_2)
            {
                return Input * Input_2;
            }

            public float Floor_Float(float Input)
            {
                // Delegates to Float32Extensions.FloorFloat and returns a float, not an int.
                return VL.Lib.Primitive.Float32Extensions.FloorFloat(Input);
            }

            public float OperatorDivide(float Input, float Input_2)
            {
                // Plain float division, so a zero divisor gives an infinity or NaN rather than
                // throwing an exception.
                return Input / Input_2;
            }
        }

        #endregion
    }
}
