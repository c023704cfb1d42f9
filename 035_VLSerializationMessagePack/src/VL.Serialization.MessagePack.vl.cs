/*
 * Registers the package's assembly initializer and defines a stateless application node and four
 * generic operations that pass values through to MessagePackSerialization. The initializer
 * declares a dependency on a core library initializer and registers the package name as a path
 * before deferring to its base class. The application object keeps no fields of its own. Create
 * and CreateDefault only construct it and stamp its node context with fixed definition ids.
 * CreateDefault uses a thread-static field to catch a reentrant construction on the same thread.
 * The operations class converts between values and bytes or JSON text, handing results back
 * through out parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.Mathematics;
using VL.Model;
[assembly: VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(_VL_Serialization_MessagePack_.MessagePackAssemblyInitializer))]

namespace _VL_Serialization_MessagePack_
{
    /// <summary>
    /// The assembly attribute above names this type, so it is the entry point used to collect
    /// dependencies and configure the app host for this assembly.
    /// </summary>
    public sealed class MessagePackAssemblyInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<MessagePackAssemblyInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // The core library initializer is registered first, before this package's path and
            // before the base collection runs.
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddPath("", "VL.Serialization.MessagePack");
            base.CollectDependencies(collector);
        }

        /// <summary>
        /// Configuring adds nothing beyond what the base initializer does.
        /// </summary>
        public sealed override void Configure(AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}
namespace _VL_Serialization_MessagePack_.Serialization.MessagePack
{
    [System.Serializable]
    [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="ShlYhC3yfvSF2A0sj1Iad1", Name="VL.Serialization.MessagePackApplication")]
    [VL.Core.CompilerServices.Name("VL.Serialization.MessagePackApplication")]
    [VL.Core.Import.Category("Serialization.MessagePack")]
    [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
    public sealed class VL_Serialization_MessagePackApplication_P : 
        VL.Core.PatchedObject<VL_Serialization_MessagePackApplication_P>
        ,System.IDisposable
    {
        /// <summary>
        /// Per-thread marker for the instance that CreateDefault is building; it stays null outside
        /// a CreateDefault call on that thread.
        /// </summary>
        [System.ThreadStaticAttribute]
        static VL_Serialization_MessagePackApplication_P __instanceBeingConstructed__;

        [VL.Core.CompilerServices.CreateNew]
        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="KYEi9c19xBXObKDuQ0v5eM", Name="Create")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public static VL_Serialization_MessagePackApplication_P Create([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // The context is stamped with the definition ids before construction, so the new
            // instance carries them from the start.
            Node_Context = Node_Context.WithDefinitionId("CCW3IaNKWuKQVZrZYkZLKl", "ShlYhC3yfvSF2A0sj1Iad1");
            var __instance__ = new VL_Serialization_MessagePackApplication_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            // __Create__ only checks stack depth and returns the same instance, so Create hands
            // back the object it just built.
            return __instance__.__Create__(Node_Context);
        }

        [VL.Core.CompilerServices.CreateDefault]
        [VL.AppServices.CompilerServices.Element(Name="CreateDefault")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public static VL_Serialization_MessagePackApplication_P CreateDefault()
        {
            // A non-null marker means CreateDefault is already running further up this thread's
            // stack. The existing instance then goes to ReportRecursive instead of a second object
            // being constructed.
            if (__instanceBeingConstructed__ is object)
                return VL.AppServices.CompilationHelper.ReportRecursive<VL_Serialization_MessagePackApplication_P>(__instanceBeingConstructed__);
            try
            {
                // The assignment runs before __CreateDefault__, so any nested CreateDefault call
                // made during that step sees the marker.
                return (__instanceBeingConstructed__ = new VL_Serialization_MessagePackApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("CCW3IaNKWuKQVZrZYkZLKl", "ShlYhC3yfvSF2A0sj1Iad1"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Clearing the marker in finally also covers a thrown exception, so a later call
                // on this thread is not mistaken for recursion.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="KH7sg72BQxsNDUplh8qeNp", Name="Update")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public VL_Serialization_MessagePackApplication_P Update()
        {
            // With no state to advance, Update returns the instance unchanged.
            return this;
        }

        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public VL_Serialization_MessagePackApplication_P __Create__([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack is left, instead of
            // letting deep nesting overflow the stack.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [VL.Core.Import.Smell(VL.Core.SymbolSmell.Pad)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public VL_Serialization_MessagePackApplication_P __CreateDefault__()
        {
            return this;
        }

        public void Dispose()
        {
        }
        
        /// <summary>
        /// Makes this object's app host current if none is current, for the length of the call,
        /// then runs the public Dispose, which has no body.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using var __frame__ = __GetAppHost__().MakeCurrentIfNone();
            this.Dispose();
        }

        public VL_Serialization_MessagePackApplication_P()
        {
        }

        public VL_Serialization_MessagePackApplication_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }

        public VL_Serialization_MessagePackApplication_P(VL_Serialization_MessagePackApplication_P other) : base(other)
        {
        }

        /// <summary>
        /// The incoming values are ignored because the type has no properties, so "with" returns
        /// this same instance.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object?> values)
        {
            return __WITH__();
        }
        
        internal VL_Serialization_MessagePackApplication_P __WITH__()
        {
            return this;
        }

        /// <summary>
        /// No properties exist, so every key reads as null.
        /// </summary>
        protected override object? __ReadProperty__(string key)
        {
            return null;
        }
    }
    
    /// <summary>
    /// Each operation makes one call to MessagePackSerialization and returns its result through an
    /// out parameter. Nothing here catches exceptions, so any failure reaches the caller.
    /// </summary>
    public static class _Operations_
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="Q90YY2fDElvQTMxzUsYz2Y", Name="Deserialize")]
        [VL.Core.CompilerServices.ShowCategory(false)]
        public static void Deserialize<T>([VL.Core.Import.Pin(Name="Input")] System.Collections.Generic.IEnumerable<byte> Input_In, 
                                          [VL.Core.Import.Pin(Name="Result")] out T Result_Out)
        {
            // The byte sequence is passed on as an IEnumerable<byte>, without being copied into an
            // array here.
            var result = VL.Serialization.MessagePack.MessagePackSerialization.Deserialize<T>(Input_In);
            Result_Out = result;
            return;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="H5KzM2Q2d0vPcRM3OrVXmn", Name="DeserializeJson")]
        [VL.Core.CompilerServices.ShowCategory(false)]
        public static void DeserializeJson<T>([VL.Core.Import.Pin(Name="Input")] string Input_In, 
                                              [VL.Core.Import.Pin(Name="Result")] out T Result_Out)
        {
            // T decides which type the JSON text is read into.
            var result = VL.Serialization.MessagePack.MessagePackSerialization.DeserializeJson<T>(Input_In);
            Result_Out = result;
            return;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="AJSptrIge9kLTiyXbzytg3", Name="Serialize")]
        [VL.Core.CompilerServices.ShowCategory(false)]
        public static void Serialize<T>([VL.Core.Import.Pin(Name="Input")] T Input_In, 
                                        [VL.Core.Import.Pin(Name="Result")] out byte[] Result_Out)
        {
            // The binary form comes back as a byte array, which is the type Deserialize accepts as
            // its input.
            var result = VL.Serialization.MessagePack.MessagePackSerialization.Serialize<T>(Input_In);
            Result_Out = result;
            return;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [VL.AppServices.CompilerServices.Element(DocumentId="CCW3IaNKWuKQVZrZYkZLKl", PersistentId="GT6F4kF22omQNeO1OdEXfr", Name="SerializeJson")]
        [VL.Core.CompilerServices.ShowCategory(false)]
        public static void SerializeJson<T>([VL.Core.Import.Pin(Name="Input")] T Input_In, 
                                            [VL.AppServices.CompilerServices.SerializedDefaultValue("True", false)] [VL.Core.Import.Pin(Name="Prettify")] bool Prettify_In, 
                                            [VL.Core.Import.Pin(Name="Result")] out string Result_Out)
        {
            var __input0__ = Input_In;
            var __input1__ = Prettify_In;
            // The value and the Prettify flag are passed on unchanged, so the JSON formatting
            // depends only on that flag.
            var result = VL.Serialization.MessagePack.MessagePackSerialization.SerializeJson<T>(__input0__, __input1__);
            Result_Out = result;
            return;
        }
    }
}
