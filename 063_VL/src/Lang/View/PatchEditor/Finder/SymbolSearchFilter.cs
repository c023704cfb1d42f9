namespace VL.Lang.View.PatchEditor.Finder
{
    /// <summary>
    /// All is the first value, so a default SymbolSearchFilter matches every result type.
    /// </summary>
    public enum SymbolSearchFilter { All, Documents, Patches, Members, Utilities, Properties }
}
