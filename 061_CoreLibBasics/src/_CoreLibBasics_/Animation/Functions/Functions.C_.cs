/*
 * Builds two generic one-segment curve functions that sample an output of type T2 at an input of
 * type T1 over a stored Domain: a straight line between two values, and a cubic Bezier fitted to
 * two values and two end slopes. Each abstract class is built through its static factories, which
 * work out the stored fields once and pass them to a private sealed subclass. That subclass takes
 * a struct TWitness, which supplies every arithmetic, conversion and range operation for the
 * chosen types. Sampling maps the input from Domain into the witness's unit range, converts that
 * position to float, and uses it to blend or evaluate the stored points. The __Create__ factories
 * feed default endpoints through Create, while the CreateDefault factories skip Create and store
 * raw defaults.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Collections.Generic;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Animation;
using VL.Lib.Mathematics;
using _CoreLibBasics_.System.Conversion.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Math.Ranges.Adaptive;
using _CoreLibBasics_.Math.Ranges.Advanced.Adaptive;
using _CoreLibBasics_.Animation.Functions.BezierFunction.Internal;

namespace _CoreLibBasics_.Animation.Functions
{
    /// <summary>
    /// Straight-line function whose slope is worked out once in Create and returned unchanged by
    /// Sample_ for any input, so its derivative is constant.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId=56950,PersistentId="RhXjaqkbQUCOK3YZnNGEL2")]
    public abstract class LinearFunction_C<T2, T1> : VL.Core.VLObject, VL.Lib.Animation.IFunctionAndDerivativeSampler<T1,T2>, VL.Lib.Animation.IFunctionSampler<T1,T2>
    {
        /// <summary>
        /// Set by Create to (Value1 - Value0) / (X1 - X0); Sample_ returns it as-is whatever the
        /// input.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=56992,PersistentId="QDK9nUgkOm0N5JP543Avrm")]
        public T2 Derivative;
        
        /// <summary>
        /// Input range X0..X1 that Sample_ maps onto the unit range before blending.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=56995,PersistentId="A5PYXuUsuoHN3nBAxStPny")]
        public VL.Lib.Mathematics.Range<T1> Domain;
        
        /// <summary>
        /// Output at the start of Domain; the first operand of the Lerp in Sample_.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=56978,PersistentId="A994yaPrBOIP8QFxxv9YDs")]
        public T2 Value0;
        
        /// <summary>
        /// Output at the end of Domain; the second operand of the Lerp in Sample_.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=56980,PersistentId="I7QDygKqUr7MlVUOqoZPS0")]
        public T2 Value1;
        
        /// <summary>
        /// Replaces all four fields together; the implementation either mutates this instance or,
        /// under an immutable context, returns this or a copy.
        /// </summary>
        public abstract LinearFunction_C<T2, T1> __With__(  T2 Derivative,   VL.Lib.Mathematics.Range<T1> Domain,   T2 Value0,   T2 Value1);
        
        /// <summary>
        /// Returns this, with the blended value and the stored slope in the out parameters.
        /// </summary>
        public abstract LinearFunction_C<T2, T1> Sample_(  T1 Input_In,  out T2 Output_Out,  out T2 Derivative_Out);
        
        /// <summary>
        /// The base receives the context with its immutable flag cleared, whatever flag the
        /// caller's context carries.
        /// </summary>
        public LinearFunction_C(VL.Core.NodeContext context, uint identity, T2 Derivative, VL.Lib.Mathematics.Range<T1> Domain, T2 Value0, T2 Value1) : base(context.WithIsImmutable(false), identity)
        {
            this.Derivative = Derivative;
            this.Domain = Domain;
            this.Value0 = Value0;
            this.Value1 = Value1;
        }
        
        /// <summary>
        /// Slope example: X0 = 0, X1 = 2, Value0 = 1 and Value1 = 5 give Difference 2, d_values 4
        /// and Derivative 4 / 2 = 2. When X0 equals X1 the float divisor is zero, and the slope is
        /// whatever T2's Divide_Scale yields for that.
        /// </summary>
        public static LinearFunction_C<T2, T1> Create<TWitness>(VL.Core.NodeContext Node_Context,   T1 X0_In,   T2 Value0_In,   T1 X1_In,   T2 Value1_In)
            where TWitness : struct, IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveLerp<T2>
        {
            // Throws InsufficientExecutionStackException when too little stack remains, before any
            // work is done.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            // The returned instance is built with this mutable-flagged context.
            Node_Context = Node_Context.WithIsImmutable(false);
            
            var adaptive = new TWitness();
            // Domain keeps the caller's order of X0 and X1; nothing here sorts or checks them.
            var Domain_Out = new VL.Lib.Mathematics.Range<T1>(X0_In, X1_In);
            
            var Difference_Out = adaptive.OperatorMinus(X1_In, X0_In);
            var d_values_Out = adaptive.OperatorMinus(Value1_In, Value0_In);
            
            // The divisor is taken as a float, so T1 must reduce to a single number through the
            // witness.
            float Difference_Float_Out = adaptive.ToFloat32(Difference_Out);
            
            // Divides the value span by the input span to get the constant slope stored in
            // Derivative.
            var d_ds_Out = adaptive.OperatorDivide_Scale(d_values_Out, Difference_Float_Out);
            
            // Value0 and Value1 are stored as given; only the slope is derived.
            return new LinearFunction_C<T2, T1>.LinearFunction_CImpl<TWitness>(Node_Context, VL.Core.VLObject.NewIdentity(), d_ds_Out, Domain_Out, Value0_In, Value1_In);
        }
        
        /// <summary>
        /// Returns this with the stored Domain in the out parameter, so calls can be chained.
        /// </summary>
        public LinearFunction_C<T2, T1> GetDomain(out VL.Lib.Mathematics.Range<T1> Output_Out)
        {
            var Domain_Out = this.Domain;
            Output_Out = Domain_Out;
            return this;
        }
        
        /// <summary>
        /// Builds the instance straight from per-field defaults without calling Create: Derivative
        /// is T2's default rather than a slope computed from the endpoints, and the context is
        /// NodeContext.Default.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static LinearFunction_C<T2, T1> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T2>,
                IAdaptiveCreateDefault<VL.Lib.Mathematics.Range<T1>>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveLerp<T2>
        {
            var adaptive = new TWitness();
            
            adaptive.CreateDefault(out T2 Derivative_Out);
            adaptive.CreateDefault(out VL.Lib.Mathematics.Range<T1> Domain_Out);
            adaptive.CreateDefault(out T2 Value0_Out);
            adaptive.CreateDefault(out T2 Value1_Out);
            
            return new LinearFunction_C<T2, T1>.LinearFunction_CImpl<TWitness>(NodeContext.Default, VL.Core.VLObject.NewIdentity(), Derivative_Out, Domain_Out, Value0_Out, Value1_Out);
        }
        
        /// <summary>
        /// Passes default X0, X1, Value0 and Value1 through Create, so the slope is computed rather
        /// than defaulted. If the two default X values are equal, Create divides by their
        /// difference, which for numeric T1 is zero.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static LinearFunction_C<T2, T1> __Create__<TWitness>(VL.Core.NodeContext Node_Context_In)
            where TWitness : struct, IAdaptiveCreateDefault<T1>,
                IAdaptiveCreateDefault<T2>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveLerp<T2>
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            var adaptive = new TWitness();
            
            adaptive.CreateDefault(out T1 X0_Out);
            adaptive.CreateDefault(out T2 Value0_Out);
            adaptive.CreateDefault(out T1 X1_Out);
            adaptive.CreateDefault(out T2 Value1_Out);
            
            var createLinearFunctionAdaptive_Out = default(LinearFunction_C<T2, T1>);
            
            createLinearFunctionAdaptive_Out = LinearFunction_C<T2, T1>.Create<TWitness>(Node_Context_In, X0_Out, Value0_Out, X1_Out, Value1_Out);
            
            var __Out__ = createLinearFunctionAdaptive_Out;
            
            return __Out__;
        }
        /// <summary>
        /// Forwards to Sample_ and discards the returned instance.
        /// </summary>
        void VL.Lib.Animation.IFunctionAndDerivativeSampler<T1,T2>.Sample(T1 input, out T2 output, out T2 derivative) => Sample_(input, out output, out derivative);
        
        
        /// <summary>
        /// Forwards to Sample_ and drops the derivative output.
        /// </summary>
        void VL.Lib.Animation.IFunctionSampler<T1,T2>.Sample(T1 input, out T2 output) => Sample_(input, out output, out var _);
        
        /// <summary>
        /// The only concrete subclass; it fixes the witness type, so every arithmetic call inside
        /// dispatches on the TWitness chosen when a factory ran.
        /// </summary>
        [VL.Core.CompilerServices.PrivateImplAttribute]
        sealed private class LinearFunction_CImpl<TWitness> : LinearFunction_C<T2, T1>
            where TWitness : struct, IAdaptiveToFloat32<T1>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveLerp<T2>
        {
            public LinearFunction_CImpl(VL.Core.NodeContext context, uint identity, T2 Derivative, VL.Lib.Mathematics.Range<T1> Domain, T2 Value0, T2 Value1) : base(context, identity, Derivative, Domain, Value0, Value1)
            {
            }
            
            /// <summary>
            /// Under an immutable context, returns this when all four arguments equal the stored
            /// fields, and otherwise a new instance with the same Context and Identity. Under a
            /// mutable context it overwrites the fields in place.
            /// </summary>
            public override LinearFunction_C<T2, T1> __With__(T2 Derivative, VL.Lib.Mathematics.Range<T1> Domain, T2 Value0, T2 Value1)
            {
                
                // The equality check avoids allocating a copy when nothing changed.
                if (Context.IsImmutable) 
                    return 
                        EqualityComparer<T2>.Default.Equals(Derivative, this.Derivative) && 
                        EqualityComparer<VL.Lib.Mathematics.Range<T1>>.Default.Equals(Domain, this.Domain) && 
                        EqualityComparer<T2>.Default.Equals(Value0, this.Value0) && 
                        EqualityComparer<T2>.Default.Equals(Value1, this.Value1) 
                        ? this 
                        : new LinearFunction_C<T2, T1>.LinearFunction_CImpl<TWitness>(Context, Identity, Derivative, Domain, Value0, Value1);
                
                // Mutable path: the fields are overwritten and the same object is returned, so
                // every holder of this reference sees the new values.
                this.Derivative = Derivative;
                this.Domain = Domain;
                this.Value0 = Value0;
                this.Value1 = Value1;
                
                return this;
            }
            
            /// <summary>
            /// Output is Lerp(Value0, Value1, t), where t is the input's position in Domain after
            /// mapping to the unit range. With Domain 0..2, Value0 1, Value1 5, an input of 1 and a
            /// linear map onto 0..1, t is 0.5 and the output 3, while the derivative out stays the
            /// stored 2.
            /// </summary>
            public override LinearFunction_C<T2, T1> Sample_(T1 Input_In,   out T2 Output_Out,   out T2 Derivative_Out)
            {
                // The witness is a struct, so creating one per call needs no heap allocation.
                var adaptive = new TWitness();
                
                var add_values__Out = Value0;
                var d_ds_Out = Domain;
                
                var UnitRange_Out = default(VL.Lib.Mathematics.Range<T1>);
                
                // The target range comes from the witness, not a constant, so its ends depend on
                // T1.
                adaptive.UnitRange(out UnitRange_Out);
                
                // Maps Input_In from Domain onto the unit range; this position becomes the blend
                // factor.
                var __Out__ = adaptive.Map_Range(Input_In, d_ds_Out, UnitRange_Out);
                
                // Lerp takes its factor as a float, so the mapped T1 is converted first.
                float __Out___Out = adaptive.ToFloat32(__Out__);
                
                var values_Out = Value1;
                var Derivative_Value_Out = Derivative;
                
                var Mix_Out = adaptive.Lerp(add_values__Out, values_Out, __Out___Out);
                
                Output_Out = Mix_Out;
                // The slope output does not depend on Input_In.
                Derivative_Out = Derivative_Value_Out;
                
                
                // Returns this so the call can be chained.
                return this;
            }
        }
    }
    
    /// <summary>
    /// Cubic Bezier function over a T1 domain, fitted by Create to two end values and two end
    /// slopes. It samples its value with the segment's own evaluator and its slope with the
    /// closed-form derivative of the four control points.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId=57053,PersistentId="HWDJ58SbBsVPTeGXeB4WfW")]
    public abstract class BezierFunction_C<T1, T2> : VL.Core.VLObject, VL.Lib.Animation.IFunctionSampler<T1,T2>, VL.Lib.Animation.IFunctionDerivativeSampler<T1,T2>
    {
        /// <summary>
        /// Set by Create to X1 - X0; SampleDerivative_ divides by its float form to turn a slope
        /// per unit of t into a slope per unit of input.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=57176,PersistentId="PsgACYRcGWwPdo1Vi0F06z")]
        public T1 __slot_PsgACYRcGWwPdo1Vi0F06z;
        
        /// <summary>
        /// Input range X0..X1 that both samplers map onto the unit range.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=57082,PersistentId="H0ZGotsKJRuMzzy78QPMAh")]
        public VL.Lib.Mathematics.Range<T1> Domain;
        
        /// <summary>
        /// Four control points, joined by Create in the order Value0, start handle, end handle,
        /// Value1.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=57080,PersistentId="M4VTW3bw616MBSCcLOFZuq")]
        public _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T2> Segment;
        
        /// <summary>
        /// Same contract as LinearFunction_C.__With__, except that Segment is compared by
        /// reference.
        /// </summary>
        public abstract BezierFunction_C<T1, T2> __With__(  T1 __slot_PsgACYRcGWwPdo1Vi0F06z,   VL.Lib.Mathematics.Range<T1> Domain,   _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T2> Segment);
        
        /// <summary>
        /// Returns this, with the curve value at the input in the out parameter.
        /// </summary>
        public abstract BezierFunction_C<T1, T2> Sample_(  T1 Input_In,  out T2 Output_Out);
        
        /// <summary>
        /// Returns this, with the curve's slope with respect to the input in the out parameter.
        /// </summary>
        public abstract BezierFunction_C<T1, T2> SampleDerivative_(  T1 Input_In,  out T2 Derivative_Out);
        
        /// <summary>
        /// As in LinearFunction_C, the base receives the context with its immutable flag cleared.
        /// </summary>
        public BezierFunction_C(VL.Core.NodeContext context, uint identity, T1 __slot_PsgACYRcGWwPdo1Vi0F06z, VL.Lib.Mathematics.Range<T1> Domain, _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T2> Segment) : base(context.WithIsImmutable(false), identity)
        {
            this.__slot_PsgACYRcGWwPdo1Vi0F06z = __slot_PsgACYRcGWwPdo1Vi0F06z;
            this.Domain = Domain;
            this.Segment = Segment;
        }
        
        /// <summary>
        /// Places the handles at Value0 + (X1 - X0) / 3 * Derivative0 and Value1 - (X1 - X0) / 3 *
        /// Derivative1. Example: X0 0, X1 3, Value0 0, Derivative0 1, Value1 6 and Derivative1 0
        /// give a third of 1, handle0 1, handle1 6, and the points 0, 1, 6, 6.
        /// </summary>
        public static BezierFunction_C<T1, T2> Create<TWitness>(VL.Core.NodeContext Node_Context,   T1 X0_In,   T2 Value0_In,   T2 Derivative0_In,   T1 X1_In,   T2 Value1_In,   T2 Derivative1_In)
            where TWitness : struct, IAdaptiveOperatorMulitply_Scale<T2>,
                IAdaptiveOperatorPlus<T2>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOperatorMulitply<T2>,
                IAdaptiveCreateDefault<BezierSegment_R<T2>>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveOne<T2>,
                IAdaptiveLerp<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveOne<T1>,
                IAdaptiveOperatorMulitply<T1>
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            Node_Context = Node_Context.WithIsImmutable(false);
            
            var adaptive = new TWitness();
            
            // One of type T2 is scaled by the input span, so the third is a T2 that can be
            // multiplied with the T2 derivatives.
            adaptive.One(out T2 One_Out);
            
            var delta_x_Out = adaptive.OperatorMinus(X1_In, X0_In);
            
            // The span must reduce to a float through the witness, because scaling a T2 takes a
            // float.
            float delta_x_Float_Out = adaptive.ToFloat32(delta_x_Out);
            
            var scaled_One_Out = adaptive.OperatorMulitply_Scale(One_Out, delta_x_Float_Out);
            // Divides by 3 because a cubic Bezier's end slope is three times the distance from an
            // end point to its neighbouring handle.
            var three_Out = 3f;
            
            var third_Out = adaptive.OperatorDivide_Scale(scaled_One_Out, three_Out);
            
            var handle1_Offset_Out = adaptive.OperatorMulitply(third_Out, Derivative1_In);
            // The end handle sits behind Value1 along Derivative1, hence the minus.
            var handle1_Out = adaptive.OperatorMinus(Value1_In, handle1_Offset_Out);
            var Domain_Out = new VL.Lib.Mathematics.Range<T1>(X0_In, X1_In);
            
            var handle0_Offset_Out = adaptive.OperatorMulitply(third_Out, Derivative0_In);
            
            // The start handle sits ahead of Value0 along Derivative0, hence the plus.
            var handle0_Out = adaptive.OperatorPlus(Value0_In, handle0_Offset_Out);
            
            // The default segment serves only as the receiver for Join, whose result is the
            // segment stored.
            adaptive.CreateDefault(out BezierSegment_R<T2> default_Segment_Out);
            
            // Point order matters, because SampleDerivative_ reads Split's outputs as p0 to p3 in
            // this same order.
            var join_Out = default_Segment_Out.Join(Value0_In, handle0_Out, handle1_Out, Value1_In);
            
            // The slot stores the raw span X1 - X0 in T1, not its float form.
            return new BezierFunction_C<T1, T2>.BezierFunction_CImpl<TWitness>(Node_Context, VL.Core.VLObject.NewIdentity(), delta_x_Out, Domain_Out, join_Out);
        }
        
        /// <summary>
        /// Returns this with the stored Domain in the out parameter.
        /// </summary>
        public BezierFunction_C<T1, T2> GetDomain(out VL.Lib.Mathematics.Range<T1> Output_Out)
        {
            var Domain_Out = this.Domain;
            Output_Out = Domain_Out;
            return this;
        }
        
        /// <summary>
        /// Builds the instance without calling Create: the slot is default(T1), which
        /// SampleDerivative_ later uses as its divisor, and the segment and domain are plain
        /// defaults.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static BezierFunction_C<T1, T2> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<BezierSegment_R<T2>>,
                IAdaptiveCreateDefault<VL.Lib.Mathematics.Range<T1>>,
                IAdaptiveLerp<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOne<T1>,
                IAdaptiveOperatorMulitply_Scale<T2>,
                IAdaptiveOperatorPlus<T2>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMulitply<T1>
        {
            var adaptive = new TWitness();
            
            adaptive.CreateDefault(out BezierSegment_R<T2> Segment_Out);
            adaptive.CreateDefault(out VL.Lib.Mathematics.Range<T1> Domain_Out);
            
            // The context is NodeContext.Default, not one supplied by a caller.
            return new BezierFunction_C<T1, T2>.BezierFunction_CImpl<TWitness>(NodeContext.Default, VL.Core.VLObject.NewIdentity(), default(T1), Domain_Out, Segment_Out);
        }
        
        /// <summary>
        /// Passes six defaults through Create, so the handles and the span are computed from them.
        /// With equal default X values, the span stored for SampleDerivative_ is their difference.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static BezierFunction_C<T1, T2> __Create__<TWitness>(VL.Core.NodeContext Node_Context_In)
            where TWitness : struct, IAdaptiveCreateDefault<T2>,
                IAdaptiveOperatorMulitply_Scale<T2>,
                IAdaptiveOperatorPlus<T2>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOperatorMulitply<T2>,
                IAdaptiveCreateDefault<BezierSegment_R<T2>>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveOne<T2>,
                IAdaptiveLerp<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveOne<T1>,
                IAdaptiveOperatorMulitply<T1>,
                IAdaptiveCreateDefault<T1>
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            var adaptive = new TWitness();
            
            adaptive.CreateDefault(out T2 Derivative0_Out);
            adaptive.CreateDefault(out T2 Value0_Out);
            adaptive.CreateDefault(out T2 Value1_Out);
            adaptive.CreateDefault(out T2 Derivative1_Out);
            adaptive.CreateDefault(out T1 X0_Out);
            adaptive.CreateDefault(out T1 X1_Out);
            
            var createBezierFunctionAdaptive_Out = default(BezierFunction_C<T1, T2>);
            
            createBezierFunctionAdaptive_Out = BezierFunction_C<T1, T2>.Create<TWitness>(Node_Context_In, X0_Out, Value0_Out, Derivative0_Out, X1_Out, Value1_Out, Derivative1_Out);
            
            var __Out__ = createBezierFunctionAdaptive_Out;
            
            return __Out__;
        }
        /// <summary>
        /// Forwards to Sample_ and drops the returned instance.
        /// </summary>
        void VL.Lib.Animation.IFunctionSampler<T1,T2>.Sample(T1 input, out T2 output) => Sample_(input, out output);
        
        
        /// <summary>
        /// Forwards to SampleDerivative_ and drops the returned instance.
        /// </summary>
        void VL.Lib.Animation.IFunctionDerivativeSampler<T1,T2>.SampleDerivative(T1 input, out T2 derivative) => SampleDerivative_(input, out derivative);
        
        /// <summary>
        /// The only concrete subclass; it fixes TWitness for every arithmetic call, including the
        /// witness passed to the segment sampler.
        /// </summary>
        [VL.Core.CompilerServices.PrivateImplAttribute]
        sealed private class BezierFunction_CImpl<TWitness> : BezierFunction_C<T1, T2>
            where TWitness : struct, IAdaptiveLerp<T2>,
                IAdaptiveUnitRange<T1>,
                IAdaptiveMap_Range<T1>,
                IAdaptiveToFloat32<T1>,
                IAdaptiveOperatorMinus<T2>,
                IAdaptiveOperatorMinus<T1>,
                IAdaptiveOne<T1>,
                IAdaptiveOperatorMulitply_Scale<T2>,
                IAdaptiveOperatorPlus<T2>,
                IAdaptiveOperatorDivide_Scale<T2>,
                IAdaptiveOperatorMulitply<T1>
        {
            public BezierFunction_CImpl(VL.Core.NodeContext context, uint identity, T1 __slot_PsgACYRcGWwPdo1Vi0F06z, VL.Lib.Mathematics.Range<T1> Domain, _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T2> Segment) : base(context, identity, __slot_PsgACYRcGWwPdo1Vi0F06z, Domain, Segment)
            {
            }
            
            /// <summary>
            /// Under an immutable context, returns this if the slot and Domain are equal and
            /// Segment is the very same object, and otherwise a new instance that keeps Context and
            /// Identity. Under a mutable context it overwrites the fields in place and returns
            /// this.
            /// </summary>
            public override BezierFunction_C<T1, T2> __With__(T1 __slot_PsgACYRcGWwPdo1Vi0F06z, VL.Lib.Mathematics.Range<T1> Domain, _CoreLibBasics_.Animation.Functions.BezierFunction.Internal.BezierSegment_R<T2> Segment)
            {
                
                // Segment is compared with object ==, not EqualityComparer, so a separately built
                // segment with equal points still produces a new instance.
                if (Context.IsImmutable) 
                    return 
                        EqualityComparer<T1>.Default.Equals(__slot_PsgACYRcGWwPdo1Vi0F06z, this.__slot_PsgACYRcGWwPdo1Vi0F06z) && 
                        EqualityComparer<VL.Lib.Mathematics.Range<T1>>.Default.Equals(Domain, this.Domain) && 
                        ((object)(Segment) == (object)(this.Segment)) 
                        ? this 
                        : new BezierFunction_C<T1, T2>.BezierFunction_CImpl<TWitness>(Context, Identity, __slot_PsgACYRcGWwPdo1Vi0F06z, Domain, Segment);
                
                this.__slot_PsgACYRcGWwPdo1Vi0F06z = __slot_PsgACYRcGWwPdo1Vi0F06z;
                this.Domain = Domain;
                this.Segment = Segment;
                
                return this;
            }
            
            /// <summary>
            /// Maps the input into the unit range, converts it to float, and evaluates the stored
            /// segment at that parameter through the shared segment sampler with this witness.
            /// </summary>
            public override BezierFunction_C<T1, T2> Sample_(T1 Input_In,   out T2 Output_Out)
            {
                var adaptive = new TWitness();
                
                var Segment_Value_Out = Segment;
                var d_ds_Out = Domain;
                
                var UnitRange_Out = default(VL.Lib.Mathematics.Range<T1>);
                
                adaptive.UnitRange(out UnitRange_Out);
                
                // Same mapping as in the linear function, so both function kinds place a given
                // input at the same curve parameter.
                var __Out__ = adaptive.Map_Range(Input_In, d_ds_Out, UnitRange_Out);
                
                float __Out___Out = adaptive.ToFloat32(__Out__);
                
                // The cubic itself is evaluated in the segment sampler; only the float parameter
                // is prepared here.
                var SampleAdaptive_Out = _CoreLibBasics_.Animation.Functions.BezierFunction.BezierSegment.Internal._Operations_.Sample<TWitness, T2>(Segment_Value_Out, __Out___Out);
                
                Output_Out = SampleAdaptive_Out;
                
                
                return this;
            }
            
            /// <summary>
            /// Evaluates the Bezier derivative 3(1-t)^2(p1-p0) + 6t(1-t)(p2-p1) + 3t^2(p3-p2), then
            /// divides by the stored span. With Create's example points 0, 1, 6, 6 and span 3, t =
            /// 0 gives 3 * 1 / 3 = 1 and t = 1 gives 0, which are the two slopes passed to Create.
            /// </summary>
            public override BezierFunction_C<T1, T2> SampleDerivative_(T1 Input_In,   out T2 Derivative_Out)
            {
                var adaptive = new TWitness();
                
                var Segment_Value_Out = Segment;
                
                // Split yields the four points in the order Create joined them.
                Segment_Value_Out.Split(out T2 p0_Out, out T2 p1_Out, out T2 p2_Out, out T2 p3_Out);
                
                var d01_Out = adaptive.OperatorMinus(p1_Out, p0_Out);
                
                // One is taken in T1 because 1 - t is formed in the input type before any
                // conversion.
                adaptive.One(out T1 One_Out);
                
                var d_ds_Out = Domain;
                
                var UnitRange_Out = default(VL.Lib.Mathematics.Range<T1>);
                
                adaptive.UnitRange(out UnitRange_Out);
                
                // t stays a T1 here; each product below is converted to float only where it scales
                // a T2.
                var t_Out = adaptive.Map_Range(Input_In, d_ds_Out, UnitRange_Out);
                var OneMinusInput_Out = adaptive.OperatorMinus(One_Out, t_Out);
                
                // (1 - t) is squared in T1 and converted afterwards.
                var OneMinusSquared_Out = adaptive.OperatorMulitply(OneMinusInput_Out, OneMinusInput_Out);
                float OneMinusSquared_Float_Out = adaptive.ToFloat32(OneMinusSquared_Out);
                
                var term0_Out = adaptive.OperatorMulitply_Scale(d01_Out, OneMinusSquared_Float_Out);
                // First term: 3(1-t)^2(p1 - p0).
                term0_Out = adaptive.OperatorMulitply_Scale(term0_Out, 3f);
                
                var d12_Out = adaptive.OperatorMinus(p2_Out, p1_Out);
                float t_Float_Out = adaptive.ToFloat32(t_Out);
                
                var term1_Out = adaptive.OperatorMulitply_Scale(d12_Out, t_Float_Out);
                float OneMinusInput_Float_Out = adaptive.ToFloat32(OneMinusInput_Out);
                
                term1_Out = adaptive.OperatorMulitply_Scale(term1_Out, OneMinusInput_Float_Out);
                // Middle term: 6t(1-t)(p2 - p1), built by scaling with t, then with 1 - t, then
                // with 6.
                term1_Out = adaptive.OperatorMulitply_Scale(term1_Out, 6f);
                
                var sum01_Out = adaptive.OperatorPlus(term0_Out, term1_Out);
                
                var d23_Out = adaptive.OperatorMinus(p3_Out, p2_Out);
                var tSquared_Out = adaptive.OperatorMulitply(t_Out, t_Out);
                float tSquared_Float_Out = adaptive.ToFloat32(tSquared_Out);
                
                var term2_Out = adaptive.OperatorMulitply_Scale(d23_Out, tSquared_Float_Out);
                // Last term: 3t^2(p3 - p2).
                term2_Out = adaptive.OperatorMulitply_Scale(term2_Out, 3f);
                
                // d_dt is the slope per unit of curve parameter, not yet per unit of input.
                var d_dt_Out = adaptive.OperatorPlus(sum01_Out, term2_Out);
                
                // This is the span stored by Create; if X1 equals X0 it is the float of a
                // zero-width span.
                float delta_x_Float_Out = adaptive.ToFloat32(__slot_PsgACYRcGWwPdo1Vi0F06z);
                
                // Chain rule: when the unit range has length one, t moves by 1 / span per unit of
                // input, so dividing by the span rescales the slope.
                var d_dx_Out = adaptive.OperatorDivide_Scale(d_dt_Out, delta_x_Float_Out);
                
                Derivative_Out = d_dx_Out;
                
                
                // Returns this so the call can be chained.
                return this;
            }
        }
    }
    
}
