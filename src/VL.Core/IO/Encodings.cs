using System.Collections.Generic;
using System.Text;
using VL.Lib.Collections;

namespace VL.Lib.Text
{
    /// <summary>
    /// The text encoding a node uses, by name (an entry of <see cref="EncodingsDefinition"/>).
    /// </summary>
    [System.Serializable]
    public sealed class Encodings : DynamicEnumBase<Encodings, EncodingsDefinition>
    {
        public Encodings(string value) : base(value)
        {
        }

        public static Encodings CreateDefault() => CreateDefaultBase("UTF8");

        /// <summary>The framework encoding of the entry (UTF-8 for an unknown one).</summary>
        public Encoding ToEncoding()
        {
            switch (Value)
            {
                case "ASCII": return Encoding.ASCII;
                case "Unicode": return Encoding.Unicode;
                case "BigEndianUnicode": return Encoding.BigEndianUnicode;
                case "UTF32": return Encoding.UTF32;
                case "UTF7": return Encoding.UTF7;
                case "Default": return Encoding.Default;
                default: return Encoding.UTF8;
            }
        }
    }

    public sealed class EncodingsDefinition : DynamicEnumDefinitionBase<EncodingsDefinition>
    {
        protected override IEnumerable<string> GetEntries() => new[] { "UTF8", "ASCII", "Unicode", "BigEndianUnicode", "UTF32", "UTF7", "Default" };
    }
}
