namespace VL.Lang.View.PatchEditor.Finder
{
    /// <summary>
    /// Flags: the search tests the kinds with HasFlag; Patches are types and operations, All every kind.
    /// </summary>
    [System.Flags]
    public enum SymbolSearchFilter
    {
        Documents = 1, Types = 2, Operations = 4, MemberOperations = 8, Interfaces = 16, Utilities = 32, Properties = 64,
        Patches = Types | Operations, Members = MemberOperations,
        All = Documents | Types | Operations | MemberOperations | Interfaces | Utilities | Properties
    }
}
