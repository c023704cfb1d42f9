/*
 * Hooks a Redis module view into the host's channel-hub editing UI. The assembly initializer
 * declares dependencies on the core, ImGui and Redis library initializers, adds a plugin path, and
 * registers services on the app factory during Configure. RedisModuleView_C holds a RedisClient
 * and implements IModuleView, so the host can ask it for an add-binding dialog, ask it to remove a
 * binding, or query which editing actions a binding allows. Each interface member first makes the
 * app host current if none is, then forwards to a matching pin-style method that returns the
 * instance. Two lookup types supply default values for Optional-wrapped Redis settings and for the
 * view and dialog types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_VL_IO_Redis_HDE_.RedisPluginInitializer))]
namespace _VL_IO_Redis_HDE_
{
   /// <summary>
   /// Runs when the assembly is loaded. CollectDependencies is used for the load order, and
   /// Configure is used to register services once an AppHost exists.
   /// </summary>
   public sealed class RedisPluginInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<RedisPluginInitializer>
   {
      /// <summary>
      /// Lists the three library initializers before this assembly's own path, then calls the base
      /// method. The base dependencies are therefore added after the ones declared here.
      /// </summary>
      public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
      {
         collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
         collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
         collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_IO_Redis_.Ue6cgWOSUacNlzkfJUktD5Initializer>.Default);
         // Adds the plugin folder name as a dependency path, in addition to the initializer
         // dependencies above.
         collector.AddPath("", "VL.IO.Redis_HDE_Plugin");
         base.CollectDependencies(collector);
      }
      /// <summary>
      /// Registers this package's services on the host factory before the base configuration runs.
      /// Anything in the base step that resolves services from the factory can then already see
      /// them.
      /// </summary>
      public sealed override void Configure(VL.Core.AppHost appHost)
      {
         // The factory passed in belongs to this specific AppHost. The registration is therefore
         // tied to that host and not set globally.
         global::_VL_IO_Redis_HDE_.IO.Redis._Operations_.RegisterServices_H(appHost.Factory);
         base.Configure(appHost);
      }
   }
}
namespace _VL_IO_Redis_HDE_
{
   /// <summary>
   /// Provides a CreateDefault overload for each of seven Optional value types: binding direction,
   /// initialization, collision handling, TimeSpan, serialization format, StackExchange.Redis When,
   /// and string. Each overload delegates to the generic default creator, so these types get their
   /// defaults without a separate implementation.
   /// </summary>
   public struct __AdaptiveImplementations__Nf3ER40qFc0PwGmHgFyJGI : _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.IO.Redis.BindingDirection>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.IO.Redis.Initialization>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.IO.Redis.CollisionHandling>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::System.TimeSpan>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.IO.Redis.SerializationFormat>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::StackExchange.Redis.When>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<string>>
   {
      /// <summary>
      /// Uses the same pattern as every overload below. It fills a local through the generic
      /// CreateDefault_Generic for the exact Optional type, then copies that local into the out
      /// parameter.
      /// </summary>
      public static void CreateDefault(out global::VL.Core.Optional<global::VL.IO.Redis.BindingDirection> Output_Out)
      {
         global::VL.Core.Optional<global::VL.IO.Redis.BindingDirection> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.IO.Redis.BindingDirection>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<global::VL.IO.Redis.Initialization> Output_Out)
      {
         global::VL.Core.Optional<global::VL.IO.Redis.Initialization> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.IO.Redis.Initialization>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<global::VL.IO.Redis.CollisionHandling> Output_Out)
      {
         global::VL.Core.Optional<global::VL.IO.Redis.CollisionHandling> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.IO.Redis.CollisionHandling>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<global::System.TimeSpan> Output_Out)
      {
         global::VL.Core.Optional<global::System.TimeSpan> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::System.TimeSpan>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<global::VL.IO.Redis.SerializationFormat> Output_Out)
      {
         global::VL.Core.Optional<global::VL.IO.Redis.SerializationFormat> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.IO.Redis.SerializationFormat>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<global::StackExchange.Redis.When> Output_Out)
      {
         global::VL.Core.Optional<global::StackExchange.Redis.When> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::StackExchange.Redis.When>>(out _);
         Output_Out = _;
      }
      public static void CreateDefault(out global::VL.Core.Optional<string> Output_Out)
      {
         global::VL.Core.Optional<string> _;
         _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<string>>(out _);
         Output_Out = _;
      }
   }
   /// <summary>
   /// Maps the view and dialog types to their own static CreateDefault factories. A default
   /// instance can then be obtained without a node context.
   /// </summary>
   public static class __AdaptiveNodeLookup__Nf3ER40qFc0PwGmHgFyJGI
   {
      public static void CreateDefault(out global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C Output_Out)
      {
         // Calls RedisModuleView_C.CreateDefault. That method builds the view under the current
         // root context with Module reset, and reports recursion if it is re-entered.
         global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C _ = global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C.CreateDefault();
         Output_Out = _;
      }
      public static void CreateDefault(out global::_VL_IO_Redis_HDE_.IO.Redis.RedisBindingDialog_C Output_Out)
      {
         // Forwards to RedisBindingDialog_C.CreateDefault, whose body is not part of this view.
         global::_VL_IO_Redis_HDE_.IO.Redis.RedisBindingDialog_C _ = global::_VL_IO_Redis_HDE_.IO.Redis.RedisBindingDialog_C.CreateDefault();
         Output_Out = _;
      }
   }
}
namespace _VL_IO_Redis_HDE_.IO.Redis
{
   /// <summary>
   /// Adapts a RedisClient to the IModuleView contract. The host uses it to open an add-binding
   /// dialog, remove a binding, or read the allowed editing capabilities. The instance is mutable:
   /// __WITH__ and the pin methods change this object and return it instead of producing a copy.
   /// </summary>
   [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "SUmUVtMEfy8MRYaXOc76OZ", Name = "RedisModuleView")]
   [global::VL.Core.CompilerServices.NameAttribute("RedisModuleView")]
   [global::System.Serializable]
   public sealed class RedisModuleView_C : global::VL.Core.PatchedObject<RedisModuleView_C>, global::VL.Core.Reactive.IModuleView, global::System.IDisposable
   {
      /// <summary>
      /// Is the client that RemoveBinding_ and the add-binding dialog work against. It is set by
      /// Create, the copy constructor or __WITH__, and is reset to default by __CreateDefault__. It
      /// must be assigned before RemoveBinding_ runs, because that method calls it directly.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "A3RtUAx8hpkN6NvlVMoXFC", Name = "Module")]
      
      public global::VL.IO.Redis.RedisClient Module;
      /// <summary>
      /// Is a capability flag read once, when the class initializes, from its serialized name. It
      /// is combined with the two flags below in BindingEditingCapabilities_.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "RysgkXvxylBOnbD7745tqn", Name = "__slot_RysgkXvxylBOnbD7745tqn", IsAutoGenerated = true)]
      public static global::VL.Core.Reactive.BindingUserEditingCapabilities OnlyAllowSingleCapability = global::VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>(@"OnlyAllowSingle", false, "Nf3ER40qFc0PwGmHgFyJGI", "RysgkXvxylBOnbD7745tqn");
      
      /// <summary>
      /// Is the second flag in the combined capability set. It is deserialized from its name in the
      /// same way as the flag above.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "Tj60x7LJ6hfLnvhtSLfxm8", Name = "__slot_Tj60x7LJ6hfLnvhtSLfxm8", IsAutoGenerated = true)]
      public static global::VL.Core.Reactive.BindingUserEditingCapabilities EditableCapability = global::VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>(@"Editable", false, "Nf3ER40qFc0PwGmHgFyJGI", "Tj60x7LJ6hfLnvhtSLfxm8");
      
      /// <summary>
      /// Is the third flag in the combined capability set. It is resolved by name at type
      /// initialization, like the other two.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "JOpgbfHiDYmOCMqZoJ8X00", Name = "__slot_JOpgbfHiDYmOCMqZoJ8X00", IsAutoGenerated = true)]
      public static global::VL.Core.Reactive.BindingUserEditingCapabilities ManuallyRemovableCapability = global::VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>(@"ManuallyRemovable", false, "Nf3ER40qFc0PwGmHgFyJGI", "JOpgbfHiDYmOCMqZoJ8X00");
      /// <summary>
      /// Each thread has its own slot, so concurrent CreateDefault calls on different threads do
      /// not see each other's in-progress instance. Only a nested call on the same thread is
      /// reported as recursive.
      /// </summary>
      [global::System.ThreadStaticAttribute]
      private static RedisModuleView_C __instanceBeingConstructed__;
      /// <summary>
      /// Leaves Module at its default value and sets up no context. It is used where an instance is
      /// needed without a node context.
      /// </summary>
      public RedisModuleView_C()
      {
      }
      /// <summary>
      /// Passes the context and the identity from PatchedObject.NewIdentity to the base type.
      /// Create and CreateDefault rely on this constructor.
      /// </summary>
      public RedisModuleView_C(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
      {
      }
      /// <summary>
      /// Copies the base state from other and takes over its Module. The copy and the original then
      /// refer to the same client value.
      /// </summary>
      public RedisModuleView_C(global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C other) : base(other)
      {
         Module = other.Module;
      }
      /// <summary>
      /// Applies a property dictionary. If the dictionary has no "Module" key, the current Module
      /// is kept, so a partial update does not clear the client.
      /// </summary>
      protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
      {
         return __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::VL.IO.Redis.RedisClient>(values, "Module", ref Module));
      }
      /// <summary>
      /// Assigns Module on this instance and returns the same object. Callers holding the old
      /// reference therefore see the change too.
      /// </summary>
      internal RedisModuleView_C __WITH__(global::VL.IO.Redis.RedisClient Module)
      {
         RedisModuleView_C _ = this;
         this.Module = Module;
         return _;
      }
      /// <summary>
      /// Only "Module" is readable by key. Every other key, including ones that differ only in
      /// case, yields null.
      /// </summary>
      protected override object __ReadProperty__(string key)
      {
         if (key == "Module")
            return Module;
         else
            return null;
      }
      /// <summary>
      /// Is the user-facing constructor node. It stamps the context with this definition's ids,
      /// marks the context mutable, and then runs __Create__ to store the client.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "OHMtx0eL3TJNhNx4XABdSe", Name = "Create")]
      [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
      [global::VL.Core.CompilerServices.CreateNewAttribute()]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public static global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C Create([global::VL.Core.Import.Pin(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.OnlyInspector)] global::VL.Core.NodeContext Node_Context, [global::VL.Core.Import.Pin(Name = "Module")] global::VL.IO.Redis.RedisClient Module_In)
      {
         // Sets the definition ids and turns off immutability before the context is handed to the
         // new instance.
         Node_Context = Node_Context.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "SUmUVtMEfy8MRYaXOc76OZ").WithIsImmutable(false);
         var _rawInstance_ = new RedisModuleView_C(Node_Context, VL.Core.PatchedObject.NewIdentity());
         // __Create__ returns the same instance it is called on, so the value returned here is
         // _rawInstance_ with Module set.
         return _rawInstance_.__Create__(Node_Context, Module_In);
      }
      [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
      [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
      [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
      [global::VL.Core.Import.Smell((VL.Core.SymbolSmell)VL.Core.SymbolSmell.Session)]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public static global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C CreateDefault()
      {
         // Guards against re-entrant construction on the same thread. If CreateDefault is
         // re-entered while an instance is being built, the in-progress instance is handed to
         // ReportRecursive instead of starting another build.
         if (__instanceBeingConstructed__ != null) return global::VL.AppServices.CompilationHelper.ReportRecursive<global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C>(__instanceBeingConstructed__);
         try
         {
            // Records the new instance in the guard slot before __CreateDefault__ runs, so any
            // nested CreateDefault call made during that step is caught by the check above.
            return (__instanceBeingConstructed__ = new RedisModuleView_C(global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("Nf3ER40qFc0PwGmHgFyJGI", "SUmUVtMEfy8MRYaXOc76OZ").WithIsImmutable(false), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
         }
         finally
         {
            // Clears the guard even if construction throws. Without this, every later
            // CreateDefault call on this thread would be treated as recursive.
            __instanceBeingConstructed__ = null;
         }
      }
      /// <summary>
      /// Builds the add-binding dialog as a process node. The incoming inputs are passed on
      /// unchanged, along with this view's Module.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "HqZclyxN0LrQc4IhLRc7Lk", Name = "CreateAddBindingDialog")]
      [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
      [global::VL.Core.CompilerServices.NameAttribute("CreateAddBindingDialog")]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C CreateAddBindingDialog_([global::VL.Core.Import.Pin(Name = "Channel Path")] [global::VL.AppServices.CompilerServices.SerializedDefaultValue("", false)] string Channel_Path_In, [global::VL.Core.Import.Pin(Name = "Channel")] global::VL.Lib.Reactive.IChannel Channel_In, [global::VL.Core.Import.Pin(Name = "Respone Channel")] global::VL.Lib.Reactive.IChannel<global::System.Action> Respone_Channel_In, [global::VL.Core.Import.Pin(Name = "Initial Binding")] global::VL.Core.Reactive.IBinding Initial_Binding_In, [global::VL.Core.Import.Pin(Name = "Expected Size")] global::Stride.Core.Mathematics.Vector2 Expected_Size_In, [global::VL.Core.Import.Pin(Name = "Result")] out global::VL.Core.Reactive.IPlainProcessNode Result_Out)
      {
         var _context_ = this.__GetContext__();
         // Reads Module once, at the start. The dialog receives the client that was current when
         // the call began.
         var _hoistFieldWrite_Module = Module;
         string Channel_Path_In_2 = Channel_Path_In;
         var Respone_Channel_In_2 = Respone_Channel_In;
         var Channel_In_2 = Channel_In;
         // Converts the generic initial binding into a Redis ResolvedBindingModel using
         // GetResolvedModel. That model is what the dialog receives as its starting state.
         _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<global::VL.IO.Redis.ResolvedBindingModel>(Initial_Binding_In, out var Initial_Binding_In_2);
         var Expected_Size_In_2 = Expected_Size_In;
         // The dialog gets its own sub-context under this view. The arguments are passed in this
         // order: response channel, channel, path, resolved model, expected size, then the client.
         global::VL.Core.Reactive.IPlainProcessNode Result_Out_2 = global::_VL_IO_Redis_HDE_.IO.Redis.RedisBindingDialog_C.Create(_context_.CreateSubContext("Nf3ER40qFc0PwGmHgFyJGI", "QIlvtRPZkpJQCtuoxgXUWB"), Respone_Channel_In_2, Channel_In_2, Channel_Path_In_2, Initial_Binding_In_2, Expected_Size_In_2, _hoistFieldWrite_Module);
         Result_Out = Result_Out_2;
         return this;
      }
      /// <summary>
      /// Reports a fixed capability set that does not depend on Module or on any binding.
      /// </summary>
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "O6fONcoNqcGQMXV8UQogL9", Name = "BindingEditingCapabilities")]
      [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
      [global::VL.Core.CompilerServices.NameAttribute("BindingEditingCapabilities")]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C BindingEditingCapabilities_([global::VL.Core.Import.Pin(Name = "Binding Editing Capabilities")] out System.Nullable<global::VL.Core.Reactive.BindingUserEditingCapabilities> Binding_Editing_Capabilities_Out)
      {
         var _context_ = this.__GetContext__();
         // Combines the three static flags with bitwise OR. The result is the union of the
         // capabilities, whichever values they were deserialized to.
         var _result_ = OnlyAllowSingleCapability | EditableCapability | ManuallyRemovableCapability;
         // Wraps the combined flags in a Nullable that always has a value, so the host never
         // receives null from this method.
         _CoreLibBasics_.Primitive.Nullable._Operations_.Create<global::VL.Core.Reactive.BindingUserEditingCapabilities>(_context_.CreateSubContext("Nf3ER40qFc0PwGmHgFyJGI", "C8p35C4vXZ1Z9Y1AUkBJmU"), _result_, out System.Nullable<global::VL.Core.Reactive.BindingUserEditingCapabilities> _result_2);
         var Binding_Editing_Capabilities_Out_2 = _result_2;
         Binding_Editing_Capabilities_Out = Binding_Editing_Capabilities_Out_2;
         return this;
      }
      [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "Nf3ER40qFc0PwGmHgFyJGI", PersistentId = "Oiw3Y18k29nM6mSRwHC9of", Name = "RemoveBinding")]
      [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
      [global::VL.Core.CompilerServices.NameAttribute("RemoveBinding")]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C RemoveBinding_([global::VL.Core.Import.Pin(Name = "Binding")] global::VL.Core.Reactive.IBinding Binding_In)
      {
         // Casts the binding to IBinding and hands it to the client. If Module is still at its
         // default value, this call cannot succeed.
         Module.RemoveBinding(VL.Lib.Primitive.Object.ObjectHelpers.HardCast<global::VL.Core.Reactive.IBinding>((object)Binding_In));
         return this;
      }
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C __Create__([global::VL.Core.Import.Pin(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.OnlyInspector)] global::VL.Core.NodeContext Node_Context, [global::VL.Core.Import.Pin(Name = "Module")] global::VL.IO.Redis.RedisClient Module_In)
      {
         // Throws InsufficientExecutionStackException when the stack is close to its limit. Deep
         // nested creation therefore fails early instead of overflowing the stack.
         global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
         
         Module = Module_In;
         
         return this;
      }
      [global::VL.Core.Import.Smell((VL.Core.SymbolSmell)VL.Core.SymbolSmell.Session)]
      [return: global::VL.Core.Import.Pin(IsState = true)]
      public global::_VL_IO_Redis_HDE_.IO.Redis.RedisModuleView_C __CreateDefault__()
      {
         
         // Resets Module to its default value. A default-created view cannot remove bindings until
         // a client is assigned through __WITH__.
         Module = default;
         
         return this;
      }
      /// <summary>
      /// Releases nothing. The RedisClient in Module is not disposed here, so its lifetime stays
      /// with whoever supplied it.
      /// </summary>
      public void Dispose()
      {
      }
      /// <summary>
      /// Makes this object's AppHost current, unless one already is, for the duration of the call.
      /// It then returns the Result node produced by CreateAddBindingDialog_.
      /// </summary>
      global::VL.Core.Reactive.IPlainProcessNode global::VL.Core.Reactive.IModuleView.CreateAddBindingDialog(string channelPath, global::VL.Lib.Reactive.IChannel channel, global::VL.Lib.Reactive.IChannel<global::System.Action> responeChannel, global::VL.Core.Reactive.IBinding initialBinding, global::Stride.Core.Mathematics.Vector2 expectedSize)
      {
         // MakeCurrentIfNone returns a disposable scope. Disposing it at the end of the using
         // block undoes the switch, so the caller's host state is left as it was.
         using (var f = base.__GetAppHost__().MakeCurrentIfNone())
         {
            CreateAddBindingDialog_(channelPath, channel, responeChannel, initialBinding, expectedSize, out var returnValue);
            return returnValue;
         }
      }
      /// <summary>
      /// Runs RemoveBinding_ under this object's AppHost, which is made current for the call if no
      /// host is.
      /// </summary>
      void global::VL.Core.Reactive.IModuleView.RemoveBinding(global::VL.Core.Reactive.IBinding binding)
      {
         using (var f = base.__GetAppHost__().MakeCurrentIfNone())
         {
            RemoveBinding_(binding);
         }
      }
      /// <summary>
      /// Is evaluated on every read. Each read produces the same combined flags through
      /// BindingEditingCapabilities_.
      /// </summary>
      global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> global::VL.Core.Reactive.IModuleView.BindingEditingCapabilities
      {
         get
         {
            using (var f = base.__GetAppHost__().MakeCurrentIfNone())
            {
               BindingEditingCapabilities_(out var returnValue);
               return returnValue;
            }
         }
      }
      /// <summary>
      /// Routes disposal through the AppHost scope to the public Dispose. Disposal through the
      /// interface therefore behaves the same as a direct Dispose call.
      /// </summary>
      void global::System.IDisposable.Dispose()
      {
         using (var f = base.__GetAppHost__().MakeCurrentIfNone())
         {
            Dispose();
         }
      }
   }
}
