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
        string LookupKey => Name.NamePart;

        CategoryAndSmell DefaultCategoryForNodes { get; }

        CategoryAndSmell ParentCategory { get; }

        SymbolSmell Smell { get; }

        Category MetadataCategory { get; }

        NameAndVersion OriginalName { get; }

        CategoryAndSmell OriginalCategory { get; }

        string FilePath => this.SymbolSource.FilePath;
    }
}
