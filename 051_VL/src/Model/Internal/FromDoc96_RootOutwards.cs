/*
 * Ensures the document's top patch holds an Application node. A type-definition node named "Root"
 * on the first canvas is removed from its place under the patch, renamed "Application" and
 * re-added as a direct child of the patch. If there is no such node, a fresh node from
 * Document.CreateApplicationNode is added, but only when the patch has no direct
 * container-definition child already named "Application".
 */
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model.Internal
{
    class FromDoc96_RootOutwards : ConverterBase
    {
        public FromDoc96_RootOutwards(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            Node rootNode = null;

            // Make sure there are application nodes
            var parent = doc.Patch;
            if ((doc?.Patch?.Canvases.FirstOrDefault() as Canvas) is Canvas canvas)
            {
                rootNode = canvas.Children.OfType<Node>().FirstOrDefault(n => n.Name is NameAndVersion name && (string)name == "Root" && n.NodeReference.IsAnyTypeDefinition);
                if (rootNode != null)
                {
                    // Removing the node before AddChild keeps it from appearing twice in the
                    // patch.
                    parent = parent.RemoveDescendent(rootNode) as Patch;
                    rootNode = rootNode.WithName(new NameAndVersion("Application"));
                }
            }

            if (rootNode == null)
            {
                if (!parent.Children.OfType<Node>().Any(n => n.Name is NameAndVersion name && (string)name == "Application" && n.NodeReference.Kind.HasFlagFast(ElementKind.ContainerDefinition)))
                    rootNode = Document.CreateApplicationNode();
            }

            if (rootNode != null)
            {
                parent = parent.AddChild(rootNode);
                return doc.WithPatch(parent);
            }

            return doc;
        }
    }
}
