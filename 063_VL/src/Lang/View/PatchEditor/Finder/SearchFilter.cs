/*
 * Kinds of patch items a finder search can be limited to.
 */
namespace VL.Lang.View.PatchEditor.Finder
{
    public enum SearchFilter { All, Pins, Pads, Nodes, Comments }
}
