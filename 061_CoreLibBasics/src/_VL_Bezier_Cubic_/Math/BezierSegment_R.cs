/*
 * Holds an immutable cubic Bézier segment of four control values of any type T. The patch type
 * nests this segment inside itself to hold a grid. __With__ compares each value with T's default
 * comparer and returns this instance when all match, or otherwise a copy that keeps the identity.
 * Split returns the four values. Create and CreateDefault fill the values from a witness, and
 * CreateDefault caches its result per T.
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
    [VL.Core.Element(IsImmutable = true, PersistentId = "Presv6YlgD6PvXuGyfbmE3", TracingId = 13509)]
    public partial class BezierSegment_R<T> : VL.Core.VLObject
    {
        /// <summary>
        /// Name sets the displayed label with a space, while the C# field uses an underscore.
        /// </summary>
        [VL.Core.Element(PersistentId = "C5IeGgTxDY8PER3bxNH3Bn", Name = "Control 1", TracingId = 13514)] 
        public T Control_1;

        [VL.Core.Element(PersistentId = "LtsImSRLnsQOrNFY2HoewK", Name = "Control 2", TracingId = 13513)] 
        public T Control_2;

        [VL.Core.Element(PersistentId = "Bk95LmPXRyrO48EnVP7YmD", Name = "Control 3", TracingId = 13512)] 
        public T Control_3;

        [VL.Core.Element(PersistentId = "OvJVorAH6amNy5mbhJQPAI", Name = "Control 4", TracingId = 13511)] 
        public T Control_4;

        /// <summary>
        /// Per-T cache. The first CreateDefault call fills it, and later calls reuse it regardless
        /// of their witness.
        /// </summary>
        private static BezierSegment_R<T> __DEFAULT__;

        /// <summary>
        /// Forces the context to immutable, so __With__ on instances built here takes the copying
        /// branch.
        /// </summary>
        public BezierSegment_R(NodeContext context, uint identity, T Control_1, T Control_2, T Control_3,
            T Control_4) : base(context.WithIsImmutable(true), identity)
        {
            this.Control_1 = Control_1;
            this.Control_2 = Control_2;
            this.Control_3 = Control_3;
            this.Control_4 = Control_4;
        }

        public BezierSegment_R<T> __With__(T Control_1, T Control_2, T Control_3, T Control_4)
        {
            if (Context.IsImmutable)
            {
                var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
                // Any single difference gives a copy. For reference types without value equality,
                // only the identical object counts as equal.
                var unchanged = comparer.Equals(Control_1, this.Control_1)
                    && comparer.Equals(Control_2, this.Control_2)
                    && comparer.Equals(Control_3, this.Control_3)
                    && comparer.Equals(Control_4, this.Control_4);
                return unchanged
                    ? this
                    : new BezierSegment_R<T>(Context, Identity, Control_1, Control_2, Control_3, Control_4);
            }

            // Runs only when Context.IsImmutable is false. The fields then change in place, and
            // every holder of this segment, including a patch that nests it, sees the new values.
            this.Control_1 = Control_1;
            this.Control_2 = Control_2;
            this.Control_3 = Control_3;
            this.Control_4 = Control_4;
            return this;
        }

        public BezierSegment_R<T> Split(out T Control_1_Out, out T Control_2_Out, out T Control_3_Out,
            out T Control_4_Out)
        {
            Control_1_Out = Control_1;
            Control_2_Out = Control_2;
            Control_3_Out = Control_3;
            Control_4_Out = Control_4;
            return this;
        }

        [CreateNew]
        public static BezierSegment_R<T> Create<TWitness>(NodeContext Node_Context)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            TWitness witness = default;
            witness.CreateDefault(out T control1);
            witness.CreateDefault(out T control2);
            witness.CreateDefault(out T control3);
            witness.CreateDefault(out T control4);
            return new BezierSegment_R<T>(Node_Context, VLObject.NewIdentity(), control1, control2, control3,
                control4);
        }

        [CreateDefault]
        public static BezierSegment_R<T> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultValue<TWitness>());
        }

        /// <summary>
        /// Builds a fresh default on each call; CreateDefault wraps it in the cache.
        /// </summary>
        internal static BezierSegment_R<T> CreateDefaultValue<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            TWitness witness = default;
            witness.CreateDefault(out T control1);
            witness.CreateDefault(out T control2);
            witness.CreateDefault(out T control3);
            witness.CreateDefault(out T control4);
            return new BezierSegment_R<T>(NodeContext.Default, VLObject.NewIdentity(), control1, control2, control3,
                control4);
        }
    }
}
