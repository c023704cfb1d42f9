/*
 * Presents an imported .NET symbol as a VL definition with a name, category and smell. Each of
 * these is computed lazily on first read and cached in a field, and internal setters let import
 * code replace the cached value. Subclasses supply the category through GetCategory and may
 * override the name and smell; the "original" variants pass isOriginal true. Node categories
 * derive from the name and the parent category, and the other members return fixed values for any
 * imported definition.
 */
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// An imported .NET type or member seen as a VL definition: name and category come from the
    /// import attributes or else from the .NET metadata ("original" ones always from the metadata).
    /// </summary>
    abstract class ImportedDefinitionSymbol<TSymbol> : ImportedSymbol<TSymbol>, IDefinitionSymbol
        where TSymbol : class, Microsoft.CodeAnalysis.ISymbol
    {
        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        private NameAndVersion nameAndVersion;
        private NameAndVersion originalName;
        private CategoryAndSmell parentCategory;
        private CategoryAndSmell originalCategory;
        private CategoryAndSmell defaultCategoryForNodes;
        private CategoryAndSmell originalDefaultCategoryForNodes;
        /// <summary>
        /// Each field below works as a cache: unset means not yet computed.
        /// </summary>
        private SymbolSmell? smell;

        /// <summary>
        /// Types put the nodes of their members into a category named after themselves.
        /// </summary>
        internal bool _appendNameToNodeCategory;

        protected ImportedDefinitionSymbol(ISymbolSource symbolSource, VL.Lang.Symbols.ISymbol parent, TSymbol symbol)
            : base(symbolSource, parent, symbol)
        {
        }

        public NameAndVersion NameAndVersion
        {
            // A field that still reports IsDefault counts as not computed, so GetNameAndVersion
            // runs and its result is stored; a value set through the internal setter that reports
            // IsDefault is replaced on the next read.
            get => nameAndVersion.IsDefault ? (nameAndVersion = GetNameAndVersion(isOriginal: false)) : nameAndVersion;
            internal set => nameAndVersion = value;
        }

        NameAndVersion ICategorizableSymbol.Name => NameAndVersion;

        public NameAndVersion OriginalName => originalName.IsDefault ? (originalName = GetNameAndVersion(isOriginal: true)) : originalName;

        protected virtual NameAndVersion GetNameAndVersion(bool isOriginal) => new NameAndVersion(Symbol.Name);

        public CategoryAndSmell ParentCategory
        {
            // A null from GetCategory falls back to Root, and Root is then cached, so GetCategory
            // is not called again. Setting null through the internal setter makes the next read
            // compute it afresh.
            get => parentCategory ??= GetCategory(isOriginal: false) ?? CategoryAndSmell.Root;
            internal set => parentCategory = value;
        }

        public CategoryAndSmell OriginalCategory => originalCategory ??= GetCategory(isOriginal: true) ?? CategoryAndSmell.Root;

        protected abstract CategoryAndSmell? GetCategory(bool isOriginal);

        /// <summary>
        /// Set _appendNameToNodeCategory and any name or parent-category override before the first
        /// read, because this result is cached then and later changes to its inputs do not reach
        /// it.
        /// </summary>
        public CategoryAndSmell DefaultCategoryForNodes => defaultCategoryForNodes ??=
            _appendNameToNodeCategory ? Category.GetCategoryAndSmell(NameAndVersion.NamePart, ParentCategory) : ParentCategory;

        public CategoryAndSmell OriginalDefaultCategoryForNodes => originalDefaultCategoryForNodes ??=
            _appendNameToNodeCategory ? Category.GetCategoryAndSmell(OriginalName.NamePart, OriginalCategory) : OriginalCategory;

        public Category MetadataCategory => OriginalCategory.Category;

        public SymbolSmell Smell
        {
            // Without an override, the smell comes from ParentCategory, so it follows any category
            // set before the first read.
            get => smell ??= GetSmell();
            internal set => smell = value;
        }

        protected virtual SymbolSmell GetSmell() => ParentCategory.Smell;

        /// <summary>
        /// The .NET symbol whose attributes describe this definition.
        /// </summary>
        protected virtual Microsoft.CodeAnalysis.ISymbol GetSymbolToCollectAttributesFrom() => Symbol;

        /// <summary>
        /// An imported definition has no node, doc symbols or messages and is never patched. Only
        /// IsForeign varies, and it comes from the symbol source.
        /// </summary>
        public INodeDefinition Node => null;

        public DocSymbols DocSymbols => null;

        public bool IsPatched => false;

        public bool IsForeign => SymbolSource.IsForeign;

        public bool HasIndirectionInTargetCode => false;

        public ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;
    }
}
