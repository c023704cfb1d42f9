/*
 * Kind of patch item a finder search result refers to.
 */
namespace VL.Lang.View.PatchEditor.Finder
{
    public enum SearchResultType { Pin, Pad, Node, Comment }
}
