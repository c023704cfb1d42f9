/*
 * Defines three node types for OSCQuery, each built by Create or CreateDefault and then driven by
 * repeated Update calls. BindToOSCQuery_Model_P takes the value type of a reactive channel and
 * looks up the binding type named in a static slot. It closes that binding over the value type,
 * creates the binding only when the value type changes, and forwards every Update's server,
 * channel and model to it. Range_String_P copies a string sequence into a VRC.OSCQuery.Range and
 * rebuilds it only when the cache reports a changed input. VL_IO_OSCQueryApplication_P holds no
 * state. In immutable node contexts, any changed cache produces a copied instance instead of
 * mutating the current one.
 */
namespace _VL_IO_OSCQuery_.IO.OSCQuery;

/// <summary>
/// Node state is a single cache manager, keyed by the channel's value type, whose output is the
/// created binding. Create or CreateDefault must run before Update so the cache field starts null,
/// and Dispose releases the cache field holding that binding.
/// </summary>
[System.Serializable]
[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "QXgdRdLRNICPedbSpw6yAU", Name = "BindToOSCQuery (Model)")]
[VL.Core.CompilerServices.NameAttribute("BindToOSCQuery (Model)")]
[VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
public sealed class BindToOSCQuery_Model_P : VL.Core.PatchedObject<BindToOSCQuery_Model_P>, System.IDisposable
{
    /// <summary>
    /// Set only while CreateDefault is constructing an instance on this thread, so a nested
    /// CreateDefault on the same thread is detected instead of recursing without end.
    /// </summary>
    [System.ThreadStaticAttribute]
    static BindToOSCQuery_Model_P __instanceBeingConstructed__;
    [VL.Core.CompilerServices.CreateNewAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "NXDLQHqFN50NsyJCL86mh0", Name = "Create")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static BindToOSCQuery_Model_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // The context is stamped with this node's definition ids before the instance is built, so
        // the instance and its later __GetContext__ calls carry that definition identity.
        Node_Context = Node_Context.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG","QXgdRdLRNICPedbSpw6yAU");
        var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.BindToOSCQuery_Model_P(Node_Context, NewIdentity());
        return instance.__Create__(Node_Context);
    }
    
    [VL.Core.CompilerServices.CreateDefaultAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static BindToOSCQuery_Model_P CreateDefault()
    {
        // A non-null marker means CreateDefault was re-entered on this thread while an instance
        // was still being built, so ReportRecursive's result is returned and no second instance is
        // constructed.
        if (!(__instanceBeingConstructed__ is null))
            return VL.AppServices.CompilationHelper.ReportRecursive<BindToOSCQuery_Model_P>(__instanceBeingConstructed__);
        try
        {
            var currentContext = VL.Core.NodeContext.CurrentRoot;
            var nodeContext = currentContext.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "QXgdRdLRNICPedbSpw6yAU");
            var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.BindToOSCQuery_Model_P(nodeContext, NewIdentity());
            __instanceBeingConstructed__ = instance;
            return instance.__CreateDefault__();
        }
        finally
        {
            // Runs in finally so the marker is cleared even when __CreateDefault__ throws; a stale
            // marker would make every later CreateDefault on this thread look recursive.
            __instanceBeingConstructed__ = null;
        }
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "VYBMsi14IHnNU7uFm3Zx0A", Name = "Update")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public BindToOSCQuery_Model_P Update([VL.Core.Import.PinAttribute(Name = "Input")] _VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Input_In, [VL.Core.Import.PinAttribute(Name = "Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.PinAttribute(Name = "Model")] _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R Model_In)
    {
        var nodeContext = this.__GetContext__();
        var local_Input_In = Input_In;
        // Only the value type of the channel is kept, and it alone decides whether a new binding
        // must be created.
        _VL_Reactive_.Reactive.Channel_Ungeneric._Operations_.ClrTypeOfValues(Channel_In, out _, out var valueType);
        // cacheState stays 0, so a rebuild depends only on InputsChanged. cacheChanged is true, so
        // the previous binding output is disposed before a replacement is created.
        int cacheState = 0;
        bool cacheChanged = true;
        var cacheManager = this.__cache_PwdkF08jCouMUQLF1Y4PD4;
        if (cacheManager is null)
        {
            // On the first Update the manager starts with a null binding as its output
            // placeholder, which the IsAssigned check below guards against.
            cacheManager = new VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Type>, System.ValueTuple<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>>(System.ValueTuple.Create<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>(null));
        }
        var cacheInputs = System.ValueTuple.Create<System.Type>(valueType);
        var cacheOutputs = cacheManager.Outputs;
        // Rebuilds only when the value type differs from the last call. For example, switching the
        // channel from float to string creates a new binding, while another float frame reuses the
        // old one.
        if (cacheState != 0 || cacheManager.InputsChanged(cacheInputs))
        {
            if (cacheChanged)
                cacheManager.DisposeOutputs();
            // Restores the scratch state that holds the last type-argument spread, or starts an
            // empty one, so the spread builder can start from the previous spread.
            var cache = VL.AppServices.CompilationHelper.Restore<__IgqDU2qH2uiOnr6ghrEABF>(cacheManager.State, nodeContext);
            if (cache is null)
                cache = new __IgqDU2qH2uiOnr6ghrEABF { __pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM = null };
            var bindingTypeName = __slot_MqkucA9Xu7qNtg8IiJ9glI;
            // Resolves the open binding type by the name in the static slot, then fetches type
            // info for it and for the channel's value type through the default factory.
            _System_Reflection_.System.Reflection.IVLFactory._Operations_.GetTypeByName(_System_Reflection_.System.Reflection.IVLFactory._Operations_.CreateDefault_H(), bindingTypeName, out _, out var bindingType);
            _System_Reflection_.System.Reflection.IVLFactory._Operations_.GetTypeInfo(_System_Reflection_.System.Reflection.IVLFactory._Operations_.CreateDefault_H(), bindingType, out _, out var bindingTypeInfo);
            _System_Reflection_.System.Reflection.IVLFactory._Operations_.GetTypeInfo(_System_Reflection_.System.Reflection.IVLFactory._Operations_.CreateDefault_H(), valueType, out _, out var valueTypeInfo);
            // Builds a one-element spread whose only item is the value type's info; this spread is
            // the type-argument list for closing the binding type.
            var list = VL.Core.Utils.CollectionBuilders.GetBuilder<VL.Core.IVLTypeInfo>(cache.__pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM, 1);
            list.Add(valueTypeInfo);
            var group = list.Commit();
            _VL_Collections_.Collections.Spread._Operations_.Cons<VL.Core.IVLTypeInfo>(group, out var typeArgumentSpread);
            System.Collections.Generic.IReadOnlyList<VL.Core.IVLTypeInfo> typeArguments = typeArgumentSpread;
            // Closes the binding over the value type, so a float channel yields the binding for
            // float. CreateInstance then gets the static default context and null properties, and
            // the result is cast to the non-generic binding interface.
            var genericBindingType = bindingTypeInfo.MakeGenericType(typeArguments);
            System.Collections.Generic.IReadOnlyDictionary<string, object> properties = null;
            _CoreLibBasics_.Primitive.Object._Operations_.HardCast<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>(genericBindingType.CreateInstance(__v_HlMpbEgRTTiP5ZJvFuJz5A, properties), out var createdBinding);
            // In an immutable context the scratch state is copied only when the new spread
            // differs, which keeps earlier snapshots untouched; in a mutable context it is
            // overwritten in place.
            if (this.__GetContext__().IsImmutable)
            {
                if (!object.Equals(group, cache.__pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM))
                    cache = new __IgqDU2qH2uiOnr6ghrEABF(cache) { __pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM = group };
            }
            else
            {
                cache.__pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM = group;
            }
            cacheOutputs = System.ValueTuple.Create<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>(createdBinding);
            // Stores the new key, scratch state and binding. The result is reassigned because an
            // immutable update may return a different manager.
            cacheManager = cacheManager.Update(cacheInputs, nodeContext.IsImmutable, cacheChanged, cache, cacheOutputs);
        }
        else
        {
            // On the unchanged path the manager is still updated with the same key; its return
            // value is not kept here.
            cacheManager.Update(cacheInputs, nodeContext.IsImmutable, cacheChanged);
        }
        var binding = cacheOutputs.Item1;
        // The binding is updated only when it is assigned. While it is null, this frame's input,
        // channel and model values are not passed anywhere.
        _CoreLibBasics_.Primitive.Object._Operations_.IsAssigned(binding as object, out var Input_InValid, out _);
        var Input_Out = binding;
        var local_Channel_In = Channel_In;
        var local_Model_In = Model_In;
        if (Input_InValid)
            Input_Out.Update(local_Input_In, local_Channel_In, local_Model_In);
        var __patched__ = this;
        // In an immutable context a copy is returned only when the cache manager changed, so an
        // unchanged frame returns this same instance. A mutable context just stores the manager.
        if ((nodeContext.IsImmutable))
            __patched__ = (object.Equals(cacheManager, __cache_PwdkF08jCouMUQLF1Y4PD4) ? __patched__ : new BindToOSCQuery_Model_P(this) { __cache_PwdkF08jCouMUQLF1Y4PD4 = cacheManager });
        else
            __cache_PwdkF08jCouMUQLF1Y4PD4 = cacheManager;
        return __patched__;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public BindToOSCQuery_Model_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, which
        // stops runaway nested construction before a stack overflow.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var @this = this;
        // The cache starts null so the first Update creates a fresh manager.
        @this.__cache_PwdkF08jCouMUQLF1Y4PD4 = null!;
        return @this;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public BindToOSCQuery_Model_P __CreateDefault__()
    {
        var @this = this;
        // Same reset as __Create__ but without the stack check, since CreateDefault already guards
        // against recursion with its thread-static marker.
        @this.__cache_PwdkF08jCouMUQLF1Y4PD4 = null!;
        return @this;
    }
    
    public void Dispose()
    {
        try
        {
        }
        finally
        {
            // Releases the managed cache field inside finally, which together with the binding it
            // holds, so disposal happens even if the empty try body is later given work that
            // throws.
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__cache_PwdkF08jCouMUQLF1Y4PD4);
        }
    }
    
    void System.IDisposable.Dispose()
    {
        // Makes this instance's app host current for the duration of Dispose when no host is
        // current, then restores the previous state on leaving the using scope.
        using var appHostFrame = this.__GetAppHost__().MakeCurrentIfNone();
        Dispose();
    }
    
    public BindToOSCQuery_Model_P()
    {
    }
    
    public BindToOSCQuery_Model_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
    {
    }
    
    /// <summary>
    /// The copy shares the same cache manager reference as the original; the immutable paths call
    /// this constructor and then assign the new manager.
    /// </summary>
    public BindToOSCQuery_Model_P(_VL_IO_OSCQuery_.IO.OSCQuery.BindToOSCQuery_Model_P other) : base(other)
    {
        this.__cache_PwdkF08jCouMUQLF1Y4PD4 = other.__cache_PwdkF08jCouMUQLF1Y4PD4;
    }
    
    /// <summary>
    /// Takes the cache value from the dictionary when present, otherwise the existing field, and
    /// routes it through __WITH__ so the same copy-or-mutate rule applies.
    /// </summary>
    protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        => this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Type>, System.ValueTuple<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>>>(values, "__cache_PwdkF08jCouMUQLF1Y4PD4", ref this.__cache_PwdkF08jCouMUQLF1Y4PD4));
    
    internal BindToOSCQuery_Model_P __WITH__(VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Type>, System.ValueTuple<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>> __cache_PwdkF08jCouMUQLF1Y4PD4)
    {
        var @this = this;
        // In an immutable context an equal cache returns this instance unchanged, while a
        // different one yields a copy carrying the new cache. A mutable context assigns in place.
        if ((this.__GetContext__().IsImmutable))
            @this = object.Equals((__cache_PwdkF08jCouMUQLF1Y4PD4), this.__cache_PwdkF08jCouMUQLF1Y4PD4) ? @this : new _VL_IO_OSCQuery_.IO.OSCQuery.BindToOSCQuery_Model_P(this)   { __cache_PwdkF08jCouMUQLF1Y4PD4 = __cache_PwdkF08jCouMUQLF1Y4PD4 };
        else
            this.__cache_PwdkF08jCouMUQLF1Y4PD4 = __cache_PwdkF08jCouMUQLF1Y4PD4;
        return @this;
    }
    
    protected override object __ReadProperty__(string key)
    {
        // The cache is the only readable property; any other key returns null.
        if (key == "__cache_PwdkF08jCouMUQLF1Y4PD4")
            return __cache_PwdkF08jCouMUQLF1Y4PD4;
        return null;
    }
    
    /// <summary>
    /// Scratch state kept inside the cache manager. It holds the last type-argument spread and owns
    /// nothing that needs releasing, so its Dispose is empty.
    /// </summary>
    [System.Serializable]
    sealed class __IgqDU2qH2uiOnr6ghrEABF : System.IDisposable
    {
        [VL.AppServices.CompilerServices.ElementAttribute(IsAutoGenerated = true)]
        public VL.Lib.Collections.Spread<VL.Core.IVLTypeInfo> __pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM;
    
        public __IgqDU2qH2uiOnr6ghrEABF()
        {
        }
    
        public __IgqDU2qH2uiOnr6ghrEABF(_VL_IO_OSCQuery_.IO.OSCQuery.BindToOSCQuery_Model_P.__IgqDU2qH2uiOnr6ghrEABF other)
        {
            __pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM = other.__pin_group_Input_In_AsrCtSskeh4NTNyjOBaeZM;
        }
    
        void System.IDisposable.Dispose()
        {
        }
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "HlMpbEgRTTiP5ZJvFuJz5A", Name = "Context", IsAutoGenerated = true)]
    public static global::VL.Core.NodeContext __v_HlMpbEgRTTiP5ZJvFuJz5A = _System_Reflection_.System.Reflection.NodeContext._Operations_.CreateDefault_H();
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "MqkucA9Xu7qNtg8IiJ9glI", Name = "__slot_MqkucA9Xu7qNtg8IiJ9glI", IsAutoGenerated = true)]
    public static global::System.String __slot_MqkucA9Xu7qNtg8IiJ9glI = @"OSCQueryBinding (NonGeneric)";
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "PwdkF08jCouMUQLF1Y4PD4", Name = "Cache", IsManaged = true, IsAutoGenerated = true)]
    public VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Type>, System.ValueTuple<_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>> __cache_PwdkF08jCouMUQLF1Y4PD4 = default;
}
/// <summary>
/// Node state is a cache keyed by the input string sequence whose single output is a Range. Update
/// returns the cached Range through Output and rebuilds it only when the cache reports a changed
/// input.
/// </summary>
[System.Serializable]
[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "CYJDWmK4fPbNSUkb15tVyG", Name = "Range (String)")]
[VL.Core.CompilerServices.NameAttribute("Range (String)")]
[VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
public sealed class Range_String_P : VL.Core.PatchedObject<Range_String_P>, System.IDisposable
{
    /// <summary>
    /// Thread-local marker set only during CreateDefault, so a nested CreateDefault on the same
    /// thread is reported as recursive.
    /// </summary>
    [System.ThreadStaticAttribute]
    static Range_String_P __instanceBeingConstructed__;
    [VL.Core.CompilerServices.CreateNewAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "DcP0wIMKomJNnNT9yvCKVm", Name = "Create")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)10)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static Range_String_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // Stamps the context with this node's definition ids before constructing the instance.
        Node_Context = Node_Context.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG","CYJDWmK4fPbNSUkb15tVyG");
        var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.Range_String_P(Node_Context, NewIdentity());
        return instance.__Create__(Node_Context);
    }
    
    [VL.Core.CompilerServices.CreateDefaultAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)10)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static Range_String_P CreateDefault()
    {
        // Re-entry on this thread during construction returns ReportRecursive's result rather than
        // building another instance.
        if (!(__instanceBeingConstructed__ is null))
            return VL.AppServices.CompilationHelper.ReportRecursive<Range_String_P>(__instanceBeingConstructed__);
        try
        {
            var currentContext = VL.Core.NodeContext.CurrentRoot;
            var nodeContext = currentContext.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "CYJDWmK4fPbNSUkb15tVyG");
            var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.Range_String_P(nodeContext, NewIdentity());
            __instanceBeingConstructed__ = instance;
            return instance.__CreateDefault__();
        }
        finally
        {
            // Cleared in finally so an exception during construction does not leave later calls
            // flagged as recursive.
            __instanceBeingConstructed__ = null;
        }
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "FkoKx1Z2tdMOSOFNrpufkO", Name = "Update")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)10)]
    [return: VL.Core.Import.PinAttribute(Name = "State Output", IsState = true)]
    public Range_String_P Update([VL.Core.Import.PinAttribute(Name = "Values")] System.Collections.Generic.IEnumerable<global::System.String> Values_In, [VL.Core.Import.PinAttribute(Name = "Output")] out VRC.OSCQuery.Range Output_Out)
    {
        var nodeContext = this.__GetContext__();
        var local_Values_In = Values_In;
        int cacheState = 0;
        // cacheChanged is false, so a replaced Range is not disposed when a new one is built.
        bool cacheChanged = false;
        var cacheManager = this.__cache_JjmtTB1trTAM3lW0nYxyt9;
        if (cacheManager is null)
        {
            // On first use the manager's output starts as a default Range.
            cacheManager = new VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Collections.Generic.IEnumerable<global::System.String>>, System.ValueTuple<VRC.OSCQuery.Range>>(System.ValueTuple.Create<VRC.OSCQuery.Range>(default(VRC.OSCQuery.Range)));
        }
        var cacheInputs = System.ValueTuple.Create<System.Collections.Generic.IEnumerable<global::System.String>>(local_Values_In);
        var cacheOutputs = cacheManager.Outputs;
        // cacheState stays 0, so a rebuild happens only when InputsChanged reports the sequence
        // differs from the stored key.
        if (cacheState != 0 || cacheManager.InputsChanged(cacheInputs))
        {
            if (cacheChanged)
                cacheManager.DisposeOutputs();
            // Copies the sequence into an array so the Range holds its own values. For example,
            // ["low", "high"] becomes a two-element VALS array.
            _VL_Collections_.Collections.Mutable.MutableArray._Operations_.FromSequence<global::System.String>(local_Values_In, out var values);
            cacheOutputs = System.ValueTuple.Create<VRC.OSCQuery.Range>(new VRC.OSCQuery.Range() { VALS = values });
            // No scratch state is needed here, so null is stored alongside the new key and Range.
            cacheManager = cacheManager.Update(cacheInputs, nodeContext.IsImmutable, cacheChanged, null, cacheOutputs);
        }
        else
        {
            // Unchanged input keeps the previous Range; the manager is still updated with the same
            // key.
            cacheManager.Update(cacheInputs, nodeContext.IsImmutable, cacheChanged);
        }
        // Output is the cached Range, so repeated calls with an unchanged input return the same
        // Range object.
        Output_Out = cacheOutputs.Item1;
        var __patched__ = this;
        // An immutable context copies this instance only when the cache manager changed; a mutable
        // context stores it in place.
        if ((nodeContext.IsImmutable))
            __patched__ = (object.Equals(cacheManager, __cache_JjmtTB1trTAM3lW0nYxyt9) ? __patched__ : new Range_String_P(this) { __cache_JjmtTB1trTAM3lW0nYxyt9 = cacheManager });
        else
            __cache_JjmtTB1trTAM3lW0nYxyt9 = cacheManager;
        return __patched__;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)10)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public Range_String_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // Stops construction with InsufficientExecutionStackException when the stack is nearly
        // exhausted.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var @this = this;
        // Starting null makes the first Update create the cache manager.
        @this.__cache_JjmtTB1trTAM3lW0nYxyt9 = null!;
        return @this;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)10)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public Range_String_P __CreateDefault__()
    {
        var @this = this;
        @this.__cache_JjmtTB1trTAM3lW0nYxyt9 = null!;
        return @this;
    }
    
    public void Dispose()
    {
        try
        {
        }
        finally
        {
            // Runs in finally so the managed cache field is always released.
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__cache_JjmtTB1trTAM3lW0nYxyt9);
        }
    }
    
    void System.IDisposable.Dispose()
    {
        // Makes this instance's app host current while Dispose runs if no host is current.
        using var appHostFrame = this.__GetAppHost__().MakeCurrentIfNone();
        Dispose();
    }
    
    public Range_String_P()
    {
    }
    
    public Range_String_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
    {
    }
    
    public Range_String_P(_VL_IO_OSCQuery_.IO.OSCQuery.Range_String_P other) : base(other)
    {
        // The copy shares the original's cache manager reference until a caller assigns a new one.
        this.__cache_JjmtTB1trTAM3lW0nYxyt9 = other.__cache_JjmtTB1trTAM3lW0nYxyt9;
    }
    
    /// <summary>
    /// Uses the dictionary's cache value when present, otherwise keeps the existing one, and
    /// applies it through __WITH__.
    /// </summary>
    protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        => this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Collections.Generic.IEnumerable<global::System.String>>, System.ValueTuple<VRC.OSCQuery.Range>>>(values, "__cache_JjmtTB1trTAM3lW0nYxyt9", ref this.__cache_JjmtTB1trTAM3lW0nYxyt9));
    
    internal Range_String_P __WITH__(VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Collections.Generic.IEnumerable<global::System.String>>, System.ValueTuple<VRC.OSCQuery.Range>> __cache_JjmtTB1trTAM3lW0nYxyt9)
    {
        var @this = this;
        // An immutable context copies only when the cache differs; a mutable context assigns
        // directly.
        if ((this.__GetContext__().IsImmutable))
            @this = object.Equals((__cache_JjmtTB1trTAM3lW0nYxyt9), this.__cache_JjmtTB1trTAM3lW0nYxyt9) ? @this : new _VL_IO_OSCQuery_.IO.OSCQuery.Range_String_P(this)   { __cache_JjmtTB1trTAM3lW0nYxyt9 = __cache_JjmtTB1trTAM3lW0nYxyt9 };
        else
            this.__cache_JjmtTB1trTAM3lW0nYxyt9 = __cache_JjmtTB1trTAM3lW0nYxyt9;
        return @this;
    }
    
    protected override object __ReadProperty__(string key)
    {
        // The cache is the only readable key; every other key returns null.
        if (key == "__cache_JjmtTB1trTAM3lW0nYxyt9")
            return __cache_JjmtTB1trTAM3lW0nYxyt9;
        return null;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "JjmtTB1trTAM3lW0nYxyt9", Name = "Cache", IsManaged = true, IsAutoGenerated = true)]
    public VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<System.Collections.Generic.IEnumerable<global::System.String>>, System.ValueTuple<VRC.OSCQuery.Range>> __cache_JjmtTB1trTAM3lW0nYxyt9 = default;
}
/// <summary>
/// Node with no fields. Its Update returns the instance unchanged and its Dispose has nothing to
/// release.
/// </summary>
[System.Serializable]
[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "C7MhL1ALzd5FZibqx3sL9U", Name = "VL.IO.OSCQueryApplication")]
[VL.Core.CompilerServices.NameAttribute("VL.IO.OSCQueryApplication")]
[VL.Core.Import.CategoryAttribute("IO.OSCQuery")]
[VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
public sealed class VL_IO_OSCQueryApplication_P : VL.Core.PatchedObject<VL_IO_OSCQueryApplication_P>, System.IDisposable
{
    /// <summary>
    /// Thread-local marker used by CreateDefault to detect re-entry on the same thread.
    /// </summary>
    [System.ThreadStaticAttribute]
    static VL_IO_OSCQueryApplication_P __instanceBeingConstructed__;
    [VL.Core.CompilerServices.CreateNewAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "FuwFpk8mm1ML8FbrcsoUoR", Name = "Create")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static VL_IO_OSCQueryApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // Stamps the context with this node's definition ids before constructing the instance.
        Node_Context = Node_Context.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG","C7MhL1ALzd5FZibqx3sL9U");
        var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.VL_IO_OSCQueryApplication_P(Node_Context, NewIdentity());
        return instance.__Create__(Node_Context);
    }
    
    [VL.Core.CompilerServices.CreateDefaultAttribute]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static VL_IO_OSCQueryApplication_P CreateDefault()
    {
        // Re-entry while constructing on this thread returns ReportRecursive's result.
        if (!(__instanceBeingConstructed__ is null))
            return VL.AppServices.CompilationHelper.ReportRecursive<VL_IO_OSCQueryApplication_P>(__instanceBeingConstructed__);
        try
        {
            var currentContext = VL.Core.NodeContext.CurrentRoot;
            var nodeContext = currentContext.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "C7MhL1ALzd5FZibqx3sL9U");
            var instance = new _VL_IO_OSCQuery_.IO.OSCQuery.VL_IO_OSCQueryApplication_P(nodeContext, NewIdentity());
            __instanceBeingConstructed__ = instance;
            return instance.__CreateDefault__();
        }
        finally
        {
            // Cleared in finally so a failed construction does not make later calls look
            // recursive.
            __instanceBeingConstructed__ = null;
        }
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "KgsrusFOx2IOaiurwIgKk2", Name = "Update")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VL_IO_OSCQueryApplication_P Update()
    {
        // No inputs and no state, so every call returns the same instance.
        return this;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VL_IO_OSCQueryApplication_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
    {
        // Guards construction against stack exhaustion; there are no fields to initialise.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var @this = this;
        return @this;
    }
    
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VL_IO_OSCQueryApplication_P __CreateDefault__()
    {
        var @this = this;
        return @this;
    }
    
    /// <summary>
    /// Nothing is held, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }
    
    void System.IDisposable.Dispose()
    {
        // Makes this instance's app host current if none is current, then calls the empty Dispose.
        using var appHostFrame = this.__GetAppHost__().MakeCurrentIfNone();
        Dispose();
    }
    
    public VL_IO_OSCQueryApplication_P()
    {
    }
    
    public VL_IO_OSCQueryApplication_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
    {
    }
    
    public VL_IO_OSCQueryApplication_P(_VL_IO_OSCQuery_.IO.OSCQuery.VL_IO_OSCQueryApplication_P other) : base(other)
    {
    }
    
    /// <summary>
    /// The values dictionary is ignored because this node has no properties to replace.
    /// </summary>
    protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        => this.__WITH__();
    
    internal VL_IO_OSCQueryApplication_P __WITH__()
    {
        var @this = this;
        return @this;
    }
    
    protected override object __ReadProperty__(string key)
    {
        // No properties exist, so every key returns null.
        return null;
    }
}
