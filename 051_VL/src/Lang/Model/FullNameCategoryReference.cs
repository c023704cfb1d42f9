/*
 * Identifies a category by one full-name string and matches a category only when its full name
 * equals that string exactly. It serializes, clones and resolves from that string alone.
 */
using System.Linq;
using System.Collections.Generic;
using VL.Lang.Symbols;
using VL.Lang.Patching;
using VL.Lang.Incremental;
using VL.Serialization;
using VL.Model;


namespace VL.Lang.Model
{
    public class FullNameCategoryReference : ISymbolReference, IContainerReference, IChoice, System.ICloneable, IObjectWriteable
    {
        string ID;

        public ChoiceKind Kind => ChoiceKind.CategoryPath;

        public string Label => ID;
		
		public string DotSeparatedString => ID;

        public bool Fixed { get; set; }

        public bool Extra { get; set; }

        public FullNameCategoryReference(string id)
        {
            ID = id;
        }

        internal FullNameCategoryReference(ObjectReader reader)
        {
            ID = reader.ReadProperty<string>(nameof(ID));
        }

        /// <summary>
        /// Only ID is written, so Fixed and Extra are not persisted.
        /// </summary>
        public void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty(nameof(ID), ID);
        }

        /// <summary>
        /// The copy keeps ID only; Fixed and Extra start as false.
        /// </summary>
        public object Clone()
        {
            return new FullNameCategoryReference(ID);
        }

        /// <summary>
        /// Checks only the direct parent category; a symbol with no parent is never contained.
        /// </summary>
        public bool ContainsSymbol(ICategorizableSymbol symbol)
        {
            return symbol.ParentCategory != null && Matches(symbol.ParentCategory);
        }

		public bool Matches(Category cat)
		{
			return ID == cat.FullName;
		}

		public IEnumerable<INamedSymbol> ResolveMany(IResolver scope)
        {
            yield return Category.GetCategoryForFullName(ID, true);
        }

        public bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            symbolIsDirectChild = true;

            if (symbol.ParentCategory != null && Matches(symbol.ParentCategory))
            {
                return true;
            }

            // The direct parent did not match, so any match below is indirect; the first entry
            // from GetAllCategories is skipped.
            symbolIsDirectChild = false;
            return symbol.GetAllCategories().Skip(1).Any(c => Matches(c));
        }
    }
}
