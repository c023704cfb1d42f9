/*
 * Turns a selection of model elements into text for copy and paste, and turns such text back into
 * elements. Serializing packs the selection into a compound container, optionally with its
 * dependencies, and writes that container's Green tree to a string. Deserializing reads an
 * internal compound back, regenerates the serialized ids of its descendants, and builds a
 * parentless red tree from it.
 */
using System.Collections.Generic;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    public static class CopyPasteHelper
    {
        public static string SerializeSelection(IEnumerable<Element> selection, bool includeDependencies, HashSet<Element> markedElements)
        {
            // When PackIntoContainer returns no container, an empty string comes back.
            var c = selection.PackIntoContainer(includeDependencies, markedElements);
            if (c != null)
                return Serialize(c);
            return string.Empty;
        }

        public static string Serialize(Element element)
        {
            using var sw = new System.IO.StringWriter();
            element.Green.SerializeTo(sw, null);
            return sw.ToString();
        }

        public static Compound NormalizeSelection(IEnumerable<Element> selection, bool includeDependencies)
        {
            // A throwaway marked set, since callers of this method do not see which elements were
            // marked.
            var markedElements = new HashSet<Element>();
            return selection.PackIntoContainer(includeDependencies, markedElements);
        }

        public static Compound DeserializeSelection(string serializedElements)
        {
            // Reads the text as an internal compound, regenerates its ids, then wraps it with
            // CreateRed(null) as a root red element. A null read result passes through as null.
            return (Compound)((Internal.Element)ResetAllSerializedIDs((Internal.Compound)Internal.Element.DeserializeFrom(new System.IO.StringReader(serializedElements), typeof(Internal.Compound))))?
                .CreateRed(null);
        }

        /// <summary>
        /// try to reset SerialIds for re-generation because ids exist case corruption
        /// </summary>
        private static Internal.Compound ResetAllSerializedIDs(Internal.Compound compound)
        {
            // A fresh generator per paste; mustBeUnique gives an element seen a second time a
            // freshly generated id.
            var sidGernerator = new SerializedIdGenerator((Internal.Element)null);
            if (compound == null)
                return null;
            // Rewrites the compound's descendants, giving each a serialized id from the generator
            // keyed by that element's Identity.
            return Internal.ModelExtensions.UpdateDescendents<Internal.Compound, Internal.Element>(compound, (e, _) => e.WithSerializedId(sidGernerator.GetId(e.Identity, mustBeUnique: true)));
        }
    }
}
