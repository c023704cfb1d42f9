/*
 * Registers the VL.IO.Pipes assembly with the VL runtime, supplies default-value factories for the
 * types its nodes use, and defines an application object with no state. The initializer lists the
 * assemblies this one depends on. The adaptive struct and the lookup class hand default creation
 * either to core library helpers or to each pipe type's own CreateDefault. The application class
 * builds new instances through Create or CreateDefault, each with a fresh identity. Its Update,
 * Dispose and copy helpers return the same instance unchanged.
 */
using global::System.Collections.Generic;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System;
using global::System.IO;
using global::VL.Core;
using global::VL.TPL.Dataflow;
using global::System.Threading.Tasks.Dataflow;
using global::System.Threading;
using global::System.Reactive;
using global::System.Threading.Tasks;
using global::System.Reactive.Linq;
using global::System.Reactive.Subjects;
using global::System.IO.Pipes;
using global::System;
using global::System.Threading.Tasks;
[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_IO_Pipes_.L3EMmzJBycQLG1OUIr10yAInitializer))]

namespace _VL_IO_Pipes_
{
    /// <summary>
    /// Assembly initializer named by the assembly attribute above. Its overrides add this
    /// assembly's dependencies and path, and otherwise defer to the base class.
    /// </summary>
    public sealed class L3EMmzJBycQLG1OUIr10yAInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<L3EMmzJBycQLG1OUIr10yAInitializer>
    {
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector)
        {
            // The Dataflow and CoreLib initializers are registered as dependencies of this
            // assembly, through their Default instances.
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<global::_VL_TPL_Dataflow_.Jnvr8qU0AivOmxtvG3QaPMInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<global::_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            // Adds a path entry for the VL.IO.Pipes package before the base class collects its own
            // dependencies.
            collector.AddPath("", "VL.IO.Pipes");
            base.CollectDependencies(collector);
        }

        /// <summary>
        /// Does nothing beyond the base configuration, so this assembly adds no services of its own
        /// to the app host.
        /// </summary>
        public sealed override void Configure(global::VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }

    /// <summary>
    /// Default-value factories for five types. Boolean, Int32 and Subject of Exception use the
    /// generic CreateDefault_Generic helper. The two IObservable types use the Reactive Observable
    /// CreateDefault. Each method writes into a local first, then copies that local to the out
    /// parameter.
    /// </summary>
    public struct __AdaptiveImplementations__L3EMmzJBycQLG1OUIr10yA : global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Boolean>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.IObservable<global::System.Reactive.Unit>>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.IObservable<global::System.Exception>>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Reactive.Subjects.Subject<global::System.Exception>>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Int32>
    {
        public static void CreateDefault(out global::System.Boolean Output_Out)
        {
            global::System.Boolean __Output_Out__;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Boolean>(out __Output_Out__);
            Output_Out = __Output_Out__;
        }

        public static void CreateDefault(out global::System.IObservable<global::System.Reactive.Unit> Output_Out)
        {
            global::System.IObservable<global::System.Reactive.Unit> __Output_Out__;
            __Output_Out__ = global::_VL_Reactive_.Reactive.Observable._Operations_.CreateDefault<global::System.Reactive.Unit>();
            Output_Out = __Output_Out__;
        }

        public static void CreateDefault(out global::System.IObservable<global::System.Exception> Output_Out)
        {
            global::System.IObservable<global::System.Exception> __Output_Out__;
            __Output_Out__ = global::_VL_Reactive_.Reactive.Observable._Operations_.CreateDefault<global::System.Exception>();
            Output_Out = __Output_Out__;
        }

        public static void CreateDefault(out global::System.Reactive.Subjects.Subject<global::System.Exception> Output_Out)
        {
            global::System.Reactive.Subjects.Subject<global::System.Exception> __Output_Out__;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Reactive.Subjects.Subject<global::System.Exception>>(out __Output_Out__);
            Output_Out = __Output_Out__;
        }

        public static void CreateDefault(out global::System.Int32 Output_Out)
        {
            global::System.Int32 __Output_Out__;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Int32>(out __Output_Out__);
            Output_Out = __Output_Out__;
        }
    }

    /// <summary>
    /// Resolves default instances of the pipe node types by calling each type's static
    /// CreateDefault. Nothing is built here directly.
    /// </summary>
    public static class __AdaptiveNodeLookup__L3EMmzJBycQLG1OUIr10yA
    {
        public static void CreateDefault(out global::_VL_IO_Pipes_.IO.Pipes.NamedPipeServer_C Output_Out)
        {
            Output_Out = global::_VL_IO_Pipes_.IO.Pipes.NamedPipeServer_C.CreateDefault();
        }

        public static void CreateDefault(out global::_VL_IO_Pipes_.IO.Pipes.NamedPipeClient_C Output_Out)
        {
            Output_Out = global::_VL_IO_Pipes_.IO.Pipes.NamedPipeClient_C.CreateDefault();
        }

        public static void CreateDefault(out global::_VL_IO_Pipes_.IO.Pipes.PipeReader_C Output_Out)
        {
            Output_Out = global::_VL_IO_Pipes_.IO.Pipes.PipeReader_C.CreateDefault();
        }

        public static void CreateDefault(out global::_VL_IO_Pipes_.IO.Pipes.WriteDataAsync_C Output_Out)
        {
            Output_Out = global::_VL_IO_Pipes_.IO.Pipes.WriteDataAsync_C.CreateDefault();
        }
    }
}

namespace _VL_IO_Pipes_.IO
{
    /// <summary>
    /// Application-level object for this document, marked internal. It holds no fields besides the
    /// construction guard, so all of its operations return either this or a new empty instance.
    /// </summary>
    [global::System.Serializable]
    [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
    [global::VL.Core.CompilerServices.NameAttribute("VL.IO.PipesApplication")]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "L3EMmzJBycQLG1OUIr10yA", PersistentId = "F3rA3F4QgAEW0rM8Pxzv80", Name = "VL.IO.PipesApplication")]
    [global::VL.Core.Import.CategoryAttribute("IO")]
    public sealed class VL_IO_PipesApplication_P : global::VL.Core.PatchedObject<VL_IO_PipesApplication_P>, global::System.IDisposable
    {
        /// <summary>
        /// Holds the instance that CreateDefault is building on the current thread. Because the
        /// field is thread-static, constructions on other threads never see each other's value.
        /// </summary>
        [global::System.ThreadStaticAttribute]
        private static global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P __instanceBeingConstructed__;

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [global::VL.Core.CompilerServices.CreateNewAttribute]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "L3EMmzJBycQLG1OUIr10yA", PersistentId = "Vs92UUUBftzMzAcdBPlriP", Name = "Create")]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P Create([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context) 
        {
            // Tags the incoming context with this document's ids before the instance is built, so
            // the new object carries that definition identity.
            Node_Context = Node_Context.WithDefinitionId("L3EMmzJBycQLG1OUIr10yA", "F3rA3F4QgAEW0rM8Pxzv80");
            // NewIdentity gives every created instance its own identity value.
            var result = new global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P(Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            // __Create__ only checks stack depth and then returns the same object, so Create
            // yields the instance constructed on the line above.
            return result.__Create__(Node_Context);
        }

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [global::VL.Core.CompilerServices.CreateDefaultAttribute]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P CreateDefault() 
        {
            // If CreateDefault is re-entered on this thread while an instance is still being
            // built, the half-built instance goes to ReportRecursive instead of recursing again.
            if (__instanceBeingConstructed__ != null)
            {
                return VL.AppServices.CompilationHelper.ReportRecursive<global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P>(__instanceBeingConstructed__);
            }
            try
            {
                // The assignment inside the expression records the instance before
                // __CreateDefault__ runs, which lets any re-entry during that call be detected. No
                // context is passed in, so the current root context is used.
                return (__instanceBeingConstructed__ = new VL_IO_PipesApplication_P(global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("L3EMmzJBycQLG1OUIr10yA", "F3rA3F4QgAEW0rM8Pxzv80"), global::VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Clearing the guard in finally covers both success and exceptions. Without it,
                // the next call on this thread would wrongly be reported as recursive.
                __instanceBeingConstructed__ = null;
            }
        }

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "L3EMmzJBycQLG1OUIr10yA", PersistentId = "NW5F5owcdtHNaOUGLtcsBv", Name = "Update")]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P Update() 
        {
            // Update has no inputs or state to refresh, so it returns the same instance.
            return this;
        }

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_PipesApplication_P __Create__([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context) 
        {
            // Throws InsufficientExecutionStackException when the stack is close to exhausted,
            // turning runaway nested creation into an exception.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [global::VL.Core.CompilerServices.NameAttribute("Dispose")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "L3EMmzJBycQLG1OUIr10yA", PersistentId = "DI5zvSgT011OnZjn0zv1gB", Name = "Dispose")]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P Dispose_() 
        {
            return this;
        }

        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_PipesApplication_P __CreateDefault__() 
        {
            return this;
        }

        /// <summary>
        /// The interface Dispose makes this object's app host current only if no host is current
        /// already. The using block disposes that frame after Dispose_ returns.
        /// </summary>
        void global::System.IDisposable.Dispose()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose_();
            }
        }

        /// <summary>
        /// Parameterless constructor: the base object is built without a node context or identity.
        /// </summary>
        public VL_IO_PipesApplication_P()
        {
        }

        public VL_IO_PipesApplication_P(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Copy constructor: copying is left entirely to the base class, since this class adds no
        /// fields.
        /// </summary>
        public VL_IO_PipesApplication_P(global::_VL_IO_Pipes_.IO.VL_IO_PipesApplication_P other) : base(other)
        {
        }

        /// <summary>
        /// Any supplied property values are ignored, because the class exposes no properties.
        /// __WITH__ then returns this, so no copy is made.
        /// </summary>
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<global::System.String, global::System.Object> values)
        {
            return __WITH__();
        }

        internal VL_IO_PipesApplication_P __WITH__()
        {
            return this;
        }

        /// <summary>
        /// Returns null for every key, because no readable properties exist.
        /// </summary>
        protected override object __ReadProperty__(global::System.String key)
        {
            return null;
        }
    }
}
