/*
 * Builds mutable model nodes inside a patch from node references. Each reference is resolved in a
 * scope to a definition symbol, and the node gets one pin per definition pin. For region kinds, it
 * also gets copies of the definition's inner patches.
 */
using System.Linq;

using VL.Lang.Symbols;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Platforms.CIL
{
    public static class PatchExtensions
    {
        public static INodeDefinitionSymbol Resolve(this IPatch patch, IScope scope, ChoiceBasedNodeReference nodeRef)
        {
            // The patch argument is not used; the result depends only on the reference and the
            // scope.
            return nodeRef.CreateSymbol(scope).ResolvedSymbol;
        }

        /// <summary>
        /// Convenience overload that builds the reference from a name, a kind and a category given
        /// by its full name.
        /// </summary>
        public static Node CreateNode(this IPatch patch, IScope scope, NameAndVersion name, string category, ElementKind kind, bool createRegionPatch = true)
             => CreateNode(patch, scope, new ChoiceBasedNodeReference(name, kind, new FullNameCategoryReference(category)), createRegionPatch);

        public static Node CreateNode(this IPatch patch, IScope scope, ChoiceBasedNodeReference nodeRef, bool createRegionPatch = true)
        {
            var kind = nodeRef.Kind;
            var node = new Node(nodeRef, patch);
            var def = patch.Resolve(scope, nodeRef);
            foreach (var pin in def.GetPins())
                node.Children.Add(new Pin(pin.IsInput ? ElementKind.InputPin : ElementKind.OutputPin, node, pin.Name));
            if (createRegionPatch && kind.IsAnyRegion())
                foreach (var p in def.InnerPatches)
                    node.Children.Add(Copy(p, node));
            return node;
        }

        /// <summary>
        /// Copies only the nesting of patches and their flags; nodes, pins and links inside the
        /// source patch are not copied.
        /// </summary>
        static Patch Copy(IPatch patch, ICompound parent)
        {
            var result = new Patch(patch.Kind, parent, patch.Name) { AlignPinsByIndex = patch.AlignPinsByIndex, IsDefault = patch.IsDefault, IsGeneric = patch.IsGeneric };
            foreach (var p in patch.Children.OfType<IPatch>())
                result.Children.Add(Copy(p, result));
            return result;
        }
    }
}
