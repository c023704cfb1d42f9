using System;
using System.Collections.Concurrent;
using System.Linq;
using VL.Model.Serialization;
using ImmutableObjectGraph;

namespace VL.Model.Internal
{
    /// <summary>
    /// Maps element identities (uint) to serialized ids. Identity 0 counts as invalid.
    /// </summary>
    public class SerializedIdGenerator : ObjectIdGenerator<uint, string>
    {
        /// <summary>
        /// Process-wide map, so the same identity gets the same serialized id across all generator
        /// instances.
        /// </summary>
        private static readonly ConcurrentDictionary<uint, string> GlobalIdMap = new ConcurrentDictionary<uint, string>();

        /// <summary>
        /// With an id map (identity -> serialized id, e.g. the one of the whole document) its entries win over the
        /// ids taken from the root.
        /// </summary>
        internal SerializedIdGenerator(Element root, System.Collections.Generic.Dictionary<uint, string> idMap = null)
            : base(idMap)
        {
            if (root != null)
            {
                // Add all existing ids
                var serializedIds = root.GetSelfAndDescendents().OfType<Element>().ToArray();
                foreach (var element in serializedIds)
                {
                    var serializedId = element.SerializedId;
                    // Elements without a valid serialized id get one from the global map, so
                    // repeated construction stays consistent.
                    if (!IdHelpers.IsValid(serializedId))
                        serializedId = GenerateId(element.Identity);
                    if (!this.idMap.ContainsKey(element.Identity))
                        this.idMap.Add(element.Identity, serializedId);
                }
            }
        }

        protected override string InvalidId => IdHelpers.InvalidSerializedId;

        protected override bool IsValid(uint id)
        {
            return id != 0;
        }

        protected override string GenerateId(uint fromId)
        {
            return GetSerializedId(fromId);
        }

        public static string GenerateId()
        {
            return GUIDEncoders.GuidTobase62(Guid.NewGuid());
        }

        /// <summary>
        /// Gets the serialized id for the given element identity.
        /// A given identity always results in the same serialized id.
        /// </summary>
        public static string GetSerializedId(uint id)
        {
            // GenerateId() is evaluated before GetOrAdd, so a new GUID string is built even when
            // the id already exists. Only the first stored value is kept and returned.
            return GlobalIdMap.GetOrAdd(id, GenerateId());
        }
    }
}
