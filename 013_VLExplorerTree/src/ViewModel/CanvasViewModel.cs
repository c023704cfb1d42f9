/*
 * Tree node with a canvas icon that starts with an expand arrow.
 */
namespace VL.ExplorerTree.ViewModel
{
    public class CanvasViewModel : TreeNodeViewModel
    {
        public CanvasViewModel() : base(true, true)
        {
            SetIconFileName("Canvas.png");
        }
    }
}
