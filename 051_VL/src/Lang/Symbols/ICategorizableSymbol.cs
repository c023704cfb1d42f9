using VL.Core;
using VL.Model;
using VL.Core.Diagnostics;

#nullable enable

namespace VL.Lang.Symbols
{
    public interface ICategorizableSymbol : INamedSymbol
    {
        NameAndVersion Name { get; }

        /// <summary>
        /// Uses only the name part, so versioned names with the same name part share a lookup key.
        /// </summary>
        string LookupKey { get; }

        CategoryAndSmell DefaultCategoryForNodes { get; }

        CategoryAndSmell ParentCategory { get; }

        SymbolSmell Smell { get; }

        Category MetadataCategory { get; }

        NameAndVersion OriginalName { get; }

        CategoryAndSmell OriginalCategory { get; }

        string FilePath { get; }
    }

    /// <summary>
    /// The default bodies of ICategorizableSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class ICategorizableSymbolDefaults
    {
        public static string LookupKey(ICategorizableSymbol self) => self.Name.NamePart;
        public static string FilePath(ICategorizableSymbol self) => self.SymbolSource.FilePath;
    }
}
