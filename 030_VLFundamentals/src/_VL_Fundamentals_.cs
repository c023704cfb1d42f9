/*
 * Registers this assembly's services with a VL factory and defines an application object that
 * holds no state and takes no inputs of its own. The initializer first initializes two other
 * assemblies, then registers a path for this one. Create and CreateDefault each build an instance
 * with a new identity and then run the matching setup method, which returns that same instance.
 * Update and Dispose only fetch the node context, and disposing through IDisposable first makes
 * the service registry current when no registry is current.
 */
using _VL_CoreLib_;
using _VL_Skia_;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model;

namespace _VL_Fundamentals_
{

    public sealed class UsbyBBMtTzrLaEFDqwerYWInitializer : AssemblyInitializer<UsbyBBMtTzrLaEFDqwerYWInitializer>
    {
        protected sealed override void RegisterServices(IVLFactory factory)
        {
            // Both dependency initializers run before this assembly's own path registration, so
            // their services are set up first.
            AssemblyInitializer<LMFQrbYrtQvO4pn4vSywS3Initializer>.Default.Init(factory);
            AssemblyInitializer<M1XXME8bUtmNxzMxVHhNawInitializer>.Default.Init(factory);

            CompilationHelper.RegisterPath(factory, "", "VL.Fundamentals");
            // The property is read only for the effect of reading it; its value is thrown away.
            var _ = factory.OnlyStaticServices;
        }
    }
}

namespace _VL_Fundamentals_.__auto
{
    #region VL.FundamentalsApplication [JrUifX9qzljPrVkNi05dgd]
    #pragma warning disable 1591 

    [Serializable, Element(Name = "VL.FundamentalsApplication", TracingId = 408722u, DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "JrUifX9qzljPrVkNi05dgd")]
    [Name("VL.FundamentalsApplication"), Category("Main"), Smell((SymbolSmell)8)]
    public sealed class VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd : PatchedObject, IDisposable
    {

        #pragma warning restore 1591 
        [CreateNew, Element(Name = "Create", DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "Q3FWHMfFHAqMgmjw21V1MD")]
        [Smell((SymbolSmell)8)]
        [return: Pin("Output", default(PinVisibility), true, default(PinGroupKind), 0)]
        public static VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd Create([Pin("Node Context", PinVisibility.Hidden, false, default(PinGroupKind), 0)] NodeContext Node_Context)
        {
            // Each call gets a fresh identity from NewIdentity, so two created instances never
            // share one.
            var instance = new VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd(Node_Context, NewIdentity());
            return instance.__Create__(Node_Context);
        }

        [CreateDefault, Element(Name = "CreateDefault")]
        [Smell((SymbolSmell)8)]
        [return: Pin("Output", default(PinVisibility), true, default(PinGroupKind), 0)]
        public static VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd CreateDefault()
        {
            // Without a caller, the shared NodeContext.Default stands in for the context that
            // Create receives as a pin.
            var instance = new VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd(NodeContext.Default, NewIdentity());
            return instance.__CreateDefault__();
        }

        #pragma warning disable 1591 

        [Element(Name = "Update", DocumentId = "UsbyBBMtTzrLaEFDqwerYW", PersistentId = "Qf15q4K5YAQM6W1QrhiV6V")]
        [Smell((SymbolSmell)8)]
        [return: Pin("Output", default(PinVisibility), true, default(PinGroupKind), 0)]
        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd Update()
        {
            // The context is fetched but not used, and the same instance is returned, so repeated
            // updates leave the object unchanged.
            this.__GetContext__();
       
            return this;
        }

        #pragma warning restore 1591 

        [Smell((SymbolSmell)8)]
        [return: Pin("Output", default(PinVisibility), true, default(PinGroupKind), 0)]
        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd __Create__([Pin("Node Context", PinVisibility.Hidden, false, default(PinGroupKind), 0)] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack is left, rather
            // than overflowing during deeply nested creation.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            
            return this;
        }
        

        [Smell((SymbolSmell)8)]
        [return: Pin("Output", default(PinVisibility), true, default(PinGroupKind), 0)]
        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd __CreateDefault__()
        {
            var _ = NodeContext.Default;
            return this;
        }

        public void Dispose()
        {
            this.__GetContext__();
        }

        /// <summary>
        /// Callers that hold the object as IDisposable come here; the using block ends the registry
        /// scope after the public Dispose has run.
        /// </summary>
        void IDisposable.Dispose() 
        {
            using (this.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }

        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd() { }
        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd(NodeContext context, uint identity) : base(context, identity) { }

        /// <summary>
        /// Copy constructor; copying is handled entirely by the base class.
        /// </summary>
        public VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd(VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd other) : base(other) { }

        /// <summary>
        /// The supplied values are ignored and the same instance is returned, since the type has no
        /// fields to change.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => __WITH__();

        
        internal VL_FundamentalsApplication_JrUifX9qzljPrVkNi05dgd __WITH__()
        {
            return this;
        }

    }
    #endregion VL.FundamentalsApplication [JrUifX9qzljPrVkNi05dgd]
    
}
