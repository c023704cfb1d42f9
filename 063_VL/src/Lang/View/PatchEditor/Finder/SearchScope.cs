/*
 * How far a finder search reaches: patch, document or everywhere.
 */
namespace VL.Lang.View.PatchEditor.Finder
{
    public enum SearchScope { CurrentPatch, CurrentDocument, Global }
}
