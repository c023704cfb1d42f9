/*
 * Adds Join to the knot record. It stores a point, two control values and a mode through __With__
 * and returns either this knot or a copy.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _VL_Bezier_Cubic_.Math.Advanced
{
    partial class BezierKnot_R<T>
    {
        public BezierKnot_R<T> Join<TWitness>(T Point_In, T Control1_In, T Control2_In, int Mode_In)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            TWitness _zero = default;
            _zero.CreateDefault(out T zero);
            // ConstrainTypes also receives a default T made by the witness, and its result is
            // discarded.
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Point_In, Control1_In, Control2_In, zero);

            // Point moves to the last position to match __With__'s parameter order.
            return __With__(Control1_In, Control2_In, Mode_In, Point_In);
        }
    }
}
