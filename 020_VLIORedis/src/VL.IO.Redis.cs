/*
 * Sets up the VL.IO.Redis assembly and a small application object. At startup, the assembly-level
 * initializer registers five other initializers and a path entry, then hands off to its base. A
 * static helper class gives node-style wrappers: equality and bitwise operators for
 * StackExchange.Redis When values, and CreateDefault overloads for ConfigurationOptions,
 * ConnectionMultiplexer and When, each returning its result through an out parameter. The
 * application class holds no state. Create and CreateDefault build an instance with a fresh
 * identity, while Update, __WITH__ and disposal leave it as it is.
 */
[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_VL_IO_Redis_.Ue6cgWOSUacNlzkfJUktD5Initializer))]

namespace _VL_IO_Redis_
{
    #pragma warning disable 1591

    /// <summary>
    /// The initializer passes its own type as the generic argument of PatchedAssemblyInitializer,
    /// which ties the base class's members to this exact class.
    /// </summary>
    public sealed class Ue6cgWOSUacNlzkfJUktD5Initializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<Ue6cgWOSUacNlzkfJUktD5Initializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Each dependency is the Default member of AssemblyInitializer<T> for another
            // initializer type, so this file refers to those initializers and does not construct
            // them.
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_.IO.Redis.Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<VL.Lib.VL_CoreLib_Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<VL.Lib.VL_Core_Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_Serialization_FSPickler_.FlDNYiCFGIPLJgVMSmQnyVInitializer>.Default);
            // Adds the VL.IO.Redis path entry. It is added together with the dependencies, before
            // the base call.
            collector.AddPath("", "VL.IO.Redis");
            // The base call comes after all entries added here, so base collection runs once this
            // initializer's own dependencies are already in the collector.
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            // Configure adds nothing of its own and only forwards the app host to the base.
            base.Configure(appHost);
        }
    }

    public static class __AdaptiveNodeLookup__Ue6cgWOSUacNlzkfJUktD5
    {
        /// <summary>
        /// Compares two When values by equality. The result is written through the out parameter
        /// instead of being returned.
        /// </summary>
        public static void OperatorEquals(StackExchange.Redis.When Input_In, StackExchange.Redis.When Input_2_In, out bool Result_Out)
        {
            var Input = Input_In;
            var Input_2 = Input_2_In;
            bool Result = Input == Input_2;
            Result_Out = Result;
        }
        /// <summary>
        /// Inequality is the exact negation of OperatorEquals for the same pair of inputs.
        /// </summary>
        public static void NE(StackExchange.Redis.When Input_In, StackExchange.Redis.When Input_2_In, out bool Result_Out)
        {
            var Input = Input_In;
            var Input_2 = Input_2_In;
            bool Result = Input != Input_2;
            Result_Out = Result;
        }
        /// <summary>
        /// Combines the underlying integer values of the two When arguments bit by bit. The result
        /// can be a number that matches none of the enum's named members.
        /// </summary>
        public static void OperatorBitwiseOr(StackExchange.Redis.When Input_In, StackExchange.Redis.When Input_2_In, out StackExchange.Redis.When Output_Out)
        {
            var Input = Input_In;
            var Input_2 = Input_2_In;
            StackExchange.Redis.When Output = Input | Input_2;
            Output_Out = Output;
        }
        public static void OperatorBitwiseAnd(StackExchange.Redis.When Input_In, StackExchange.Redis.When Input_2_In, out StackExchange.Redis.When Output_Out)
        {
            var Input = Input_In;
            var Input_2 = Input_2_In;
            StackExchange.Redis.When Output = Input & Input_2;
            Output_Out = Output;
        }
        /// <summary>
        /// Exclusive-or of two equal values always gives 0, the enum's default value.
        /// </summary>
        public static void OperatorBitwiseExclusiveOr(StackExchange.Redis.When Input_In, StackExchange.Redis.When Input_2_In, out StackExchange.Redis.When Output_Out)
        {
            var Input = Input_In;
            var Input_2 = Input_2_In;
            StackExchange.Redis.When Output = Input ^ Input_2;
            Output_Out = Output;
        }
        /// <summary>
        /// Overload resolution picks the CreateDefault variant by the type of the out parameter.
        /// Each variant passes that type on to CreateDefault_Generic, which decides what value
        /// comes back.
        /// </summary>
        public static void CreateDefault(out StackExchange.Redis.ConfigurationOptions Output_Out)
        {
            StackExchange.Redis.ConfigurationOptions Output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic(out Output);
            Output_Out = Output;
        }
        public static void CreateDefault(out StackExchange.Redis.ConnectionMultiplexer Output_Out)
        {
            StackExchange.Redis.ConnectionMultiplexer Output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic(out Output);
            Output_Out = Output;
        }
        public static void CreateDefault(out StackExchange.Redis.When Output_Out)
        {
            StackExchange.Redis.When Output;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic(out Output);
            Output_Out = Output;
        }
    }
}

namespace _VL_IO_Redis_.IO.Redis
{
    #pragma warning restore 1591

    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Ue6cgWOSUacNlzkfJUktD5", PersistentId = "UCc2b5KP8A4WsQWhr1iYUE", Name = "VL.IO.RedisApplication")]
    [VL.Core.CompilerServices.Name("VL.IO.RedisApplication")]
    [VL.Core.Import.CategoryAttribute("IO.Redis")]
    [global::System.Serializable]
    [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
    public sealed class VL_IO_RedisApplication_P : VL.Core.PatchedObject<VL_IO_RedisApplication_P>, global::System.IDisposable
    {
        /// <summary>
        /// ThreadStatic gives every thread its own copy of this field. Recursion detection in
        /// CreateDefault therefore only sees construction happening on the same thread.
        /// </summary>
        [global::System.ThreadStatic]
        static VL_IO_RedisApplication_P __instanceBeingConstructed__;

        
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Ue6cgWOSUacNlzkfJUktD5", PersistentId = "Hf7aaWGRtg7MzCknmXucCr", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_IO_RedisApplication_P Create([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)]global::VL.Core.NodeContext Node_Context)
        {
            // Rewrite preserved node context
            Node_Context = Node_Context.WithDefinitionId("Ue6cgWOSUacNlzkfJUktD5", "UCc2b5KP8A4WsQWhr1iYUE");
            // Every call gets a new identity from PatchedObject.NewIdentity, so two Create calls
            // never share one.
            var __this___ = new VL_IO_RedisApplication_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return __this___.__Create__(Node_Context);
        }

        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_IO_RedisApplication_P CreateDefault()
        {
            
            // Check for recursion
            if (__instanceBeingConstructed__ != null)
            {
                // If CreateDefault is entered again while an instance is still being built on this
                // thread, the nested call returns whatever ReportRecursive gives for that instance
                // and does not build a second one.
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            }
            try
            {
                // The assignment inside the expression sets the guard before __CreateDefault__
                // runs, so a nested CreateDefault during that call sees it. The context is the
                // current root with the same definition ids that Create uses.
                return (__instanceBeingConstructed__ = new VL_IO_RedisApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("Ue6cgWOSUacNlzkfJUktD5", "UCc2b5KP8A4WsQWhr1iYUE"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // The guard is cleared in finally, so an exception during construction cannot stop
                // later CreateDefault calls on this thread.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Ue6cgWOSUacNlzkfJUktD5", PersistentId = "JXOO8sA9w5eNwr3t3cnASP", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_RedisApplication_P Update()
        {
            // Update has nothing to refresh and returns the same instance.
            return this;
        }

        [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_RedisApplication_P __Create__([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)]global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack runs low. This turns very
            // deep recursive creation into an exception that can be caught, instead of a stack
            // overflow that ends the process.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

            return this;
        }

        [global::VL.Core.Import.SmellAttribute((global::VL.Core.SymbolSmell)8)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_RedisApplication_P __CreateDefault__()
        {
            return this;
        }

        
        /// <summary>
        /// The public Dispose releases nothing, since the class owns no resources.
        /// </summary>
        public void Dispose() { }
        
        void global::System.IDisposable.Dispose()
        {
            // The explicit interface version makes the app host current only when none is, then
            // runs Dispose inside that scope. The using restores the previous state afterwards.
            using (__GetAppHost__().MakeCurrentIfNone())
                Dispose();
        }

        public VL_IO_RedisApplication_P() : base() { }

        /// <summary>
        /// Creates a view towards this document. Used for refactoring support only.
        /// Use VL_IO_RedisApplication_P.Create instead.
        /// </summary>
        public VL_IO_RedisApplication_P(global::VL.Core.NodeContext context, uint identity) : base(context, identity) { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public VL_IO_RedisApplication_P(VL_IO_RedisApplication_P other) : base(other)
        {
        }

        /// <summary>
        /// The protected interface for <see cref="With" />.
        /// </summary>
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // The values dictionary is ignored. Because there are no properties to change, this
            // returns the same instance.
            return __WITH__();
        }

        
        /// <summary>
        /// The type-safe version to create a new instance.
        /// </summary>
        internal VL_IO_RedisApplication_P __WITH__()
        {
            return this;
        }

        protected override object __ReadProperty__(string key)
        {
            // The switch has no cases, so every key, including unknown ones, falls to default.
            switch (key)
            {
                default:
                    // Null is the result for any key, because the class exposes no readable
                    // properties.
                    return null;
            }
        }
    }
}
