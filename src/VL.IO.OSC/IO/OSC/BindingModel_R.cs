/*
 * Holds one binding as an immutable record with four fields: the OSC address, the direction, a
 * created-via-node flag and the channel path. Create and CreateDefault build instances on an
 * immutable node context with a fresh identity. Split hands the fields back out. __With__ produces
 * changed copies, starting from the copy constructor. OSC_C keeps a spread of these as its model,
 * and ResolvedBindingModel_R.Create turns each one into an effective address and direction.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.Reactive;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// A binding of the OSC module as the document keeps it: the channel (by path), the OSC address and the
    /// direction (both optional: unset, the channel path gives the address and the module sends and receives).
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "BindingModel")]
    [VL.Core.CompilerServices.NameAttribute("BindingModel")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class BindingModel_R : PatchedObject<BindingModel_R>, IDisposable
    {
        /// <summary>
        /// When unset or empty, ResolvedBindingModel_R.Create derives the address from Channel_Path
        /// instead.
        /// </summary>
        public Optional<string> Address;
        /// <summary>
        /// When unset, ResolvedBindingModel_R.Create uses BindingType.SendAndReceive.
        /// </summary>
        public Optional<BindingType> Binding_Type;
        /// <summary>
        /// Carried unchanged through the copy constructor, Split, __With__ and __ReadProperty__.
        /// </summary>
        public bool Got_Created_Via_Node;
        /// <summary>
        /// OSC_C passes this to hub.TryGetChannel; Create turns a null input into "", so instances
        /// built by Create or CreateDefault start non-null.
        /// </summary>
        public string Channel_Path = "";

        public BindingModel_R(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// __With__ starts every change from this constructor, so any field left out here would
        /// silently reset to its default in each modified copy.
        /// </summary>
        public BindingModel_R(BindingModel_R other) : base(other)
        {
            Address = other.Address;
            Binding_Type = other.Binding_Type;
            Got_Created_Via_Node = other.Got_Created_Via_Node;
            Channel_Path = other.Channel_Path;
        }

        /// <summary>
        /// Marking the context immutable lets VL treat the instance as a value; each call gets a
        /// new identity even for equal inputs.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static BindingModel_R Create(NodeContext Node_Context, Optional<string> Address_In, Optional<BindingType> Binding_Type_In, bool Got_Created_Via_Node_In, string Channel_Path_In)
            => new BindingModel_R(Node_Context.WithIsImmutable(true), PatchedObject.NewIdentity())
            {
                Address = Address_In,
                Binding_Type = Binding_Type_In,
                Got_Created_Via_Node = Got_Created_Via_Node_In,
                Channel_Path = Channel_Path_In ?? "",
            };

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static BindingModel_R CreateDefault() => new BindingModel_R(NodeContext.CurrentRoot.WithIsImmutable(true), PatchedObject.NewIdentity());

        /// <summary>
        /// Returns this as well, so the record can be passed on after being taken apart.
        /// </summary>
        public BindingModel_R Split(out Optional<string> Address_Out, out Optional<BindingType> Binding_Type_Out, out bool Got_Created_Via_Node_Out, out string Channel_Path_Out)
        {
            Address_Out = Address;
            Binding_Type_Out = Binding_Type;
            Got_Created_Via_Node_Out = Got_Created_Via_Node;
            Channel_Path_Out = Channel_Path;
            return this;
        }

        /// <summary>
        /// Keys are the field names; a missing key keeps the copied value, and a value of the wrong
        /// type throws InvalidCastException at its cast. The original instance is never modified.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            var copy = new BindingModel_R(this);
            if (values.TryGetValue(nameof(Address), out var a)) copy.Address = (Optional<string>)a;
            if (values.TryGetValue(nameof(Binding_Type), out var b)) copy.Binding_Type = (Optional<BindingType>)b;
            if (values.TryGetValue(nameof(Got_Created_Via_Node), out var g)) copy.Got_Created_Via_Node = (bool)g;
            if (values.TryGetValue(nameof(Channel_Path), out var c)) copy.Channel_Path = (string)c;
            return copy;
        }

        /// <summary>
        /// Unknown keys give null rather than throwing.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
                case nameof(Address): return Address;
                case nameof(Binding_Type): return Binding_Type;
                case nameof(Got_Created_Via_Node): return Got_Created_Via_Node;
                case nameof(Channel_Path): return Channel_Path;
                default: return null;
            }
        }

        /// <summary>
        /// Holds no resources; there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
