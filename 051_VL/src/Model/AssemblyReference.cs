/*
 * Wraps one assembly name as an IChoice that can be read from and written to the model's
 * serialized form. The name serves as label, name, sort key and ToString text alike; the kind is
 * always AssemblyFlag, and Favor and Weight are fixed at false and null.
 */
using VL.Model.Serialization;

namespace VL.Model
{
    public class AssemblyReference : IChoice, IObjectWriteable
    {
        global::System.Collections.Immutable.ImmutableArray<string> global::VL.Model.IChoice.Tags => global::VL.Model.IChoiceDefaults.Tags(this);

        string AssemblyName;

        internal AssemblyReference(ObjectReader reader)
        {
            AssemblyName = reader.ReadProperty(AssemblyNameXMLAttribute, default(string));
        }

        public void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty(AssemblyNameXMLAttribute, AssemblyName);
        }

        /// <summary>
        /// Reader and writer both use this key, so the name is stored under "ID" rather than under
        /// its field name; a missing property reads back as null.
        /// </summary>
        private const string AssemblyNameXMLAttribute = "ID";

        public ElementKind Kind => ElementKind.AssemblyFlag;

        public TextSpanList Label => AssemblyName;
        public string Name => AssemblyName;

        public bool Fixed { get; set; }

        public bool Extra { get; set; }

        public string SortKey => Label;


        public bool Favor => false;

        public int? Weight => null;

        public AssemblyReference(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public object Clone()
        {
            return new AssemblyReference(AssemblyName);
        }

        public override string ToString()
        {
            return AssemblyName;
        }
    }
}
