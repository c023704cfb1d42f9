/*
 * Registers the VL.TPL.Dataflow assembly with the VL runtime and supplies default-value factories
 * for the TPL Dataflow block, block-interface and options types, plus an application type that
 * holds no data. The initializer reports CoreLib as a dependency and adds a package path. The
 * static lookup class turns a request for a default of some Dataflow type into a call to CoreLib's
 * generic default helper. The application class only carries a node context and an identity
 * number. Its default factory keeps a thread-static marker so that a same-thread re-entry is
 * reported instead of recursing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Model;
using CategoryAttribute = VL.Core.Import.CategoryAttribute;
using NameAttribute = VL.Core.CompilerServices.NameAttribute;
using NodeContext = VL.Core.NodeContext;
using NodeSchemaAttribute = VL.Core.CompilerServices.NodeSchemaAttribute;
using SmellAttribute = VL.Core.Import.SmellAttribute;
using SymbolSmell = VL.Core.SymbolSmell;
[assembly: VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(_VL_TPL_Dataflow_.Jnvr8qU0AivOmxtvG3QaPMInitializer))]

#pragma warning disable 649
#pragma warning disable 169
#pragma warning disable 162
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 1572

namespace _VL_TPL_Dataflow_
{
    /// <summary>
    /// Reports this assembly's dependencies to the host's collector and adds no configuration of
    /// its own.
    /// </summary>
    public sealed class Jnvr8qU0AivOmxtvG3QaPMInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<Jnvr8qU0AivOmxtvG3QaPMInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Adds the shared Default instance of the CoreLib initializer, since every
            // CreateDefault overload below calls into CoreLib's primitive operations.
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            // Adds the VL.TPL.Dataflow path entry before the base class contributes its own
            // entries.
            collector.AddPath(@"", @"VL.TPL.Dataflow");
            base.CollectDependencies(collector);
        }

        /// <summary>
        /// Only forwards to the base configuration; no services or settings are registered here.
        /// </summary>
        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }

    /// <summary>
    /// Holds one CreateDefault overload per Dataflow type, and the compiler picks the overload from
    /// the type of the out parameter. Each overload asks CoreLib's CreateDefault_Generic for a
    /// default of exactly that closed type and hands it back unchanged, so the default for every
    /// type is decided in that single helper.
    /// </summary>
    public static class __AdaptiveNodeLookup__Jnvr8qU0AivOmxtvG3QaPM
    {
        public static void CreateDefault<TInput>(out ActionBlock<TInput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<ActionBlock<TInput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T>(out BatchBlock<T> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<BatchBlock<T>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T1, T2>(out BatchedJoinBlock<T1, T2> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<BatchedJoinBlock<T1, T2>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T1, T2, T3>(out BatchedJoinBlock<T1, T2, T3> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<BatchedJoinBlock<T1, T2, T3>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T>(out BroadcastBlock<T> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<BroadcastBlock<T>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T>(out BufferBlock<T> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<BufferBlock<T>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault(out DataflowBlockOptions Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<DataflowBlockOptions>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault(out ExecutionDataflowBlockOptions Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<ExecutionDataflowBlockOptions>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault(out GroupingDataflowBlockOptions Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<GroupingDataflowBlockOptions>(out var Default_Out);
            Output_Out = Default_Out;
        }

        /// <summary>
        /// For interface types such as IDataflowBlock, the helper is asked for a default of the
        /// interface itself rather than of any concrete block type.
        /// </summary>
        public static void CreateDefault(out IDataflowBlock Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<IDataflowBlock>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TInput, TOutput>(out IPropagatorBlock<TInput, TOutput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<IPropagatorBlock<TInput, TOutput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TOutput>(out IReceivableSourceBlock<TOutput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<IReceivableSourceBlock<TOutput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TOutput>(out ISourceBlock<TOutput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<ISourceBlock<TOutput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TInput>(out ITargetBlock<TInput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<ITargetBlock<TInput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T1, T2>(out JoinBlock<T1, T2> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<JoinBlock<T1, T2>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T1, T2, T3>(out JoinBlock<T1, T2, T3> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<JoinBlock<T1, T2, T3>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TInput, TOutput>(out TransformBlock<TInput, TOutput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<TransformBlock<TInput, TOutput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<TInput, TOutput>(out TransformManyBlock<TInput, TOutput> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<TransformManyBlock<TInput, TOutput>>(out var Default_Out);
            Output_Out = Default_Out;
        }

        public static void CreateDefault<T>(out WriteOnceBlock<T> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<WriteOnceBlock<T>>(out var Default_Out);
            Output_Out = Default_Out;
        }
    }
}

namespace _VL_TPL_Dataflow_.TPL.Dataflow
{
    /// <summary>
    /// Pseudo-class created to represent the patch VL.TPL.DataflowApplication
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = @"Jnvr8qU0AivOmxtvG3QaPM", PersistentId = @"BcrGFkIGhHBORuRMJYLpET", Name = @"VL.TPL.DataflowApplication")]
    [NameAttribute(@"VL.TPL.DataflowApplication")]
    [CategoryAttribute(@"TPL.Dataflow")]
    [SmellAttribute((SymbolSmell)8)]
    public sealed class VL_TPL_DataflowApplication_P : VL.Core.PatchedObject<VL_TPL_DataflowApplication_P>, System.IDisposable
    {
        /// <summary>
        /// Marks the instance that CreateDefault is building on the current thread. Because the
        /// field is ThreadStatic, a construction on another thread never trips the re-entry check;
        /// null means nothing is under construction on this thread.
        /// </summary>
        [ThreadStatic]
        private static VL_TPL_DataflowApplication_P __instanceBeingConstructed__;

        /// <summary>
        /// Create new instance of VL_TPL_DataflowApplication_P. Call Dispose when done.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = @"Jnvr8qU0AivOmxtvG3QaPM", PersistentId = @"IgghMcm6uxpNvcbesg2BtK", Name = @"Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [SmellAttribute((SymbolSmell)12)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_TPL_DataflowApplication_P Create([VL.Core.Import.PinAttribute(Name = @"Node Context", Visibility = VL.Model.PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // Stamps the caller's context with this type's document id and element id before the
            // new instance captures that context.
            Node_Context = Node_Context.WithDefinitionId(@"Jnvr8qU0AivOmxtvG3QaPM", @"BcrGFkIGhHBORuRMJYLpET");
            // NewIdentity supplies the identity number that is passed to the base PatchedObject
            // constructor together with the stamped context.
            var instance = new VL_TPL_DataflowApplication_P(Node_Context, NewIdentity());
            // Finishes through __Create__, which checks the stack depth and returns this same
            // instance.
            return instance.__Create__(Node_Context);
        }

        /// <summary>
        /// Create new instance of VL_TPL_DataflowApplication_P using default dependency implementations. Call Dispose when done.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = @"CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [SmellAttribute((SymbolSmell)12)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_TPL_DataflowApplication_P CreateDefault()
        {
            // A non-null marker means CreateDefault was re-entered on this thread while an
            // instance was still being built. Instead of recursing, the half-built instance is
            // handed to ReportRecursive and its result is returned as-is.
            if (__instanceBeingConstructed__ != null)
                return VL.AppServices.CompilationHelper.ReportRecursive<VL_TPL_DataflowApplication_P>(__instanceBeingConstructed__);

            try
            {
                // No caller context exists on this path, so the current root context is used,
                // stamped with the same ids that Create applies.
                var instance = new VL_TPL_DataflowApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId(@"Jnvr8qU0AivOmxtvG3QaPM", @"BcrGFkIGhHBORuRMJYLpET"), NewIdentity());
                __instanceBeingConstructed__ = instance;
                return instance.__CreateDefault__();
            }
            finally
            {
                // Cleared in finally so that an exception thrown during construction does not
                // leave the marker set, which would make every later CreateDefault call on this
                // thread look recursive.
                __instanceBeingConstructed__ = null;
            }
        }

        /// <summary>
        /// [Obsolete] Retains object instance for object identity lifetime management
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = @"Jnvr8qU0AivOmxtvG3QaPM", PersistentId = @"EWCTveoZhKlNs0prjFvtSw", Name = @"Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [SmellAttribute((SymbolSmell)12)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_TPL_DataflowApplication_P Update()
        {
            // Returns the same instance unchanged in every case, since the class has no state to
            // update.
            return this;
        }

        [SmellAttribute((SymbolSmell)12)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_TPL_DataflowApplication_P __Create__([VL.Core.Import.PinAttribute(Name = @"Node Context", Visibility = VL.Model.PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is close to exhausted, so
            // runaway nested creation becomes a catchable error rather than a stack overflow that
            // ends the process.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [SmellAttribute((SymbolSmell)12)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_TPL_DataflowApplication_P __CreateDefault__()
        {
            // Unlike __Create__, this path runs no stack check and returns the instance at once;
            // re-entry on this path is caught by the marker in CreateDefault.
            return this;
        }

        /// <summary>
        /// Release references to dependencies
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// This explicit interface method is what using blocks and other IDisposable callers reach.
        /// It runs the public Dispose inside the scope returned by MakeCurrentIfNone, so this
        /// object's app host is made current for the call only when no host is current already.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using (__GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// Parameterless constructor that does no initialization of its own.
        /// </summary>
        public VL_TPL_DataflowApplication_P()
        {
        }

        /// <summary>
        /// Main constructor used by both factories; the context and identity go straight to the
        /// base class.
        /// </summary>
        public VL_TPL_DataflowApplication_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Copy constructor that delegates to the base copy; this class declares no instance fields
        /// of its own that would need copying.
        /// </summary>
        public VL_TPL_DataflowApplication_P(VL_TPL_DataflowApplication_P other) : base(other)
        {
        }

        /// <summary>
        /// The type exposes no properties, so the supplied values are ignored and the current
        /// instance is returned instead of a modified copy.
        /// </summary>
        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }

        internal VL_TPL_DataflowApplication_P __WITH__()
        {
            return this;
        }

        /// <summary>
        /// No keys are defined, so every key, including null or an unknown name, falls to the
        /// default branch and yields null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
                default:
                    return null;
            }
        }
    }
}
#pragma warning restore
