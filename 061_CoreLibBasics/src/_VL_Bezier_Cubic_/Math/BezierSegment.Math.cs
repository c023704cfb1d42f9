/*
 * Adds Join to the segment record. It stores four control values through __With__, which returns
 * this segment when all four equal the current values and a copy otherwise.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _CoreLibBasics_.Primitive;

namespace _VL_Bezier_Cubic_.Math
{
    partial class BezierSegment_R<T>
    {
        public BezierSegment_R<T> Join(T Control_1_In, T Control_2_In, T Control_3_In, T Control_4_In)
        {
            // ConstrainTypes receives all four inputs, and its result is discarded.
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Control_1_In, Control_2_In, Control_3_In,
                Control_4_In);

            return __With__(Control_1_In, Control_2_In, Control_3_In, Control_4_In);
        }
    }
}
