/*
 * Supplies creation and default-value operations for function proxies, Func and Action delegates,
 * plain objects, exceptions, dynamic enums and tuples, each in its own static _Operations_ class.
 * Default builders for Func types and tuples take a struct type parameter TWitness whose default
 * instance is asked, through IAdaptiveCreateDefault<X>.CreateDefault, for a default value of some
 * type X. The Func builders make that request on every call of the delegate they return, while the
 * tuple builders make it once per element when the tuple is built. The __RunProxy methods pass a
 * witness-made default Func into an existing FuncProxy through Update and return that same proxy,
 * and the CreateNew-marked Create methods check stack depth before constructing fresh proxies,
 * objects or exceptions. Action defaults are lambdas with empty bodies, and some other defaults
 * come from library members rather than constructors.
 */
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__3_MG_1
{
    /// <summary>
    /// Holds the run step for proxies over Func&lt;T4, T3, T2, T1&gt;, a function taking T4, T3 and
    /// T2 and returning T1.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Gets a default function of the proxy's own signature from TWitness, passes it to the
        /// proxy's Update, and returns the same proxy reference it received.
        /// </summary>
        public static global::VL.Lib.Proxies.FuncProxy<T4, T3, T2, T1> __RunProxy__3_MG_1<TWitness, T4, T3, T2, T1>(global::VL.Lib.Proxies.FuncProxy<T4, T3, T2, T1> @Input_In)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Func<T4, T3, T2, T1>>
        {
            // The struct constraint guarantees that default(TWitness) is a usable value, and
            // calling the interface method on a struct-constrained type parameter needs no boxing.
            TWitness CreateDefaultWitness = default;
            // A default is requested on every run, so Update gets whatever the witness yields on
            // this call and not a value kept from an earlier run.
            CreateDefaultWitness.CreateDefault(out var CreateDefault_Out);
            var Update_Out = @Input_In.Update(CreateDefault_Out);
            // The proxy itself is the output, so callers keep one proxy instance across repeated
            // runs.
            return @Input_In;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__3_MG_1.Advanced
{
    /// <summary>
    /// Constructor side for the three-parameter proxy. Its run step sits in the namespace above.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a new FuncProxy&lt;T1, T2, T3, T4&gt; made with the parameterless constructor.
        /// This method sets no function on it; the __RunProxy__3_MG_1 step above feeds one in
        /// through Update.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static global::VL.Lib.Proxies.FuncProxy<T1, T2, T3, T4> Create<T1, T2, T3, T4>(global::VL.Core.NodeContext @Node_Context)
        {
			// Throws InsufficientExecutionStackException when too little stack remains, so deeply
			// nested creation fails with a catchable exception instead of a stack overflow.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			// WithIsImmutable(false) yields a context flagged as mutable, and that context
			// replaces the parameter for the rest of the method.
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new global::VL.Lib.Proxies.FuncProxy<T1, T2, T3, T4>();
            return New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__2_MG_1
{
    /// <summary>
    /// Run step for proxies over Func&lt;T3, T2, T1&gt;, a function taking T3 and T2 and returning
    /// T1.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Follows the same flow as the three-parameter run. A witness-made Func&lt;T3, T2, T1&gt;
        /// goes into Update, and the incoming proxy is returned unchanged in identity.
        /// </summary>
        public static global::VL.Lib.Proxies.FuncProxy<T3, T2, T1> __RunProxy__2_MG_1<TWitness, T3, T2, T1>(global::VL.Lib.Proxies.FuncProxy<T3, T2, T1> @Input_In)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Func<T3, T2, T1>>
        {
            TWitness CreateDefaultWitness = default;
            // Each call draws a new default from the witness before Update, so the default must
            // exist before the proxy is updated.
            CreateDefaultWitness.CreateDefault(out var CreateDefault_Out);
            var Update_Out = @Input_In.Update(CreateDefault_Out);
            return @Input_In;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__2_MG_1.Advanced
{
    /// <summary>
    /// Constructor side for the two-parameter proxy.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds an empty FuncProxy&lt;T1, T2, T3&gt; after the same stack check and context step
        /// as the three-parameter Create.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static global::VL.Lib.Proxies.FuncProxy<T1, T2, T3> Create<T1, T2, T3>(global::VL.Core.NodeContext @Node_Context)
        {
			// Guards against running out of stack when creation is nested deeply.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new global::VL.Lib.Proxies.FuncProxy<T1, T2, T3>();
            return New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__1_MG_1
{
    /// <summary>
    /// Run step for proxies over Func&lt;T2, T1&gt;, a function taking T2 and returning T1.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Hands the proxy a witness-made Func&lt;T2, T1&gt; through Update and returns the proxy
        /// it was given.
        /// </summary>
        public static global::VL.Lib.Proxies.FuncProxy<T2, T1> __RunProxy__1_MG_1<TWitness, T2, T1>(global::VL.Lib.Proxies.FuncProxy<T2, T1> @Input_In)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Func<T2, T1>>
        {
            TWitness CreateDefaultWitness = default;
            // The default is produced again on every run rather than cached.
            CreateDefaultWitness.CreateDefault(out var CreateDefault_Out);
            var Update_Out = @Input_In.Update(CreateDefault_Out);
            return @Input_In;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__1_MG_1.Advanced
{
    /// <summary>
    /// Constructor side for the one-parameter proxy.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Creates a new FuncProxy&lt;T1, T2&gt; using the same steps as the larger Create methods.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static global::VL.Lib.Proxies.FuncProxy<T1, T2> Create<T1, T2>(global::VL.Core.NodeContext @Node_Context)
        {
			// Fails with InsufficientExecutionStackException instead of overflowing when the stack
			// is nearly exhausted.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new global::VL.Lib.Proxies.FuncProxy<T1, T2>();
            return New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__0_MG_1
{
    /// <summary>
    /// Run step for proxies over Func&lt;T&gt;, a function with no parameters.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Asks TWitness for a default Func&lt;T&gt;, gives it to the proxy's Update, and returns
        /// the input proxy.
        /// </summary>
        public static global::VL.Lib.Proxies.FuncProxy<T> __RunProxy__0_MG_1<TWitness, T>(global::VL.Lib.Proxies.FuncProxy<T> @Input_In)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Func<T>>
        {
            TWitness CreateDefaultWitness = default;
            // This witness call produces the parameterless function itself, not a value of T.
            CreateDefaultWitness.CreateDefault(out var CreateDefault_Out);
            var Update_Out = @Input_In.Update(CreateDefault_Out);
            return @Input_In;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Proxies.Proxy__0_MG_1.Advanced
{
    /// <summary>
    /// Constructor side for the parameterless proxy.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a new FuncProxy&lt;T&gt; after the stack check, with no function set by this
        /// method.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static global::VL.Lib.Proxies.FuncProxy<T> Create<T>(global::VL.Core.NodeContext @Node_Context)
        {
			// Runs the same stack-depth guard as the other Create methods.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new global::VL.Lib.Proxies.FuncProxy<T>();
            return New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__8_MG_1.Advanced
{
    /// <summary>
    /// Default for eight-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func that accepts eight arguments, ignores them, and returns a default of the
        /// result type T9 from the witness. For example, with T9 = int and a witness that yields 0,
        /// any call returns 0.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4, T5, T6, T7, T8, T9> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7, T8, T9>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T9>
        {
            // The witness is created once and captured by the lambda, so it lives as long as the
            // returned delegate and every invocation uses that captured value.
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4, T5, T6, T7, T8, T9> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/, T4 Arg_4_In_4 /*input*/, T5 Arg_5_In_5 /*input*/, T6 Arg_6_In_6 /*input*/, T7 Arg_7_In_7 /*input*/, T8 Arg_8_In_8 /*input*/) =>
            {
                // Starts as default(T9), but the out call below must assign it, so the witness's
                // value is what gets returned.
                var CreateDefault_Out = default(T9);
                // Runs on each invocation, not when the delegate is built. A witness with side
                // effects therefore acts once per call.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__8_MG_0.Advanced
{
    /// <summary>
    /// Default for eight-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a lambda that takes eight arguments and has an empty body, so invoking the
        /// default action has no effect and throws nothing from its own body.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3, T4, T5, T6, T7, T8> CreateDefault<T1, T2, T3, T4, T5, T6, T7, T8>()
        {
            global::System.Action<T1, T2, T3, T4, T5, T6, T7, T8> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/, T4 Arg_4_In_3 /*input*/, T5 Arg_5_In_4 /*input*/, T6 Arg_6_In_5 /*input*/, T7 Arg_7_In_6 /*input*/, T8 Arg_8_In_7 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__7_MG_1.Advanced
{
    /// <summary>
    /// Default for seven-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Only the result type T8 needs a witness. The seven arguments are accepted but never
        /// read, and each call returns the witness's current default for T8.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4, T5, T6, T7, T8> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7, T8>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T8>
        {
            // Captured by the closure below, so one witness value serves every later call of the
            // delegate.
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4, T5, T6, T7, T8> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/, T4 Arg_4_In_4 /*input*/, T5 Arg_5_In_5 /*input*/, T6 Arg_6_In_6 /*input*/, T7 Arg_7_In_7 /*input*/) =>
            {
                var CreateDefault_Out = default(T8);
                // Evaluated at call time, so the result reflects the witness at each invocation.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__7_MG_0.Advanced
{
    /// <summary>
    /// Default for seven-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// A no-op action with seven inputs. No witness is needed because there is no result to
        /// produce.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3, T4, T5, T6, T7> CreateDefault<T1, T2, T3, T4, T5, T6, T7>()
        {
            global::System.Action<T1, T2, T3, T4, T5, T6, T7> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/, T4 Arg_4_In_3 /*input*/, T5 Arg_5_In_4 /*input*/, T6 Arg_6_In_5 /*input*/, T7 Arg_7_In_6 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__6_MG_1.Advanced
{
    /// <summary>
    /// Default for six-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func whose six arguments are ignored and whose T7 result comes from the witness
        /// on each call.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4, T5, T6, T7> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4, T5, T6, T7> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/, T4 Arg_4_In_4 /*input*/, T5 Arg_5_In_5 /*input*/, T6 Arg_6_In_6 /*input*/) =>
            {
                var CreateDefault_Out = default(T7);
                // The out call fills the pre-initialized local, which is then returned as the
                // delegate's result.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__6_MG_0.Advanced
{
    /// <summary>
    /// Default for six-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns an action with six parameters and an empty body.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3, T4, T5, T6> CreateDefault<T1, T2, T3, T4, T5, T6>()
        {
            global::System.Action<T1, T2, T3, T4, T5, T6> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/, T4 Arg_4_In_3 /*input*/, T5 Arg_5_In_4 /*input*/, T6 Arg_6_In_5 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__5_MG_1.Advanced
{
    /// <summary>
    /// Default for five-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func whose five arguments are ignored and whose result is the witness's default
        /// for T6, fetched anew on each call.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4, T5, T6> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4, T5, T6> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/, T4 Arg_4_In_4 /*input*/, T5 Arg_5_In_5 /*input*/) =>
            {
                var CreateDefault_Out = default(T6);
                // Default production is deferred to invocation; building the delegate does not
                // call the witness.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__5_MG_0.Advanced
{
    /// <summary>
    /// Default for five-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Yields an action that takes five arguments and does nothing.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3, T4, T5> CreateDefault<T1, T2, T3, T4, T5>()
        {
            global::System.Action<T1, T2, T3, T4, T5> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/, T4 Arg_4_In_3 /*input*/, T5 Arg_5_In_4 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__4_MG_1.Advanced
{
    /// <summary>
    /// Default for four-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func whose four arguments are ignored and whose T5 result comes from the
        /// witness each time the delegate runs.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4, T5> CreateDefault<TWitness, T1, T2, T3, T4, T5>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4, T5> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/, T4 Arg_4_In_4 /*input*/) =>
            {
                var CreateDefault_Out = default(T5);
                // The captured witness is asked for T5 here, once per call.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__4_MG_0.Advanced
{
    /// <summary>
    /// Default for four-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns an action with four parameters and an empty body.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3, T4> CreateDefault<T1, T2, T3, T4>()
        {
            global::System.Action<T1, T2, T3, T4> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/, T4 Arg_4_In_3 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__3_MG_1.Advanced
{
    /// <summary>
    /// Default for three-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func with three unread arguments. For example, calling it with ("a", 1, 2.0)
        /// returns the witness's default for T4.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3, T4> CreateDefault<TWitness, T1, T2, T3, T4>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3, T4> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/, T3 Arg_3_In_3 /*input*/) =>
            {
                var CreateDefault_Out = default(T4);
                // Produces the result afresh for each invocation.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__3_MG_0.Advanced
{
    /// <summary>
    /// Default for three-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Gives a three-parameter action whose body is empty.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2, T3> CreateDefault<T1, T2, T3>()
        {
            global::System.Action<T1, T2, T3> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/, T3 Arg_3_In_2 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__2_MG_1.Advanced
{
    /// <summary>
    /// Default for two-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func with two ignored arguments whose result, of type T3, is asked of the
        /// witness on each call.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2, T3> CreateDefault<TWitness, T1, T2, T3>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2, T3> Delegate_New_Out = ((T1 Arg_1_In_1 /*input*/, T2 Arg_2_In_2 /*input*/) =>
            {
                var CreateDefault_Out = default(T3);
                // The witness is queried per call here, never while the delegate is being built.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__2_MG_0.Advanced
{
    /// <summary>
    /// Default for two-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a two-parameter action with an empty body.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T1, T2> CreateDefault<T1, T2>()
        {
            global::System.Action<T1, T2> Delegate_New_Out = ((T1 Arg_1_In_0 /*input*/, T2 Arg_2_In_1 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_1.Advanced
{
    /// <summary>
    /// Default for one-argument Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Func from T1 to T2 that ignores its input and returns the witness's default for
        /// T2.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, T2> CreateDefault<TWitness, T1, T2>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T1, T2> Delegate_New_Out = ((T1 Arg_In_1 /*input*/) =>
            {
                var CreateDefault_Out = default(T2);
                // Fetched at each call, so two calls may return different values if the witness
                // yields different ones.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_0.Advanced
{
    /// <summary>
    /// Default for one-argument Action delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns an action that accepts one value and ignores it.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action<T> CreateDefault<T>()
        {
            global::System.Action<T> Delegate_New_Out = ((T Obj_In_0 /*input*/) =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__0_MG_1.Advanced
{
    /// <summary>
    /// Default for parameterless Func delegates.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// With no parameters, the result type T is the whole signature, so the returned delegate
        /// gives a deferred default of T that is produced each time it is called.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T> CreateDefault<TWitness, T>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness CreateDefaultWitness = default;

            global::System.Func<T> Delegate_New_Out = (() =>
            {
                var CreateDefault_Out = default(T);
                // Calls the captured witness on each invocation of the delegate.
                CreateDefaultWitness.CreateDefault(out CreateDefault_Out);
                var @return = CreateDefault_Out;
                return @return;
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Delegates.Delegate__0_MG_0.Advanced
{
    /// <summary>
    /// Default for the parameterless Action.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a parameterless action with an empty body.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Action CreateDefault()
        {
            global::System.Action Delegate_New_Out = (() =>
            {
            });
            return Delegate_New_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Object.Advanced
{
    /// <summary>
    /// Creation, default and type lookup for plain objects.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Allocates a new object on every call, after the shared stack check and context step.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static object Create(global::VL.Core.NodeContext @Node_Context)
        {
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new object();
            return New_Out;
        }

        /// <summary>
        /// Also allocates a new object each time, so two defaults are never reference-equal. Unlike
        /// Create, it takes no context and does no stack check.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static object CreateDefault()
        {
            var New_Out = new object();
            return New_Out;
        }
        /// <summary>
        /// Returns the runtime type of the input when ObjectHelpers.IsAssigned reports it as
        /// assigned, and null otherwise. For example, a boxed int gives typeof(int). The second out
        /// value of IsAssigned is discarded.
        /// </summary>
        public static global::System.Type GetType(object @Input_In)
        {
            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(@Input_In, out bool ObjectHelpers_IsAssigned_Out, out _);
            if (ObjectHelpers_IsAssigned_Out) {
            // Only this branch calls the instance GetType, which would throw
            // NullReferenceException on a null input.
            var Object_GetType_Out = @Input_In.GetType();
            return Object_GetType_Out;
            }
            return null;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Exception.Advanced
{
    /// <summary>
    /// Creation and default for exceptions.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a new System.Exception with no message or inner exception, once per call.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNew]
		public static global::System.Exception Create(global::VL.Core.NodeContext @Node_Context)
        {
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			@Node_Context = @Node_Context.WithIsImmutable(false);
            var New_Out = new global::System.Exception();
            return New_Out;
        }

        /// <summary>
        /// Reads ExceptionUtils.UnspecifiedException instead of constructing, unlike Create, which
        /// builds a new exception each call.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Exception CreateDefault()
        {
            var UnspecifiedException_Out = VL.Lib.Control.ExceptionUtils.UnspecifiedException;
            return UnspecifiedException_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.DynamicEnumDefinition.Advanced
{
    /// <summary>
    /// Default for dynamic enum definitions.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns DummyDynamicEnumDefinition.Instance rather than building a definition.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::VL.Lib.Collections.DummyDynamicEnumDefinition CreateDefault()
        {
            var DummyDynamicEnumDefinition_Instance_Out = VL.Lib.Collections.DummyDynamicEnumDefinition.Instance;
            return DummyDynamicEnumDefinition_Instance_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.DynamicEnum.Advanced
{
    /// <summary>
    /// Definition lookup and default for dynamic enums.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Tries to view the definition of a dynamic enum as a
        /// ManualDynamicEnumDefinitionBase&lt;T&gt;. T must derive from that base over itself and
        /// have a parameterless constructor. The cast's value and success flag are returned as
        /// CastAs produces them.
        /// </summary>
        public static global::VL.Lib.Collections.ManualDynamicEnumDefinitionBase<T> TryGetManualDefinition<TWitness, T>(global::VL.Lib.Collections.IDynamicEnum @Input_In, out bool @Success_Out)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::VL.Lib.Collections.ManualDynamicEnumDefinitionBase<T>>
            where T : global::VL.Lib.Collections.ManualDynamicEnumDefinitionBase<T>, new()
        {
            TWitness CreateDefaultWitness = default;
            // A definition is made through the witness on every call, even when the cast below
            // succeeds.
            CreateDefaultWitness.CreateDefault(out var CreateDefault_Out);
            // EndUpdate is called on the witness-made definition before it reaches CastAs.
            CreateDefault_Out.EndUpdate();
            // Reading Definition on a null input throws NullReferenceException before any cast is
            // tried.
            var Definition_Out = @Input_In.Definition;
            // The definition is boxed to object for the cast, and the witness-made definition goes
            // in as the second argument to CastAs.
            VL.Lib.Primitive.Object.ObjectHelpers.CastAs<VL.Lib.Collections.ManualDynamicEnumDefinitionBase<T>>((object)Definition_Out, CreateDefault_Out, out var TryCastAs_Out, out bool TryCastAs_Success);
            // Success_Out is assigned on every path, as an out parameter must be, straight from
            // the cast's flag.
            @Success_Out = TryCastAs_Success;
            return TryCastAs_Out;
        }

        /// <summary>
        /// Default dynamic enum taken from DummyDynamicEnumEnum.CreateDefault and exposed through
        /// the IDynamicEnum interface.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::VL.Lib.Collections.IDynamicEnum CreateDefault()
        {
            var CreateDefault_Out = VL.Lib.Collections.DummyDynamicEnumEnum.CreateDefault();
			// Only upcasts to IDynamicEnum; the value itself is unchanged.
			global::VL.Lib.Collections.IDynamicEnum @return = CreateDefault_Out;
            return @return;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Tuple__8_Items.Advanced
{
    /// <summary>
    /// Default for eight-item tuples.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Requires the witness to implement IAdaptiveCreateDefault for every element type and
        /// builds a System.Tuple from one default per element.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Tuple<T1, T2, T3, T4, T5, T6, T7, T8> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7, T8>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T8>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>
        {
            // The out parameter's type selects which IAdaptiveCreateDefault<X> implementation each
            // call below uses.
            TWitness CreateDefaultWitness = default;
            // Element defaults are produced in order from T1 to T8, which is the order any side
            // effects of the witness occur in.
            CreateDefaultWitness.CreateDefault(out T1 Tuple2_1_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T2 Tuple2_2_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T3 Tuple2_3_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T4 Tuple2_4_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T5 Tuple2_5_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T6 Tuple2_6_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T7 Tuple2_7_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T8 Tuple2_8_CreateDefault_Out);
            // The eighth type argument fills System.Tuple's TRest slot, and that constructor
            // throws ArgumentException unless the eighth value is itself a tuple.
            var Tuple2_GroupBy_Out = new global::System.Tuple<T1, T2, T3, T4, T5, T6, T7, T8>(Tuple2_1_CreateDefault_Out, Tuple2_2_CreateDefault_Out, Tuple2_3_CreateDefault_Out, Tuple2_4_CreateDefault_Out, Tuple2_5_CreateDefault_Out, Tuple2_6_CreateDefault_Out, Tuple2_7_CreateDefault_Out, Tuple2_8_CreateDefault_Out);
            return Tuple2_GroupBy_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Tuple__7_Items.Advanced
{
    /// <summary>
    /// Default for seven-item tuples.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Fills a Tuple&lt;T1, T2, T3, T4, T5, T6, T7&gt; with one witness default per element,
        /// made at build time rather than later.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Tuple<T1, T2, T3, T4, T5, T6, T7> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>
        {
            TWitness CreateDefaultWitness = default;
            // The T2 default is produced before T1 and then T3 through T7 follow, so a witness
            // with side effects sees that order.
            CreateDefaultWitness.CreateDefault(out T2 Tuple2_2_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T1 Tuple2_1_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T3 Tuple2_3_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T4 Tuple2_4_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T5 Tuple2_5_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T6 Tuple2_6_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T7 Tuple2_7_CreateDefault_Out);
            // Constructor arguments run from T1 to T7 whatever order the defaults were made in.
            var Tuple2_GroupBy_Out = new global::System.Tuple<T1, T2, T3, T4, T5, T6, T7>(Tuple2_1_CreateDefault_Out, Tuple2_2_CreateDefault_Out, Tuple2_3_CreateDefault_Out, Tuple2_4_CreateDefault_Out, Tuple2_5_CreateDefault_Out, Tuple2_6_CreateDefault_Out, Tuple2_7_CreateDefault_Out);
            return Tuple2_GroupBy_Out;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Tuple__6_Items.Advanced
{
    /// <summary>
    /// Default for six-item tuples.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Element(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Builds a Tuple&lt;T1, T2, T3, T4, T5, T6&gt; from six witness defaults.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefault]
        public static global::System.Tuple<T1, T2, T3, T4, T5, T6> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>
        {
            TWitness CreateDefaultWitness = default;
            // Defaults are made in order from T1 to T6; constraint order plays no part in call
            // order.
            CreateDefaultWitness.CreateDefault(out T1 Tuple2_1_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T2 Tuple2_2_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T3 Tuple2_3_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T4 Tuple2_4_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T5 Tuple2_5_CreateDefault_Out);
            CreateDefaultWitness.CreateDefault(out T6 Tuple2_6_CreateDefault_Out);
            // Each element is stored once, and the tuple exposes it through read-only properties.
            var Tuple2_GroupBy_Out = new global::System.Tuple<T1, T2, T3, T4, T5, T6>(Tuple2_1_CreateDefault_Out, Tuple2_2_CreateDefault_Out, Tuple2_3_CreateDefault_Out, Tuple2_4_CreateDefault_Out, Tuple2_5_CreateDefault_Out, Tuple2_6_CreateDefault_Out);
            return Tuple2_GroupBy_Out;
        }
    }
}
