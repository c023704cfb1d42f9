/*
 * Evaluates a damped sinusoidal motion around a rest point p1 for any value type T2 and time type
 * T1, with all arithmetic done through a struct witness. Join_ takes the start position p0, the
 * rest point p1, start velocity v0, damping d, energy E and s (named squaredDampingMinusEnergy).
 * It stores the angular rate sqrt(-s), the damping and the vector coefficients in the instance and
 * returns the same instance. Sample_ combines sine and cosine of t * sqrt(-s) with the decay
 * exp(-d*t) to give position, velocity and acceleration. Join_ must run first; before that,
 * damping and rate are 0 and the coefficients are the witness defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Lib.Primitive;
namespace _VL_Animation_.Animation.Functions.OscillatorFunction.Internal
{
    /// <summary>
    /// Instances come only from the static factories, which fix the witness type; this class holds
    /// the oscillation state and routes interface calls to Join_ and Sample_.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 16970UL, PersistentId = "M2h4YKHw0sjOfekOliLm8u")]
    public abstract class OscillatorFunctionOSC_C<T2, T1> : VLObject, IInternalOscillatorFunction_I<T2, T1>
    {
        /// <summary>
        /// Builds an instance on the default node context with damping and rate at 0 and every T2
        /// field from the witness's CreateDefault. With both at 0, sin is 0 and cos and exp are 1,
        /// so Sample_ gives position p1 + p10 and velocity v0 for every t.
        /// </summary>
        [CreateDefault]
        public static OscillatorFunctionOSC_C<T2, T1> CreateDefault<TWitness>()
                where TWitness    :    struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                , _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveToFloat32<T1>
                , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveCos<T1>
                , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveSin<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus_Negate<T2>
            {
            
            // A default struct value is enough because the witness carries no state and only
            // dispatches the math.
            var witness = default(TWitness);
            witness.CreateDefault(out var opta21);
            witness.CreateDefault(out var opta22);
            witness.CreateDefault(out var optp);
            witness.CreateDefault(out var optv);
            witness.CreateDefault(out var p1);
            witness.CreateDefault(out var p10);
            witness.CreateDefault(out var v0);
            
            return new OscillatorFunctionOSC_CImpl<TWitness>
                (NodeContext.Default
                , VLObject.NewIdentity()
                , damping: 0f
                , opta21
                , opta22
                , optp
                , optv
                , p1
                , p10
                , proot: 0f
                , v0);
        }
        
        /// <summary>
        /// Same as CreateDefault but on the caller's node context, switched to mutable so Join_ can
        /// overwrite the fields in place.
        /// </summary>
        [CreateNew]
        public static OscillatorFunctionOSC_C<T2, T1> Create<TWitness>(
                NodeContext Node_Context)
                where TWitness    :    struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                , _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveToFloat32<T1>
                , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveCos<T1>
                , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveSin<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus_Negate<T2>
                {
            // Throws InsufficientExecutionStackException instead of letting deeply nested
            // construction overflow the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            var witness = default(TWitness);
            witness.CreateDefault(out var opta21);
            witness.CreateDefault(out var opta22);
            witness.CreateDefault(out var optp);
            witness.CreateDefault(out var optv);
            witness.CreateDefault(out var p1);
            witness.CreateDefault(out var p10);
            witness.CreateDefault(out var v0);
            
            return new OscillatorFunctionOSC_CImpl<TWitness>
                (Node_Context
                , VLObject.NewIdentity()
                , damping: 0f
                , opta21
                , opta22
                , optp
                , optv
                , p1
                , p10
                , proot: 0f
                , v0);
        }
        
        /// <summary>
        /// Stores the nine state values as given; the context is made mutable again here, which
        /// matches Join_ writing straight into the fields.
        /// </summary>
        public OscillatorFunctionOSC_C(VL.Core.NodeContext context, uint identity, float damping, T2 opta21, T2 opta22, T2 optp, T2 optv, T2 p1, T2 p10, float proot, T2 v0)
            : base(context.WithIsImmutable(false), identity)
        {
            this.damping = damping;
            this.opta21 = opta21;
            this.opta22 = opta22;
            this.optp = optp;
            this.optv = optv;
            this.p1 = p1;
            this.p10 = p10;
            this.proot = proot;
            this.v0 = v0;
        }

        /// <summary>
        /// Rest point that the oscillation decays toward.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16978UL, PersistentId = "Bw15drys3RpN8ccQ1axBQu")]
        public T2 p1;

        /// <summary>
        /// Start offset p0 - p1; Sample_ at t = 0 gives p1 + p10 = p0.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16980UL, PersistentId = "EVJAcAMNmBeNH1EOqR2yWI")]
        public T2 p10;

        /// <summary>
        /// Set by Join_ to (p10 * d + v0) / sqrt(-s); it is the sine weight in the position
        /// formula.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16982UL, PersistentId = "NMcrwF6UTprMS7pZDzFGiW")]
        public T2 optp;

        /// <summary>
        /// Decay rate d; Sample_ multiplies by exp(-d * t), so a positive value shrinks the swing
        /// over time.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17080UL, PersistentId = "FcziJTTsuQGNXpHmpPvt9n")]
        public float damping;

        /// <summary>
        /// Set by Join_ to (p10 * E + v0 * d) / sqrt(-s); it is the sine weight in the velocity
        /// formula.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17084UL, PersistentId = "VnMYt9vDhmeNn5cqytXUWy")]
        public T2 optv;

        [VL.Core.ElementAttribute(TracingId = 17151UL, PersistentId = "PYZPkPy3njnPOyABXHqNia")]
        public static string __slot_PYZPkPy3njnPOyABXHqNia = @" e ";

        [VL.Core.ElementAttribute(TracingId = 17155UL, PersistentId = "Cdpde9GmDTXP1cfn3GocCl")]
        public static string __slot_Cdpde9GmDTXP1cfn3GocCl = @"alpha ";

        
        /// <summary>
        /// Interface entry point; forwards to Sample_ on the witness-bound implementation.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T2,T1>.Sample(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out)
        {
            var result = Sample_(t_In, out  p_Out, out  v_Out, out  a_Out);
        	
        
            return result;
        }
        
        /// <summary>
        /// Interface entry point; forwards to Join_, which replaces this instance's state.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T2,T1>.Join(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In)
        {
            var result = Join_(p0_In, p1_In, damping_In, squaredDampingMinusEnergy_In, v0_In, energy_In);
        	
        
            return result;
        }
        
        
        
        /// <summary>
        /// Returns an instance carrying the given nine values; the implementation decides whether
        /// that is this instance or a new one.
        /// </summary>
        public abstract OscillatorFunctionOSC_C<T2, T1> __With__(float damping, T2 opta21, T2 opta22, T2 optp, T2 optv, T2 p1, T2 p10, float proot, T2 v0);

        [VL.Core.ElementAttribute(TracingId = 17159UL, PersistentId = "E7LrbO4job1OTW0tpBDJqe")]
        public static string __slot_E7LrbO4job1OTW0tpBDJqe = @"second case";

        /// <summary>
        /// Cosine weight in the acceleration formula, set by Join_ to p10 * E + 2 * v0 * d.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17167UL, PersistentId = "MmgYLNr6dLxM3mvpVm5NsJ")]
        public T2 opta21;

        /// <summary>
        /// Sine weight in the acceleration formula, set by Join_ to v0 * sqrt(-s) - optv * d.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17169UL, PersistentId = "GMHUQhdhpUdLsGiSzNeyWH")]
        public T2 opta22;

        public abstract OscillatorFunctionOSC_C<T2, T1> Join_(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In);
        
        [VL.Core.ElementAttribute(TracingId = 17158UL, PersistentId = "PegjpF00vHVL6nqGFldDVO")]
        public static string __slot_PegjpF00vHVL6nqGFldDVO = @" t ";

        public abstract OscillatorFunctionOSC_C<T2, T1> Sample_(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out);

        /// <summary>
        /// Start velocity from Join_; it is the cosine weight in the velocity formula.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17082UL, PersistentId = "MvDqf9Kib6hPUG9BQtR5SJ")]
        public T2 v0;


        /// <summary>
        /// Angular rate sqrt(-s), stored so that Sample_ does not take the root again.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16976UL, PersistentId = "Ti3lGBrm8EEOgk0lO1WpNz")]
        public float proot;
        
        /// <summary>
        /// Binds the arithmetic to one witness type, including sin, cos and negation that the
        /// two-exponential form does not need.
        /// </summary>
        [PrivateImpl()]
        private sealed class OscillatorFunctionOSC_CImpl<TWitness> : OscillatorFunctionOSC_C<T2, T1> where TWitness : struct 
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                    , _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveToFloat32<T1>
                    , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveCos<T1>
                    , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                    , _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveSin<T1>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus_Negate<T2>
                {
            public OscillatorFunctionOSC_CImpl(VL.Core.NodeContext context, uint identity, float damping, T2 opta21, T2 opta22, T2 optp, T2 optv, T2 p1, T2 p10, float proot, T2 v0)
                : base(context, identity, damping, opta21, opta22, optp, optv, p1, p10, proot, v0)
            {
            }

            public override OscillatorFunctionOSC_C<T2, T1> __With__(float damping, T2 opta21, T2 opta22, T2 optp, T2 optv, T2 p1, T2 p10, float proot, T2 v0)
            {
                // In an immutable context the instance is returned unchanged when all nine values
                // match, otherwise a copy is made with the same identity. Floats use ==, so a NaN
                // damping or rate never matches and always produces a copy.
                if (Context.IsImmutable)
                {
                    return (
                         damping == this.damping
                         && EqualityComparer<T2>.Default.Equals(opta21, this.opta21)
                         && EqualityComparer<T2>.Default.Equals(opta22, this.opta22)
                         && EqualityComparer<T2>.Default.Equals(optp, this.optp)
                         && EqualityComparer<T2>.Default.Equals(optv, this.optv)
                         && EqualityComparer<T2>.Default.Equals(p1, this.p1)
                         && EqualityComparer<T2>.Default.Equals(p10, this.p10)
                         && proot == this.proot
                         && EqualityComparer<T2>.Default.Equals(v0, this.v0))
                        ? this
                        : new OscillatorFunctionOSC_CImpl<TWitness>(Context, Identity, damping, opta21, opta22, optp, optv, p1, p10, proot, v0);
                }
                
                // In a mutable context the fields are overwritten and the same instance is
                // returned.
                this.damping = damping;
                this.opta21 = opta21;
                this.opta22 = opta22;
                this.optp = optp;
                this.optv = optv;
                this.p1 = p1;
                this.p10 = p10;
                this.proot = proot;
                this.v0 = v0;
                return this;
            }

            /// <summary>
            /// Fits the damped sinusoid to the start conditions and stores the result in place.
            /// Trace with d = 3, s = -16, E = 25, p0 - p1 = 2, v0 = 0: sqrt(-s) = 4, optv = 12.5,
            /// opta22 = -37.5, opta21 = 50, optp = 1.5.
            /// </summary>
            public override OscillatorFunctionOSC_C<T2, T1> Join_(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In)
            {
                var witness = default(TWitness);
                
                var p0minusp1 = witness.OperatorMinus(p0_In, p1_In);
                // s is negated before the root because this form uses sqrt(-s) as its angular
                // rate; with s = -16 the rate is 4.
                var negativeS = -squaredDampingMinusEnergy_In;
                var proot = Float32Extensions.Sqrt(negativeS);
                var v0scaleproot = witness.OperatorMulitply_Scale(v0_In, proot);
                var p0minusp1TimesEnergy = witness.OperatorMulitply_Scale(p0minusp1, energy_In);
                var v0times = witness.OperatorMulitply_Scale(v0_In, damping_In);
                
                // Offset * E + v0 * d is reused twice: divided by the rate it gives optv, and with
                // v0 * d added again it gives opta21.
                var optblock = witness.OperatorPlus(p0minusp1TimesEnergy, v0times);
                
                var cea21 = witness.OperatorDivide_Scale(optblock, proot);
                var optopta22 = witness.OperatorMulitply_Scale(cea21, damping_In);
                // With the trace values: 0 * 4 - 12.5 * 3 = -37.5.
                var opta22 = witness.OperatorMinus(v0scaleproot, optopta22);
                
                var opta221 = witness.OperatorMulitply_Scale(p0minusp1, damping_In);
                var blaaaah = witness.OperatorPlus(opta221, v0_In);
                // Adds v0 * d a second time, giving offset * E + 2 * v0 * d; with the trace values
                // this is 50.
                var opta21 = witness.OperatorPlus(optblock, v0times);
                var optp = witness.OperatorDivide_Scale(blaaaah, proot); 
                
                // Every field is replaced on each call, so a new Join_ fully discards the previous
                // oscillation.
                this.damping = damping_In;
                this.opta21 = opta21;
                this.opta22 = opta22;
                this.optp = optp;
                this.optv = cea21;
                this.p1 = p1_In;
                this.p10 = p0minusp1;
                this.proot = proot;
                this.v0 = v0_In;
                return this;
            }

            /// <summary>
            /// Reads the stored state without changing it and returns this instance. With the Join_
            /// trace at t = 0, sin = 0 and cos = exp = 1, giving p = p1 + 2, v = 0 and a = -50,
            /// which equals -E times the offset.
            /// </summary>
            public override OscillatorFunctionOSC_C<T2, T1> Sample_(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out)
            {
                var witness = default(TWitness);
    
                
                {
                    var damping = this.damping;
                    var negative = -damping;
                    // Decay exponent -d * t is formed in T1, widened to double for Math.Exp and
                    // narrowed back to float for scaling T2 values.
                    var texpTimesDampingNegative = witness.OperatorMulitply_Scale(t_In, negative);
                    
                    var convertedUn = witness.ToFloat64(texpTimesDampingNegative);
                    var exponented = Math.Exp(convertedUn);
                    var exponential = IntegerConversions.ToFloat32(exponented);
                    
                    var prooter = this.proot;
                    var texp = witness.OperatorMulitply_Scale(t_In, prooter);
                    // The phase t * rate feeds both sine and cosine. The variable named cos holds
                    // the sine, and prooter3 below holds the cosine.
                    var sine2 = witness.Sin(texp);
                    var cos = witness.ToFloat32(sine2);
                    
                    
                    var v0 = this.v0;
                    
                    var p0 = this.p10;
                    var cos2 = witness.Cos(texp);
                    var prooter3 = witness.ToFloat32(cos2);
                    var andar = witness.OperatorMulitply_Scale(p0, prooter3);
                    var oder = this.optp;
                    var ela = witness.OperatorMulitply_Scale(oder, cos);
                    // Position before decay: offset * cos + optp * sin. It is scaled by the decay
                    // and then shifted by p1.
                    var oscil = witness.OperatorPlus(andar, ela);
                    
                    var toReturn = witness.OperatorMulitply_Scale(oscil, exponential);
              
                    var andarA = this.opta21;
                    var andarB = witness.OperatorMulitply_Scale(andarA, prooter3);
                    var oderA = this.optv;
                    var derA = witness.OperatorMulitply_Scale(oderA, cos);
                    var elaA = this.opta22;
                    var elaB = witness.OperatorMulitply_Scale(elaA, cos);
                    
                    var analytic = witness.OperatorMulitply_Scale(v0, prooter3);
                    var analyticmineus = witness.OperatorMinus(analytic, derA);
                    // Velocity is (v0 * cos - optv * sin) * exp(-d*t), which reduces to v0 at t =
                    // 0.
                    var vScaleEXponEntial = witness.OperatorMulitply_Scale(analyticmineus, exponential);
                    
                    var p1 = this.p1;
                    
                    var p110 = witness.OperatorPlus(p1, toReturn);
                    
                    
                    var sumandar = witness.OperatorPlus(andarB, elaB);
                    var sumexp = witness.OperatorMulitply_Scale(sumandar, exponential);
                    
                    // Acceleration is -(opta21 * cos + opta22 * sin) * exp(-d*t); negation is the
                    // reason the witness must support OperatorMinus_Negate.
                    var negated = witness.OperatorMinus_Negate(sumexp);
                    
                    // All three outputs are assigned on every call, and this instance is returned
                    // so the interface call can be chained.
                    p_Out = p110;
                    v_Out = vScaleEXponEntial;
                    a_Out = negated;
                    
                    
                }
                
                
                return this;
                
            }
        }
    }
}
