/*
 * Defines two state objects used from VL patches: Command_R, an immutable pair of strings, and a
 * binding that casts an untyped reactive channel to IChannel<T> and forwards it, with an
 * OSCQueryServer_C and a ResolvedBindingModel_R, to an inner OSCQueryBinding_Generic_C<T>. Callers
 * hold the abstract OSCQueryBinding_NonGeneric_C<T>, but its Create<AdM> and CreateDefault<AdM>
 * both build the sealed OSCQueryBinding_NonGeneric_C<T, AdC> subclass. The type argument given at
 * creation is therefore the one that Update_ later passes to the inner binding. Each frame the
 * caller runs Update and keeps the returned instance, and Dispose releases the inner binding. Both
 * types build defaults under a thread-static guard that reports re-entrant default construction
 * instead of recursing.
 */
namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
    /// <summary>
    /// Command and data strings carried as one value. Create marks its context immutable, and the
    /// property path through __With__ produces a changed copy instead of altering an existing
    /// instance.
    /// </summary>
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)4)]
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="QxgoMKxe6rXLSBs4J1CRgG", Name="Command")]
    [VL.Core.CompilerServices.NameAttribute("Command")]
    public sealed class Command_R : VL.Core.PatchedObject<Command_R>, System.IDisposable
    {
        /// <summary>
        /// Thread-static, so each thread has its own guard. It is non-null only while CreateDefault
        /// is building the default instance on this thread.
        /// </summary>
        [System.ThreadStaticAttribute()]
        private static Command_R __instanceBeingConstructed__;
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="IWZgoHnkMsDN0vjpUw1yXa", Name="COMMAND")]
        public string COMMAND;
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="Ok0nrXhsKpaOiEFdynxMc1", Name="DATA")]
        public string DATA;
        
        /// <summary>
        /// Cached default, shared across threads. It is set by the first CreateDefault call and
        /// returned unchanged by every later one.
        /// </summary>
        private static Command_R __DEFAULT__;
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)4)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="UOHYXRWAlPLN5AbTDyWHJJ", Name="Create")]
        public static Command_R Create([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.Pin(Name="Command")] string Command_In, [VL.Core.Import.Pin(Name="Data")] string Data_In)
        {
            // Tags the context with this type's definition ids and marks it immutable before the
            // instance exists, so the instance is built with that context.
            Node_Context = Node_Context.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "QxgoMKxe6rXLSBs4J1CRgG").WithIsImmutable(true);
            // NewIdentity gives the new object its identity. Its fields stay null until __Create__
            // assigns them on the next line.
            Command_R result = new Command_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return result.__Create__(Node_Context, Command_In, Data_In);
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)12)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(Name="CreateDefault")]
        public static Command_R CreateDefault()
        {
            
            // Local builder. It is reached only while __DEFAULT__ is still null.
            Command_R __COMPUTE__()
            {
                // A set guard means CreateDefault was entered again on this thread while the
                // default was still being built. The half-built instance goes to ReportRecursive,
                // and that result is returned instead of recursing.
                if ((object)Command_R.__instanceBeingConstructed__ != null)
                {
                    return VL.AppServices.CompilationHelper.ReportRecursive(Command_R.__instanceBeingConstructed__);
                }
                
                // The guard is set for exactly the span of construction, and the finally below
                // clears it.
                try
                {
                    Command_R.__instanceBeingConstructed__ = new Command_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "QxgoMKxe6rXLSBs4J1CRgG").WithIsImmutable(true), VL.Core.PatchedObject.NewIdentity());
                    return Command_R.__instanceBeingConstructed__.__CreateDefault__();
                }
                finally
                {
                    // Cleared even when construction throws, so a later call on this thread is not
                    // mistaken for recursion.
                    Command_R.__instanceBeingConstructed__ = null;
                }
            }
            // The first call computes and caches the default, and later calls return that same
            // reference. For example, two calls both yield one object whose COMMAND and DATA are
            // "".
            return Command_R.__DEFAULT__ ?? (Command_R.__DEFAULT__ = __COMPUTE__());
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)4)]
        [return: VL.Core.Import.Pin(IsState=true, Visibility=VL.Model.PinVisibility.Optional)]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="OLQWX6EG2kuN44IptMPQor", Name="Split")]
        public Command_R Split([VL.Core.Import.Pin(Name="Command")] out string Command_Out, [VL.Core.Import.Pin(Name="Data")] out string Data_Out)
        {
            // Reads both fields and hands them out unchanged. The same instance is returned so the
            // state can flow on.
            string command = this.COMMAND;
            
            string data = this.DATA;
            
            string commandOut = command;
            
            string dataOut = data;
            
            Command_Out = commandOut;
            Data_Out = dataOut;
            return this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)4)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public Command_R __Create__([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.Pin(Name="Command")] string Command_In, [VL.Core.Import.Pin(Name="Data")] string Data_In)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up, which
            // stops runaway nested creation before a stack overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Command_R @this = this;
            // Inputs are stored as given, so a null command or data stays null here, unlike the
            // default instance, which uses empty strings.
            this.COMMAND = Command_In;
            this.DATA = Data_In;
            return @this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)12)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public Command_R __CreateDefault__()
        {
            Command_R @this = this;
            // The default uses empty strings, not null, for both fields.
            this.COMMAND = "";
            this.DATA = "";
            return @this;
        }
        
        /// <summary>
        /// Holds nothing to release. The explicit IDisposable.Dispose below calls this one.
        /// </summary>
        public void Dispose()
        {
        }
        
        void System.IDisposable.Dispose()
        {
            // Makes this object's app host current for the call if none is, and the frame is
            // released when the using block ends.
            using (VL.Core.AppHost.Frame frame = this.__GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }
        
        public Command_R() : 
                base()
        {
        }
        
        public Command_R(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor used by __WITH__. It copies both string references.
        /// </summary>
        public Command_R(Command_R other) : 
                base(other)
        {
            this.COMMAND = other.COMMAND;
            this.DATA = other.DATA;
        }
        
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // Each field is looked up in values under its own name through GetValueOrExisting,
            // which is also handed the current field. The resulting pair goes to __WITH__.
            return this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "COMMAND", ref this.COMMAND), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "DATA", ref this.DATA));
        }
        
        internal Command_R __WITH__(string COMMAND, string DATA)
        {
            Command_R @this = this;
            // A copy is made only when a string differs by value; otherwise this is returned. For
            // example, with COMMAND "a" and DATA "b", __WITH__("a","b") returns the same object,
            // while __WITH__("c","b") returns a new Command_R holding "c" and "b" and leaves the
            // original untouched.
            return (COMMAND != @this.COMMAND) || (DATA != @this.DATA) ? new Command_R(this) {COMMAND = COMMAND, DATA = DATA} : @this;
        }
        
        /// <summary>
        /// Maps the two field names to their values.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            if (key == "COMMAND")
            {
                return this.COMMAND;
            }
            
            if (key == "DATA")
            {
                return this.DATA;
            }
            
            // Any other key gives null, so a null result can mean either an unknown key or a field
            // that is null.
            return null;
        }
    }
    
    /// <summary>
    /// Base type that callers hold. Its static factories construct the sealed two-parameter
    /// subclass closed over the AdM they receive, and they mark the context mutable.
    /// </summary>
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
    [VL.Core.CompilerServices.AdaptiveTypeAttribute(typeof(OSCQueryBinding_NonGeneric_C<,>))]
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="MLYFAmVwGMpYlhqtINP29l", Name="OSCQueryBinding (NonGeneric)")]
    [VL.Core.CompilerServices.NameAttribute("OSCQueryBinding (NonGeneric)")]
    public abstract class OSCQueryBinding_NonGeneric_C<T> : VL.Core.PatchedObject<OSCQueryBinding_NonGeneric_C<T>>, IOSCQueryBinding_NonGeneric_I, VL.Core.IVLObject, System.IDisposable
    {
        /// <summary>
        /// One guard per closed type T and per thread. It is shared by every AdM used with that T.
        /// </summary>
        [System.ThreadStaticAttribute()]
        private static OSCQueryBinding_NonGeneric_C<T> __instanceBeingConstructed__;
        
        /// <summary>
        /// AdM must be a struct implementing the four listed interfaces over T and
        /// IChannel&lt;T&gt;. The same constraint is repeated on each generic member.
        /// </summary>
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public abstract OSCQueryBinding_NonGeneric_C<T> __Create__<AdM>([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
                    where AdM : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, IAdaptiveArgsToValue<T>, IAdaptiveArgsToTypeTags<T>, IAdaptiveToRanges<VL.Lib.Reactive.IChannel<T>>;
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.CompilerServices.NameAttribute("Update")]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="R8PpOmHJ7o8ONW2EhH6GzI", Name="Update")]
        public abstract OSCQueryBinding_NonGeneric_C<T> Update_([VL.Core.Import.Pin(Name="Input")] OSCQueryServer_C Input_In, [VL.Core.Import.Pin(Name="Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.Pin(Name="Model")] ResolvedBindingModel_R Model_In);
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public abstract OSCQueryBinding_NonGeneric_C<T> __CreateDefault__<AdM>()
                    where AdM : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, IAdaptiveArgsToValue<T>, IAdaptiveArgsToTypeTags<T>, IAdaptiveToRanges<VL.Lib.Reactive.IChannel<T>>;
        
        /// <summary>
        /// Implemented by the subclass. The explicit IDisposable.Dispose below wraps it in an
        /// app-host frame.
        /// </summary>
        public abstract void Dispose();
        
        public OSCQueryBinding_NonGeneric_C() : 
                base()
        {
        }
        
        public OSCQueryBinding_NonGeneric_C(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        public OSCQueryBinding_NonGeneric_C(OSCQueryBinding_NonGeneric_C<T> other) : 
                base(other)
        {
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="IIIJ740T478LMbcj3SkMoT", Name="Create")]
        public static OSCQueryBinding_NonGeneric_C<T> Create<AdM>([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
                    where AdM : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, IAdaptiveArgsToValue<T>, IAdaptiveArgsToTypeTags<T>, IAdaptiveToRanges<VL.Lib.Reactive.IChannel<T>>
        {
            // Unlike Command_R, the context is marked mutable, which fits __WITH__ in the subclass
            // writing into the existing instance.
            Node_Context = Node_Context.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "MLYFAmVwGMpYlhqtINP29l").WithIsImmutable(false);
            // The AdM given here becomes the subclass's AdC. __Create__ then builds the inner
            // generic binding and the default channel.
            return new OSCQueryBinding_NonGeneric_C<T, AdM>(Node_Context, VL.Core.PatchedObject.NewIdentity()).__Create__<AdM>(Node_Context);
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(Name="CreateDefault")]
        public static OSCQueryBinding_NonGeneric_C<T> CreateDefault<AdM>()
                    where AdM : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, IAdaptiveArgsToValue<T>, IAdaptiveArgsToTypeTags<T>, IAdaptiveToRanges<VL.Lib.Reactive.IChannel<T>>
        {
            // There is no cache here, so each call that passes the guard builds a fresh instance.
            if ((object)OSCQueryBinding_NonGeneric_C<T>.__instanceBeingConstructed__ != null)
            {
                return VL.AppServices.CompilationHelper.ReportRecursive(OSCQueryBinding_NonGeneric_C<T>.__instanceBeingConstructed__);
            }
            
            try
            {
                OSCQueryBinding_NonGeneric_C<T, AdM> @__instance;
                // The guard is set before __CreateDefault__ runs. A re-entrant CreateDefault for
                // the same T on this thread, even with a different AdM, is therefore reported.
                OSCQueryBinding_NonGeneric_C<T>.__instanceBeingConstructed__ = @__instance = new OSCQueryBinding_NonGeneric_C<T, AdM>(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "MLYFAmVwGMpYlhqtINP29l").WithIsImmutable(false), VL.Core.PatchedObject.NewIdentity());
                return @__instance.__CreateDefault__<AdM>();
            }
            finally
            {
                // Cleared in finally so that an exception does not leave the guard set.
                OSCQueryBinding_NonGeneric_C<T>.__instanceBeingConstructed__ = null;
            }
        }
        
        /// <summary>
        /// Interface entry point. It runs Update_ inside an app-host frame and returns the instance
        /// Update_ yields, which in the subclass is this.
        /// </summary>
        IOSCQueryBinding_NonGeneric_I IOSCQueryBinding_NonGeneric_I.Update([VL.Core.Import.Pin(Name="Input")] OSCQueryServer_C Input_In, [VL.Core.Import.Pin(Name="Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.Pin(Name="Model")] ResolvedBindingModel_R Model_In)
        {
            using (VL.Core.AppHost.Frame frame = this.__GetAppHost__().MakeCurrentIfNone())
            {
                return this.Update_(Input_In, Channel_In, Model_In);
            }
        }
        
        /// <summary>
        /// Provides a current app host while the subclass's Dispose releases the inner binding.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using (VL.Core.AppHost.Frame frame = this.__GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }
    }
    
    /// <summary>
    /// Keeps the last typed channel and the inner generic binding. AdC is fixed when the object is
    /// created and is the type argument for every inner Update.
    /// </summary>
    [System.SerializableAttribute()]
    [VL.Core.CompilerServices.PrivateImplAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="MLYFAmVwGMpYlhqtINP29l", Name="OSCQueryBinding (NonGeneric)")]
    sealed class OSCQueryBinding_NonGeneric_C<T, AdC> : OSCQueryBinding_NonGeneric_C<T>
                where AdC : struct, _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, IAdaptiveArgsToValue<T>, IAdaptiveArgsToTypeTags<T>, IAdaptiveToRanges<VL.Lib.Reactive.IChannel<T>>
    {
        /// <summary>
        /// Holds the channel from the most recent Update_, after the cast. Until the first update
        /// it is a default channel of T.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="HhF42DKhcEnOX91FQgLsg9", Name="__slot_HhF42DKhcEnOX91FQgLsg9", IsAutoGenerated=true)]
        public VL.Lib.Reactive.IChannel<T> __slot_HhF42DKhcEnOX91FQgLsg9;
        
        /// <summary>
        /// The inner binding that receives server, channel and model. Update_ replaces it with the
        /// instance its Update returns, and Dispose releases it.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="TIAsScrFkFdO9DWO2KZyFr", Name="OSCQueryBinding (Generic)", IsManaged=true, IsAutoGenerated=true)]
        public OSCQueryBinding_Generic_C<T> __p_TIKkTzpGaEnL7DNN1BCjLb;
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
        [return: VL.Core.Import.Pin(IsState=true)]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.CompilerServices.NameAttribute("Update")]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="FWNP4Bg2ZE9K9Y46KxjftG", PersistentId="R8PpOmHJ7o8ONW2EhH6GzI", Name="Update")]
        public override OSCQueryBinding_NonGeneric_C<T> Update_([VL.Core.Import.Pin(Name="Input")] OSCQueryServer_C Input_In, [VL.Core.Import.Pin(Name="Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.Pin(Name="Model")] ResolvedBindingModel_R Model_In)
        {
            OSCQueryServer_C input = Input_In;

            VL.Lib.Reactive.IChannel<T> typedChannel;
            // HardCast turns the untyped input channel into IChannel<T>, and the result is written
            // to typedChannel.
            _CoreLibBasics_.Primitive.Object._Operations_.HardCast<VL.Lib.Reactive.IChannel<T>>(Channel_In, out typedChannel);
            // The slot is written before the inner update. It therefore holds this call's channel
            // even if the inner Update throws.
            this.__slot_HhF42DKhcEnOX91FQgLsg9 = typedChannel;
            VL.Lib.Reactive.IChannel<T> channel = typedChannel;

            ResolvedBindingModel_R model = Model_In;

            OSCQueryBinding_Generic_C<T> binding = this.__p_TIKkTzpGaEnL7DNN1BCjLb;
            // Passes the type argument AdC chosen at creation. The returned binding replaces the
            // field so that the next call continues from it.
            binding = binding.Update<AdC>(input, channel, model);
            this.__p_TIKkTzpGaEnL7DNN1BCjLb = binding;
            return this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)16)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public override OSCQueryBinding_NonGeneric_C<T> __Create__<AdM>([VL.Core.Import.Pin(Name="Node Context", Visibility=VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Same stack-depth check as in Command_R.__Create__, which guards nested construction
            // of the inner binding.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            VL.Core.NodeContext node_Context = Node_Context;
            OSCQueryBinding_Generic_C<T> binding = this.__p_TIKkTzpGaEnL7DNN1BCjLb;
            // The inner binding gets a sub-context derived from this node's context under its own
            // ids. It replaces whatever the field held.
            binding = OSCQueryBinding_Generic_C<T>.Create(node_Context.CreateSubContext("FWNP4Bg2ZE9K9Y46KxjftG", "TIAsScrFkFdO9DWO2KZyFr"));
            this.__p_TIKkTzpGaEnL7DNN1BCjLb = binding;
            // Starts the slot as a default channel so it is non-null before the first Update_.
            this.__slot_HhF42DKhcEnOX91FQgLsg9 = _VL_Reactive_.Reactive.Channel._Operations_.CreateDefault<T>();
            return this;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.Pin(IsState=true)]
        public override OSCQueryBinding_NonGeneric_C<T> __CreateDefault__<AdM>()
        {
            // The default path gives a default channel and a default inner binding, without any
            // node context.
            this.__slot_HhF42DKhcEnOX91FQgLsg9 = _VL_Reactive_.Reactive.Channel._Operations_.CreateDefault<T>();
            this.__p_TIKkTzpGaEnL7DNN1BCjLb = OSCQueryBinding_Generic_C<T>.CreateDefault();
            return this;
        }
        
        public override void Dispose()
        {
            try
            {
            }
            finally
            {
                // Releases only the inner binding, through ShieldedDisposeForManagedFields. The
                // channel in the slot is not disposed here.
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(this.__p_TIKkTzpGaEnL7DNN1BCjLb);
            }
        }
        
        public OSCQueryBinding_NonGeneric_C() : 
                base()
        {
        }
        
        public OSCQueryBinding_NonGeneric_C(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor. It shares the same channel and inner binding references with other.
        /// </summary>
        public OSCQueryBinding_NonGeneric_C(OSCQueryBinding_NonGeneric_C<T, AdC> other) : 
                base(other)
        {
            this.__slot_HhF42DKhcEnOX91FQgLsg9 = other.__slot_HhF42DKhcEnOX91FQgLsg9;
            this.__p_TIKkTzpGaEnL7DNN1BCjLb = other.__p_TIKkTzpGaEnL7DNN1BCjLb;
        }
        
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // Reads the channel and the inner binding from values under the keys shown, each with
            // the current field passed in, and applies them through __WITH__.
            return this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__slot_HhF42DKhcEnOX91FQgLsg9", ref this.__slot_HhF42DKhcEnOX91FQgLsg9), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_TIAsScrFkFdO9DWO2KZyFr", ref this.__p_TIKkTzpGaEnL7DNN1BCjLb));
        }
        
        internal OSCQueryBinding_NonGeneric_C<T> __WITH__(VL.Lib.Reactive.IChannel<T> __slot_HhF42DKhcEnOX91FQgLsg9, OSCQueryBinding_Generic_C<T> __p_TIKkTzpGaEnL7DNN1BCjLb)
        {
            // Unlike Command_R.__WITH__, this writes both values into this instance and returns it
            // without making a copy.
            OSCQueryBinding_NonGeneric_C<T, AdC> result = this;
            result.__slot_HhF42DKhcEnOX91FQgLsg9 = __slot_HhF42DKhcEnOX91FQgLsg9;
            result.__p_TIKkTzpGaEnL7DNN1BCjLb = __p_TIKkTzpGaEnL7DNN1BCjLb;
            return result;
        }
        
        /// <summary>
        /// Returns the channel or the inner binding for the matching key string.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            if (key == "__slot_HhF42DKhcEnOX91FQgLsg9")
            {
                return this.__slot_HhF42DKhcEnOX91FQgLsg9;
            }
            
            if (key == "__p_TIAsScrFkFdO9DWO2KZyFr")
            {
                return this.__p_TIKkTzpGaEnL7DNN1BCjLb;
            }
            
            // Any other key yields null, the same as Command_R.
            return null;
        }
    }
}
