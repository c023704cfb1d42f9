/*
 * Writes one 2D texture into a chosen slice of a texture array on the GPU, as a stateful node.
 * Each Update call runs three change detectors over the input array, the value texture and the
 * index. Only when one of them changed and both textures are assigned does it record CopyRegion
 * commands on the graphics context's command list, one per shared mip level. The output is the
 * input array itself, so the write happens in place. Callers get a Proxy that Factory builds
 * around an Impl, and each state-producing call returns the state to keep, which the Proxy adopts
 * as its target.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;

using _CoreLibBasics_.Control;
using _VL_Stride_Graphics_.Stride.Utils.Advanced;
using _VL_Stride_Extensions_.Stride.Graphics.TextureDescription;

using Stride.Graphics;
using VL.Lib.Primitive;

namespace _VL_Stride_Extensions_.Stride.Graphics.Texture.TextureArray
{
    /// <summary>
    /// Public surface of the node. Create and CreateDefault obtain an object from the current
    /// factory, and the abstract members are overridden by Impl, which holds the state and does the
    /// work, and by Proxy, which forwards to it.
    /// </summary>
    [SerializableAttribute]
    [Element(TracingId = 317288u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "QtVNaK8g6cSLx4mfOQ4df3", Name = "SetSlice_QtVNaK8g6cSLx4mfOQ4df3")]
    public abstract class SetSlice_QtVNaK8g6cSLx4mfOQ4df3 : VLObject, IDisposable
    {
        /// <summary>
        /// Set by the Proxy constructor to the Proxy that wraps this object, so an Impl can reach
        /// its outer object.
        /// </summary>
        [NonSerialized]
        protected SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __SELF__;
        
        public SetSlice_QtVNaK8g6cSLx4mfOQ4df3(NodeContext context, uint identity)
         : base(context, identity)
        {
        }

        /// <summary>
        /// Used through Impl's copy constructor when __WITH__ needs a new state object in an
        /// immutable context.
        /// </summary>
        protected SetSlice_QtVNaK8g6cSLx4mfOQ4df3(SetSlice_QtVNaK8g6cSLx4mfOQ4df3 other)
         : base(other)
        {
            
        }

        [CreateNewAttribute]
        public static SetSlice_QtVNaK8g6cSLx4mfOQ4df3 Create(NodeContext Node_Context)
        {
            // New returns the object that __Create__ is then called on; with the Factory shown
            // here, that is a Proxy around a fresh Impl, so the create call is forwarded to the
            // Impl.
            var res = ProxyFactory<Factory>.Current.Value.New(Node_Context, NewIdentity());
            return res.__Create__(Node_Context);
        }

        [CreateDefaultAttribute]
        public static SetSlice_QtVNaK8g6cSLx4mfOQ4df3 CreateDefault()
        {
            // Same path as Create but on NodeContext.Default, and the default initializer builds
            // the sub-state without per-element sub-contexts.
            var res = ProxyFactory<Factory>.Current.Value.New(NodeContext.Default, NewIdentity());
            return res.__CreateDefault__();
        }
        
        public abstract SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __Create__(NodeContext Node_Context);
        public abstract SetSlice_QtVNaK8g6cSLx4mfOQ4df3 Update(global::Stride.Graphics.Texture Input_In, global::Stride.Graphics.Texture Value_In, int Index_In, out global::Stride.Graphics.Texture Output_Out);
        public abstract SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __CreateDefault__();
        
        public abstract void Dispose();

        /// <summary>
        /// Makes this object's service registry current only if none is current, for the length of
        /// the call, so disposing the sub-state runs with a registry; the using block releases the
        /// subscription.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (ServiceRegistry.CurrentSubscription sub = __GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        [SerializableAttribute]
        [PrivateImplAttribute]
        sealed class Impl : SetSlice_QtVNaK8g6cSLx4mfOQ4df3
        {
            public Impl(NodeContext __context__, uint __identity__)
             : base(__context__, __identity__) 
            {
            }
            
            /// <summary>
            /// Copies only the four sub-state references, so the copy shares them until __WITH__'s
            /// object initializer replaces them with the new ones.
            /// </summary>
            internal Impl(Impl other)
            : base(other) 
            {
                InputChanged = other.InputChanged;
                ValueChanged = other.ValueChanged;
                IndexChanged = other.IndexChanged;
                GraphicsContext = other.GraphicsContext;
            }

            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __Create__(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
                // instead of letting deeply nested node creation overflow it.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // Each piece of sub-state gets its own sub-context keyed by document and element
                // ids, so its identity is tied to its place in the node.
                GraphicsContext = _VL_Stride_Graphics_.Stride.Utils.Advanced.GraphicsContext_LZGVLOdpi83QS6XklGOZVK.Create(Node_Context.CreateSubContext("RluDKLnnEijN55muv44UsZ", "Jrp8IHjQDnjTwyEuvNele7", 317292u));
                InputChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture>.Create<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>(Node_Context.CreateSubContext("RluDKLnnEijN55muv44UsZ", "ENYkMdoV8MGLtIlqO4yq02", 317404u), true);
                IndexChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>(Node_Context.CreateSubContext("RluDKLnnEijN55muv44UsZ", "HyIkcxsC7a0GDqgsusJrgB", 317408u), true);
                ValueChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture>.Create<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>(Node_Context.CreateSubContext("RluDKLnnEijN55muv44UsZ", "Uc3aJdo4IQyQgWgVMUnguQ", 317412u), true);
                return this;
            }

            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __CreateDefault__()
            {
                InputChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture>.CreateDefault<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>();
                ValueChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture>.CreateDefault<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>();
                IndexChanged = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__RluDKLnnEijN55muv44UsZ>();
                GraphicsContext = _VL_Stride_Graphics_.Stride.Utils.Advanced.GraphicsContext_LZGVLOdpi83QS6XklGOZVK.CreateDefault();
                return this;
            }

            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 Update(global::Stride.Graphics.Texture Input_In, global::Stride.Graphics.Texture Value_In, int Index_In, out global::Stride.Graphics.Texture Output_Out)
            {
                // Each detector returns the detector state to keep, which is handed to __WITH__ at
                // the end, and sets a flag telling whether the value differs from the one seen on
                // the previous call.
                var inputChanged = InputChanged.Update(Input_In, out var inputIsChanged, out _);
                var valueChanged = ValueChanged.Update(Value_In, out var valueIsChanged, out _);
                var indexChanged = IndexChanged.Update(Index_In, out var indexIsChanged, out _);
                // A change in any one input is enough to recopy; when nothing changed since the
                // last call, no GPU work is recorded.
                var anyChanged = valueIsChanged || inputIsChanged || indexIsChanged;
                // Both textures must be assigned before they are read; otherwise Output_Out is
                // just Input_In, which may itself be null.
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(Value_In, out var valueIsAssigned, out _);
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(Input_In, out var inputIsAssigned, out _);
                // Runs on every call, copy or not, and yields both the next sub-state and the
                // context whose CommandList receives the copies.
                var graphicsContext = GraphicsContext.Update(out var context);
                var commandList = context.CommandList;
                // Never reassigned below: the copy writes into Input_In's own GPU resource, so
                // downstream nodes get the same object with new contents.
                global::Stride.Graphics.Texture output = Input_In;
                if (valueIsAssigned && anyChanged && inputIsAssigned)
                {
                    var valueDescription = Value_In.Description;
                    var inputDescription = Input_In.Description;
                    // The value must be a 2D texture with exactly one array slice; a value that
                    // does not fit is skipped silently, with no copy and no error.
                    var valueFits = valueDescription.Dimension == ExpectedDimension && valueDescription.ArraySize == ExpectedArraySize;
                    // The slice comes from Index_In through ZMOD with the input's ArraySize, so
                    // the written slice depends on the array length and not on Index_In alone.
                    var slice = Integer32Extensions.ZMOD(Index_In, Input_In.Description.ArraySize);
                    if (valueFits)
                    {
                        // Mip count is the smaller of source and target, so every target
                        // subresource stays inside the slice; each level still needs a fitting
                        // size and format, or the copy region does not fit.
                        var mipLevels = Math.Min(valueDescription.MipLevels, inputDescription.MipLevels);
                        // For example, a value with 5 mips and an array with 3 copies levels 0, 1
                        // and 2; the value's levels 3 and 4 are ignored.
                        for (int mipLevel = 0; mipLevel < mipLevels; mipLevel++)
                        {
                            // The source slice is always 0 because a fitting value has only one;
                            // the target uses the chosen slice at the same mip level.
                            int sourceSubResource = Value_In.GetSubResourceIndex(0, mipLevel);
                            int targetSubResource = Input_In.GetSubResourceIndex(slice, mipLevel);
                            // CopyEnabled is static and set to true in the static constructor;
                            // when it is false the loop still runs but records nothing. The null
                            // source region copies the whole subresource to the target origin.
                            if (CopyEnabled)
                                commandList.CopyRegion(Value_In, sourceSubResource, null, Input_In, targetSubResource, 0, 0, 0);
                        }
                    }
                }
                Output_Out = output;
                // Hands the four updated sub-states to __WITH__, which returns either this object
                // or a new Impl holding them.
                return __WITH__(inputChanged, valueChanged, indexChanged, graphicsContext);
            }
            
            /// <summary>
            /// For each key missing from the dictionary, the current field is used, so a partial
            /// dictionary only replaces the sub-states it names.
            /// </summary>
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                return __WITH__(
                    CompilationHelper.GetValueOrExisting(values, "__p_ENYkMdoV8MGLtIlqO4yq02", ref InputChanged), 
                    CompilationHelper.GetValueOrExisting(values, "__p_Uc3aJdo4IQyQgWgVMUnguQ", ref ValueChanged), 
                    CompilationHelper.GetValueOrExisting(values, "__p_HyIkcxsC7a0GDqgsusJrgB", ref IndexChanged), 
                    CompilationHelper.GetValueOrExisting(values, "__p_Jrp8IHjQDnjTwyEuvNele7", ref GraphicsContext));
            }

            internal SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __WITH__
            (
            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture> inputChanged,
_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture> valueChanged,
_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> indexChanged,
_VL_Stride_Graphics_.Stride.Utils.Advanced.GraphicsContext_LZGVLOdpi83QS6XklGOZVK graphicsContext)
            {
                SetSlice_QtVNaK8g6cSLx4mfOQ4df3 result = this;
                // In an immutable context the object is only replaced when at least one sub-state
                // reference differs; if all four match, this is returned. In a mutable context the
                // fields are overwritten and this is always returned.
                if (this.Context.IsImmutable)
                {
                    result = ((object)inputChanged == this.InputChanged &&
                    (object)valueChanged == this.ValueChanged &&
                    (object)indexChanged == this.IndexChanged &&
                    (object)graphicsContext == this.GraphicsContext
                    ) ? this : new SetSlice_QtVNaK8g6cSLx4mfOQ4df3.Impl(this)
                    {
                        InputChanged = inputChanged, 
ValueChanged = valueChanged, 
IndexChanged = indexChanged, 
GraphicsContext = graphicsContext, 
                    };
                }
                else
                {
                    this.InputChanged = inputChanged;
this.ValueChanged = valueChanged;
this.IndexChanged = indexChanged;
this.GraphicsContext = graphicsContext;
                }
                return result;
            }


            /// <summary>
            /// Sets the fit rules and the copy switch once for the type, before any Impl is used;
            /// the dimension is parsed from its text name.
            /// </summary>
            static Impl()
            {
                ExpectedArraySize = 1;
ExpectedDimension = CompilationHelper.Deserialize<global::Stride.Graphics.TextureDimension>("Texture2D", false, "RluDKLnnEijN55muv44UsZ", "J3jBb3kjYmlO8AZ4deKNPz");
CopyEnabled = true;

            }        

            /// <summary>
            /// Releases the four sub-states one after another; the static fields are left
            /// untouched.
            /// </summary>
            public override void Dispose()
            {
                CompilationHelper.SafeDispose(InputChanged);
                CompilationHelper.SafeDispose(ValueChanged);
                CompilationHelper.SafeDispose(IndexChanged);
                CompilationHelper.SafeDispose(GraphicsContext);
            }
            
            [ElementAttribute(TracingId = 317404u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "ENYkMdoV8MGLtIlqO4yq02", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture> InputChanged;
            [ElementAttribute(TracingId = 317412u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "Uc3aJdo4IQyQgWgVMUnguQ", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::Stride.Graphics.Texture> ValueChanged;
            [ElementAttribute(TracingId = 317408u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "HyIkcxsC7a0GDqgsusJrgB", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> IndexChanged;
            [ElementAttribute(TracingId = 317292u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "Jrp8IHjQDnjTwyEuvNele7", Name = "GraphicsContext", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Graphics_.Stride.Utils.Advanced.GraphicsContext_LZGVLOdpi83QS6XklGOZVK GraphicsContext;
            /// <summary>
            /// Static, so every instance of this node shares one setting, and a change here affects
            /// all of them at once.
            /// </summary>
            [ElementAttribute(TracingId = 317324u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "GCyWtYPSp5uQAsLVrCsbHQ", Name = "__slot_GCyWtYPSp5uQAsLVrCsbHQ")]
            public static int ExpectedArraySize;
            [ElementAttribute(TracingId = 317319u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "J3jBb3kjYmlO8AZ4deKNPz", Name = "__slot_J3jBb3kjYmlO8AZ4deKNPz")]
            public static global::Stride.Graphics.TextureDimension ExpectedDimension;
        [ElementAttribute(TracingId = 317363u, DocumentId = "RluDKLnnEijN55muv44UsZ", PersistentId = "F1oibQTBOZgP0NOAS1NNzX", Name = "__slot_F1oibQTBOZgP0NOAS1NNzX")]
        public static bool CopyEnabled;
        }

        /// <summary>
        /// Gives callers a stable outer object while the Impl inside is swapped. Each call is
        /// forwarded to the target, and WithTarget decides whether the result is this Proxy or a
        /// new one.
        /// </summary>
        [SerializableAttribute]
        [ProxyImplAttribute]
        public sealed class Proxy : SetSlice_QtVNaK8g6cSLx4mfOQ4df3, IProxy
        {
            [NonSerializedAttribute]
            ProxyFactory factory;
            SetSlice_QtVNaK8g6cSLx4mfOQ4df3 target;
            bool isDisposed;

            /// <summary>
            /// Points the target's __SELF__ back at this Proxy and registers with the factory, so
            /// every Proxy built here, including those from WithTarget, is registered.
            /// </summary>
            public Proxy(ProxyFactory factory, SetSlice_QtVNaK8g6cSLx4mfOQ4df3 value)
            : base(value.Context, value.Identity)
            {
                this.factory = factory;
                this.target = value;
                this.target.__SELF__ = this;
                factory.Register(this);
            }
            
            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __Create__(NodeContext Node_Context)
            {
                return WithTarget(target.__Create__(Node_Context));
            }
            
            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 Update(global::Stride.Graphics.Texture Input_In, global::Stride.Graphics.Texture Value_In, int Index_In, out global::Stride.Graphics.Texture Output_Out)
            {
                return WithTarget(target.Update(Input_In, Value_In, Index_In, out Output_Out));
            }
            
            public override SetSlice_QtVNaK8g6cSLx4mfOQ4df3 __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }
            
            public override void Dispose()
            {
                // The flag is set before the target is disposed, so IProxy.IsDisposed reports true
                // even if target.Dispose throws.
                isDisposed = true;
                target.Dispose();
            }

            SetSlice_QtVNaK8g6cSLx4mfOQ4df3 WithTarget(SetSlice_QtVNaK8g6cSLx4mfOQ4df3 value)
            {
                // Compares by reference: an unchanged target keeps this Proxy, and a new target
                // gets a new Proxy with the same factory.
                return value == target ? this : new Proxy(this.factory, value);
            }

            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                return WithTarget((SetSlice_QtVNaK8g6cSLx4mfOQ4df3)target.__With__(values));
            }

            /// <summary>
            /// Code holding the IProxy can replace the target directly; the cast throws
            /// InvalidCastException for any object not of this node's type.
            /// </summary>
            IVLObject IProxy.Target 
            { 
                get { return target; }
                set { target = (SetSlice_QtVNaK8g6cSLx4mfOQ4df3)value; }
            }

            ProxyFactory IProxy.Factory
            {
                get { return factory; }
                set { factory = value; }
            }

            bool IProxy.IsDisposed
            {
                get { return isDisposed; }
            }
        }

        /// <summary>
        /// Reports Impl as the target type, builds new nodes as a Proxy around a fresh Impl, and
        /// wraps an existing object in a Proxy, where the cast throws for any other type.
        /// </summary>
        public class Factory : ProxyFactory<Factory>
        {
            
            public override Type GetTargetType()
            {
                return typeof(SetSlice_QtVNaK8g6cSLx4mfOQ4df3.Impl);
            }
            
            public virtual SetSlice_QtVNaK8g6cSLx4mfOQ4df3 New(NodeContext context, uint identity)
            {
                return new SetSlice_QtVNaK8g6cSLx4mfOQ4df3.Proxy(this, new SetSlice_QtVNaK8g6cSLx4mfOQ4df3.Impl(context, identity));
            }

            public override IProxy Wrap(object target)
            {
                return new SetSlice_QtVNaK8g6cSLx4mfOQ4df3.Proxy(this, (SetSlice_QtVNaK8g6cSLx4mfOQ4df3)target);
            }

        }
    }
}
