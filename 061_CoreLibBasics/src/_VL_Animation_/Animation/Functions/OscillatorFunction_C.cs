/*
 * Wraps an oscillating curve as a sampler that takes a double input and yields a value of type T1
 * with its first and second derivatives. Update is the driver: it feeds each parameter into its
 * own tracking slot and ORs their change flags with the OnOpen output. When any of them is set, it
 * builds a new inner function through SelectFunction; otherwise it keeps the previous one. It then
 * stores X0 and the domain [X0, X1]. Sampling subtracts X0 from the input, narrows the result to
 * float and asks the stored Function for its outputs. Until Update has run, Function is whatever
 * default the adaptive witness produced.
 */
namespace _VL_Animation_.Animation.Functions {
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 16910u, PersistentId = "UgzdRDDnTnyLEpY3BXDw25")]
    public class OscillatorFunction_C<T1> : VL.Core.VLObject, VL.Lib.Animation.IFunctionAndTwoDerivativesSampler<double, T1>, VL.Lib.Animation.IFunctionAndDerivativeSampler<double, T1>, VL.Lib.Animation.IFunctionSampler<double, T1>, VL.Lib.Animation.IFunctionTwoDerivativesSampler<double, T1>, VL.Lib.Animation.IFunctionDerivativeSampler<double, T1> {
        /// <summary>
        /// Receives every slot and state field ready-made from Create, CreateDefault or the
        /// immutable branch of __With__. The base receives the context with its immutable flag
        /// switched off.
        /// </summary>
        public OscillatorFunction_C(VL.Core.NodeContext context, uint identity, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16941, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16943, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16945, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16947, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __slot_16948, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16950, _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __slot_IeT7cz0lSHRNSnSaG5yZ89, _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __slot_Uu6c0aVGdH9NHH3cKSSWbU, VL.Lib.Mathematics.Range<double> Domain, _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> Function, double X0) : 
                base(context.WithIsImmutable(false), identity) {
            this.__slot_16941 = __slot_16941;
            this.__slot_16943 = __slot_16943;
            this.__slot_16945 = __slot_16945;
            this.__slot_16947 = __slot_16947;
            this.__slot_16948 = __slot_16948;
            this.__slot_16950 = __slot_16950;
            this.__slot_IeT7cz0lSHRNSnSaG5yZ89 = __slot_IeT7cz0lSHRNSnSaG5yZ89;
            this.__slot_Uu6c0aVGdH9NHH3cKSSWbU = __slot_Uu6c0aVGdH9NHH3cKSSWbU;
            this.Domain = Domain;
            this.Function = Function;
            this.X0 = X0;
        }
        
        /// <summary>
        /// Sets all fields at once. How it does so depends on whether this instance's context is
        /// immutable.
        /// </summary>
        public OscillatorFunction_C<T1> __With__(_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16941, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16943, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16945, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16947, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __slot_16948, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16950, _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __slot_IeT7cz0lSHRNSnSaG5yZ89, _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __slot_Uu6c0aVGdH9NHH3cKSSWbU, VL.Lib.Mathematics.Range<double> Domain, _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> Function, double X0) {
            // In an immutable context the instance is never changed in place. It returns either
            // itself or a fresh copy that keeps the same Context and Identity.
            if (this.Context.IsImmutable) {
                // Slots and Function compare by reference, Domain through the default equality
                // comparer, and X0 with ==. A NaN X0 therefore never matches, so it always yields
                // a new copy.
                return (((((((((((object.ReferenceEquals(__slot_16941, this.__slot_16941) && object.ReferenceEquals(__slot_16943, this.__slot_16943)) && object.ReferenceEquals(__slot_16945, this.__slot_16945)) && object.ReferenceEquals(__slot_16947, this.__slot_16947)) && object.ReferenceEquals(__slot_16948, this.__slot_16948)) && object.ReferenceEquals(__slot_16950, this.__slot_16950)) && object.ReferenceEquals(__slot_IeT7cz0lSHRNSnSaG5yZ89, this.__slot_IeT7cz0lSHRNSnSaG5yZ89)) && object.ReferenceEquals(__slot_Uu6c0aVGdH9NHH3cKSSWbU, this.__slot_Uu6c0aVGdH9NHH3cKSSWbU)) && System.Collections.Generic.EqualityComparer<VL.Lib.Mathematics.Range<double>>.Default.Equals(Domain, this.Domain)) && object.ReferenceEquals(Function, this.Function)) && (X0 == this.X0))) ? this : new OscillatorFunction_C<T1>(this.Context, this.Identity, __slot_16941, __slot_16943, __slot_16945, __slot_16947, __slot_16948, __slot_16950, __slot_IeT7cz0lSHRNSnSaG5yZ89, __slot_Uu6c0aVGdH9NHH3cKSSWbU, Domain, Function, X0);
            }
            else {
                // Mutable path: the fields are overwritten in place and the same instance is
                // returned.
                this.__slot_16941 = __slot_16941;
                this.__slot_16943 = __slot_16943;
                this.__slot_16945 = __slot_16945;
                this.__slot_16947 = __slot_16947;
                this.__slot_16948 = __slot_16948;
                this.__slot_16950 = __slot_16950;
                this.__slot_IeT7cz0lSHRNSnSaG5yZ89 = __slot_IeT7cz0lSHRNSnSaG5yZ89;
                this.__slot_Uu6c0aVGdH9NHH3cKSSWbU = __slot_Uu6c0aVGdH9NHH3cKSSWbU;
                this.Domain = Domain;
                this.Function = Function;
                this.X0 = X0;
                return this;
            }
        }
        
        /// <summary>
        /// Builds a working instance under a node context. Each tracking slot gets its own
        /// sub-context with a fixed id. Domain starts as the default double range and X0 as 0.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static OscillatorFunction_C<T1> Create<TWitness>(VL.Core.NodeContext Node_Context) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1> {
            // Throws if the call stack is too deep to continue, before any nested Create calls
            // run.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The instance and its children are created under a context whose immutable flag is
            // off.
            Node_Context = Node_Context.WithIsImmutable(false);
            TWitness Adaptive;
            Adaptive = default(TWitness);
            VL.Core.NodeContext SubContext = Node_Context.CreateSubContext(108656u);
            bool NodeCreate = true;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16941 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1>.Create<TWitness>(SubContext, NodeCreate);
            VL.Core.NodeContext SubContext_1 = Node_Context.CreateSubContext(108689u);
            bool NodeCreate_1 = true;
            // The float and bool slots take their defaults from the private __WITNESS__ struct,
            // not from the caller's TWitness.
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16945 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float>.Create<__WITNESS__>(SubContext_1, NodeCreate_1);
            VL.Core.NodeContext SubContext_2 = Node_Context.CreateSubContext(108711u);
            bool NodeCreate_2 = true;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16943 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1>.Create<TWitness>(SubContext_2, NodeCreate_2);
            VL.Core.NodeContext SubContext_3 = Node_Context.CreateSubContext(108700u);
            bool NodeCreate_3 = true;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __slot_16948 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool>.Create<__WITNESS__>(SubContext_3, NodeCreate_3);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> WitnessValue;
            // This default later becomes the Function field. A second, separate default created
            // below fills the __slot_Uu6c0aVGdH9NHH3cKSSWbU field.
            Adaptive.CreateDefault(out WitnessValue);
            VL.Core.NodeContext SubContext_4 = Node_Context.CreateSubContext(19032u);
            _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __slot_IeT7cz0lSHRNSnSaG5yZ89 = _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz.Create(SubContext_4);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> WitnessValue_1;
            Adaptive.CreateDefault(out WitnessValue_1);
            VL.Core.NodeContext SubContext_6 = Node_Context.CreateSubContext(108678u);
            bool NodeCreate_5 = true;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16947 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float>.Create<__WITNESS__>(SubContext_6, NodeCreate_5);
            VL.Core.NodeContext SubContext_7 = Node_Context.CreateSubContext(108667u);
            bool NodeCreate_6 = true;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16950 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1>.Create<TWitness>(SubContext_7, NodeCreate_6);
            // Arguments bind by position, not by local name: the local __slot_16950 fills the
            // __slot_16943 parameter, __slot_16947 fills __slot_16945, and so on. Each is a fresh
            // instance of the parameter's type.
            return new OscillatorFunction_C<T1>(Node_Context, VL.Core.VLObject.NewIdentity(), __slot_16941, __slot_16950, __slot_16947, __slot_16945, __slot_16948, __slot_16943, __slot_IeT7cz0lSHRNSnSaG5yZ89, WitnessValue_1, _CoreLibBasics_.Math.Ranges.Range._Operations_.CreateDefault<__WITNESS__,double>(), WitnessValue, 0);
        }
        
        /// <summary>
        /// Evaluates the stored Function relative to X0 and returns all three outputs. It returns
        /// this so calls can be chained.
        /// </summary>
        public OscillatorFunction_C<T1> Sample_(double Input_In, out T1 Output_Out, out T1 Derivative_Out, out T1 Second_Derivative_Out) {
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__ = this.Function;
            double __local__1 = this.X0;
            // The offset is taken in double before narrowing to float, so large absolute inputs
            // keep precision near X0. For example, X0 = 2 and Input_In = 2.5 pass 0.5f to the
            // inner function.
            double __local__2 = (Input_In - __local__1);
            float __local__3 = VL.Lib.Primitive.IntegerConversions.ToFloat32(__local__2);
            T1 SampledOutput;
            T1 SampledDerivative;
            T1 SampledSecondDerivative;
            // The inner Sample also returns a function instance, but only its out values are used
            // here.
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__4 = __local__.Sample(__local__3, out SampledOutput, out SampledDerivative, out SampledSecondDerivative);
            Output_Out = SampledOutput;
            Derivative_Out = SampledDerivative;
            Second_Derivative_Out = SampledSecondDerivative;
            return this;
        }
        
        /// <summary>
        /// Runs the same full evaluation as Sample_ and then discards the value output, so it costs
        /// no less than Sample_.
        /// </summary>
        public OscillatorFunction_C<T1> SampleDerivative_(double Input_In, out T1 Derivative_Out, out T1 Second_Derivative_Out) {
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__ = this.Function;
            double __local__1 = this.X0;
            double __local__2 = (Input_In - __local__1);
            float __local__3 = VL.Lib.Primitive.IntegerConversions.ToFloat32(__local__2);
            T1 SampledOutput;
            T1 SampledDerivative;
            T1 SampledSecondDerivative;
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__4 = __local__.Sample(__local__3, out SampledOutput, out SampledDerivative, out SampledSecondDerivative);
            Derivative_Out = SampledDerivative;
            Second_Derivative_Out = SampledSecondDerivative;
            return this;
        }
        
        /// <summary>
        /// Returns the range set by the last Update, or the default range before that. Sampling
        /// never reads Domain, so inputs outside it are still evaluated.
        /// </summary>
        public OscillatorFunction_C<T1> GetDomain(out VL.Lib.Mathematics.Range<double> Output_Out) {
            VL.Lib.Mathematics.Range<double> __local__ = this.Domain;
            Output_Out = __local__;
            return this;
        }
        
        /// <summary>
        /// Call this once per frame, before sampling. It feeds every parameter into its tracking
        /// slot, decides whether the inner function must be rebuilt, and stores the results. X0_In
        /// and X1_In have no tracking slot: changing them only moves Domain and X0 and never
        /// triggers a rebuild.
        /// </summary>
        public OscillatorFunction_C<T1> Update<TWitness>(double X0_In, T1 Value0_In, T1 Derivative0_In, T1 Value1_In, float Damping_In, float Cycles_In, bool Cyclic_In, bool Force_In, double X1_In) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus_Negate<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveRound_Float<T1>, _CoreLibBasics_.System.Conversion.Advanced.Adaptive.IAdaptiveToFloat64<float>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMulitply_Scale<float>, _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveToFloat32<float>, _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveCos<float>, _CoreLibBasics_.Math.Advanced.Adaptive.IAdaptiveSin<float> {
            TWitness Adaptive;
            Adaptive = default(TWitness);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __local__ = this.__slot_16948;
            bool ChangedOutput;
            bool OtherOutput;
            // Every slot's Update is a separate statement, never short-circuited by ||. So each
            // slot sees its input on every call, even once an earlier flag is already set.
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __local__1 = __local__.Update(Cyclic_In, out ChangedOutput, out OtherOutput);
            _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __local__2 = this.__slot_IeT7cz0lSHRNSnSaG5yZ89;
            bool Open_Out;
            // The OnOpen output is the first term of the rebuild condition, together with
            // Force_In.
            _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __local__3 = __local__2.Update(Force_In, out Open_Out);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__4 = this.__slot_16941;
            bool ChangedOutput_1;
            bool OtherOutput_1;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__5 = __local__4.Update(Derivative0_In, out ChangedOutput_1, out OtherOutput_1);
            // The chain updated … updated_5 ORs the first bool output of each tracked input. For
            // example, if only Damping_In changed, ChangedOutput_3 alone makes updated_5 true.
            bool updated = (Open_Out || ChangedOutput_1);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__6 = this.__slot_16943;
            bool ChangedOutput_2;
            bool OtherOutput_2;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__7 = __local__6.Update(Value1_In, out ChangedOutput_2, out OtherOutput_2);
            bool updated_1 = (updated || ChangedOutput_2);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __local__8 = this.__slot_16945;
            bool ChangedOutput_3;
            bool OtherOutput_3;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __local__9 = __local__8.Update(Damping_In, out ChangedOutput_3, out OtherOutput_3);
            bool updated_2 = (updated_1 || ChangedOutput_3);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __local__10 = this.__slot_16947;
            bool ChangedOutput_4;
            bool OtherOutput_4;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __local__11 = __local__10.Update(Cycles_In, out ChangedOutput_4, out OtherOutput_4);
            bool updated_3 = (updated_2 || ChangedOutput_4);
            // Cyclic_In's flag is ORed only here, although its slot was updated first.
            bool updated_4 = (updated_3 || ChangedOutput);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__12 = this.__slot_16950;
            bool ChangedOutput_5;
            bool OtherOutput_5;
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __local__13 = __local__12.Update(Value0_In, out ChangedOutput_5, out OtherOutput_5);
            bool updated_5 = (updated_4 || ChangedOutput_5);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__14 = this.__slot_Uu6c0aVGdH9NHH3cKSSWbU;
            bool __local__15 = OscillatorFunction_C<T1>.__slot_16923;
            // The previous inner function is passed to TryDisposeCacheRegion together with the
            // rebuild flag and the static __slot_16923. Whatever it returns is what gets kept when
            // no rebuild happens.
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __local__16 = VL.Lib.Primitive.IDisposableUtils.TryDisposeCacheRegion<_VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float>>(__local__14, updated_5, __local__15);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> Output;
            if (updated_5) {
                // The new inner function is chosen from the start value, start derivative, end
                // value, damping, cycle count and the cyclic flag. TWitness supplies the
                // arithmetic and trigonometry SelectFunction needs for T1 and float.
                _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> Output2 = _VL_Animation_.Animation.Functions.OscillatorFunction.Internal._Operations_.SelectFunction<TWitness,T1>(Value0_In, Derivative0_In, Value1_In, Damping_In, Cycles_In, Cyclic_In);
                Output = Output2;
            }
            else {
                Output = __local__16;
            }
            VL.Lib.Mathematics.Range<double> Output_Out;
            // The range is built from the two inputs as given, so X1_In smaller than X0_In is
            // stored unchanged.
            Output_Out = new VL.Lib.Mathematics.Range<double>(X0_In, X1_In);
            // All slot states and results are written back only after every step has run, so a
            // throw part-way leaves the fields as they were.
            this.__slot_16941 = __local__5;
            this.__slot_16943 = __local__7;
            this.__slot_16945 = __local__9;
            this.__slot_16947 = __local__11;
            this.__slot_16948 = __local__1;
            this.__slot_16950 = __local__13;
            this.__slot_IeT7cz0lSHRNSnSaG5yZ89 = __local__3;
            // The same instance goes into both __slot_Uu6c0aVGdH9NHH3cKSSWbU and Function. The
            // next Update hands the former to TryDisposeCacheRegion, while sampling reads the
            // latter.
            this.__slot_Uu6c0aVGdH9NHH3cKSSWbU = Output;
            this.Domain = Output_Out;
            this.Function = Output;
            this.X0 = X0_In;
            return this;
        }
        
        /// <summary>
        /// Builds an instance with no node context, using NodeContext.Default. Every slot and the
        /// inner function come from the caller's witness or from __WITNESS__, and X0 is 0.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static OscillatorFunction_C<T1> CreateDefault<TWitness>() where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1>> {
            TWitness Adaptive;
            Adaptive = default(TWitness);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> WitnessValue;
            Adaptive.CreateDefault(out WitnessValue);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> WitnessValue_1;
            Adaptive.CreateDefault(out WitnessValue_1);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> WitnessValue_2;
            Adaptive.CreateDefault(out WitnessValue_2);
            _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> WitnessValue_3;
            Adaptive.CreateDefault(out WitnessValue_3);
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> WitnessValue_4;
            Adaptive.CreateDefault(out WitnessValue_4);
            // As in Create, the arguments bind by position: WitnessValue_3 fills the
            // __slot_Uu6c0aVGdH9NHH3cKSSWbU field and WitnessValue_2 fills Function.
            return new OscillatorFunction_C<T1>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), WitnessValue_4, WitnessValue, _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float>.CreateDefault<__WITNESS__>(), _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float>.CreateDefault<__WITNESS__>(), _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool>.CreateDefault<__WITNESS__>(), WitnessValue_1, _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz.CreateDefault(), WitnessValue_3, _CoreLibBasics_.Math.Ranges.Range._Operations_.CreateDefault<__WITNESS__,double>(), WitnessValue_2, 0);
        }
        
        /// <summary>
        /// The interface entry points all forward to Sample_ or SampleDerivative_ and drop the
        /// returned instance.
        /// </summary>
        void VL.Lib.Animation.IFunctionAndTwoDerivativesSampler<double, T1>.Sample(double input, out T1 output, out T1 derivative, out T1 secondDerivative) {
            OscillatorFunction_C<T1> __local__ = this.Sample_(input, out output, out derivative, out secondDerivative);
        }
        
        void VL.Lib.Animation.IFunctionTwoDerivativesSampler<double, T1>.SampleDerivative(double input, out T1 derivative, out T1 secondDerivative) {
            OscillatorFunction_C<T1> __local__ = this.SampleDerivative_(input, out derivative, out secondDerivative);
        }
        
        /// <summary>
        /// Asks for only value and first derivative, so the second derivative is computed and
        /// thrown away.
        /// </summary>
        void VL.Lib.Animation.IFunctionAndDerivativeSampler<double, T1>.Sample(double input, out T1 output, out T1 derivative) {
            OscillatorFunction_C<T1> __local__;
            T1 WitnessOut;
            __local__ = this.Sample_(input, out output, out derivative, out WitnessOut);
        }
        
        /// <summary>
        /// The value-only sampler still runs the full evaluation and discards both derivatives.
        /// </summary>
        void VL.Lib.Animation.IFunctionSampler<double, T1>.Sample(double input, out T1 output) {
            OscillatorFunction_C<T1> __local__;
            T1 WitnessOut;
            T1 WitnessOut_1;
            __local__ = this.Sample_(input, out output, out WitnessOut, out WitnessOut_1);
        }
        
        /// <summary>
        /// The first-derivative-only path discards the second derivative from SampleDerivative_.
        /// </summary>
        void VL.Lib.Animation.IFunctionDerivativeSampler<double, T1>.SampleDerivative(double input, out T1 derivative) {
            OscillatorFunction_C<T1> __local__;
            T1 WitnessOut;
            __local__ = this.SampleDerivative_(input, out derivative, out WitnessOut);
        }
        
        /// <summary>
        /// Each slot of this type holds the state for one T1 input that Update feeds: 16941 for
        /// Derivative0_In, 16943 for Value1_In and 16950 for Value0_In.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16941u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16941;
        
        [VL.Core.ElementAttribute(TracingId = 16943u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16943;
        
        /// <summary>
        /// 16945 holds the state for Damping_In, 16947 for Cycles_In and 16948 for Cyclic_In.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16945u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16945;
        
        [VL.Core.ElementAttribute(TracingId = 16947u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<float> __slot_16947;
        
        [VL.Core.ElementAttribute(TracingId = 16948u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<bool> __slot_16948;
        
        [VL.Core.ElementAttribute(TracingId = 16950u, IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<T1> __slot_16950;
        
        /// <summary>
        /// This static flag is shared by every instance. It is passed to TryDisposeCacheRegion on
        /// each Update and never written in this class.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16923u, IsAutoGenerated = true)]
        public static bool __slot_16923 = false;
        
        /// <summary>
        /// Its Update takes Force_In, and its output can force a rebuild on its own.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 19032u, PersistentId = "IeT7cz0lSHRNSnSaG5yZ89", IsManaged = true, IsAutoGenerated = true)]
        public _CoreLibBasics_.Control.OnOpen_FuW9Q3o4A1QLNwSJwTBGFz __slot_IeT7cz0lSHRNSnSaG5yZ89;
        
        /// <summary>
        /// Holds the inner function currently built, so a later Update can reuse it or pass it to
        /// TryDisposeCacheRegion.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16952u, PersistentId = "Uu6c0aVGdH9NHH3cKSSWbU", IsManaged = true, IsAutoGenerated = true)]
        public _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> __slot_Uu6c0aVGdH9NHH3cKSSWbU;
        
        /// <summary>
        /// Set to [X0_In, X1_In] by Update and reported by GetDomain.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 16965u, PersistentId = "MawzYJLwBsPL4XzJyXdSXT")]
        public VL.Lib.Mathematics.Range<double> Domain;
        
        /// <summary>
        /// The inner function that all sampling reads.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 19012u, PersistentId = "OPXCM0vRLZqMHZzADo8sE2")]
        public _VL_Animation_.Animation.Functions.OscillatorFunction.Internal.IInternalOscillatorFunction_I<T1,float> Function;
        
        /// <summary>
        /// The offset subtracted from every sample input. It starts at 0 and is set by Update.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 19014u, PersistentId = "N6uPZtpCCv9MDkEufslMgA")]
        public double X0;
        
        /// <summary>
        /// Supplies type defaults for float, bool and double. Those are the witness constraints
        /// used by the float and bool slots and by the default double range in Create and
        /// CreateDefault.
        /// </summary>
        private struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<bool>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<double> {
            public void CreateDefault(out float Output) {
                float DefaultValue = VL.Core.CompilationHelper.DEFAULT<float>();
                Output = DefaultValue;
            }
            
            public void CreateDefault(out bool Output) {
                bool DefaultValue = VL.Core.CompilationHelper.DEFAULT<bool>();
                Output = DefaultValue;
            }
            
            public void CreateDefault(out double Output) {
                double DefaultValue = VL.Core.CompilationHelper.DEFAULT<double>();
                Output = DefaultValue;
            }
        }
    }
}
