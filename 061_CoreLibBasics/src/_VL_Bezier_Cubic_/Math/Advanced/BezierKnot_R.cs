/*
 * Holds an immutable Bézier knot: a point and two control values of type T, plus an integer mode.
 * __With__ returns the same instance when every field equals its input, and otherwise a copy with
 * the same identity. Split reads all four values back with Point first. Create and CreateDefault
 * fill the three T values from a witness and set Mode to 0, and CreateDefault caches its result
 * per T.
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
    [Serializable]
    [VL.Core.Element(IsImmutable = true, PersistentId = "O9SrTHrqUZiO2vWK9x5b3Y", TracingId = 14516)]
    public partial class BezierKnot_R<T> : VL.Core.VLObject
    {
        [VL.Core.Element(PersistentId = "BvQfjJHJE5pPV1W8INOJx7", TracingId = 14518)] public T Point;
        [VL.Core.Element(PersistentId = "TFbhLDTxYJrMEZ9yfJfkmV", TracingId = 14519)] public T Control1;
        [VL.Core.Element(PersistentId = "ElUco9VGluWOn3YonNLVDQ", TracingId = 14520)] public T Control2;
        [VL.Core.Element(PersistentId = "AFG92RbB51KLnxcrzSiEpA", TracingId = 14521)] public int Mode;

        /// <summary>
        /// Per-T cache filled by the first CreateDefault call and reused afterwards, whatever
        /// witness later calls pass.
        /// </summary>
        private static BezierKnot_R<T> __DEFAULT__;

        /// <summary>
        /// Takes arguments in Control1, Control2, Mode, Point order, unlike Split, which lists
        /// Point first. Callers must follow this order, because three of the parameters share type
        /// T and a mix-up would not be caught by the compiler.
        /// </summary>
        public BezierKnot_R(NodeContext context, uint identity, T Control1, T Control2, int Mode, T Point)
            : base(context.WithIsImmutable(true), identity)
        {
            this.Control1 = Control1;
            this.Control2 = Control2;
            this.Mode = Mode;
            this.Point = Point;
        }

        public BezierKnot_R<T> __With__(T Control1, T Control2, int Mode, T Point)
        {
            if (Context.IsImmutable)
            {
                var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
                // T values use the default equality comparer, so for reference types without value
                // equality only the same object counts as unchanged.
                var unchanged = comparer.Equals(Control1, this.Control1)
                    && comparer.Equals(Control2, this.Control2)
                    && Mode == this.Mode
                    && comparer.Equals(Point, this.Point);
                // A copy reuses Context and Identity. The else branch below runs only when
                // Context.IsImmutable is false, in which case every holder of this object sees the
                // new values.
                return unchanged ? this : new BezierKnot_R<T>(Context, Identity, Control1, Control2, Mode, Point);
            }

            this.Control1 = Control1;
            this.Control2 = Control2;
            this.Mode = Mode;
            this.Point = Point;
            return this;
        }

        [CreateNew]
        public static BezierKnot_R<T> Create<TWitness>(NodeContext Node_Context)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            // Fails early with InsufficientExecutionStackException if the stack is nearly
            // exhausted.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            TWitness witness = default;
            witness.CreateDefault(out T point);
            witness.CreateDefault(out T control2);
            witness.CreateDefault(out T control1);
            // Mode starts at 0, and the constructor call puts the witness-made values into their
            // parameter positions.
            return new BezierKnot_R<T>(Node_Context, VLObject.NewIdentity(), control1, control2, 0, point);
        }

        public BezierKnot_R<T> Split(out T Point_Out, out T Control1_Out, out T Control2_Out, out int Mode_Out)
        {
            Point_Out = Point;
            Control1_Out = Control1;
            Control2_Out = Control2;
            Mode_Out = Mode;
            return this;
        }

        [CreateDefault]
        public static BezierKnot_R<T> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultValue<TWitness>());
        }

        internal static BezierKnot_R<T> CreateDefaultValue<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            TWitness witness = default;
            witness.CreateDefault(out T point);
            witness.CreateDefault(out T control2);
            witness.CreateDefault(out T control1);
            return new BezierKnot_R<T>(NodeContext.Default, VLObject.NewIdentity(), control1, control2, 0, point);
        }
    }
}
