/*
 * Holds one decoded OSC message as an immutable record: its address, its type tags and its raw
 * argument bytes. OSCClient_C, OSCServer_P and OSC_C build these from the tuples their sockets
 * deliver, using Create. Create replaces null inputs with empty values, so the fields start
 * non-null. Split returns the fields, and __With__ makes changed copies through the copy
 * constructor.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// One received OSC message: its address, its type tags (without the leading comma) and the
    /// bytes of its arguments.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "OSCMessage")]
    [VL.Core.CompilerServices.NameAttribute("OSCMessage")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class OSCMessage_R : PatchedObject<OSCMessage_R>, IDisposable
    {
        public string Address = "";
        public string TypeTags = "";
        /// <summary>
        /// The bytes are undecoded. OSC_C.ReadArguments and OSCServer_P.DescribeArguments walk them
        /// tag by tag, in TypeTags order.
        /// </summary>
        public Spread<byte> Arguments = Spread<byte>.Empty;

        public OSCMessage_R(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Assigns the same Arguments spread instance rather than copying its bytes.
        /// </summary>
        public OSCMessage_R(OSCMessage_R other) : base(other)
        {
            Address = other.Address;
            TypeTags = other.TypeTags;
            Arguments = other.Arguments;
        }

        /// <summary>
        /// Null address, tags or arguments become "", "" and an empty spread, so readers can skip
        /// null checks.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static OSCMessage_R Create(NodeContext Node_Context, string Address_In, string TypeTags_In, Spread<byte> Arguments_In)
            => new OSCMessage_R(Node_Context.WithIsImmutable(true), PatchedObject.NewIdentity()) { Address = Address_In ?? "", TypeTags = TypeTags_In ?? "", Arguments = Arguments_In ?? Spread<byte>.Empty };

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static OSCMessage_R CreateDefault() => new OSCMessage_R(NodeContext.CurrentRoot.WithIsImmutable(true), PatchedObject.NewIdentity());

        public OSCMessage_R Split(out string Address_Out, out string TypeTags_Out, out Spread<byte> Arguments_Out)
        {
            Address_Out = Address;
            TypeTags_Out = TypeTags;
            Arguments_Out = Arguments;
            return this;
        }

        /// <summary>
        /// A key that is absent keeps the copied value, and a value of the wrong type throws at its
        /// cast. The original instance is left unchanged.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            var copy = new OSCMessage_R(this);
            if (values.TryGetValue(nameof(Address), out var a)) copy.Address = (string)a;
            if (values.TryGetValue(nameof(TypeTags), out var t)) copy.TypeTags = (string)t;
            if (values.TryGetValue(nameof(Arguments), out var d)) copy.Arguments = (Spread<byte>)d;
            return copy;
        }

        /// <summary>
        /// Unknown keys give null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
                case nameof(Address): return Address;
                case nameof(TypeTags): return TypeTags;
                case nameof(Arguments): return Arguments;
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
