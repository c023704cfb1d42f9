/*
 * Sets up the Video.MediaFoundation assembly: an initializer calls Init on several dependency
 * initializers against one shared factory and then registers a path with it. A static lookup hands
 * out a default video capture device entry. An internal application object carries no fields, and
 * its create, update, copy and dispose paths all return or act on the same instance.
 */
using VL.Core;
using VL.Core.CompilerServices;

namespace _VL_Video_MediaFoundation_
{
    public sealed class MediaFoundationInitializer : VL.Core.CompilerServices.AssemblyInitializer<MediaFoundationInitializer>
    {
        /// <summary>
        /// Calls Init on each dependency's default initializer in a fixed order, all with the same
        /// factory: CoreLib first, then Stride.Windows, then the MediaFoundation library, then
        /// Stride. The path registration runs only after every one of these calls has returned.
        /// </summary>
        protected sealed override void RegisterServices(VL.Core.IVLFactory factory)
        {

            {
                // Default is cast to the non-generic AssemblyInitializer so that each dependency's
                // Init is reached through the same base type.
                var _VL_CoreLib_ = ((AssemblyInitializer)VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
                _VL_CoreLib_.Init(factory);
            }
            {
                var _VL_Stride_Windows_ = ((AssemblyInitializer)VL.Core.CompilerServices.AssemblyInitializer<_VL_Stride_Windows_.Qi7h0S2HFoXQSgcrQLzJIkInitializer>.Default);
                _VL_Stride_Windows_.Init(factory);
            }
            {
                var _VL_Video_MediaFoundation_ = ((AssemblyInitializer)VL.Core.CompilerServices.AssemblyInitializer<VL.Video.MediaFoundation.Initialization>.Default);
                _VL_Video_MediaFoundation_.Init(factory);
            }
            {
                var _VL_Stride_ = ((AssemblyInitializer)VL.Core.CompilerServices.AssemblyInitializer<_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer>.Default);
                _VL_Stride_.Init(factory);
            }
            // Registers an empty path string under the name VL.Video.MediaFoundation with the
            // factory that the dependencies were initialized with.
            VL.AppServices.CompilationHelper.RegisterPath(factory, "", "VL.Video.MediaFoundation");

            var __registryNode = factory.OnlyStaticServices;
        }
    }

    public static class AdaptiveNodeLookup
    {
        /// <summary>
        /// Passes on whatever the _Operations_ CreateDefault returns through the out parameter,
        /// without checking or changing it.
        /// </summary>
        public static void CreateDefault(out global::VL.Video.MediaFoundation.VideoCaptureDeviceEnumEntry Output_Out)
        {
            var entry = global::_VL_Video_MediaFoundation_.Video.MediaFoundation.VideoCaptureDeviceEnumEntry._Operations_.CreateDefault();
            Output_Out = entry;
        }
    }
}

#nullable disable
namespace _VL_Video_MediaFoundation_.__auto
{
    /// <summary>
    /// Holds no fields of its own, so Update, __With__ and the create methods all hand back an
    /// existing instance rather than building a changed one.
    /// </summary>
    [global::System.Serializable]
    [global::VL.AppServices.CompilerServices.Element(
        TracingId = 397309u,
        DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe",
        PersistentId = "QoFwRw8GlHqMUoXDnZvGg0",
        Name = "VL.Video.MediaFoundationApplication"
    )]
    [global::VL.Core.CompilerServices.Name("VL.Video.MediaFoundationApplication")]
    [global::VL.Core.CompilerServices.Category("Video.MediaFoundation")]
    [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
    public sealed class VL_Video_MediaFoundationApplication : global::VL.Core.PatchedObject, global::System.IDisposable
    {
        [global::VL.Core.CompilerServices.CreateNew]
        [global::VL.AppServices.CompilerServices.Element(
            DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe",
            PersistentId = "DvqzELwRyk2OL6h7rxly3l",
            Name = "Create"
        )]
        [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.CompilerServices.Pin(
            Name = "Output",
            Visibility = global::VL.Model.PinVisibility.Visible,
            IsPublic = true,
            Kind = global::VL.Model.PinGroupKind.None,
            Order = 0
        )]
        public static VL_Video_MediaFoundationApplication Create(
            [global::VL.Core.CompilerServices.Pin(
                Name = "Node Context",
                Visibility = global::VL.Model.PinVisibility.Hidden,
                IsPublic = false,
                Kind = global::VL.Model.PinGroupKind.None,
                Order = 0
            )] global::VL.Core.NodeContext Node_Context
        )
        {
            // A fresh identity is drawn on each call, so two Create calls give distinct objects
            // even when they get the same node context.
            var node = new VL_Video_MediaFoundationApplication(Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            return node.__Create__(Node_Context);
        }


        [global::VL.Core.CompilerServices.CreateDefault]
        [global::VL.AppServices.CompilerServices.Element(
            Name = "CreateDefault"
        )]
        [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.CompilerServices.Pin(
            Name = "Output",
            Visibility = global::VL.Model.PinVisibility.Visible,
            IsPublic = true,
            Kind = global::VL.Model.PinGroupKind.None,
            Order = 0
        )]
        public static VL_Video_MediaFoundationApplication CreateDefault()
        {
            // No context is supplied on this path, so NodeContext.Default stands in for it and is
            // passed to the base constructor.
            var node = new VL_Video_MediaFoundationApplication(global::VL.Core.NodeContext.Default, global::VL.Core.PatchedObject.NewIdentity());
            return node.__CreateDefault__();
        }

        
        /// <summary>
        /// Fetches the context but changes nothing and returns this, so any number of Update calls
        /// leave the object as it was.
        /// </summary>
        [global::VL.AppServices.CompilerServices.Element(
            DocumentId = "GCeR2VbZxmMN6ZcU8vYNGe",
            PersistentId = "IoJZQS932QyLWsZGhjzp0D",
            Name = "Update"
        )]
        [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.CompilerServices.Pin(
            Name = "Output",
            Visibility = global::VL.Model.PinVisibility.Visible,
            IsPublic = true,
            Kind = global::VL.Model.PinGroupKind.None,
            Order = 0
        )]
        public VL_Video_MediaFoundationApplication Update()
        {
            var __context__ = this.__GetContext__();

            return this;
        }
        [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.CompilerServices.Pin(
            Name = "Output",
            Visibility = global::VL.Model.PinVisibility.Visible,
            IsPublic = true,
            Kind = global::VL.Model.PinGroupKind.None,
            Order = 0
        )]
        public VL_Video_MediaFoundationApplication __Create__(
            [global::VL.Core.CompilerServices.Pin(
                Name = "Node Context",
                Visibility = global::VL.Model.PinVisibility.Hidden,
                IsPublic = false,
                Kind = global::VL.Model.PinGroupKind.None,
                Order = 0
            )] global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, so deeply
            // nested creation stops with that exception instead of overflowing the stack.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }
        [global::VL.Core.CompilerServices.Smell(global::VL.Core.SymbolSmell.Internal)]
        [return: global::VL.Core.CompilerServices.Pin(
            Name = "Output",
            Visibility = global::VL.Model.PinVisibility.Visible,
            IsPublic = true,
            Kind = global::VL.Model.PinGroupKind.None,
            Order = 0
        )]
        public VL_Video_MediaFoundationApplication __CreateDefault__()
        {
            VL.Core.NodeContext Node_Context = global::VL.Core.NodeContext.Default;
            return this;
        }

        
        /// <summary>
        /// Holds no resources of its own to release, so this body only fetches the context.
        /// </summary>
        public void Dispose()
        {
            var __context__ = this.__GetContext__();
        }
        /// <summary>
        /// The interface path makes this object's service registry current if no registry is
        /// current, runs the public Dispose inside that scope, and then ends the scope when the
        /// using block closes.
        /// </summary>
        void global::System.IDisposable.Dispose()
        {
            using (var sub = this.__GetServiceRegistry__().MakeCurrentIfNone())
                this.Dispose();
        }

        public VL_Video_MediaFoundationApplication() {}
        /// <summary>
        /// Create and CreateDefault use this overload to pass the node context and new identity on
        /// to PatchedObject.
        /// </summary>
        public VL_Video_MediaFoundationApplication(global::VL.Core.NodeContext context, uint identity) : base(context, identity) {}
        /// <summary>
        /// Copies through the PatchedObject base constructor; this class adds no fields that would
        /// need copying.
        /// </summary>
        public VL_Video_MediaFoundationApplication(VL_Video_MediaFoundationApplication other) : base(other) {}
        /// <summary>
        /// Ignores the values dictionary entirely and returns this same instance through __WITH__,
        /// because there are no fields to set from it.
        /// </summary>
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            => __WITH__();


        internal VL_Video_MediaFoundationApplication __WITH__()
        {
            return this;
        }
    }
}
#nullable enable
