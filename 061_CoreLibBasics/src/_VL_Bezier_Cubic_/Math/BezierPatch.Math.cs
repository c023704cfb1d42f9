/*
 * Adds Join to the patch. It makes a default segment-of-segments from the witness, fills its four
 * entries with the given segments, and stores the result as Curves through __With__, giving four
 * curves of four T values each.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _VL_Bezier_Cubic_.Math
{
    partial class BezierPatch_R<T>
    {
        public BezierPatch_R<T> Join<TWitness>(BezierSegment_R<T> Control_1_In, BezierSegment_R<T> Control_2_In,
            BezierSegment_R<T> Control_3_In,
            BezierSegment_R<T> Control_4_In) where TWitness : struct, IAdaptiveCreateDefault<
            BezierSegment_R<BezierSegment_R<T>>>
        {
            TWitness _bezierPatchFoundry = default;
            _bezierPatchFoundry.CreateDefault(out BezierSegment_R<BezierSegment_R<T>> __curves);
            // Segment constructors force an immutable context, so this Join returns a copy rather
            // than altering the witness's default when the inputs differ.
            var joinedCurves = (__curves.Join(Control_1_In, Control_2_In, Control_3_In, Control_4_In));
            var patch = (__With__(joinedCurves));
            return patch;
        }
    }
}
