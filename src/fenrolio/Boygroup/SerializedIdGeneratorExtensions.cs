using System.Collections.Generic;
using System.Linq;
using ImmutableObjectGraph;
using VL.Model.Internal;
using VL.Model.Serialization;
using Element = VL.Model.Internal.Element;

namespace FENROLIO.Boygroup.Serializer
{
    internal static class SerializedIdGeneratorExtensions
    {
        extension(SerializedIdGenerator)
        {
            /// <summary>
            /// The serialized id of every element below (and including) the root, by identity: its own serialized id,
            /// or for an element without one the id the process-wide map gives its identity (as SerializedIdGenerator
            /// maps them). The server writes diffs with this map, so references keep the ids the document has.
            /// </summary>
            public static Dictionary<uint, string> GenerateIdMap(Element root)
            {
                var idMap = new Dictionary<uint, string>();
                foreach (var element in root.GetSelfAndDescendents().OfType<Element>())
                {
                    var serializedId = element.SerializedId;
                    if (!IdHelpers.IsValid(serializedId))
                        serializedId = SerializedIdGenerator.GetSerializedId(element.Identity);
                    idMap[element.Identity] = serializedId;
                }
                return idMap;
            }
        }
    }
}
