/*
 * Turns ids stored in a file into runtime uint element ids while reading. The abstract base sets 0
 * as the invalid id and takes fresh ids from Element.ProduceNewIdentity. The two subclasses differ
 * only in how a stored id is typed and checked, as a raw uint or as a string, and both read
 * through IObjectIdGenerator<uint>.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model.Serialization;

namespace VL.Model.Internal
{
    public abstract class ElementIdGenerator<T> : ObjectIdGenerator<T, uint>
    {
        public ElementIdGenerator(Dictionary<T, uint> idMap) : base(idMap)
        {
        }

        protected override uint InvalidId => 0u;

        /// <summary>
        /// The stored id passed in is ignored; every generated id is a new Element identity cast to
        /// uint.
        /// </summary>
        protected override uint GenerateId(T fromId) => (uint)Element.ProduceNewIdentity();

        public IEnumerable<uint> GetIdRange(ObjectReader reader, string propertyName)
        {
            // The result is lazy: ids are resolved only when the sequence is enumerated, and none
            // of them is required to be unique.
            return reader.ReadPropertyRange<T>(propertyName).Select(id => GetId(id, false));
        }
    }

    /// <summary>
    /// Reads and writes uint ids directly.
    /// </summary>
    public class OldElementIdGenerator : ElementIdGenerator<uint>, IObjectIdGenerator<uint>
    {
        public OldElementIdGenerator() : base(null)
        {
        }

        /// <summary>
        /// Zero counts as invalid, which matches InvalidId.
        /// </summary>
        protected override bool IsValid(uint id) => id != 0;

        uint IObjectIdGenerator<uint>.GetId(ObjectReader reader, string propertyName, bool mustBeUnique, out string serializedId)
        {
            // A raw uint id has no string form, so the out value is the invalid marker.
            serializedId = IdHelpers.InvalidSerializedId;
            return GetId(reader.ReadProperty<uint>(propertyName), mustBeUnique);
        }
    }

    /// <summary>
    /// Reads and writes string ids.
    /// </summary>
    public class NewElementIdGenerator : ElementIdGenerator<string>, IObjectIdGenerator<uint>
    {
        public NewElementIdGenerator(Dictionary<string, uint> idMap) : base(idMap)
        {
        }

        protected override bool IsValid(string id) => id != null;

        uint IObjectIdGenerator<uint>.GetId(ObjectReader reader, string propertyName, bool mustBeUnique, out string serializedId)
        {
            // The string read from the file is passed back to the caller and also used as the
            // lookup key.
            serializedId = reader.ReadProperty<string>(propertyName);
            return GetId(serializedId, mustBeUnique);
        }
    }
}
