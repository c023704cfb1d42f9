/*
 * Starts a Windows Forms host around an application object that does no work of its own, and
 * registers the services that object's assembly relies on. Main gives the host two callbacks: one
 * that creates the application from a context, and one that calls Update on it. Create and
 * CreateDefault both get the shared Factory, which wraps a fresh Impl in a Proxy. Proxy calls
 * forward to that Impl and keep the same proxy as long as the Impl returns itself. A separate
 * struct supplies default values for streams, textures and ints.
 */
using System.Runtime.CompilerServices;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_VL_Stride_Extensions_.RluDKLnnEijN55muv44UsZInitializer))]

internal sealed class Program
{
    /// <summary>
    /// Windows Forms expects its UI thread to run in a single-threaded COM apartment.
    /// </summary>
    [System.STAThreadAttribute()]
    public static void Main()
    {
        // The first lambda builds the application from the host's context. The second is what the
        // host calls to advance it, which here only means calling Update.
        using (var app = new VL.App.WindowsForms.WindowsFormsAppHost<_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ>(
            c => _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Create(c),
            s => s.Update()))
        {
            // When Run returns, leaving the using block disposes the host.
            app.Run();
        }
    }
}

namespace _VL_Stride_Extensions_
{
    /// <summary>
    /// Runs when the assembly is initialized and registers services into the factory it is given.
    /// </summary>
    public sealed class RluDKLnnEijN55muv44UsZInitializer : VL.Core.CompilerServices.AssemblyInitializer<RluDKLnnEijN55muv44UsZInitializer>
    {
        protected sealed override void RegisterServices(VL.Core.IVLFactory factory)
        {
            // The two dependency initializers run on the same factory before this assembly's own
            // path is registered.
            global::_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer.Default.Init(factory);
            global::_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer.Default.Init(factory);
            // Registers a fixed absolute directory with the factory.
            VL.Core.CompilationHelper.RegisterPath(factory, @"C:\Users\exampleuser\Downloads\RenderTextureArray");
        
        }
    }

    /// <summary>
    /// Gives one default value per supported type, one method per IAdaptiveCreateDefault interface.
    /// The overload is picked by the type of the out parameter.
    /// </summary>
    public struct __AdaptiveImplementations__RluDKLnnEijN55muv44UsZ
        : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        , global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::Stride.Graphics.Texture>
        , global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<int>
    {
        public void CreateDefault(out global::System.IO.Stream Output_Out)
        {
            // Stream uses a stream-specific helper, while Texture and int below go through the
            // generic helper.
            var outputOut = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            Output_Out = outputOut;
        }

        public void CreateDefault(out global::Stride.Graphics.Texture Output_Out)
        {
            global::_CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic(out global::Stride.Graphics.Texture outputOut);
            Output_Out = outputOut;
        }

        public void CreateDefault(out int Output_Out)
        {
            global::_CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic(out int outputOut);
            Output_Out = outputOut;
        }
    }
}

namespace _VL_Stride_Extensions_.Stride
{
    /// <summary>
    /// The abstract face of the application. Behavior lives in the private Impl, and callers get a
    /// Proxy around it.
    /// </summary>
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 317507u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "MjBorREgpgJMkfTQ43KHlQ", Name = "VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ")]
    public abstract class VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ : VL.Core.VLObject, global::System.IDisposable
    {

        /// <summary>
        /// Set by the Proxy constructor so the wrapped Impl points back at its proxy. NonSerialized
        /// keeps that back-reference out of serialized data.
        /// </summary>
        [System.NonSerializedAttribute()]
        protected VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __SELF__;

        public abstract VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __Create__(VL.Core.NodeContext Node_Context);

        public abstract VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ Update();

        public abstract VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __CreateDefault__();

        public VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ(VL.Core.NodeContext context, uint identity)
            : base(context, identity)
        { }

        protected VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ(VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ other)
            : base((VL.Core.VLObject)other)
        { }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ Create(VL.Core.NodeContext Node_Context)
        {
            // Trace: Current.Value is the Factory. New builds a Proxy around an Impl with a fresh
            // identity. Proxy.__Create__ forwards to Impl.__Create__, which returns the Impl
            // itself, so WithTarget hands back that same Proxy.
            return VL.Core.ProxyFactory<VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Factory>.Current.Value.New(Node_Context, VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ CreateDefault()
        {
            // Same path as Create, but with the default node context and __CreateDefault__ in
            // place of __Create__.
            return VL.Core.ProxyFactory<VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Factory>.Current.Value.New(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }

        void global::System.IDisposable.Dispose()
        {
            // Makes this object's service registry current only if none is current yet, so the
            // abstract Dispose always runs with a registry available. The subscription ends when
            // the block exits.
            using (VL.Core.ServiceRegistry.CurrentSubscription subscription = this.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }

        public abstract void Dispose();

        [global::System.SerializableAttribute()]
        [VL.Core.CompilerServices.PrivateImplAttribute()]
        private sealed class Impl : _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ
        {
            public Impl(VL.Core.NodeContext __context__, uint __identity__)
                : base(__context__, __identity__)
            { }

            internal Impl(_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Impl other)
                : base((_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ)other)
            { }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ Update()
            {
                return this;
            }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __Create__(VL.Core.NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException if the thread's stack is close to
                // running out, instead of overflowing it.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                return this;
            }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __CreateDefault__()
            {
                return this;
            }

            internal global::_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __WITH__()
            {
                return this;
            }

            /// <summary>
            /// The requested values are ignored, because there are no fields to change.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                return this.__WITH__();
            }

            public override void Dispose()
            { }
        }

        [global::System.SerializableAttribute()]
        [VL.Core.CompilerServices.ProxyImplAttribute()]
        public sealed class Proxy : _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ, VL.Core.IProxy
        {
            [global::System.NonSerializedAttribute()]
            private VL.Core.ProxyFactory factory;
            private _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ target;
            private bool isDisposed = false;

            public Proxy(VL.Core.ProxyFactory factory, _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ value)
                : base(value.Context, value.Identity)
            {
                this.factory = factory;
                this.target = value;
                // The target's back-reference is set before the proxy is registered, so the
                // registered proxy is already linked.
                target.__SELF__ = this;
                // Each new Proxy registers itself, including the ones that WithTarget creates.
                factory.Register(this);
            }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __Create__(VL.Core.NodeContext Node_Context)
            {
                return this.WithTarget(target.__Create__(Node_Context));
            }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ Update()
            {
                return this.WithTarget(target.Update());
            }

            public override _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ __CreateDefault__()
            {
                return this.WithTarget(target.__CreateDefault__());
            }

            private _VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ WithTarget(_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ value)
            {
                // If target.Update() returns target, the result is this proxy. If it returns
                // another instance, a new Proxy wraps it and registers it with the same factory.
                return object.ReferenceEquals(value, target) ? (Proxy)this : new Proxy(this.factory, value);
            }

            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                // The target builds the changed copy, and WithTarget decides whether a new proxy
                // is needed.
                return WithTarget((_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ)target.__With__(values));
            }

            public override void Dispose()
            {
                // The flag is set before the target is disposed, so IsDisposed reads true even if
                // target.Dispose throws.
                isDisposed = true;
                target.Dispose();
            }

            VL.Core.IVLObject VL.Core.IProxy.Target
            {
                get { return this.target; }
                // The setter casts the value, so an object of a non-matching type throws
                // InvalidCastException.
                set { this.target = (_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ)value; }
            }

            VL.Core.ProxyFactory VL.Core.IProxy.Factory
            {
                get { return this.factory; }
                set { this.factory = value; }
            }

            bool VL.Core.IProxy.IsDisposed
            {
                get { return this.isDisposed; }
            }
        }

        /// <summary>
        /// Creates proxies for this application type. Create and CreateDefault reach it through
        /// ProxyFactory's Current.
        /// </summary>
        public class Factory
            : VL.Core.ProxyFactory<_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Factory>
        {
            public override global::System.Type GetTargetType()
            {
                // Reports Impl, not Proxy, as the concrete type behind the proxies.
                return typeof(_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Impl);
            }

            public virtual VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ New(VL.Core.NodeContext context, uint identity)
            {
                // Each call pairs a new Impl with a new Proxy. The Proxy constructor links them
                // and registers the proxy.
                return new VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ.Proxy(this, new Impl(context, identity));
            }

            public override VL.Core.IProxy Wrap(object target)
            {
                // Wraps an existing target without creating an Impl. A target that is not this
                // application type throws InvalidCastException.
                return new Proxy(this, (_VL_Stride_Extensions_.Stride.VL_Stride_ExtensionsApplication_MjBorREgpgJMkfTQ43KHlQ)target);
            }
        }
    }
}
