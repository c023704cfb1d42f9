/*
 * Evaluates a cubic bezier segment at a parameter by repeated linear interpolation, the de
 * Casteljau scheme. Sample reads the four control points out of the segment with Split and
 * combines them pairwise through the Lerp of the TWitness struct. The witness is what supplies
 * interpolation for T, so the same code works for any type that has such a witness.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Collections.Immutable;
using Xenko.Core.Mathematics;
using VL.Model;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang.PatchFile;
using VL.Lib.Basics.Directories;
using VL.Lib.Basics.Resources;
using VL.Lib.Basics.Video;
using VL.Lib.Collections;
using VL.Lib.Collections.Dictionary;
using VL.Lib.Reactive;
using VL.Lib.Animation;
using VL.Lib.Control;
using VL.Lib.Math.Vector;
using VL.Lib.Mathematics;
using VL.Lib.Mathematics.Packed;
using VL.Lib.Primitive;
using VL.Lib.Reflection;

namespace _CoreLibBasics_.Animation.Functions.BezierFunction.BezierSegment.Internal
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        public static T Sample<TWitness, T>(_CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T> Input_In, float Scalar_In) where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>
        {
            // The witness is only created and used for its Lerp; nothing is stored in it here.
            TWitness wi_0;
            wi_0 = default(TWitness);
            _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T> Output_Out_11 = Input_In.Split(out T Control_1_Out, out T Control_2_Out, out T Control_3_Out, out T Control_4_Out);
            // First level of the scheme: points 1-2, 2-3 and 3-4 are each interpolated at
            // Scalar_In. The 3-4 step comes further down, just before its result is needed.
            T local_151884 = wi_0.Lerp((T)Control_1_Out, (T)Control_2_Out, (float)Scalar_In);
            T local_151880 = wi_0.Lerp((T)Control_2_Out, (T)Control_3_Out, (float)Scalar_In);
            // Second level: the two first-level points on the left are blended. The matching
            // right-hand blend follows once the 3-4 point exists.
            T local_151889 = wi_0.Lerp((T)local_151884, (T)local_151880, (float)Scalar_In);
            T local_151877 = wi_0.Lerp((T)Control_3_Out, (T)Control_4_Out, (float)Scalar_In);
            T local_151886 = wi_0.Lerp((T)local_151880, (T)local_151877, (float)Scalar_In);
            // Worked example with floats 0, 0, 1, 1 at Scalar_In 0.5, for a Lerp of a + (b - a) *
            // t. The first level gives 0, 0.5 and 1, the second gives 0.25 and 0.75, and the
            // result is 0.5. With such a Lerp, 0 returns Control 1 and 1 returns Control 4.
            // Scalar_In is not clamped, so values outside 0 to 1 extrapolate past the end points.
            T Output_Out = wi_0.Lerp((T)local_151889, (T)local_151886, (float)Scalar_In);
            return Output_Out;
        }
    }
}
