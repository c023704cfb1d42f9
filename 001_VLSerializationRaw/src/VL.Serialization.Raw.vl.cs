/*
 * Declares a hidden application type for the Serialization.Raw category, plus two generic
 * operations that turn a value into bytes and back by forwarding to RawSerialization. An assembly
 * attribute points at SerializationRawInitializer, which adds a dependency path and otherwise
 * defers to its base class. The application type holds no state, so its lifecycle members only
 * return the same instance. Its Create path tags the node context with definition ids before
 * constructing, while CreateDefault uses a thread-static field to detect re-entrant construction.
 * Warning 109 is disabled so members declared with an unneeded `new` modifier compile without that
 * warning.
 */
#pragma warning disable 109
using System;
[assembly: VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(_VL_Serialization_Raw_.SerializationRawInitializer))]

namespace _VL_Serialization_Raw_
{
    /// <summary>
    /// Runs when the assembly loads, because the assembly-level attribute above names this type as
    /// its initializer.
    /// </summary>
    public sealed class SerializationRawInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<SerializationRawInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Adds the package's own path to the collector and then lets the base class collect
            // the rest.
            collector.AddPath("", @"VL.Serialization.Raw");
            base.CollectDependencies(collector);
        }

        /// <summary>
        /// Configure adds nothing of its own; all app host setup comes from the base class.
        /// </summary>
        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}

namespace _VL_Serialization_Raw_.Serialization.Raw
{
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "ElNAZaAK8PGON9DzXjEceW", PersistentId = "ShlYhC3yfvSF2A0sj1Iad1", Name = "VL.Serialization.RawApplication")]
    [VL.Core.CompilerServices.NameAttribute("VL.Serialization.RawApplication")]
    [VL.Core.Import.CategoryAttribute("Serialization.Raw")]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
    public sealed class VL_Serialization_RawApplication_P : VL.Core.PatchedObject<VL_Serialization_RawApplication_P>, System.IDisposable
    {
        /// <summary>
        /// Being thread-static, each thread tracks only its own construction in progress, so
        /// parallel CreateDefault calls on different threads do not see each other as recursion.
        /// </summary>
        [System.ThreadStatic()]
        static VL_Serialization_RawApplication_P __instanceBeingConstructed__;

        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "ElNAZaAK8PGON9DzXjEceW", PersistentId = "KYEi9c19xBXObKDuQ0v5eM", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_Serialization_RawApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // The context is stamped with the definition ids before construction, so the new
            // instance is created with the tagged context rather than the caller's one.
            Node_Context = Node_Context.WithDefinitionId("ElNAZaAK8PGON9DzXjEceW", "ShlYhC3yfvSF2A0sj1Iad1");
            var __patched_instance_0 = new VL_Serialization_RawApplication_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return __patched_instance_0.__Create__(Node_Context);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_Serialization_RawApplication_P CreateDefault()
        {
            // A non-null field means a CreateDefault call is already running on this thread. The
            // current instance goes to ReportRecursive instead of starting another construction
            // that could recurse without end.
            if (__instanceBeingConstructed__ != null)
            {
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            }
            try
            {
                return (__instanceBeingConstructed__ = new VL_Serialization_RawApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("ElNAZaAK8PGON9DzXjEceW", "ShlYhC3yfvSF2A0sj1Iad1"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Cleared in finally so that a throwing constructor or __CreateDefault__ does not
                // leave later calls on this thread looking recursive.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "ElNAZaAK8PGON9DzXjEceW", PersistentId = "KH7sg72BQxsNDUplh8qeNp", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_RawApplication_P Update()
        {
            // There is no state to advance, so each update returns the same instance.
            return this;
        }

        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_RawApplication_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // turning very deep nesting into a catchable exception instead of a stack overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

            return this;
        }

        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_RawApplication_P __CreateDefault__()
        {

            return this;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Makes this object's app host current only if none is current, for the duration of the
        /// call, then runs the public Dispose, which is empty.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using (var f = __GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }

        public VL_Serialization_RawApplication_P()
        {
        }

        public VL_Serialization_RawApplication_P(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }

        public VL_Serialization_RawApplication_P(VL_Serialization_RawApplication_P other) : 
                base(other)
        {
        }

        /// <summary>
        /// The values dictionary is ignored because the type has no properties to change, so the
        /// same instance comes back.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return this.__WITH__();
        }

        internal VL_Serialization_RawApplication_P __WITH__()
        {
            return this;
        }

        /// <summary>
        /// Returns null for every key, since there are no properties to read.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            return null;
        }
    }

    /// <summary>
    /// Both wrappers carry an aggressive-inlining hint to the JIT and hand their result back
    /// through an out parameter.
    /// </summary>
    public static class _Operations_
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "ElNAZaAK8PGON9DzXjEceW", PersistentId = "KBxjHythvXrPqznd07Jpw4", Name = "Deserialize")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        public static void Deserialize<T>([VL.Core.Import.PinAttribute(Name = "Input")] System.ReadOnlyMemory<byte> Input_In, [VL.Core.Import.PinAttribute(Name = "Result")] out T Result_Out)
        {
            // The bytes pass straight through. What happens on empty or malformed input is decided
            // by RawSerialization.Deserialize, not here.
            T __result__ = VL.Serialization.Raw.RawSerialization.Deserialize<T>(Input_In);

            Result_Out = __result__;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "ElNAZaAK8PGON9DzXjEceW", PersistentId = "JsZoyPT3IU9OQgRhPGMBZQ", Name = "Serialize")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        public static void Serialize<T>([VL.Core.Import.PinAttribute(Name = "Input")] T Input_In, [VL.Core.Import.PinAttribute(Name = "Result")] out System.ReadOnlyMemory<byte> Result_Out)
        {
            // Whatever memory RawSerialization.Serialize returns is handed to the caller
            // unchanged.
            System.ReadOnlyMemory<byte> __result__ = VL.Serialization.Raw.RawSerialization.Serialize<T>(Input_In);

            Result_Out = __result__;
        }
    }
}
