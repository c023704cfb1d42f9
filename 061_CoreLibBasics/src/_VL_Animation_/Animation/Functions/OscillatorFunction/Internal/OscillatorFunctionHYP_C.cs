/*
 * Evaluates a spring-like motion whose position relaxes toward a rest point p1 along a sum of two
 * real exponentials, for any value type T2 and time type T1, with arithmetic done through a struct
 * witness. Join_ takes the start position p0, the rest point p1, start velocity v0, damping d,
 * energy E and s (named squaredDampingMinusEnergy). It precomputes the exponent rates -d±sqrt(s)
 * and vector coefficients into the instance fields and returns the same instance. Sample_ then
 * reads only those fields to give position, velocity and acceleration at time t, so Join_ must run
 * before Sample_ gives a meaningful curve. Until then Sample_ works on the witness defaults and
 * zero rates.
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
    /// Callers build instances only through the static factories, which pick the concrete witness
    /// type; the base class holds the precomputed state and routes interface calls to the abstract
    /// Join_ and Sample_.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 17632UL, PersistentId = "AcP4MISlUlGNMpvKzyUHKc")]
    public abstract class OscillatorFunctionHYP_C<T2, T1> : VLObject, IInternalOscillatorFunction_I<T2, T1>
    {
        /// <summary>
        /// Builds an instance on the default node context in which every T2 field comes from the
        /// witness's CreateDefault and both exponent rates are 0. With zero rates, Sample_ yields
        /// p1 + p10 for every t until Join_ is called.
        /// </summary>
        [CreateDefault]
        public static OscillatorFunctionHYP_C<T2, T1> CreateDefault<TWitness>()
                where TWitness    :    struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                {
            
            // A default struct value is enough because the witness only dispatches operations; the
            // same pattern is used wherever arithmetic on T2 or T1 is needed.
            var witness = default(TWitness);
            witness.CreateDefault(out var opta11);
            witness.CreateDefault(out var opta12);
            witness.CreateDefault(out var optp);
            witness.CreateDefault(out var optv);
            witness.CreateDefault(out var p1);
            witness.CreateDefault(out var p10);
            witness.CreateDefault(out var v0);
            
            // Both rates start at 0, so exp(0) = 1 in Sample_ and nothing grows or decays before
            // Join_ sets real rates.
            return new OscillatorFunctionHYP_CImpl<TWitness>
                (NodeContext.Default
                , VLObject.NewIdentity()
                , opta11
                , opta12
                , optminus: 0f
                , optp
                , optplus: 0f
                , optv
                , p1
                , p10
                , v0);
        }
        
        /// <summary>
        /// Same as CreateDefault but bound to the caller's node context, which is switched to
        /// mutable first so Join_ can overwrite fields in place.
        /// </summary>
        [CreateNew]
        public static OscillatorFunctionHYP_C<T2, T1> Create<TWitness>(
                NodeContext Node_Context)
                where TWitness    :    struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                {
            // Throws InsufficientExecutionStackException instead of letting deeply nested
            // construction overflow the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            var witness = default(TWitness);
            witness.CreateDefault(out var opta11);
            witness.CreateDefault(out var opta12);
            witness.CreateDefault(out var optp);
            witness.CreateDefault(out var optv);
            witness.CreateDefault(out var p1);
            witness.CreateDefault(out var p10);
            witness.CreateDefault(out var v0);
            
            return new OscillatorFunctionHYP_CImpl<TWitness>
                (Node_Context
                , VLObject.NewIdentity()
                , opta11
                , opta12
                , optminus: 0f
                , optp
                , optplus: 0f
                , optv
                , p1
                , p10
                , v0);
        }
        
        /// <summary>
        /// Stores the nine state values as given; the context is made mutable again here, so the
        /// instance state is meant to change through Join_ and __With__.
        /// </summary>
        public OscillatorFunctionHYP_C(VL.Core.NodeContext context, uint identity, T2 opta11, T2 opta12, float optminus, T2 optp, float optplus, T2 optv, T2 p1, T2 p10, T2 v0)
            : base(context.WithIsImmutable(false), identity)
        {
            this.opta11 = opta11;
            this.opta12 = opta12;
            this.optminus = optminus;
            this.optp = optp;
            this.optplus = optplus;
            this.optv = optv;
            this.p1 = p1;
            this.p10 = p10;
            this.v0 = v0;
        }

        /// <summary>
        /// Returns an instance carrying the given nine values; the implementation decides whether
        /// that is this instance or a new one.
        /// </summary>
        public abstract OscillatorFunctionHYP_C<T2, T1> __With__(T2 opta11, T2 opta12, float optminus, T2 optp, float optplus, T2 optv, T2 p1, T2 p10, T2 v0);

        /// <summary>
        /// Acceleration coefficient for the slow exponential exp(t*optplus), set by Join_ to (v0 -
        /// optv) * optplus.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 18073UL, PersistentId = "FtapkDrSabPNvhBZkzUkaB")]
        public T2 opta11;

        /// <summary>
        /// Acceleration coefficient for the fast exponential exp(t*optminus), set by Join_ to (v0 +
        /// optv) * optminus.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 18075UL, PersistentId = "ULgb0N5MUULLAgwVMKUFEn")]
        public T2 opta12;

        /// <summary>
        /// Rate -d - sqrt(s), the more negative of the two exponents when s &gt; 0.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17935UL, PersistentId = "C6qjOTHKWZfPHyC9gI3VoB")]
        public float optminus;

        /// <summary>
        /// Set by Join_ to (p10 * d + v0) / sqrt(s); weights the difference of the exponentials in
        /// the position formula.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17651UL, PersistentId = "GI0qUjbkGEALgxMpwXw5f7")]
        public T2 optp;

        /// <summary>
        /// Rate -d + sqrt(s); as long as sqrt(s) &lt; d this is negative too, and the motion decays
        /// toward p1.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17937UL, PersistentId = "BmHhUbUcELLNKXnwJ0jqak")]
        public float optplus;

        /// <summary>
        /// Rest point that the sampled position approaches as both exponentials shrink.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17645UL, PersistentId = "QuoUoDleEyfMurIoEbmKlq")]
        public T2 p1;

        /// <summary>
        /// Start offset p0 - p1, so Sample_ at t = 0 gives p1 + p10 = p0.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17649UL, PersistentId = "BpxRB3WSNBjLjor9BOJHdg")]
        public T2 p10;

        /// <summary>
        /// Start velocity as passed to Join_; Sample_ at t = 0 gives it back unchanged.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17653UL, PersistentId = "RPDva0Sj4kkQU9koCVvoP4")]
        public T2 v0;

        /// <summary>
        /// Set by Join_ to (p10 * E + v0 * d) / sqrt(s); weights the difference of the exponentials
        /// in the velocity formula.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 17655UL, PersistentId = "CWLMjVfeZLhPScTJ0uIPjA")]
        public T2 optv;

        [VL.Core.ElementAttribute(TracingId = 17700UL, PersistentId = "N5o2HXtmrVNOlUUIE5c7PY")]
        public static string __slot_N5o2HXtmrVNOlUUIE5c7PY = @" e ";

        [VL.Core.ElementAttribute(TracingId = 17701UL, PersistentId = "J3xQ31hlySdQZA5qjvzuaN")]
        public static string __slot_J3xQ31hlySdQZA5qjvzuaN = @"first case";

        
        /// <summary>
        /// Interface entry point; forwards to Sample_ so the concrete witness-bound implementation
        /// does the work.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T2,T1>.Sample(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out)
        {
            var result = Sample_(t_In, out  p_Out, out  v_Out, out  a_Out);
        	
        
            return result;
        }
        
        /// <summary>
        /// Interface entry point; forwards to Join_, which overwrites this instance's state.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T2,T1>.Join(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In)
        {
            var result = Join_(p0_In, p1_In, damping_In, squaredDampingMinusEnergy_In, v0_In, energy_In);
        	
        
            return result;
        }
        
        
        
        public abstract OscillatorFunctionHYP_C<T2, T1> Join_(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In);
        
        public abstract OscillatorFunctionHYP_C<T2, T1> Sample_(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out);

        [VL.Core.ElementAttribute(TracingId = 17713UL, PersistentId = "JqHFJgQmTOJQQxJCA5G44f")]
        public static string __slot_JqHFJgQmTOJQQxJCA5G44f = @":( no adaptive exp";

        [VL.Core.ElementAttribute(TracingId = 17773UL, PersistentId = "Hk8TTofg0JdOwh0xp7OSxw")]
        public static string __slot_Hk8TTofg0JdOwh0xp7OSxw = @" _plus";

        [VL.Core.ElementAttribute(TracingId = 17774UL, PersistentId = "E0rBpcczDgRMSmRkUC7o2L")]
        public static string __slot_E0rBpcczDgRMSmRkUC7o2L = @" _minus";

        [VL.Core.ElementAttribute(TracingId = 17775UL, PersistentId = "F04eqpyeLa7PxLWaGS3Exo")]
        public static string __slot_F04eqpyeLa7PxLWaGS3Exo = @" eplus";

        [VL.Core.ElementAttribute(TracingId = 17776UL, PersistentId = "Iu5pNk5R4AfMhOpPPlqNu3")]
        public static string __slot_Iu5pNk5R4AfMhOpPPlqNu3 = @" eminus";

        /// <summary>
        /// Binds the arithmetic to one witness type; it is created only by the factories and by
        /// __With__.
        /// </summary>
        [PrivateImpl()]
        private sealed class OscillatorFunctionHYP_CImpl<TWitness> : OscillatorFunctionHYP_C<T2, T1> where TWitness : struct 
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T2>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T2>
                    , _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<T1>
                    , _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>
                {
            public OscillatorFunctionHYP_CImpl(VL.Core.NodeContext context, uint identity, T2 opta11, T2 opta12, float optminus, T2 optp, float optplus, T2 optv, T2 p1, T2 p10, T2 v0)
                : base(context, identity, opta11, opta12, optminus, optp, optplus, optv, p1, p10, v0)
            {
            }

            public override OscillatorFunctionHYP_C<T2, T1> __With__(T2 opta11, T2 opta12, float optminus, T2 optp, float optplus, T2 optv, T2 p1, T2 p10, T2 v0)
            {
                // In an immutable context the instance is left untouched: it is returned as is
                // when all nine values match, otherwise a copy is made with the same identity.
                // Floats are compared with ==, so a NaN rate never matches and always produces a
                // copy.
                if (Context.IsImmutable)
                {
                    return (
                         EqualityComparer<T2>.Default.Equals(opta11, this.opta11)
                         && EqualityComparer<T2>.Default.Equals(opta12, this.opta12)
                         && optminus == this.optminus
                         && EqualityComparer<T2>.Default.Equals(optp, this.optp)
                         && optplus == this.optplus
                         && EqualityComparer<T2>.Default.Equals(optv, this.optv)
                         && EqualityComparer<T2>.Default.Equals(p1, this.p1)
                         && EqualityComparer<T2>.Default.Equals(p10, this.p10)
                         && EqualityComparer<T2>.Default.Equals(v0, this.v0))
                        ? this
                        : new OscillatorFunctionHYP_CImpl<TWitness>(Context, Identity, opta11, opta12, optminus, optp, optplus, optv, p1, p10, v0);
                }
                
                // In a mutable context the fields are overwritten and the same instance is
                // returned.
                this.opta11 = opta11;
                this.opta12 = opta12;
                this.optminus = optminus;
                this.optp = optp;
                this.optplus = optplus;
                this.optv = optv;
                this.p1 = p1;
                this.p10 = p10;
                this.v0 = v0;
                return this;
            }

            /// <summary>
            /// Solves the two-exponential form for the given start conditions and stores the result
            /// in place. Trace with d = 5, s = 16, E = 9, p0 - p1 = 1, v0 = 0: sqrt(s) = 4, optv =
            /// 2.25, optplus = -1, optminus = -9, opta11 = 2.25, opta12 = -20.25, optp = 1.25.
            /// </summary>
            public override OscillatorFunctionHYP_C<T2, T1> Join_(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In)
            {
                var witness = default(TWitness);
                var damping_In2 = -damping_In;
                // The offset from the rest point drives all coefficients; p1 itself is stored only
                // to be added back in Sample_.
                var p0minusp1 = witness.OperatorMinus(p0_In, p1_In);
                var p0minusp1TimesE = witness.OperatorMulitply_Scale(p0minusp1, energy_In);
                var v0scaldamping = witness.OperatorMulitply_Scale(v0_In, damping_In);
                var p0minusp1TimesEpv0xd = witness.OperatorPlus(p0minusp1TimesE,v0scaldamping);
                // s is the value under the root; the two rates below are -d plus and minus this
                // root.
                var proot = Float32Extensions.Sqrt(squaredDampingMinusEnergy_In);
                // Shared velocity term (offset * E + v0 * d) / sqrt(s); it is reused in both
                // acceleration coefficients and stored as optv.
                var v0scaldp = witness.OperatorDivide_Scale(p0minusp1TimesEpv0xd, proot);
                
                var v0most1 = witness.OperatorMinus(v0_In, v0scaldp);
                var p0minusp1scalgamma= witness.OperatorMulitply_Scale(p0minusp1, damping_In);
                var scalv0scald = witness.OperatorPlus(p0minusp1scalgamma, v0_In);
                var divith = witness.OperatorDivide_Scale(scalv0scald, proot);
                // Slow rate -d + sqrt(s); with the trace values this is -1.
                var zoro = damping_In2 + proot;
                var v0most2 = witness.OperatorPlus(v0_In, v0scaldp);
                
                // Fast rate -d - sqrt(s); with the trace values this is -9.
                var zoro2 = damping_In2 - proot;
                var v0most3 = witness.OperatorMulitply_Scale(v0most2, zoro2);
                var v0most = witness.OperatorMulitply_Scale(v0most1, zoro);
                
                
                // Every field is replaced on each call, so a second Join_ fully discards the
                // previous motion.
                opta11 = v0most;
                opta12 = v0most3;
                optminus = zoro2;
                optp = divith;
                optplus = zoro;
                optv = v0scaldp;
                p1 = p1_In;
                p10 = p0minusp1;
                v0 = v0_In;
                return this;
            }

            /// <summary>
            /// Reads the stored coefficients without changing them and returns this instance. With
            /// the Join_ trace at t = 0 both exponentials are 1, giving p = p1 + 1, v = 0 and a =
            /// 0.5 * (-20.25 + 2.25) = -9, which equals -E times the offset.
            /// </summary>
            public override OscillatorFunctionHYP_C<T2, T1> Sample_(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out)
            {
                var witness = default(TWitness);
                
                                var ptt = this.optp;
                       var ap = this.opta11;
                  var p1 = this.p1;
                var p0 = this.p10;
                
                var rootMinus = this.optminus;
                // Time is scaled by the fast rate in T1 and then widened to double, because exp is
                // taken with Math.Exp rather than through the witness.
                var minusD = witness.OperatorMulitply_Scale(t_In, rootMinus);
                
                 var as1 = witness.ToFloat64(minusD);
                    var expminus1 = Math.Exp(as1);
                    // The double result is narrowed back to float for the T2 scaling operations
                    // below.
                    var re1 = IntegerConversions.ToFloat32(expminus1);
                    var rootPlus = this.optplus;
                    var plusD = witness.OperatorMulitply_Scale(t_In, rootPlus);
                     var as2 = witness.ToFloat64(plusD);
                    var expminus2 = Math.Exp(as2);
                    var re2 = IntegerConversions.ToFloat32(expminus2);
                    
                     // Sum and difference of the two exponentials are the basis for position and
                     // velocity; at t = 0 they are 2 and 0.
                     var exp1pluse2 = re1 + re2;
                    var part1 = witness.OperatorMulitply_Scale(p0, exp1pluse2);
                    
                    var exp1minuse2 = re1 - re2;
                    var part2 = witness.OperatorMulitply_Scale(ptt, exp1minuse2);
                    var minfirsthalf = witness.OperatorMinus(part1,part2);
                    var microsecondhalf = 0.5f;
                    // Halving undoes the factor 2 in the exponential sum, so at t = 0 the offset
                    // term equals p10 exactly.
                    var fullfraction = witness.OperatorMulitply_Scale(minfirsthalf, microsecondhalf);
                    var erronf = witness.OperatorPlus(p1, fullfraction);
                  
                    
                    // Acceleration combines each coefficient with its own exponential: opta12 goes
                    // with the fast one and opta11 with the slow one.
                    var d = this.opta12;
                    var as3 = witness.OperatorMulitply_Scale(d, re1);
                    var pttn = witness.OperatorMulitply_Scale(ap, re2);
                    var tut = witness.OperatorPlus(pttn, as3);
                    var oogar = 0.5f;
                    var ah = witness.OperatorMulitply_Scale(tut, oogar);
                    
                    // Velocity is 0.5 * (v0 * sum + optv * difference), which reduces to v0 at t =
                    // 0.
                    var pn0 = this.v0;
                    var omn = witness.OperatorMulitply_Scale(pn0, exp1pluse2);
                    var mnm = this.optv;
                    var mjk = witness.OperatorMulitply_Scale(mnm, exp1minuse2);
                    var ijn = witness.OperatorPlus(omn, mjk);
                    var wxn = 0.5f;
                    var szn = witness.OperatorMulitply_Scale(ijn, wxn);
                    
                    // All three outputs are assigned on every call; this instance is returned so
                    // the interface call can be chained.
                    p_Out = erronf;
                    v_Out = szn;
                    a_Out = ah;
                  
                    return this;
            }
        }
    }
}
