/*
 * Master patch attached to a whole document: it is a root with no parent node. Its message
 * collection flags nodes placed loose in the document and gathers messages from the document's
 * dependencies.
 */
using VL.Lang.Properties;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The patch which is attached to a document.
    /// </summary>
    internal sealed class DocumentPatchSymbol : MasterPatchSymbol
    {
        public DocumentPatchSymbol(DocSymbols document, IPatch patch)
            : base(document, document, patch, null)
        {
        }

        public new DocSymbols Parent => (FParent as DocSymbols)!;

        public override PatchedNodeSymbol? ParentNode => null;

        public override bool IsRoot => true;

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Report errors on any independent node (no mooze elements there)
            foreach (var s in this.Symbols)
            {
                if (s is INodeSymbol n)
                {
                    // Except comments
                    if (n.NodeDefinition.DefaultCategoryForNodes.ToString() == "Control.Comment")
                        continue;

                    // The error is attached to the node's own element, so it appears at that node
                    // rather than on the document patch.
                    context.Report(NewMessage(n.Element, MessageSeverity.Error, M.NotInDataflowContextWhat, M.NotInDataflowContextWhy, M.NotInDataflowContextHow));
                }
            }

            // Find messages in unassigned symbols
            foreach (var dep in Parent.Dependencies)
            {
                // Only dependencies that are patched symbols can collect messages of their own;
                // other dependencies are skipped.
                if (dep is PatchedSymbol symbol)
                {
                    symbol.CollectMessages(context);
                }
            }
            // The base collection runs last, after the loose-node errors and the dependency
            // messages.
            base.CollectMessages(context);
        }
    }
}
