/*
 * Wraps an application object that does nothing on create, update or dispose behind a proxy layer.
 * Create and CreateDefault ask the current Factory for a new Proxy around a fresh Impl, then call
 * __Create__ or __CreateDefault__ on it. The Proxy forwards each call to its target and keeps
 * returning itself while the target returns the same instance. A different returned instance gets
 * a new Proxy.
 */
namespace _VL_Stride_ProjectorTools_
{
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 281249u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "TmAgqXx8AF7PS05aZkQYMV")]
    public abstract class ProjectorToolsApplication : global::VL.Core.VLObject, global::System.IDisposable
    {
        /// <summary>
        /// __SELF__ holds the proxy that wraps an Impl, and the Proxy constructor sets it.
        /// </summary>
        protected ProjectorToolsApplication __SELF__; public abstract ProjectorToolsApplication __Create__(VL.Core.NodeContext Node_Context); public abstract ProjectorToolsApplication Update(); public abstract ProjectorToolsApplication __CreateDefault__(); public abstract void Dispose(); public ProjectorToolsApplication(VL.Core.NodeContext context, uint identity) : base(context, identity) { }
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        public static ProjectorToolsApplication Create(VL.Core.NodeContext Node_Context) {
            return global::VL.Core.ProxyFactory<ProjectorToolsApplication.Factory>.Current.Value.New(Node_Context, global::VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static ProjectorToolsApplication CreateDefault() {
            return global::VL.Core.ProxyFactory<ProjectorToolsApplication.Factory>.Current.Value.New(global::VL.Core.NodeContext.Current, global::VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }
        /// <summary>
        /// Makes this object's node context current before running the abstract Dispose, so
        /// disposal runs under its own context.
        /// </summary>
        void System.IDisposable.Dispose() { base.__GetContext__().MakeCurrent(); this.Dispose(); }
        [global::System.SerializableAttribute()]
        [VL.Core.CompilerServices.PrivateImplAttribute()]
        sealed class Impl : ProjectorToolsApplication
        {
            public Impl(VL.Core.NodeContext __context__, uint __identity__) : base(__context__, __identity__) { }
            /// <summary>
            /// Impl holds no fields, so the values are ignored and the same instance comes back.
            /// </summary>
            protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) { return __WITH__(); }
            internal ProjectorToolsApplication.Impl __WITH__() { var __context__ = base.__GetContext__(); var isImmutable = __context__.IsImmutable; return this; }
            public override ProjectorToolsApplication __Create__(VL.Core.NodeContext Node_Context) {
                // Throws InsufficientExecutionStackException when too little stack remains, rather
                // than overflowing.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                return this;
            }
            public override ProjectorToolsApplication Update() { return this; }
            public override ProjectorToolsApplication __CreateDefault__() { return this; }
            public override void Dispose() { }
        }
        [global::System.SerializableAttribute()]
        public sealed class Proxy : ProjectorToolsApplication, global::VL.Core.IProxy
        {
            ProjectorToolsApplication target; bool isDisposed;
            /// <summary>
            /// The proxy reuses the target's context and identity, so both report the same
            /// Identity, and it points the target's __SELF__ back at itself.
            /// </summary>
            public Proxy(ProjectorToolsApplication value) : base(value.Context, value.Identity) { target = value; target.__SELF__ = this; }
            public override ProjectorToolsApplication __Create__(VL.Core.NodeContext Node_Context) { return WithTarget(target.__Create__(Node_Context)); }
            public override ProjectorToolsApplication Update() { return WithTarget(target.Update()); }
            public override ProjectorToolsApplication __CreateDefault__() { return WithTarget(target.__CreateDefault__()); }
            /// <summary>
            /// The flag is set before forwarding, so IsDisposed reads true even if the target's
            /// Dispose throws.
            /// </summary>
            public override void Dispose() { this.isDisposed = true; target.Dispose(); }
            /// <summary>
            /// For example, Update on a proxy whose Impl returns itself yields this same proxy; had
            /// it returned another instance, a new Proxy would wrap that one.
            /// </summary>
            ProjectorToolsApplication WithTarget(ProjectorToolsApplication value) { if (value == this.target) return this; return new ProjectorToolsApplication.Proxy(value); }
            protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) { return WithTarget((ProjectorToolsApplication)this.target.__With__(values)); }
            /// <summary>
            /// Assigning Target swaps the wrapped instance in place, and a value that is not a
            /// ProjectorToolsApplication fails the cast.
            /// </summary>
            VL.Core.IVLObject VL.Core.IProxy.Target { get => target; set => target = (ProjectorToolsApplication)value; }
            bool VL.Core.IProxy.IsDisposed { get => isDisposed; }
        }
        public class Factory : global::VL.Core.ProxyFactory<ProjectorToolsApplication.Factory>
        {
            public override global::System.Type GetTargetType() { return typeof(ProjectorToolsApplication.Impl); }
            /// <summary>
            /// Each call builds a new Impl with the given context and identity, wraps it in a Proxy
            /// and hands that proxy to RegisterAndReturn, whose result is returned.
            /// </summary>
            public virtual ProjectorToolsApplication New(VL.Core.NodeContext context, uint identity) { return base.RegisterAndReturn(new ProjectorToolsApplication.Proxy(new ProjectorToolsApplication.Impl(context, identity))); }
        }
    }
}
