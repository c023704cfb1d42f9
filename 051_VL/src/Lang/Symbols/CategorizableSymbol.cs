/*
 * Adds category placement and a symbol source to a named symbol. Every setter calls ThrowIfFrozen,
 * so these values can only change before the symbol is frozen. DefaultCategoryForNodes is worked
 * out on first read and kept. It comes from the parent category if there is one, and otherwise
 * from the parent symbol's own default.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class CategorizableSymbol : NamedSymbol, ICategorizableSymbol
    {
        public CategorizableSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, Category parentCategory) : base(kind, parent, name)
        {
            this.ParentCategory = parentCategory;
        }

        private Category FParentCategory;
        public Category ParentCategory
        {
            get
            {
                return FParentCategory;
            }
            protected set
            {
                ThrowIfFrozen();
                FParentCategory = value;
            }
        }

        private Category FDefaultCategoryForNodes;
        public Category DefaultCategoryForNodes
        {
            // With ParentCategory set, the default is the category for this symbol's name looked
            // up under ParentCategory. Without it, the value is borrowed from a categorizable
            // parent, so operations and pins inherit their container's default. Once a non-null
            // value is stored, a later change of ParentCategory does not refresh it. If both
            // branches give null, the lookup runs again on each read.
            get
            {
                // For symbols without category, i.e. for those children of interfaces (operations, pins)
                // let's default to the category of their parent
                if (FDefaultCategoryForNodes == null && ParentCategory != null)
                    FDefaultCategoryForNodes = Category.GetCategory(ParentCategory, (string)Name, true);
                else if (FDefaultCategoryForNodes == null && Parent is CategorizableSymbol parent)
                    FDefaultCategoryForNodes = parent.DefaultCategoryForNodes;

                return FDefaultCategoryForNodes;
            }
            internal set
            {
                ThrowIfFrozen();
                FDefaultCategoryForNodes = value;
            }
        }

        private ISymbolSource FSymbolSource;
        public virtual ISymbolSource SymbolSource
        {
            get
            {
                return FSymbolSource;
            }
            set
            {
                ThrowIfFrozen();
                FSymbolSource = value;
            }
        }

        /// <summary>
        /// The ID uses the ID rendering of the info string instead of NamedSymbol's plain name.
        /// </summary>
        protected override string GetID()
        {
            return this.GetInfoString(SymbolRendering.IDRendering);
        }

        /// <summary>
        /// Base Copy runs first, then SymbolSource and ParentCategory are assigned through their
        /// setters, so this symbol must not be frozen. DefaultCategoryForNodes is not copied and is
        /// derived again on demand.
        /// </summary>
        public void Copy(CategorizableSymbol categorizedSymbol)
        {
            base.Copy(categorizedSymbol);

            this.SymbolSource = categorizedSymbol.SymbolSource;
            this.ParentCategory = categorizedSymbol.ParentCategory;
        }
    }
}
