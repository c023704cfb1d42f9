/*
 * Kind of symbol a symbol search result refers to.
 */
namespace VL.Lang.View.PatchEditor.Finder
{
    public enum SymbolSearchResultType { Document, Patch, Member, Utility, Property, Interface }
}
