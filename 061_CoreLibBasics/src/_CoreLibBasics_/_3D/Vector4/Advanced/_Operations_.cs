/*
 * Maps a Vector4 from one VL Range to another and clamps the result to the target range. Each
 * range is split into its two ends. The input then goes through the same normalize, clamp and
 * rescale steps as MapClamp in the non-advanced Vector4 class, reusing that class's
 * Clamp_UnitRange for the clamp.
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

#endregion

namespace _CoreLibBasics_._3D.Vector4.Advanced
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 23860)]
	public static class _Operations_
	{
        #region Generic
        ////////////////////////////////////////////////////////////////////////////
        /// Generic
        //////////////////////////////////////////////////////////////////////////////  

        #region MapClamp_Range

        /// <summary>
        /// Maps the Input from the From range to the To range, clamping the result to the To range. 
        /// </summary>
        public static Xenko.Core.Mathematics.Vector4 MapClamp_Range(
            Xenko.Core.Mathematics.Vector4 Input_In,
            VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector4> From_In,
            VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector4> To_In
        )
        {
            To_In.Split(out var range_out_min, out var range_out_max);

            // From supplies the input bounds and To the output bounds; the ends are used in the
            // order Split returns them, without reordering.
            From_In.Split(out var range_input_min, out var range_input_max);

            Xenko.Core.Mathematics.Vector4.Subtract(ref Input_In, ref range_input_min, out var temp_output_1);
            Xenko.Core.Mathematics.Vector4.Subtract(ref range_input_max, ref range_input_min, out var temp_output_2);

            // Component-wise division gives the normalized position t, which is 0 at the From
            // start and 1 at its end; a zero-width From component divides by zero and yields an
            // infinity or NaN.
            Xenko.Core.Mathematics.Vector4 temp_output_3 = temp_output_1 / temp_output_2;

            // Clamping t to 0..1 keeps the rescaled value between the two To ends, whichever way
            // round they are given.
            Xenko.Core.Mathematics.Vector4 temp_Z_Out = _CoreLibBasics_._3D.Vector4._Operations_.Clamp_UnitRange(temp_output_3);

            Xenko.Core.Mathematics.Vector4.Subtract(ref range_out_max, ref range_out_min, out Xenko.Core.Mathematics.Vector4 temp_output_1_2);

            Xenko.Core.Mathematics.Vector4 temp_output_3_2 = temp_Z_Out * temp_output_1_2;

            // Example for one component: From 0..10 and To 100..200 with input 5 give t 0.5 and
            // 150; input 20 gives t 2, clamped to 1, and 200.
            Xenko.Core.Mathematics.Vector4.Add(ref range_out_min, ref temp_output_3_2, out Xenko.Core.Mathematics.Vector4 result);

            return result;
        }

        #endregion
        #endregion
    }
}
