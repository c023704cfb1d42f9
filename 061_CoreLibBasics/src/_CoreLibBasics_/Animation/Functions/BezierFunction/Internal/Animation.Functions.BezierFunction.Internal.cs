/*
 * Holds one cubic bezier segment as four control points of any type T inside an immutable VL
 * object. Segments come from the constructor, from Create for a node, or from the cached
 * CreateDefault. Both factories fill every point through the CreateDefault of a TWitness struct.
 * Join routes new points through __With__, which makes a copy only when something changed. Split
 * hands the four points back out, which is how Sample reads them before interpolating.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Collections.Generic;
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

namespace _CoreLibBasics_.Animation.Functions.BezierFunction.Internal
{
    /// <summary>
    /// A piecewise cubic bezier interpolation segment
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "H93kWiiuRMnNpv7LrFnOmb", IsImmutable = (true), TracingId = 57191)]
    public class BezierSegment_R<T> : VL.Core.VLObject
    {
        /// <summary>
        /// Control point 1
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "U7T5tUYhXqEMkZDjYRLMWj", Name = "Control 1", TracingId = 57196)]
        public T Control_1;
        
        /// <summary>
        /// Control point 2
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "MgN6pfzpEQRPuLCaTp0Ihy", Name = "Control 2", TracingId = 57195)]
        public T Control_2;
        
        /// <summary>
        /// Control point 3
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "ESwzkfZsdhILsz7TNPadWu", Name = "Control 3", TracingId = 57194)]
        public T Control_3;
        
        /// <summary>
        /// Control point 4
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "Pto4NenN2YWMIMtIjXOGYN", Name = "Control 4", TracingId = 57193)]
        public T Control_4;
        
        /// <summary>
        /// The given context is always switched to immutable, so instances built here take the
        /// copy-on-change branch of __With__ whenever Context reports that flag.
        /// </summary>
        public BezierSegment_R(global::VL.Core.NodeContext context, uint identity, T Control_1, T Control_2, T Control_3, T Control_4) : 
                base(context.WithIsImmutable(true), identity)
        {
            this.Control_1 = Control_1;
            this.Control_2 = Control_2;
            this.Control_3 = Control_3;
            this.Control_4 = Control_4;
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static BezierSegment_R<T> Create<TWitness>(global::VL.Core.NodeContext Node_Context) where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // Throws InsufficientExecutionStackException when the stack is close to exhaustion,
            // instead of letting deeply nested creation overflow it.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            TWitness wi_0;
            wi_0 = default(TWitness);
            wi_0.CreateDefault(out T Control_1);
            wi_0.CreateDefault(out T Control_2);
            wi_0.CreateDefault(out T Control_3);
            wi_0.CreateDefault(out T Control_4);
            return new BezierSegment_R<T>(Node_Context, VL.Core.VLObject.NewIdentity(), Control_2, Control_1, Control_4, Control_3);
        }
        
        public BezierSegment_R<T> __With__(T Control_1, T Control_2, T Control_3, T Control_4)
        {
            // Immutable case: this object is never modified.
            if (this.Context.IsImmutable)
            {
                // Points are compared with EqualityComparer<T>.Default. If all four match, this
                // same instance is returned, so an unchanged result can be detected by reference.
                // Otherwise a new segment keeps the same Context and Identity and carries the new
                // points.
                return (!(global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Control_1, this.Control_1) && (global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Control_2, this.Control_2) && (global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Control_3, this.Control_3) && global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Control_4, this.Control_4)))) ? new BezierSegment_R<T>(this.Context, this.Identity, Control_1, Control_2, Control_3, Control_4) : this);
            }
            else
            {
                // Mutable case: the fields are overwritten in place and the same object is
                // returned, so every holder of the reference sees the new points.
                this.Control_1 = Control_1;
                this.Control_2 = Control_2;
                this.Control_3 = Control_3;
                this.Control_4 = Control_4;
                return this;
            }
        }
        
        public BezierSegment_R<T> Join(T Control_1_In, T Control_2_In, T Control_3_In, T Control_4_In)
        {
            {
                // The flag is fixed to true, so the type constraint call below runs on every Join.
                bool dllInternalData_i1 = true;
                if (dllInternalData_i1)
                {
                    global::VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Control_1_In, Control_2_In, Control_3_In, Control_4_In);
                }
            }
            return __With__(Control_1_In, Control_2_In, Control_3_In, Control_4_In);
        }
        
        /// <summary>
        /// Returns this unchanged alongside the four points, so a caller can read them and still
        /// pass the segment on.
        /// </summary>
        public BezierSegment_R<T> Split(out T Control_1_Out, out T Control_2_Out, out T Control_3_Out, out T Control_4_Out)
        {
            Control_1_Out = this.Control_1;
            Control_2_Out = this.Control_2;
            Control_3_Out = this.Control_3;
            Control_4_Out = this.Control_4;
            return this;
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static BezierSegment_R<T> CreateDefault<TWitness>() where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // The default is built once and kept in a static field. That field belongs to
            // BezierSegment_R<T> and not to TWitness, so the first witness used for a given T
            // decides the cached default for all later callers.
            return __DEFAULT__ ?? (__DEFAULT__ = global::_CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T>.BuildDefault<TWitness>());
        }
        
        /// <summary>
        /// Builds a segment with NodeContext.Default and a fresh identity, so it is tied to no
        /// node. CreateDefault caches its result.
        /// </summary>
        internal static BezierSegment_R<T> BuildDefault<TWitness>() where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness wi_0;
            wi_0 = default(TWitness);
            wi_0.CreateDefault(out T Control_1);
            wi_0.CreateDefault(out T Control_2);
            wi_0.CreateDefault(out T Control_3);
            wi_0.CreateDefault(out T Control_4);
            return new BezierSegment_R<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), Control_2, Control_1, Control_4, Control_3);
        }
        
        /// <summary>
        /// Null until CreateDefault is first called for this T.
        /// </summary>
        private static BezierSegment_R<T> __DEFAULT__;
    }
}
