/*
 * Moves points under radial attractors, for any point type T whose arithmetic comes from a witness
 * struct. Displace turns an offset from an attractor, and that offset's length, into a
 * displacement along the offset, scaled by a falloff that reaches zero at the radius. Attract
 * applies one attractor to one point. AttractByMany sums the displacements of each attractor whose
 * radius contains a point and adds the total to that point. Both call Displace, and the private
 * __WITNESS__ supplies the float comparison that Min needs inside Displace.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _VL_Bezier_Cubic_.Math;
using _CoreLibBasics_.Math.Ranges.Generic;
using _CoreLibBasics_.Math;

namespace _VL_Attractor_.Math.Attractor
{
    [Serializable]
    [VL.Core.Element(TracingId = 11533)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns normalize(Distance_In) * Strength_In * Radius_In * (r^Power_In - r), where r is
        /// Length_In / Radius_In capped at 1. Callers pass the length of Distance_In as Length_In.
        /// Example: Length 2, Radius 4, Power 2 and Strength 1 give r 0.5 and 0.25 - 0.5 = -0.25,
        /// so the scale is -1 and the result is a unit step against the offset. At r = 1 the factor
        /// is 1 - 1 = 0, so at or beyond the radius the displacement is zero.
        /// </summary>
        public static T Displace<TWitness, T>(T Distance_In, float Length_In, float Strength_In, float Power_In,
            float Radius_In)
            where TWitness : struct, IAdaptiveOperatorMulitply_Scale<T>,
            IAdaptiveNormalize<T>
        {
            var inputMax = (1f);
            float bIn;
            // Gives the offset measured in radii. A Radius_In of zero makes this float division
            // infinite or NaN instead of throwing.
            var _bIn = ((float)Length_In / Radius_In);
            bIn = (_bIn);

            float min;
            // Caps the ratio at inputMax using the less-than test from __WITNESS__, so the falloff
            // does not grow past the radius.
            var _min = (_CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<__WITNESS__, float>(bIn,
                inputMax));
            min = (_min);

            float pow;
            var _pow = (min.Pow(Power_In));
            pow = (_pow);

            float bInAsDistance;
            // For r between 0 and 1, a Power above 1 makes this negative, so a positive strength
            // pulls toward the attractor. A Power below 1 makes it positive and pushes away; for
            // example, r 0.5 and Power 0.5 give about 0.707 - 0.5 = 0.207.
            var _bInAsDistance = (pow - min);
            bInAsDistance = (_bInAsDistance);

            T normalizeDistance;
            TWitness _normalizeDistance = default;
            var _normalizeDistance2 = (_normalizeDistance.Normalize(Distance_In));
            normalizeDistance = (_normalizeDistance2);

            float multiply;
            var _multiply = (Strength_In * bInAsDistance);
            multiply = (_multiply);

            float scale;
            var _scale = (multiply * Radius_In);
            scale = (_scale);

            T _distance;
            TWitness _displacement = default;
            // Only the normalized direction is scaled, so the length of Distance_In affects the
            // result only through Length_In.
            var __distance = (_displacement.OperatorMulitply_Scale(normalizeDistance, scale));
            _distance = (__distance);

            return _distance;
        }


        /// <summary>
        /// Adds the displacement from a single attractor with no separate radius check, because the
        /// cap inside Displace already yields zero at and beyond the radius. The offset is point
        /// minus attractor position, so a negative scale from Displace moves the point toward the
        /// attractor.
        /// </summary>
        public static T Attract<TWitness, T>(T Point_In, Attractor_R<T> Attractor_In)
            where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveLength<T>,
            IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveNormalize<T>, IAdaptiveOperatorMinus<T>
        {
            TWitness _distToAttractor = default;
            // Split returns the attractor itself; only its out values are used here.
            var _attractor = (Attractor_In.Split(out var __point, out var __strength,
                out var __power, out var __radius));
            T __distance;
            TWitness __distanceToAttractor = default;
            var ___distance = (__distanceToAttractor.OperatorMinus(Point_In, __point));
            __distance = (___distance);

            var length = (_distToAttractor.Length(__distance));
            var _attractorProps = (
                Displace<TWitness, T>(__distance, length, __strength, __power, __radius));
            T _pointWillMoveTo;
            TWitness offset = default;
            var __pointWillMoveTo = (offset.OperatorPlus(Point_In, _attractorProps));
            _pointWillMoveTo = (__pointWillMoveTo);

            return _pointWillMoveTo;
        }

        /// <summary>
        /// Each point's displacements are all measured from its original position, not from a
        /// position already moved by earlier attractors, and they are summed before being added
        /// once. Example: if two attractors give (1,0) and (0,1), point (5,5) becomes (6,6).
        /// </summary>
        public static Spread<T1> AttractByMany<TWitness, T2, T1, T3>(T2 Point_In, T3 Attractor_In)
            where TWitness : struct, IAdaptiveCreateDefault<T1>, IAdaptiveOperatorMinus<T1>,
            IAdaptiveOperatorMulitply_Scale<T1>, IAdaptiveNormalize<T1>, IAdaptiveOperatorPlus<T1>,
            IAdaptiveLength<T1> where T2 : System.Collections.Generic.IEnumerable<T1> where T3 :
            System.Collections.Generic.IEnumerable<Attractor_R<T1>>
        {
            System.Collections.Generic.IEnumerable<Attractor_R<T1>> attractors = Attractor_In;
            // Materializes the attractors once, so a lazy sequence is enumerated a single time
            // rather than once per point.
            var arrayForAttractors = (attractors.ToSpread());
            // The builder starts with capacity 16 and receives one output per input point, in
            // input order. An empty point sequence yields an empty spread.
            var _isAttractor_InASpread = (CollectionBuilders.GetBuilder<T1>((Spread<T1>)null, 16));
            Spread<T1> result;
            try
            {
                foreach (var _Point_In in Point_In)
                {
                    var _point = (_Point_In);
                    T1 zero;
                    TWitness _zero = default;
                    // A fresh zero accumulator for each point keeps displacements from carrying
                    // over between points.
                    _zero.CreateDefault(out var zero2);
                    zero = (zero2);

                    var _tempPoint = (zero);
                    foreach (var _Attractor_In in arrayForAttractors.AsArray())
                    {
                        var attractor = (_Attractor_In);
                        var _attractor = (attractor.Split(out var point, out var strength,
                            out var power, out var radius));
                        T1 _distToAttractor;
                        TWitness distToAttractorZero = default;
                        var _distToAttractor2 = (distToAttractorZero.OperatorMinus(_point, point));
                        _distToAttractor = (_distToAttractor2);

                        var distance = (distToAttractorZero.Length(_distToAttractor));
                        int radiusCondition;
                        // The test is strictly less than, so a point exactly on the radius is
                        // skipped; Displace would return zero there anyway. A radius of 0 never
                        // includes any point.
                        if (distance < radius)
                        {
                            radiusCondition = (1);
                        }
                        else
                        {
                            radiusCondition = (0);
                        }

                        T1 _displacedPoint;
                        if (radiusCondition == 1)
                        {
                            var _displacementProps = (Displace<TWitness, T1>(_distToAttractor, distance,
                                strength, power, radius));
                            T1 _davaich;
                            TWitness _adding = default;
                            var _davaich2 = (_adding.OperatorPlus(_tempPoint, _displacementProps));
                            _davaich = (_davaich2);

                            _displacedPoint = (_davaich);
                        }
                        else
                        {
                            _displacedPoint = (_tempPoint);
                        }

                        _tempPoint = (_displacedPoint);
                    }

                    T1 _pointWithForces;
                    TWitness _addingPointAndDisp = default;
                    // The summed displacement is added to the original point once, after all
                    // attractors have been applied.
                    var _pointWoutNaN = (_addingPointAndDisp.OperatorPlus(_point, _tempPoint));
                    _pointWithForces = (_pointWoutNaN);

                    _isAttractor_InASpread.Add(_pointWithForces);
                }
            }
            finally
            {
                // Commit runs in finally, so the builder is closed even when a witness call
                // throws; the exception still propagates afterwards.
                result = _isAttractor_InASpread.Commit();
            }

            return result;
        }


        /// <summary>
        /// Float less-than, used only to instantiate the generic Min inside Displace.
        /// </summary>
        private struct __WITNESS__ : IAdaptiveOperatorLess<float>
        {
            public bool OperatorLess(float Input, float Input_2)
            {
                var _result = ((Input) < (Input_2));
                return _result;
            }
        }
    }
}
