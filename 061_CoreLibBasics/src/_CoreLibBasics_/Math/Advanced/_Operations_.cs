/*
 * Maps a value from an input range to an output range through a tweening curve, and provides a
 * generic filter-coefficient helper. TweenerCurve_R keeps the input minimum, the reciprocal of the
 * input span, the output minimum and span, and the transition and mode. Create turns two min/max
 * pairs into that stored form once, so that each later Sample only subtracts, multiplies, tweens
 * and rescales. __With__ either reuses or replaces the object when its context is immutable and
 * updates it in place otherwise; Sample returns the same instance. FilterAlpha_Generic builds its
 * result purely from witness operations.
 */
#pragma warning disable 109
namespace _CoreLibBasics_.Math.Advanced
{
    #region Usings
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Reactive;
    using VL.Core;
    using VL.Core.CompilerServices;
    using VL.Core.Diagnostics;
    using VL.Core.Reactive;
    using VL.Lang.PublicAPI;
    using global::VL.CoreLib;
    using global::VL.Lib.Collections;
    using global::VL.Lib.IO.Imaging;
    using global::VL.Lib.Mathematics;
    using global::VL.Lib.Primitive.TypeHelpers;
    #endregion
    
    [Serializable]
    [VL.Core.Element(PersistentId = "DNZHGeF9CO1Nvbl7EVb7yK", TracingId = 67550U, IsImmutable = true)]
    public class TweenerCurve_R : VL.Core.VLObject
    {
        /// <summary>
        /// Input start of the range; Sample subtracts it before applying Input_Ratio.
        /// </summary>
        [VL.Core.Element(PersistentId = "SvPZ0AFb8aWN28ixnREmTw", Name = "Input Min", TracingId = 67553U)]
        public double Input_Min;
        
        /// <summary>
        /// Reciprocal of the input span, computed by Create as slot value / (max - min), so Sample
        /// multiplies instead of dividing.
        /// </summary>
        [VL.Core.Element(PersistentId = "UGsnXQBDS9HPKXKKlrCB2W", Name = "Input Ratio", TracingId = 67554U)]
        public double Input_Ratio;
        
        [VL.Core.Element(PersistentId = "GmmI8ztT3ncPkd7bZV4FCG", Name = "Output Min", TracingId = 67555U)]
        public double Output_Min;
        
        [VL.Core.Element(PersistentId = "LgkxuDU0GcsOvk7RJ8Ay15", TracingId = 67556U)]
        public VL.Lib.Mathematics.TweenerMode Mode;
        
        /// <summary>
        /// Output span, stored as Output_Max - Output_Min by Create; Sample multiplies the tweened
        /// value by it.
        /// </summary>
        [VL.Core.Element(PersistentId = "ManuXBzZEhxMWJpazZ0nUT", Name = "Output Ratio", TracingId = 67557U)]
        public double Output_Ratio;
        
        [VL.Core.Element(PersistentId = "RDS8NFtQYMVN1NHTetb6Me", TracingId = 67552U)]
        public VL.Lib.Mathematics.TweenerTransition Transition;
        
        /// <summary>
        /// Static and shared by every instance; Create reads it at call time as the numerator of
        /// Input_Ratio, so changing it affects only curves created afterwards.
        /// </summary>
        [VL.Core.Element(PersistentId = "ApXj0DgAeXZL0MPtOS49DY", TracingId = 67584U)]
        public static float __slot_ApXj0DgAeXZL0MPtOS49DY = 1f;
        
        public TweenerCurve_R(VL.Core.NodeContext context, uint identity, double Input_Min, double Input_Ratio, VL.Lib.Mathematics.TweenerMode Mode, double Output_Min, double Output_Ratio, VL.Lib.Mathematics.TweenerTransition Transition): base(context.WithIsImmutable(true), identity)
        {
            this.Input_Min = Input_Min;
            this.Input_Ratio = Input_Ratio;
            this.Mode = Mode;
            this.Output_Min = Output_Min;
            this.Output_Ratio = Output_Ratio;
            this.Transition = Transition;
        }
        
        /// <summary>
        /// Returns either this instance or a new instance with the given properties. Considers <see cref="VL.Core.NodeContext.IsImmutable"/> when creating new nodes.
        /// </summary>
        public TweenerCurve_R __With__(double Input_Min, double Input_Ratio, VL.Lib.Mathematics.TweenerMode Mode, double Output_Min, double Output_Ratio, VL.Lib.Mathematics.TweenerTransition Transition)
        {
            // An immutable context gives value semantics: equal arguments return the same object,
            // and any difference yields a new instance with the same Context and Identity.
            // Otherwise the fields are overwritten in place.
            if (Context.IsImmutable)
            {
                return  (Input_Min == this.Input_Min && Input_Ratio == this.Input_Ratio && System.Collections.Generic.EqualityComparer<VL.Lib.Mathematics.TweenerMode>.Default.Equals(Mode, this.Mode) && Output_Min == this.Output_Min && Output_Ratio == this.Output_Ratio && System.Collections.Generic.EqualityComparer<VL.Lib.Mathematics.TweenerTransition>.Default.Equals(Transition, this.Transition))
                    ? this
                    : new TweenerCurve_R(Context, Identity, Input_Min, Input_Ratio, Mode, Output_Min, Output_Ratio, Transition);
            }
            else
            {
                this.Input_Min = Input_Min;
                this.Input_Ratio = Input_Ratio;
                this.Mode = Mode;
                this.Output_Min = Output_Min;
                this.Output_Ratio = Output_Ratio;
                this.Transition = Transition;
                return this;
            }
        }
        
        public static TweenerCurve_R Create(VL.Core.NodeContext Node_Context, double Input_Min_In, double Input_Max_In, double Output_Min_In, double Output_Max_In, VL.Lib.Mathematics.TweenerTransition Transition_In, VL.Lib.Mathematics.TweenerMode Mode_In)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // before any work is done.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            double _Delta = Output_Max_In - Output_Min_In;
            // If Input_Max equals Input_Min, this span is zero, and the double division below
            // gives infinity instead of throwing.
            double _Delta_1 = Input_Max_In - Input_Min_In;
            float __slot_ApXj0DgAeXZL0MPtOS49DY_1 =  __slot_ApXj0DgAeXZL0MPtOS49DY;
            double _Input = (double) (__slot_ApXj0DgAeXZL0MPtOS49DY_1);
            double _Delta_2 = (double) (_Input) / _Delta_1;
            {
                // Output_Ratio receives the output span and Input_Ratio the reciprocal span. For
                // input 0..10 and output 100..200, Input_Ratio is 0.1 and Output_Ratio is 100.
                return new TweenerCurve_R(Node_Context, VL.Core.VLObject.NewIdentity(), Input_Min_In, _Delta_2, Mode_In, Output_Min_In, _Delta, Transition_In);
            }
        }
        
        /// <summary>
        /// Normalises the value to t = (Value - Input_Min) * Input_Ratio, tweens t in single
        /// precision, then returns t' * Output_Ratio + Output_Min. With the 0..10 to 100..200
        /// curve, value 5 gives t = 0.5; if the tween leaves 0.5 unchanged, the result is 150.
        /// </summary>
        public TweenerCurve_R Sample(double Value_In, out double Result_Out)
        {
            double Input_Ratio_1 =  Input_Ratio;
            double Input_Min_1 =  Input_Min;
            double _Delta = Value_In - Input_Min_1;
            double _Input = (double) _Delta * Input_Ratio_1;
            // The tween works on float32, so precision beyond single precision is lost at this
            // step.
            float _Input_1 = VL.Lib.Primitive.IntegerConversions.ToFloat32(_Input);
            VL.Lib.Mathematics.TweenerTransition Transition_1 =  Transition;
            VL.Lib.Mathematics.TweenerMode Mode_1 =  Mode;
            var _Input_2 = VL.Lib.Mathematics.TweenerFloat32.Tween(_Input_1, Transition_1, Mode_1);
            double _Input_3 = (double) _Input_2;
            double Output_Ratio_1 =  Output_Ratio;
            double _Delta_1 = (double) _Input_3 * Output_Ratio_1;
            double Output_Min_1 = Output_Min;
            double _Delta_2 = _Delta_1 + Output_Min_1;
            Result_Out = _Delta_2;
            // Returns the unchanged instance so the caller keeps the same curve object, while the
            // result goes out through Result_Out.
            return this;
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static TweenerCurve_R CreateDefault()
        {
            // Builds the default on first call and reuses that single cached instance afterwards.
            return __DEFAULT__ ?? (__DEFAULT__ = dn());
        }

        private static TweenerCurve_R __DEFAULT__;

        /// <summary>
        /// Sets every field to zero or its enum default directly, without going through Create, so
        /// Input_Ratio here is 0.
        /// </summary>
        internal static TweenerCurve_R dn() => new TweenerCurve_R(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), 0D, 0D, default(VL.Lib.Mathematics.TweenerMode), 0D, 0D, default(VL.Lib.Mathematics.TweenerTransition));
        
        [VL.Core.CompilerServices.CreateNew]
        public static TweenerCurve_R __Create__(VL.Core.NodeContext Node_Context_In)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(true);
            double _Delta = 0D;
            double _Delta_1 = 0D;
            double _Delta_2 = 0D;
            double _Delta_3 = 0D;
            VL.Lib.Mathematics.TweenerTransition _2 = default(VL.Lib.Mathematics.TweenerTransition);
            VL.Lib.Mathematics.TweenerMode _3 = default(VL.Lib.Mathematics.TweenerMode);
            // Going through Create with all-zero bounds makes the input span zero, so this curve's
            // Input_Ratio becomes positive infinity, unlike the cached default.
            var _4 = TweenerCurve_R.Create(Node_Context_In, _Delta, _Delta_1, _Delta_2, _Delta_3, _2, _3);
            return _4;
        }
    }
    
    [Serializable]
    [VL.Core.Element(TracingId = 23860U)]
    public static class _Operations_
    {
        /// <summary>
        /// Computes 1 - w / (w + Rate), where w = Cutoff * TwoPI. For cutoff 1 and rate 60, w ≈
        /// 6.283 and the result is about 1 - 0.0948 ≈ 0.905; a cutoff of 0 with a nonzero rate
        /// gives 1.
        /// </summary>
        public static T FilterAlpha_Generic<TWitness, T>(T Cutoff_In, T Rate_In)
            where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOne<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveTwoPI<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Delta;
            witness.One(out _Delta);
            T _Input_2;
            
            witness.TwoPI(out _Input_2);
            T _Delta_1;
            
            _Delta_1 = witness.OperatorMulitply(Cutoff_In, _Input_2);
            T _Delta_2;
            
            _Delta_2 = witness.OperatorPlus(_Delta_1, Rate_In);
            T _Delta_3;
            
            // The same product _Delta_1 serves as both numerator and part of the denominator, so
            // the cutoff-times-2π multiply is done only once.
            _Delta_3 = witness.OperatorDivide(_Delta_1, _Delta_2);
            T _Delta_4;
            
            _Delta_4 = witness.OperatorMinus(_Delta, _Delta_3);
            return _Delta_4;
        }
    }
}
