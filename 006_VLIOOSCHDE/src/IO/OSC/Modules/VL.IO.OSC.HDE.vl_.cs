/*
 * Exposes one OSC module to a host's binding UI. It opens an add-binding dialog wired to the
 * module, reports which edits users may make to bindings, and removes a binding by asking the
 * module to replace its model with null. Instances come from Create, which takes a node context
 * and a module, or from CreateDefault, which builds a default module. The explicit IModuleView
 * members make the app host current if no frame is active, then delegate to the pin-style methods,
 * which return this for chaining. Module is the only instance state, and it is carried over by the
 * copy constructor and the With/ReadProperty paths.
 */
namespace _VL_IO_OSC_HDE_.IO.OSC.Modules
{
  [global::System.Serializable]
  [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "FOCNvfQ63iyNZELTZ5bG2H", Name = "OSCModuleView2")]
  [VL.Core.CompilerServices.Name("OSCModuleView2")]
  public sealed class OSCModuleView2_C : VL.Core.PatchedObject<OSCModuleView2_C>, VL.Core.Reactive.IModuleView, global::System.IDisposable
  {
    /// <summary>
    /// Per-thread recursion guard: it holds the instance that CreateDefault is building, so a
    /// nested CreateDefault on the same thread is reported instead of recursing without end.
    /// </summary>
    [global::System.ThreadStatic]
    static OSCModuleView2_C __instanceBeingConstructed__;
    
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "Gsm2yTk1p9oQIBhfCqqOk5", Name = "Module")]
    public _VL_IO_OSC_.IO.OSC.OSC_C Module;
    
    [VL.Core.CompilerServices.CreateNew]
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "VnrYptZO10aQZnwmjJxsId", Name = "Create")]
    public static OSCModuleView2_C Create([VL.Core.Import.Pin(Name="Node Context",Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.Pin(Name="Module")] _VL_IO_OSC_.IO.OSC.OSC_C Module_In)
    {
      // Tags the incoming context with this definition's ids and marks it mutable before the
      // instance is built.
      Node_Context = Node_Context.WithDefinitionId("D8hgAgQ4xJaMafGZZad20E", "FOCNvfQ63iyNZELTZ5bG2H").WithIsImmutable(false);
      OSCModuleView2_C __instance__ = new OSCModuleView2_C(Node_Context, VL.Core.PatchedObject.NewIdentity());
      // Construction has two steps: the base constructor takes the context and a fresh identity,
      // then __Create__ stores the module.
      return __instance__.__Create__(Node_Context, Module_In);
    }
    
    [VL.Core.CompilerServices.CreateDefault]
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.Import.Smell(VL.Core.SymbolSmell.IncompleteCode)]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
    public static OSCModuleView2_C CreateDefault()
    {
      // Another CreateDefault is already running on this thread, so the recursion is reported
      // rather than started again.
      if (__instanceBeingConstructed__ != null)
      {
        return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
      }
      try
      {
        // The guard is set before __CreateDefault__ runs, so any nested CreateDefault triggered
        // from inside it sees a non-null guard.
        return (__instanceBeingConstructed__ = new OSCModuleView2_C(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("D8hgAgQ4xJaMafGZZad20E", "FOCNvfQ63iyNZELTZ5bG2H").WithIsImmutable(false), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
      }
      finally
      {
        // Cleared even when construction throws, so later calls on this thread are not mistaken
        // for recursion.
        __instanceBeingConstructed__ = null;
      }
    }
    
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.CompilerServices.NameAttribute("CreateAddBindingDialog")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "BAKErZ47cfLNIsOVeNPbaH", Name = "CreateAddBindingDialog")]
    public 
OSCModuleView2_C CreateAddBindingDialog_([VL.AppServices.CompilerServices.SerializedDefaultValue("", false), VL.Core.Import.Pin(Name="Channel Path")] string Channel_Path_In, [VL.Core.Import.Pin(Name="Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.Pin(Name="Respone Channel")] VL.Lib.Reactive.IChannel<System.Action> Respone_Channel_In, [VL.Core.Import.Pin(Name="Initial Binding")] VL.Core.Reactive.IBinding Initial_Binding_In, [VL.Core.Import.Pin(Name="Expected Size")] Stride.Core.Mathematics.Vector2 Expected_Size_In, [VL.Core.Import.Pin(Name="Result")] out VL.Core.Reactive.IPlainProcessNode Result_Out)
    {
      VL.Core.NodeContext ____c____ = this.__GetContext__();
      _VL_IO_OSC_.IO.OSC.OSC_C ____c1____ = this.Module;
      string ____c2____ = Channel_Path_In;
      VL.Lib.Reactive.IChannel<System.Action> ____c3____ = Respone_Channel_In;
      _VL_IO_OSC_.IO.OSC.ResolvedBindingModel_R binding;
      // The typed OSC model is taken from the initial binding, and that model, not the IBinding
      // itself, is what the dialog receives.
      _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<_VL_IO_OSC_.IO.OSC.ResolvedBindingModel_R>(Initial_Binding_In, out binding);
      Stride.Core.Mathematics.Vector2 expectedSize = Expected_Size_In;
      // The dialog gets its own sub-context plus the response channel, module, resolved binding,
      // expected size and channel path; it reaches the caller only through Result_Out.
      VL.Core.Reactive.IPlainProcessNode ___v1____ = OSCBindingDialog_C.Create(____c____.CreateSubContext("D8hgAgQ4xJaMafGZZad20E", "F9rMBScraXeIkLlxb6uFRi"), ____c3____, ____c1____, binding, expectedSize, ____c2____);
      Result_Out = ___v1____;
      return this;
    }
    
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.CompilerServices.NameAttribute("BindingEditingCapabilities")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "AvTbgOmsSZ3OX5EENUUegT", Name = "BindingEditingCapabilities")]
    public OSCModuleView2_C BindingEditingCapabilities_([VL.Core.Import.Pin(Name="Binding Editing Capabilities")] out global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> Binding_Editing_Capabilities_Out)
    {
      VL.Core.NodeContext ____c____ = this.__GetContext__();
      // Bitwise OR of the three static flag values (OnlyAllowSingle, Editable and
      // ManuallyRemovable), which is then wrapped in a nullable for the interface property.
      VL.Core.Reactive.BindingUserEditingCapabilities ____c1____ = (__slot_GUtbyc9xugKPjzeOkAOkPh | __slot_Q2dhy9OLE7CPq5KJZvZcdB) | __slot_TGhP7Babe9dLIOuWLOSc5A;
      global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> ____v12____;
      _CoreLibBasics_.Primitive.Nullable._Operations_.Create<VL.Core.Reactive.BindingUserEditingCapabilities>(____c____.CreateSubContext("D8hgAgQ4xJaMafGZZad20E", "BGBlPzVDKAMMUciQdXHkHg"), ____c1____, out ____v12____);
      global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> ___v0____ = ____v12____;
      Binding_Editing_Capabilities_Out = ___v0____;
      return this;
    }
    
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.CompilerServices.NameAttribute("RemoveBinding")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "A5LtqiZq0jAPi8v7r3RJHI", Name = "RemoveBinding")]
    public OSCModuleView2_C RemoveBinding_([VL.Core.Import.Pin(Name="Binding")] VL.Core.Reactive.IBinding Binding_In)
    {
      _VL_IO_OSC_.IO.OSC.OSC_C module = this.Module;
      _VL_IO_OSC_.IO.OSC.ResolvedBindingModel_R ____v1____;
      // Resolves the generic binding to its OSC form, then takes its underlying BindingModel as
      // the entry to remove.
      _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<_VL_IO_OSC_.IO.OSC.ResolvedBindingModel_R>(Binding_In, out ____v1____);
      _VL_IO_OSC_.IO.OSC.BindingModel_R ____v2____;
      ____v1____.Model_(out ____v2____);
      _VL_IO_OSC_.IO.OSC.BindingModel_R ____v3____;
      // Null stands for the replacement model.
      _CoreLibBasics_.Primitive.Object._Operations_.NULL<_VL_IO_OSC_.IO.OSC.BindingModel_R>(out ____v3____);
      // Removal is requested by passing the binding's current model as the old value and null as
      // the new one; what happens next is decided by the module.
      module.ModifyBinding(____v2____, ____v3____);
      return this;
    }
    
    [return: VL.Core.Import.Pin(IsState=true)]
    public OSCModuleView2_C __Create__([VL.Core.Import.Pin(Name="Node Context",Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.Pin(Name="Module")] _VL_IO_OSC_.IO.OSC.OSC_C Module_In)
    {
      // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so deeply
      // nested construction fails cleanly instead of overflowing.
      global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
      this.Module = Module_In;
      return this;
    }
    
    [return: VL.Core.Import.Pin(IsState=true)]
    [VL.Core.Import.Smell(VL.Core.SymbolSmell.IncompleteCode)]
    public OSCModuleView2_C __CreateDefault__()
    {
      // The default view wraps a default-constructed OSC module rather than leaving Module null.
      this.Module = _VL_IO_OSC_.IO.OSC.OSC_C.CreateDefault();
      return this;
    }
    
    /// <summary>
    /// Nothing is released here; Module is not disposed, so its lifetime stays with whoever
    /// supplied it.
    /// </summary>
    public void Dispose()
    {
    }
    
    void global::System.IDisposable.Dispose()
    {
      // Makes this object's app host current only when no frame is active; disposing the frame at
      // the end of the using block undoes that.
      using (VL.Core.AppHost.Frame __frame__ = this.__GetAppHost__().MakeCurrentIfNone())
      {
        this.Dispose();
      }
    }
    
    VL.Core.Reactive.IPlainProcessNode VL.Core.Reactive.IModuleView.@CreateAddBindingDialog(
    string channelPath,
    VL.Lib.Reactive.IChannel channel,
    VL.Lib.Reactive.IChannel<global::System.Action> responeChannel,
    VL.Core.Reactive.IBinding initialBinding,
    Stride.Core.Mathematics.Vector2 expectedSize)
    {
      // Same frame pattern as Dispose: the host is made current so the dialog is created under the
      // right app host.
      using (VL.Core.AppHost.Frame __frame__ = this.__GetAppHost__().MakeCurrentIfNone())
      {
        VL.Core.Reactive.IPlainProcessNode Result_Out;
        this.CreateAddBindingDialog_(channelPath, channel, responeChannel, initialBinding, expectedSize, out Result_Out);
        return Result_Out;
      }
    }
    
    void VL.Core.Reactive.IModuleView.@RemoveBinding(VL.Core.Reactive.IBinding binding)
    {
      using (VL.Core.AppHost.Frame __frame__ = this.__GetAppHost__().MakeCurrentIfNone())
      {
        this.RemoveBinding_(binding);
      }
    }
    
    /// <summary>
    /// Computed again on every get, because the flags are read from the static fields each time
    /// rather than cached per instance.
    /// </summary>
    global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> VL.Core.Reactive.IModuleView.BindingEditingCapabilities
    {
      get
      {
        using (VL.Core.AppHost.Frame __frame__ = this.__GetAppHost__().MakeCurrentIfNone())
        {
          global::System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> Binding_Editing_Capabilities_Out;
          this.BindingEditingCapabilities_(out Binding_Editing_Capabilities_Out);
          return Binding_Editing_Capabilities_Out;
        }
      }
    }
    
    /// <summary>
    /// Leaves Module null; it is set only through Create, CreateDefault, the copy constructor or
    /// __WITH__.
    /// </summary>
    public OSCModuleView2_C()
    {
    }
    
    
    public OSCModuleView2_C(VL.Core.NodeContext context, uint identity) : base(context, identity)
    {
    }
    
    public OSCModuleView2_C(OSCModuleView2_C other) : base(other)
    {
      // The copy shares the same module reference, so both views act on one module.
      this.Module = other.Module;
    }
    
    protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
    {
      // GetValueOrExisting takes the "Module" entry when present and otherwise keeps the current
      // value, so a dictionary without that key leaves Module unchanged.
      return this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Module", ref this.Module));
    }
    
    internal OSCModuleView2_C __WITH__(_VL_IO_OSC_.IO.OSC.OSC_C Module)
    {
      // Returns this same instance after assigning, rather than a modified copy.
      var __instance__ = this;
      this.Module = Module;
      return __instance__;
    }
    
    protected override object __ReadProperty__(string key)
    {
      // "Module" is the only readable key; any other key yields null.
      if (key == "Module") return this.Module;
      return null;
    }

    /// <summary>
    /// Static and shared by all instances; changing one of these three fields changes the
    /// capabilities every view reports.
    /// </summary>
    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "GUtbyc9xugKPjzeOkAOkPh", Name = "__slot_GUtbyc9xugKPjzeOkAOkPh", IsAutoGenerated = true)]
    public static VL.Core.Reactive.BindingUserEditingCapabilities __slot_GUtbyc9xugKPjzeOkAOkPh = VL.AppServices.CompilationHelper.Deserialize<VL.Core.Reactive.BindingUserEditingCapabilities>("OnlyAllowSingle", false, "D8hgAgQ4xJaMafGZZad20E", "GUtbyc9xugKPjzeOkAOkPh");

    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "Q2dhy9OLE7CPq5KJZvZcdB", Name = "__slot_Q2dhy9OLE7CPq5KJZvZcdB", IsAutoGenerated = true)]
    public static VL.Core.Reactive.BindingUserEditingCapabilities __slot_Q2dhy9OLE7CPq5KJZvZcdB = VL.AppServices.CompilationHelper.Deserialize<VL.Core.Reactive.BindingUserEditingCapabilities>("Editable", false, "D8hgAgQ4xJaMafGZZad20E", "Q2dhy9OLE7CPq5KJZvZcdB");

    [VL.AppServices.CompilerServices.Element(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "TGhP7Babe9dLIOuWLOSc5A", Name = "__slot_TGhP7Babe9dLIOuWLOSc5A", IsAutoGenerated = true)]
    public static VL.Core.Reactive.BindingUserEditingCapabilities __slot_TGhP7Babe9dLIOuWLOSc5A = VL.AppServices.CompilationHelper.Deserialize<VL.Core.Reactive.BindingUserEditingCapabilities>("ManuallyRemovable", false, "D8hgAgQ4xJaMafGZZad20E", "TGhP7Babe9dLIOuWLOSc5A");
  }
}
