/*
 * Tree node with a document icon; the caller chooses whether it starts expandable, and the default
 * is true.
 */
namespace VL.ExplorerTree.ViewModel
{
    public class DocumentViewModel : TreeNodeViewModel
    {
        public DocumentViewModel(bool displayExpandIcon = true) : base(displayExpandIcon, true)
        {
            SetIconFileName("Document.png");
        }
    }
}
