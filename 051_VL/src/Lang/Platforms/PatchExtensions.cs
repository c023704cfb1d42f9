/*
 * Builds mutable model nodes inside a patch from a node reference. The reference is resolved
 * against a scope to a node definition symbol, and one pin is added per pin of that definition.
 * For regions, the patches the definition describes are deep-copied under the new node. The
 * name-based overload wraps its name, kind and category into a ChoiceBasedNodeReference and
 * delegates to the reference-based overload.
 */
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public static class PatchExtensions
    {
        /// <summary>
        /// Builds a symbol for the reference within the scope and returns what it resolved to; the
        /// patch argument is not used.
        /// </summary>
        static public INodeDefinitionSymbol Resolve(this IPatch patch, IScope scope, ChoiceBasedNodeReference nodeRef)
            => nodeRef.CreateSymbol(scope).ResolvedSymbol;

        static public VL.MutableModel.Node CreateNode(this IPatch patch, IScope scope, NameAndVersion name, string category, ElementKind kind, bool createRegionPatch = true)
            => patch.CreateNode(scope, new ChoiceBasedNodeReference(name, kind, new FullNameCategoryReference(category)), createRegionPatch);

        static public VL.MutableModel.Node CreateNode(this IPatch patch, IScope scope, ChoiceBasedNodeReference nodeRef, bool createRegionPatch = true)
        {
            var kind = nodeRef.Kind;

            var node = new VL.MutableModel.Node(nodeRef, patch);

            // The pins and region below come from the resolved definition, while the node itself
            // keeps the unresolved reference it was built from.
            var resolvedNode = patch.Resolve(scope, nodeRef);

            // Create the default pins
            foreach (var pin in resolvedNode.GetPins())
            {
                // Each definition pin maps to an Input element when IsInput is true and to an
                // Output element otherwise, keeping the definition's pin name and order.
                node.Children.Add(new MutableModel.Pin(pin.IsInput ? ElementKind.Input : ElementKind.Output, node, pin.Name));
            }

            // In case of a region create the patch as well
            if (createRegionPatch && kind.IsAnyRegion() && resolvedNode.Region != null)
            {
                foreach (var regionPatch in resolvedNode.Region.GetPatchDescriptions(node))
                {
                    node.Children.Add((IPatch)Copy(regionPatch, node));
                }
            }

            return node;
        }

        /// <summary>
        /// Deep copy that carries over the kind, name and three flags, then recurses only into
        /// children that are patches, so any other child elements are not copied.
        /// </summary>
        static MutableModel.Patch Copy(IPatch patch, ICompound parent)
        {
            var copy = new MutableModel.Patch(patch.Kind, parent, patch.Name) 
            {
                AlignPinsByIndex = patch.AlignPinsByIndex,
                IsDefault = patch.IsDefault,
                IsGeneric = patch.IsGeneric,
            };

            foreach (var child in patch.Children.OfType<IPatch>())
            {
                copy.Children.Add(Copy(child, copy));
            }

            return copy;
        }
    }
}
