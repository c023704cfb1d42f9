/*
 * Evaluates and edits bezier patches, where GetCurves exposes a patch as a bezier segment whose
 * control values are themselves bezier segments. Each editing and sampling operation unpacks that
 * outer segment and hands it to the matching BezierSegment operation. Slicing, sampling,
 * appending, prepending and connecting therefore all act along the outer direction, and
 * SamplePoint then evaluates the resulting inner segment. BezierPatchSpread turns a Vector3 patch
 * into a grid of positions and per-point normals: it samples Outer + 1 rows, uses backward
 * differences along each row as tangents and forward differences between neighbouring rows as
 * cotangents, and crosses the two. The nested Repeat_7_1 and ForEach_7_2 records hold each loop
 * iteration's spreads, and the private witness struct supplies the lerp and default-creation
 * operations that the generic calls need when T is Vector3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using VL.Core;
using VL.Lib.Animation;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using _CoreLibBasics_;
using VL.Lib.Mathematics;
using _CoreLibBasics_._2D;
using _CoreLibBasics_._3D;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_.Primitive.Advanced;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using Vector3 = Xenko.Core.Mathematics.Vector3;

namespace _VL_Bezier_Cubic_.Math.BezierPatch
{
    /// <summary>
    /// Static operations only; the per-iteration state used by BezierPatchSpread lives in the two
    /// nested record classes and is reached through their lifetime managers.
    /// </summary>
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 12635u)]
    public static class _Operations_
    {
        /// <summary>
        /// Creates a new bezier patch sliced vertically at the scalar.
        /// </summary>
        public static VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T>> Slice<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In, float Scalar_In)
            where TWitness : struct, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T>>, IAdaptiveLerp<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>
        {
            // The witness is passed on as a type argument to BezierSegment's Slice, and it
            // supplies CreateDefault for the empty patches built in the loop below.
            TWitness witness = default(TWitness);
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> patch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> curves;
            {
                // GetCurves hands out the patch's outer segment through the out parameter, and the
                // work below reads only that segment. Each control value of that segment is an
                // inner segment of T.
                patch = Input_In.GetCurves(out curves);
            }

            // The cut happens only in the outer direction, and whole inner segments act as the
            // control values being split. BezierSegment's Slice decides how many pieces come back,
            // so this method returns exactly one patch per piece, in the same order.
            VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>> slices = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Slice<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(curves, Scalar_In);
            // The builder starts with no previous spread. The finally block still commits it if
            // CreateDefault or SetCurves throws, but the exception keeps propagating and the
            // committed spread is never returned.
            var __builder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T>>((VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T>>)null, 16);
            VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T>> __result;
            try
            {
                foreach (_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> __item in VL.Core.CompilerServices.CollectionExtensions.AsArray<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>(slices))
                {
                    _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> emptyPatch;
                    _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> slicedPatch;
                    {
                        // Each slice gets its own freshly created default patch, and SetCurves
                        // then returns a patch whose outer segment is that slice.
                        witness.CreateDefault(out emptyPatch);
                        slicedPatch = emptyPatch.SetCurves(__item);
                    }

                    __builder.Add(slicedPatch);
                }
            }
            finally
            {
                __result = __builder.Commit();
            }

            return (__result);
        }

        /// <summary>
        /// Samples the bezier patch vertically at the scalar and returns the resulting bezier segment.
        /// </summary>
        public static _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> Sample<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In, float Scalar_In)
            where TWitness : struct, IAdaptiveLerp<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>
        {
            // Only the outer direction is sampled. The witness lerps whole inner segments, so the
            // result is the curve that runs across the patch at outer position Scalar. SamplePoint
            // and BezierPatchSpread both build on this step.
            TWitness witness;
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> patch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> curves;
            {
                patch = Input_In.GetCurves(out curves);
            }

            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> segment = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Sample<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(curves, Scalar_In);
            return (segment);
        }

        /// <summary>
        /// Creates a new bezier patch by appending vertics to the end of the array.
        /// </summary>
        public static _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> Append<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> Control_3_In, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> Control_4_In)
            where TWitness : struct, IAdaptiveOperatorPlus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveOperatorMinus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>
        {
            // The return value is the outer segment of segments that BezierSegment's Append
            // produces, not a BezierPatch_R. To get a patch back, a caller has to wrap it, as
            // Slice does with CreateDefault and SetCurves. Control_3 and Control_4 are whole inner
            // segments.
            TWitness witness;
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> patch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> curves;
            {
                patch = Input_In.GetCurves(out curves);
            }

            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> result = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Append<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(curves, Control_3_In, Control_4_In);
            return (result);
        }

        /// <summary>
        /// Creates a new bezier patch by prepending vertics to the start of the array.
        /// </summary>
        public static _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> Prepend<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> Control_1_In, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> Control_2_In, _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In)
            where TWitness : struct, IAdaptiveOperatorMinus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>, IAdaptiveOperatorPlus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>
        {
            // Works like Append in reverse: Control_1 and Control_2 are inner segments placed
            // before the patch's outer segment. The result is again a bare segment of segments
            // rather than a patch.
            TWitness witness;
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> patch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> curves;
            {
                patch = Input_In.GetCurves(out curves);
            }

            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> result = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Prepend<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(Control_1_In, Control_2_In, curves);
            return (result);
        }

        /// <summary>
        /// Creates a new bezier segment by connecting the ends of the segments
        /// </summary>
        public static _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> Connect<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In, _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_2_In)
            where TWitness : struct, IAdaptiveOperatorMinus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveOperatorPlus<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>
        {
            // Both patches are reduced to their outer segments. Input_In is always passed to
            // BezierSegment's Connect as the first argument and Input_2_In as the second, even
            // though the second patch is read first.
            TWitness witness;
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> secondPatch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> secondCurves;
            {
                secondPatch = Input_2_In.GetCurves(out secondCurves);
            }

            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> firstPatch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> firstCurves;
            {
                firstPatch = Input_In.GetCurves(out firstCurves);
            }

            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> result = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Connect<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(firstCurves, secondCurves);
            return (result);
        }

        /// <summary>
        /// Sample a single point between 0.0 and 1.0 at Postion
        /// </summary>
        public static T SamplePoint<TWitness, T>(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> Input_In, float Outer_In, float Inner_In)
            where TWitness : struct, IAdaptiveLerp<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, IAdaptiveLerp<T>
        {
            // Evaluation runs in two stages. Outer first picks a row curve by lerping inner
            // segments, and Inner then evaluates that curve to a point, which is why the witness
            // must lerp both segments and T. Example: Outer 0.5 and Inner 0.25 first give the
            // curve halfway along the outer direction, then the point a quarter of the way along
            // that curve.
            TWitness witness;
            _VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<T> patch;
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>> curves;
            {
                patch = Input_In.GetCurves(out curves);
            }

            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T> segment = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Sample<TWitness, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(curves, Outer_In);
            T point = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Sample<TWitness, T>(segment, Inner_In);
            return (point);
        }

        /// <summary>
        /// Creates a new bezier 3d position patch.
        /// </summary>
        public static VL.Lib.Collections.Spread<Vector3> BezierPatchSpread(_VL_Bezier_Cubic_.Math.BezierPatch.BezierPatch_R<Vector3> Bezier_In, int Outer_In, int Inner_In, out VL.Lib.Collections.Spread<Vector3> Normals_Out)
        {
            var one = 1;
            // There is one more row than Outer. The extra row lies one outer step past the last
            // returned row and only serves as the neighbour for that row's cotangent; it is cut
            // off before positions and normals are returned. For Outer = 3 the divisor is 2, so
            // rows sit at 0, 0.5, 1 and 1.5.
            var rowCount = Outer_In + one;
            // Outer positions are outerIndex / (Outer - 1), so the Outer returned rows span
            // exactly 0 to 1. For Outer of 1 or less the divisor is 1 instead, so no division by
            // zero occurs; Outer = 0 still samples one row, which is then dropped.
            float outerDivisor = Outer_In > one ? Outer_In - one : one;
            // Inner positions are innerIndex / (Inner - 1), from 0 to exactly 1. For Inner = 3
            // they are 0, 0.5 and 1. A count of 1 divides by 1, so Inner = 1 samples the row
            // start and Outer = 1 gives the outer positions 0 and 1.
            float innerDivisor = Inner_In > one ? Inner_In - one : one;

            var repeatLifetime = VL.Lib.Runtime.ImmutableLifetimeManager<_Operations_.Repeat_7_1>.Default;
            var repeatIterator = repeatLifetime.GetIterator();
            var rowsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<VL.Lib.Collections.Spread<Vector3>>((VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>>)null, 16);
            var tangentRowsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<VL.Lib.Collections.Spread<Vector3>>((VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>>)null, 16);
            VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>> rows;
            VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>> tangentRows;
            try
            {
                for (int outerIndex = 0; outerIndex < rowCount; outerIndex++)
                {
                    _Operations_.Repeat_7_1 repeatState;
                    // MoveNext yields a Repeat_7_1 record if the iterator still has one for this
                    // position. Otherwise a new record holding empty spreads is created and added,
                    // so every row ends up with a record.
                    if (!repeatIterator.MoveNext(out repeatState))
                    {
                        repeatState = new _Operations_.Repeat_7_1(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Vector3>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Vector3>());
                        repeatIterator.Add(repeatState);
                    }

                    float outerPosition = (float)outerIndex / outerDivisor;
                    // The outer sample is the curve running across the patch at this row's
                    // position. Its points are then taken at evenly spaced inner positions.
                    _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3> segment = Sample<_Operations_.__WITNESS__, Vector3>(Bezier_In, outerPosition);
                    // Previous starts at the point one step before the row start, extrapolated on
                    // the segment, so the first tangent is a real difference between neighbours.
                    Vector3 previous = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Sample<_Operations_.__WITNESS__, Vector3>(segment, -1f / innerDivisor);
                    // The point and tangent builders receive the spreads stored in this row's
                    // record. After both are committed, Update stores the new spreads back through
                    // __With__.
                    var pointsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Vector3>(repeatState.__splicer_Output_13336, 16);
                    var tangentsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Vector3>(repeatState.__splicer_Tangent_13337, 16);
                    VL.Lib.Collections.Spread<Vector3> points;
                    VL.Lib.Collections.Spread<Vector3> tangents;
                    try
                    {
                        // With Inner = 0 the row gets no points and no tangents, so its normal row
                        // further on is empty too.
                        for (int innerIndex = 0; innerIndex < Inner_In; innerIndex++)
                        {
                            float innerPosition = (float)innerIndex / innerDivisor;
                            Vector3 point = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Sample<_Operations_.__WITNESS__, Vector3>(segment, innerPosition);
                            Vector3 tangent;
                            // Backward difference along the row. The tangent at index i is
                            // point[i] - point[i-1], with the extrapolated point used at i = 0.
                            Vector3.Subtract(ref point, ref previous, out tangent);
                            pointsBuilder.Add(point);
                            tangentsBuilder.Add(tangent);
                            previous = point;
                        }
                    }
                    finally
                    {
                        points = pointsBuilder.Commit();
                        tangents = tangentsBuilder.Commit();
                    }

                    rowsBuilder.Add(points);
                    tangentRowsBuilder.Add(tangents);
                    repeatIterator.Update(repeatState.__With__(points, tangents));
                }
            }
            finally
            {
                repeatLifetime = repeatIterator.Commit();
                rows = rowsBuilder.Commit();
                tangentRows = tangentRowsBuilder.Commit();
            }

            // currentRows holds the first Outer rows and nextRows the Outer rows starting at index
            // 1, so position k of the zip below pairs row k with row k + 1. For Outer = 3 and rows
            // r0 to r3, current is r0, r1, r2 and next is r1, r2, r3, so r3 only ever appears as a
            // neighbour. Tangent rows are cut the same way so that all three sequences line up.
            var nextRows = VL.Lib.Collections.SpreadNodes.GetSpread<VL.Lib.Collections.Spread<Vector3>>(rows, 1, Outer_In);
            var currentRows = VL.Lib.Collections.SpreadNodes.GetSpread<VL.Lib.Collections.Spread<Vector3>>(rows, 0, Outer_In);
            var currentTangentRows = VL.Lib.Collections.SpreadNodes.GetSpread<VL.Lib.Collections.Spread<Vector3>>(tangentRows, 0, Outer_In);

            var forEachLifetime = VL.Lib.Runtime.ImmutableLifetimeManager<_Operations_.ForEach_7_2>.Default;
            var forEachIterator = forEachLifetime.GetIterator();
            var tangentRowEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<VL.Lib.Collections.Spread<Vector3>>(currentTangentRows).GetEnumerator();
            var currentRowEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<VL.Lib.Collections.Spread<Vector3>>(currentRows).GetEnumerator();
            var nextRowEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<VL.Lib.Collections.Spread<Vector3>>(nextRows).GetEnumerator();
            var normalRowsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<VL.Lib.Collections.Spread<Vector3>>((VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>>)null, 16);
            VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>> normalRows;
            try
            {
                // The loop advances the three enumerators together and ends as soon as any one of
                // them runs out. This produces one normal row per returned position row.
                while (tangentRowEnumerator.MoveNext() && currentRowEnumerator.MoveNext() && nextRowEnumerator.MoveNext())
                {
                    VL.Lib.Collections.Spread<Vector3> tangentRow = tangentRowEnumerator.Current;
                    VL.Lib.Collections.Spread<Vector3> currentRow = currentRowEnumerator.Current;
                    VL.Lib.Collections.Spread<Vector3> nextRow = nextRowEnumerator.Current;
                    _Operations_.ForEach_7_2 forEachState;
                    if (!forEachIterator.MoveNext(out forEachState))
                    {
                        // New normal records start with empty spreads, the same way the row
                        // records above do.
                        forEachState = new _Operations_.ForEach_7_2(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Vector3>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Vector3>());
                        forEachIterator.Add(forEachState);
                    }

                    var tangentEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<Vector3>(tangentRow).GetEnumerator();
                    var currentEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<Vector3>(currentRow).GetEnumerator();
                    var nextEnumerator = VL.Core.CompilerServices.CollectionExtensions.AsSpan<Vector3>(nextRow).GetEnumerator();
                    var normalsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Vector3>(forEachState.__splicer_Normal_13374, 16);
                    var cotangentsBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Vector3>(forEachState.__splicer_Cotangent_13375, 16);
                    VL.Lib.Collections.Spread<Vector3> normals;
                    VL.Lib.Collections.Spread<Vector3> cotangents;
                    try
                    {
                        // Every row carries Inner points and Inner tangents, so this loop yields
                        // exactly one normal per point.
                        while (tangentEnumerator.MoveNext() && currentEnumerator.MoveNext() && nextEnumerator.MoveNext())
                        {
                            Vector3 rowTangent = tangentEnumerator.Current;
                            Vector3 current = currentEnumerator.Current;
                            Vector3 next = nextEnumerator.Current;
                            Vector3 cotangent;
                            // The cotangent is a forward difference between rows: the point at the
                            // same inner index in the next row minus this point.
                            Vector3.Subtract(ref next, ref current, out cotangent);
                            Vector3 normal;
                            // The normal is cotangent × tangent and is not normalized here, so its
                            // length grows with both step sizes. Example: cotangent (0,1,0) and
                            // tangent (1,0,0) give (0,0,-1); swapping the operands would flip the
                            // normal to point the other way.
                            Vector3.Cross(ref cotangent, ref rowTangent, out normal);
                            normalsBuilder.Add(normal);
                            cotangentsBuilder.Add(cotangent);
                        }
                    }
                    finally
                    {
                        normals = normalsBuilder.Commit();
                        cotangents = cotangentsBuilder.Commit();
                    }

                    normalRowsBuilder.Add(normals);
                    // The cotangents are kept only in the record; the method does not return them.
                    forEachIterator.Update(forEachState.__With__(normals, cotangents));
                }
            }
            finally
            {
                forEachLifetime = forEachIterator.Commit();
                normalRows = normalRowsBuilder.Commit();
            }

            // Both flatten calls go row by row, so the position at index row * Inner + column
            // matches the normal at the same index, with Outer * Inner entries each. Positions
            // come from currentRows, so the extra row never appears in the output.
            VL.Lib.Collections.Spread<Vector3> flatNormals = _VL_Collections_.Collections.Spread._Operations_.Flatten<VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>>, Vector3>(normalRows);
            VL.Lib.Collections.Spread<Vector3> flatPositions = _VL_Collections_.Collections.Spread._Operations_.Flatten<VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<Vector3>>, Vector3>(currentRows);
            Normals_Out = (flatNormals);
            return (flatPositions);
        }

        #region LifetimeManagers & Registries

        //LifetimeManagers & Registries (2)

        #region LifetimeManager Repeat_7
        [VL.Core.ElementAttribute(TracingId = 13317u, IsImmutable = true)]
        [System.Serializable]
        public class Repeat_7_1 : VL.Core.VLObject
        {
            #region Splicers
            /// <summary>
            /// Spliced value for pin 'Output'
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 13336u, PersistentId = "Q7IVtumuO2ENDC5E4dHlnS", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<Vector3> __splicer_Output_13336;

            /// <summary>
            /// Spliced value for pin 'Tangent'
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 13337u, PersistentId = "GmEFs6XUP1rLElycMwDHhU", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<Vector3> __splicer_Tangent_13337;
            #endregion Splicers

            #region constructors
            /// <summary>
            /// Holds one row's points and tangents. The base always receives the given context with
            /// immutability switched on through WithIsImmutable(true).
            /// </summary>
            public Repeat_7_1(VL.Core.NodeContext context, uint identity, VL.Lib.Collections.Spread<Vector3> __splicer_Output_13336, VL.Lib.Collections.Spread<Vector3> __splicer_Tangent_13337)
                : base(context.WithIsImmutable(true), identity)
            {
                this.__splicer_Output_13336 = __splicer_Output_13336;
                this.__splicer_Tangent_13337 = __splicer_Tangent_13337;
            }
            #endregion constructors

            public Repeat_7_1 __With__(VL.Lib.Collections.Spread<Vector3> __splicer_Output_13336, VL.Lib.Collections.Spread<Vector3> __splicer_Tangent_13337)
            {
                // In an immutable context the record is never mutated. If both spreads are the
                // same references as before (compared by identity, not by content), the same
                // instance comes back; otherwise a copy keeping Context and Identity is returned.
                // In a mutable context the fields are simply overwritten in place.
                if (Context.IsImmutable)
                {
                    if (ReferenceEquals(__splicer_Output_13336, this.__splicer_Output_13336) && ReferenceEquals(__splicer_Tangent_13337, this.__splicer_Tangent_13337))
                        return this;
                    return new Repeat_7_1(Context, Identity, __splicer_Output_13336, __splicer_Tangent_13337);
                }
                this.__splicer_Output_13336 = __splicer_Output_13336;
                this.__splicer_Tangent_13337 = __splicer_Tangent_13337;
                return this;
            }
        }
        #endregion LifetimeManager

        #region LifetimeManager ForEach_7
        /// <summary>
        /// Per-row record for the normal pass, holding that row's normals and cotangents. Its
        /// constructor and __With__ follow the same rules as Repeat_7_1.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 13363u, IsImmutable = true)]
        [System.Serializable]
        public class ForEach_7_2 : VL.Core.VLObject
        {
            #region Splicers
            /// <summary>
            /// Spliced value for pin 'Normal'
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 13374u, PersistentId = "AJ3utNn1CcNMndSxReSytc", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<Vector3> __splicer_Normal_13374;

            /// <summary>
            /// Spliced value for pin 'Cotangent'
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 13375u, PersistentId = "QBe94YIUFsyQOzZIckfkqu", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<Vector3> __splicer_Cotangent_13375;
            #endregion Splicers

            #region constructors
            public ForEach_7_2(VL.Core.NodeContext context, uint identity, VL.Lib.Collections.Spread<Vector3> __splicer_Normal_13374, VL.Lib.Collections.Spread<Vector3> __splicer_Cotangent_13375)
                : base(context.WithIsImmutable(true), identity)
            {
                this.__splicer_Normal_13374 = __splicer_Normal_13374;
                this.__splicer_Cotangent_13375 = __splicer_Cotangent_13375;
            }
            #endregion constructors

            public ForEach_7_2 __With__(VL.Lib.Collections.Spread<Vector3> __splicer_Normal_13374, VL.Lib.Collections.Spread<Vector3> __splicer_Cotangent_13375)
            {
                // Same update rule as Repeat_7_1: reuse the instance when references are
                // unchanged, copy it when they differ in an immutable context, and overwrite the
                // fields otherwise.
                if (Context.IsImmutable)
                {
                    if (ReferenceEquals(__splicer_Normal_13374, this.__splicer_Normal_13374) && ReferenceEquals(__splicer_Cotangent_13375, this.__splicer_Cotangent_13375))
                        return this;
                    return new ForEach_7_2(Context, Identity, __splicer_Normal_13374, __splicer_Cotangent_13375);
                }
                this.__splicer_Normal_13374 = __splicer_Normal_13374;
                this.__splicer_Cotangent_13375 = __splicer_Cotangent_13375;
                return this;
            }
        }
        #endregion LifetimeManager

        #endregion LifetimeManagers & Registries

        #region Witness

        /// <summary>
        /// Witness for use as type parameter
        /// </summary>
        private struct __WITNESS__ : IAdaptiveLerp<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3>>, IAdaptiveLerp<Vector3>, IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3>>, IAdaptiveCreateDefault<Vector3>
        {
            #region Methods

            /// <summary>
            /// The (unclamped) linear interpolation between two vectors based on the factor. A factor of 0 indicates Input, while a factor of 1 indicates Input 2.
            /// </summary>
            _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3> IAdaptiveLerp<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3>>.Lerp(_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3> Input, _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3> Input_2, float Scalar)
            {
                // Passes this same witness back into BezierSegment's Lerp, so the Vector3
                // operations it needs for the control points come from this struct.
                var __result = _VL_Bezier_Cubic_.Math.BezierSegment._Operations_.Lerp<_VL_Bezier_Cubic_.Math.BezierPatch._Operations_.__WITNESS__, Vector3>(Input, Input_2, Scalar);
                return __result;
            }
            /// <summary>
            /// The (unclamped) linear interpolation between two vectors based on the factor. A factor of 0 indicates Input, while a factor of 1 indicates Input 2.
            /// </summary>
            Vector3 IAdaptiveLerp<Vector3>.Lerp(Vector3 Input, Vector3 Input_2, float Scalar)
            {
                // Used for the Vector3 steps of segment evaluation in BezierPatchSpread, including
                // the extrapolated sample before each row start.
                var lerped = VL.Lib.Mathematics.Vector3Nodes.Lerp(ref Input, ref Input_2, Scalar);
                return (lerped);
            }
            /// <summary>
            /// Creates a 4-sided bezier segment.
            /// </summary>
            void IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3>>.CreateDefault(out _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3> Output)
            {
                // The default segment is built with this witness as its type argument, so any
                // Vector3 operation it needs comes from the members of this struct.
                var __result = _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<Vector3>.CreateDefault<_VL_Bezier_Cubic_.Math.BezierPatch._Operations_.__WITNESS__>();
                Output = __result;
            }
            /// <summary>
            /// Creates an empty zero vector.
            /// </summary>
            void IAdaptiveCreateDefault<Vector3>.CreateDefault(out Vector3 Output)
            {
                // The Vector3 default comes from the core library's own CreateDefault rather than
                // from default(Vector3).
                var zero = _CoreLibBasics_._3D.Vector3._Operations_.CreateDefault();
                Output = (zero);
            }
            #endregion Methods
        }
        #endregion Witness
    }
}
