/*
 * Accumulates one OSC message in mutable state: an address string, a StringBuilder of type tags
 * and a byte list of arguments. Append extends the tags and the data together, one tag and one
 * write at a time, and GetBytes passes all three to OSCCodec.EncodeMessage to produce the padded
 * wire bytes. Each mutating method returns the same instance so calls can be chained. Clear resets
 * all three so the instance can build the next message. Tags and data should be added through
 * Append so that they stay in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VL.Core;
using VL.Lib.Collections;
using VL.OSC;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// Builds one OSC message: an address, the type tags and the argument bytes appended by the
    /// ArgsToData operations. Clear starts a new message in the same instance.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "SerializationContext")]
    [VL.Core.CompilerServices.NameAttribute("SerializationContext")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class SerializationContext_C : PatchedObject<SerializationContext_C>, IDisposable
    {
        public string Address = "";
        public readonly StringBuilder TypeTags = new StringBuilder();
        public readonly List<byte> Data = new List<byte>();

        public SerializationContext_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Copy constructor: it copies the address reference and the current contents of the tags
        /// and data into this instance's own builder and list, so later appends to either object
        /// leave the other unchanged.
        /// </summary>
        public SerializationContext_C(SerializationContext_C other) : base(other)
        {
            Address = other.Address;
            TypeTags.Append(other.TypeTags);
            Data.AddRange(other.Data);
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static SerializationContext_C Create(NodeContext Node_Context) => new SerializationContext_C(Node_Context, PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static SerializationContext_C CreateDefault() => new SerializationContext_C(NodeContext.CurrentRoot, PatchedObject.NewIdentity());

        public SerializationContext_C Clear()
        {
            Address = "";
            TypeTags.Clear();
            Data.Clear();
            return this;
        }

        public SerializationContext_C SetAddress(string Address_In)
        {
            // A null address is stored as empty, so EncodeMessage always receives a string.
            Address = Address_In ?? "";
            return this;
        }

        /// <summary>The whole encoded message: address, type tags and arguments.</summary>
        public SerializationContext_C GetBytes(out Spread<byte> Bytes_Out)
        {
            Bytes_Out = OSCCodec.EncodeMessage(Address, TypeTags.ToString(), Data).ToSpread();
            return this;
        }

        internal SerializationContext_C Append(char typeTag, Action<List<byte>> write)
        {
            TypeTags.Append(typeTag);
            write?.Invoke(Data);
            return this;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;

        public void Dispose()
        {
        }
    }
}
