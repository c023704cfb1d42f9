/*
 * Holds an immutable Bézier patch with a single Curves field: a segment whose four entries are
 * themselves segments of T, giving four curves of four control values each. Split unpacks the
 * outer segment into its four curves, while GetCurves and SetCurves read and replace the whole
 * nested value. __With__ compares by reference, so a structurally equal but distinct Curves value
 * still produces a copy.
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
    [Serializable]
    [VL.Core.Element(IsImmutable = true, PersistentId = "VJ0ebNQjX1JPZm7iSrup8l", TracingId = 12911)]
    public partial class BezierPatch_R<T> : VL.Core.VLObject
    {
        [VL.Core.Element(PersistentId = "KKcEpify0IpQNVgIhFnN5t", TracingId = 12930)] 
        public BezierSegment_R<BezierSegment_R<T>> Curves;

        /// <summary>
        /// Per-T cache filled by the first CreateDefault call; later calls reuse it whatever
        /// witness they pass.
        /// </summary>
        private static BezierPatch_R<T> __DEFAULT__;

        public BezierPatch_R(NodeContext context, uint identity, BezierSegment_R<BezierSegment_R<T>> Curves)
            : base(context.WithIsImmutable(true), identity)
        {
            this.Curves = Curves;
        }

        public BezierPatch_R<T> __With__(BezierSegment_R<BezierSegment_R<T>> Curves)
        {
            if (Context.IsImmutable)
            {
                // Compares by reference, not element by element. An equal but separate Curves
                // object yields a new patch with the same Context and Identity.
                return ReferenceEquals(Curves, this.Curves) ? this : new BezierPatch_R<T>(Context, Identity, Curves);
            }

            this.Curves = Curves;
            return this;
        }

        [CreateNew]
        public static BezierPatch_R<T> Create<TWitness>(NodeContext Node_Context)
            where TWitness : struct, IAdaptiveCreateDefault<BezierSegment_R<BezierSegment_R<T>>>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            TWitness witness = default;
            witness.CreateDefault(out BezierSegment_R<BezierSegment_R<T>> curves);
            return new BezierPatch_R<T>(Node_Context, VLObject.NewIdentity(), curves);
        }

        public BezierPatch_R<T> Split(out BezierSegment_R<T> Control_1_Out, out BezierSegment_R<T> Control_2_Out,
            out BezierSegment_R<T> Control_3_Out, out BezierSegment_R<T> Control_4_Out)
        {
            var curves = Curves;
            // Delegates to the outer segment's Split, so a null Curves throws
            // NullReferenceException here.
            curves.Split(out var control1, out var control2, out var control3, out var control4);
            Control_1_Out = control1;
            Control_2_Out = control2;
            Control_3_Out = control3;
            Control_4_Out = control4;
            return this;
        }

        public BezierPatch_R<T> GetCurves(out BezierSegment_R<BezierSegment_R<T>> Curves_Out)
        {
            Curves_Out = Curves;
            return this;
        }

        public BezierPatch_R<T> SetCurves(BezierSegment_R<BezierSegment_R<T>> Curves_In)
        {
            // Follows the same reference rule as __With__: passing the current Curves object
            // returns this patch.
            return __With__(Curves_In);
        }

        [CreateDefault]
        public static BezierPatch_R<T> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<BezierSegment_R<BezierSegment_R<T>>>
        {
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultValue<TWitness>());
        }

        internal static BezierPatch_R<T> CreateDefaultValue<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<BezierSegment_R<BezierSegment_R<T>>>
        {
            TWitness witness = default;
            // The whole nested default comes from one witness call; the patch itself creates no
            // inner segments.
            witness.CreateDefault(out BezierSegment_R<BezierSegment_R<T>> curves);
            return new BezierPatch_R<T>(NodeContext.Default, VLObject.NewIdentity(), curves);
        }
    }
}
