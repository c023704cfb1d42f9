/*
 * Holds one resolved OSCQuery binding as an immutable-style value: its address, description,
 * access mode, value range, reactive channel, the binding model it came from, and three flags.
 * Create makes a new identity and fills every field through __Create__. CreateDefault builds a
 * single shared default once, through __COMPUTE__ and __CreateDefault__, and caches it. __With__
 * and __WITH__ give "changed copy" semantics, returning the same instance when nothing differs.
 * __ReadProperty__, Split and the small accessor nodes hand fields back out, and every one of them
 * leaves the object unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Basics.Resources;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lib.IO;
using VL.Model;

#pragma warning disable 0169

namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
    [Serializable]
    [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "Q4jHbdZ0roDVzliVN7cMHS", Name = "ResolvedBindingModel")]
    [Name("ResolvedBindingModel")]
    public sealed class ResolvedBindingModel_R : VL.Core.PatchedObject<ResolvedBindingModel_R>, IDisposable
    {
        // Prefix this with _ so that it gets not into the documentation
        [ThreadStatic]
        private static ResolvedBindingModel_R? __instanceBeingConstructed__;
        /// <summary>
        /// Cached shared default. It stays null until the first CreateDefault call, and it is only
        /// assigned after __COMPUTE__ returns normally. The thread-static field above it is set
        /// only while that default is being filled on the current thread.
        /// </summary>
        private static ResolvedBindingModel_R? __DEFAULT__;

        /// <summary>
        /// All fields are public and writable, but everything after construction treats them as
        /// values. __WITH__ copies instead of mutating, so writing a field directly on a shared
        /// instance, such as the cached default, changes it for every holder.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "NfAlcDbSbCjLSE1txo9o57", Name = "Access")]
        public global::VRC.OSCQuery.Attributes.AccessValues Access;

        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "P1KuomFQANYOCWndDdWgvz", Name = "Description")]
        public string Description;

        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "Eujra8VQwJMLhzx6zM42xr", Name = "Address")]
        public string Address;

        /// <summary>
        /// Plain flag taken from the Create input; it is false on the default instance.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "U5y6gensoR2NjqfXoESF8C", Name = "Got Created Via Node")]
        public bool Got_Created_Via_Node;

        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "Ptu0qzWFcrbOpfTqfxSBqI", Name = "Model")]
        public global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model;

        /// <summary>
        /// Compared with object.Equals in __WITH__, so whether a different channel object counts as
        /// a change depends on that type's own equality.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "IpyfInoGoTaMvdFLVY6Ydz", Name = "Channel")]
        public global::VL.Lib.Reactive.IChannel Channel;

        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "U1hM4ZKtMQcOyki6iyC2HW", Name = "Channel Found")]
        public bool Channel_Found;

        /// <summary>
        /// Not computed by comparing against the cached default: it is whatever the caller passed
        /// to Create. __CreateDefault__ sets it to false, so even the default instance reports
        /// false.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "Ms3Cc5wX8yTOktvorDM3V9", Name = "IsDefault")]
        public bool IsDefault;

        /// <summary>
        /// Compared with object.Equals in __WITH__, so a new list holding the same ranges usually
        /// counts as a change and yields a new instance.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "RQf1RHDOZd5OdTlAwGWp42", Name = "Range")]
        public global::System.Collections.Generic.IReadOnlyList<global::VRC.OSCQuery.Range> Range;
        
		/// <summary>
		/// Each call marks the node context immutable, tags it with this type's definition ids and
		/// allocates a fresh identity. Two calls with identical inputs therefore give two distinct
		/// objects.
		/// </summary>
		[CreateNew]
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "QgI2R8JWMzjPCmgvpmyrdu", Name = "Create")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public static ResolvedBindingModel_R Create(
[Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context,
[Pin(Name = "Address")] string Address_In,
[Pin(Name = "Description")] string Description_In,
[Pin(Name = "Access")] global::VRC.OSCQuery.Attributes.AccessValues Access_In,
[Pin(Name = "Channel")] global::VL.Lib.Reactive.IChannel Channel_In,
[Pin(Name = "Range")] global::System.Collections.Generic.IReadOnlyList<global::VRC.OSCQuery.Range> Range_In,
[Pin(Name = "Channel Found")] bool Channel_Found_In,
[Pin(Name = "Got Created Via Node")] bool Got_Created_Via_Node_In,
[Pin(Name = "Model")] global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model_In,
[Pin(Name = "IsDefault")] bool IsDefault_In
            )
        {
            Node_Context = Node_Context
                .WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "Q4jHbdZ0roDVzliVN7cMHS")
                .WithIsImmutable(true);
            
            var result = new _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return result.__Create__(Node_Context,Address_In, Description_In, Access_In, Channel_In, Range_In, Channel_Found_In, Got_Created_Via_Node_In, Model_In, IsDefault_In);
        }
        
        /// <summary>
        /// After the first call, this returns the same cached object every time. Callers must not
        /// mutate it.
        /// </summary>
        [ShowCategory(true)]
        [CreateDefault]
        [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
        [Smell(SymbolSmell.Internal)]
        [return: Pin(IsState = true)]
        public static ResolvedBindingModel_R CreateDefault() => __DEFAULT__ ?? (__DEFAULT__ = __COMPUTE__());

        /// <summary>
        /// Leaves the fields declared here at their CLR defaults, so the strings and references are
        /// null rather than the empty values __CreateDefault__ uses.
        /// </summary>
        public ResolvedBindingModel_R() { }

        
        /// <summary>
        /// Fields stay unset until __Create__ or __CreateDefault__ runs on the new instance, which
        /// is the order Create and __COMPUTE__ follow.
        /// </summary>
        public ResolvedBindingModel_R(NodeContext context, uint identity) 
            : base(context, identity)
        {
        }
        
		/// <summary>
		/// Shallow copy: Model, Channel and Range keep pointing at the same objects as in the
		/// source instance, and base-class state is copied by the base constructor.
		/// </summary>
		public ResolvedBindingModel_R(global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R other): base(other)
        {
            this.Access = other.Access;
            this.Description = other.Description;
            this.Address = other.Address;
            this.Got_Created_Via_Node = other.Got_Created_Via_Node;
            this.Model = other.Model;
            this.Channel = other.Channel;
            this.Channel_Found = other.Channel_Found;
            this.IsDefault = other.IsDefault;
            this.Range = other.Range;
        }
        
        /// <summary>
        /// Each field is looked up under its C# field name, with underscores (for example
        /// "Got_Created_Via_Node", not the pin name "Got Created Via Node"). The current field is
        /// the fallback, and the result goes through __WITH__'s change check.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object?> values)
        {
            return __WITH__(
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Access", ref Access), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Description", ref Description), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Address", ref Address), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Got_Created_Via_Node", ref Got_Created_Via_Node), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Model", ref Model), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Channel", ref Channel), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Channel_Found", ref Channel_Found), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "IsDefault", ref IsDefault), 
                VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Range", ref Range));
        }
        
        internal _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R __WITH__(
            global::VRC.OSCQuery.Attributes.AccessValues Access, 
            string Description, 
            string Address, 
            bool Got_Created_Via_Node, 
            global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model, 
            global::VL.Lib.Reactive.IChannel Channel, 
            bool Channel_Found, 
            bool IsDefault, 
            global::System.Collections.Generic.IReadOnlyList<global::VRC.OSCQuery.Range> Range
        )
        {
            // Returns this when every value matches, so callers can detect "no change" by
            // reference. Strings compare ordinally: "abc" and "ABC" differ. Example: passing the
            // current values except Channel_Found = true fails this test and produces a copy.
            if (EqualityComparer<global::VRC.OSCQuery.Attributes.AccessValues>.Default.Equals(Access, this.Access) && 
                StringComparer.Ordinal.Equals(Description, this.Description) && 
                StringComparer.Ordinal.Equals(Address, this.Address) && 
                Got_Created_Via_Node == this.Got_Created_Via_Node && 
                object.Equals(Model, this.Model) && 
                object.Equals(Channel, this.Channel) && 
                Channel_Found == this.Channel_Found && 
                IsDefault == this.IsDefault && 
                object.Equals(Range, this.Range))
                return this;
            
            // Starts from the copy constructor so base-class state carries over, then overwrites
            // all nine fields with the passed values.
            var result = new _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R(this);
            result.Access = Access;
            result.Description = Description;
            result.Address = Address;
            result.Got_Created_Via_Node = Got_Created_Via_Node;
            result.Model = Model;
            result.Channel = Channel;
            result.Channel_Found = Channel_Found;
            result.IsDefault = IsDefault;
            result.Range = Range;
            return result;
        }
        
        /// <summary>
        /// Keys are matched ordinally and case-sensitively, with the same underscore names __With__
        /// uses.
        /// </summary>
        protected override object? __ReadProperty__(string key)
        {
            if (String.Equals(key, "Access", StringComparison.Ordinal))
                return this.Access;
            
            if (String.Equals(key, "Description", StringComparison.Ordinal))
                return this.Description;
            
            if (String.Equals(key, "Address", StringComparison.Ordinal))
                return this.Address;
            
            if (String.Equals(key, "Got_Created_Via_Node", StringComparison.Ordinal))
                return this.Got_Created_Via_Node;
            
            if (String.Equals(key, "Model", StringComparison.Ordinal))
                return this.Model;
            
            if (String.Equals(key, "Channel", StringComparison.Ordinal))
                return this.Channel;
            
            if (String.Equals(key, "Channel_Found", StringComparison.Ordinal))
                return this.Channel_Found;
            
            if (String.Equals(key, "IsDefault", StringComparison.Ordinal))
                return this.IsDefault;
            
            if (String.Equals(key, "Range", StringComparison.Ordinal))
                return this.Range;

            // An unknown key returns null, which cannot be told apart from a known field whose
            // value is null.
            return null;
        }

		/// <summary>
        /// Splits ResolvedBindingModel
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "Sp6drrog593PXuyyE3j2tx", Name = "Split")]
        [ShowCategory(true)]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public ResolvedBindingModel_R Split(
			[Pin(Name = "Address")] out string Address_Out,
			[Pin(Name = "Description")] out string Description_Out,
			[Pin(Name = "Access")] out global::VRC.OSCQuery.Attributes.AccessValues Access_Out,
			[Pin(Name = "Range")] out global::System.Collections.Generic.IReadOnlyList<global::VRC.OSCQuery.Range> Range_Out,
			[Pin(Name = "Channel")] out global::VL.Lib.Reactive.IChannel Channel_Out,
			[Pin(Name = "Got Created Via Node")] out bool Got_Created_Via_Node_Out,
			[Pin(Name = "Model")] out global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model_Out)
		{
            // Split exposes seven fields. Channel Found and IsDefault are not among its outputs
            // and are read through Channel_ and IsDefault_ instead.
            var Address = this.Address;
			var Description = this.Description;
			var Access = this.Access;
			var Range = this.Range;
			var Channel = this.Channel;
			var Got_Created_Via_Node = this.Got_Created_Via_Node;
			var Model = this.Model;
			
			Address_Out = Address;
			Description_Out = Description;
			Access_Out = Access;
			Range_Out = Range;
			Channel_Out = Channel;
			Got_Created_Via_Node_Out = Got_Created_Via_Node;
			Model_Out = Model;
			return this;
        }
		
        /// <summary>
        /// Model (ResolvedBindingModel)
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "MkQqWszqQt6PU2WgKfgdUk", Name = "Model")]
        [ShowCategory(true), Name("Model")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public ResolvedBindingModel_R Model_([Pin(Name = "Model")] out global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model_Out)
        {
            // Returns the stored BindingModel without copying it, so the caller shares it with
            // this instance.
            var Model = this.Model;
			
			Model_Out = Model;
			return this;
        }

        /// <summary>
        /// Channel (ResolvedBindingModel)
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "S57cWEr7QROQUtMAJwtk7C", Name = "Channel")]
        [ShowCategory(true), Name("Channel")]
        [return: Pin(IsState = true)]
        public ResolvedBindingModel_R Channel_(
			[Pin(Name = "Channel Found")] out bool Channel_Found_Out,
			[Pin(Name = "Channel")] out global::VL.Lib.Reactive.IChannel Channel_Out)
        {
            // Hands out both the channel and the flag saying whether it was found. The two values
            // come straight from the fields and are not checked against each other.
            var Channel_Found = this.Channel_Found;
            var Channel = this.Channel;
			
			Channel_Found_Out = Channel_Found;
			Channel_Out = Channel;
			return this;
        }

        /// <summary>
        /// IsDefault (ResolvedBindingModel)
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "PfcWaLV9Lz7Mm4wIhCqJal", Name = "IsDefault")]
        [ShowCategory(true), Name("IsDefault")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public ResolvedBindingModel_R IsDefault_([Pin(Name = "IsDefault")] out bool IsDefault_Out)
        { 
            // Reads the stored flag only; see the field for why the default instance reports
            // false.
            var IsDefault = this.IsDefault;  
			IsDefault_Out = IsDefault;
			return this;
        }

        [return: VL.Core.Import.Pin(IsState = true)]
        public ResolvedBindingModel_R __Create__(
[VL.Core.Import.Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context,
[VL.Core.Import.Pin(Name = "Address")] string Address_In,
[VL.Core.Import.Pin(Name = "Description")] string Description_In,
[VL.Core.Import.Pin(Name = "Access")] global::VRC.OSCQuery.Attributes.AccessValues Access_In,
[VL.Core.Import.Pin(Name = "Channel")] global::VL.Lib.Reactive.IChannel Channel_In,
[VL.Core.Import.Pin(Name = "Range")] global::System.Collections.Generic.IReadOnlyList<global::VRC.OSCQuery.Range> Range_In,
[VL.Core.Import.Pin(Name = "Channel Found")] bool Channel_Found_In,
[VL.Core.Import.Pin(Name = "Got Created Via Node")] bool Got_Created_Via_Node_In,
[VL.Core.Import.Pin(Name = "Model")] global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Model_In,
[VL.Core.Import.Pin(Name = "IsDefault")] bool IsDefault_In)
        {
            // Throws InsufficientExecutionStackException when the stack is close to exhausted,
            // rather than letting deeply nested creation overflow it.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var result = this;
            // Mutates this instance in place. It is only suitable for a freshly constructed
            // object, as in Create, because a shared instance would change under its other
            // holders.
            this.Address = Address_In;
            this.Description = Description_In;
            this.Access = Access_In;
            this.Channel = Channel_In;
            this.Range = Range_In;
            this.Channel_Found = Channel_Found_In;
            this.Got_Created_Via_Node = Got_Created_Via_Node_In;
            this.Model = Model_In;
            this.IsDefault = IsDefault_In;
            return result;
        }

        
        private static ResolvedBindingModel_R __COMPUTE__()
        {
            // If building the default re-enters here on the same thread, for example through a
            // default that needs this type's default, the instance still being filled is handed to
            // ReportRecursive instead of starting another construction.
            if (__instanceBeingConstructed__ is not null)
                return VL.AppServices.CompilationHelper.ReportRecursive<ResolvedBindingModel_R>(__instanceBeingConstructed__);

            try
            {
                // The default gets the current root context, marked immutable with this type's
                // definition ids, and its own fresh identity.
                var result = new _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R( NodeContext.CurrentRoot.WithDefinitionId("FWNP4Bg2ZE9K9Y46KxjftG", "Q4jHbdZ0roDVzliVN7cMHS").WithIsImmutable(true), VL.Core.PatchedObject.NewIdentity());
                // The guard is set before __CreateDefault__ runs, so any nested request made while
                // filling Model, Channel or Range sees the partly built instance.
                return (__instanceBeingConstructed__ = result).__CreateDefault__();
            }
            finally
            {
                // Cleared even when filling throws. Because __DEFAULT__ is only assigned after a
                // normal return, the next CreateDefault call retries from scratch.
                __instanceBeingConstructed__ = null;
            }
        }

        [VL.Core.Import.Smell(SymbolSmell.Internal)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public ResolvedBindingModel_R __CreateDefault__()
        {
            var result = this;
			// Strings become "" rather than null, and Model, Channel and Range take their own
			// types' defaults, so a default instance has no null fields. Access is
			// default(AccessValues), and all flags are false.
			this.Access = default;
            this.Description = "";
            this.Address = "";
            this.Got_Created_Via_Node = default;
            this.Model = global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R.CreateDefault();
            this.Channel = global::_VL_Reactive_.Reactive.Channel_Ungeneric._Operations_.CreateDefault();
            this.Channel_Found = default;
            this.IsDefault = default;
            this.Range = global::_VL_Collections_.Collections.Interfaces.IReadOnlyList._Operations_.CreateDefault<global::VRC.OSCQuery.Range>();
            return result;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            
        }
        
        /// <summary>
        /// Makes the app host current when no host is active, then calls the public Dispose. The
        /// using scope ends after that call, so the host stays current for the whole body.
        /// </summary>
        void global::System.IDisposable.Dispose()
        {
            using var f = __GetAppHost__().MakeCurrentIfNone();
            this.Dispose();
        }
    }
}
#pragma warning restore 0169
