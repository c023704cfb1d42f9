/*
 * A mutable symbol that carries a category as well as a name. It tracks a parent category, a
 * default category for nodes, an optional metadata category and the original category, and it
 * keeps a NameAndVersion in step with the string name. The parent and node category setters throw
 * once the symbol is frozen, and so do name changes through the base class. Copy first copies the
 * base state, then takes these categories from another categorizable symbol.
 */
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public abstract class CategorizableSymbol : NamedSymbol, ICategorizableSymbol
    {
        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        private CategoryAndSmell FDefaultCategoryForNodes;
        private Category FMetadataCategory;
        private NameAndVersion FNameAndVersion;
        private CategoryAndSmell FParentCategory;

        public CategorizableSymbol(VL.Model.ElementKind kind, ISymbol parent, NameAndVersion name, Category parentCategory) 
            : base(kind, parent, (string)name)
        {
            // Parent and original category start out equal, with no smell; OriginalCategory has a
            // plain setter, so later ParentCategory changes do not touch it.
            ParentCategory = OriginalCategory = new CategoryAndSmell(parentCategory, SymbolSmell.None);
        }

        public CategoryAndSmell ParentCategory
        {
            get
            {
                return FParentCategory;
            }
            internal set
            {
                ThrowIfFrozen();
                FParentCategory = value;
            }
        }

        public CategoryAndSmell DefaultCategoryForNodes
        {
            get
            {
                // Derived from Name and ParentCategory on first read, or again after null is set;
                // later changes to either of them do not refresh a cached value.
                if (FDefaultCategoryForNodes == null)
                {
                    FDefaultCategoryForNodes = Category.GetCategoryAndSmell(Name, ParentCategory);
                }
                return FDefaultCategoryForNodes;
            }
            internal set
            {
                ThrowIfFrozen();
                FDefaultCategoryForNodes = value;
            }
        }

        public Category MetadataCategory
        {
            get
            {
                // Falls back to the parent's category while no explicit one is set; setting null
                // restores that fallback.
                return FMetadataCategory ?? this.ParentCategory.Category;
            }
            set
            {
                FMetadataCategory = value;
            }
        }

        public CategoryAndSmell OriginalCategory { get; set; }

        public override string Name { 
            get => base.Name;
            set
            {
                base.Name = value;
                // The base setter runs first, so a frozen symbol throws before the cached
                // NameAndVersion changes; the base constructor also assigns Name through this
                // override, which fills FNameAndVersion during construction.
                FNameAndVersion = (NameAndVersion)value;
            }
        }
        NameAndVersion ICategorizableSymbol.Name => FNameAndVersion;

        /// <summary>
        /// Returns the same value as the Name of the interface.
        /// </summary>
        NameAndVersion ICategorizableSymbol.OriginalName => FNameAndVersion;

        public SymbolSmell Smell { get; set; }

        /// <summary>
        /// Parses Name as a NameAndVersion before deriving the textual-code name, unlike the plain
        /// string used by the base class.
        /// </summary>
        protected override string GetMetadataName() => ((NameAndVersion)Name).GetNameForTextualCode();

        public void Copy(ICategorizableSymbol categorizedSymbol)
        {
            base.Copy(categorizedSymbol);

            // These setters throw when this symbol is frozen, as does base.Copy.
            ParentCategory = categorizedSymbol.ParentCategory;
            DefaultCategoryForNodes = categorizedSymbol.DefaultCategoryForNodes;
            OriginalCategory = categorizedSymbol.OriginalCategory;
        }
    }
}
