/*
 * Pairs an interned Category with a set of smell flags such as Legacy or Experimental, and exposes
 * the pair as a categorizable symbol. Equality and hashing combine the category's reference
 * identity with the flags, so separately built instances for the same pair compare equal and can
 * serve as dictionary keys. The interface members forward to the wrapped category, and the derived
 * parent and default categories carry no smell.
 */
using System;

namespace VL.Lang.Symbols
{
	public class CategoryAndSmell : ICategorizableSymbol, INamedSymbol, IEquatable<CategoryAndSmell>
	{
     global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

     string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

		/// <summary>
		/// Shared result for empty paths. It wraps the interned root with no smell.
		/// </summary>
		public static readonly CategoryAndSmell Root = new CategoryAndSmell(Category.Root, VL.Core.SymbolSmell.None);

		public Category Category;
		public VL.Core.SymbolSmell Smell;

		/// <summary>
		/// Leaves both fields unset. Used by the smell parser, which fills Smell and Category in
		/// afterwards.
		/// </summary>
		internal CategoryAndSmell() { }

		internal CategoryAndSmell(Category category, VL.Core.SymbolSmell smell)
		{
			this.Category = category;
			Smell = smell;
		}

		public string LookupKey => Category.LookupKey;

		public static implicit operator Category(CategoryAndSmell a)
        {
			return a.Category;
        }

		public static bool operator ==(CategoryAndSmell a, CategoryAndSmell b)
		{
			if (object.ReferenceEquals(a, b)) 
				return true;

			if (a is null || b is null)
				return false;

			// Comparing categories by reference is sufficient because Category instances are
			// interned per full name.
			return object.ReferenceEquals(a.Category, b.Category) && a.Smell == b.Smell;
		}

		public static bool operator !=(CategoryAndSmell a, CategoryAndSmell b)
		{
			return !(a == b);
		}

		public bool Equals(CategoryAndSmell obj)
		{
			return this == obj;
		}

		public override bool Equals(object obj)
		{
			return this == (obj as CategoryAndSmell);
		}

		public override int GetHashCode()
		{
			return Category.GetHashCode() + 17 * Smell.GetHashCode();
		}

		/// <summary>
		/// Each access builds a new instance. Value equality makes repeated results compare equal
		/// anyway.
		/// </summary>
		CategoryAndSmell ICategorizableSymbol.DefaultCategoryForNodes => new CategoryAndSmell((Category)this, VL.Core.SymbolSmell.None);

		CategoryAndSmell ICategorizableSymbol.ParentCategory => new CategoryAndSmell(Category.ParentCategory, VL.Core.SymbolSmell.None);

		CategoryAndSmell ICategorizableSymbol.OriginalCategory => ((ICategorizableSymbol)this).ParentCategory;

		Category ICategorizableSymbol.MetadataCategory => Category.ParentCategory;

		VL.Core.SymbolSmell ICategorizableSymbol.Smell => Smell;

		VL.Model.NameAndVersion ICategorizableSymbol.Name => Category.NameAndVersion;

		VL.Model.NameAndVersion ICategorizableSymbol.OriginalName => ((ICategorizableSymbol)this).Name;

		VL.Model.IElement ISymbol.Element => null;

		bool ISymbol.IsUnused => false;

		ISymbol ISymbol.Parent => Category.ParentCategory;

		ISymbolSource ISymbol.SymbolSource => Dummy.SymbolSource;

		uint ISymbol.TracingId => 0;

		Core.UniqueId ISymbol.UniqueId => default;

		/// <summary>
		/// Visitors receive the underlying Category, so the smell is not visible through dispatch.
		/// </summary>
		T ISymbol.Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((Category)this);

		string INamedSymbol.Name => Category.Name;

		string INamedSymbol.MetadataName => Category.Name;

        VL.Model.ElementKind ISymbol.Kind => VL.Model.ElementKind.Category;

        System.Collections.Immutable.ImmutableArray<AttributeData> ISymbol.Attributes => System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;

        public override string ToString()
		{
			// For example, "Math.Vector" followed by the verbose form of its flags. Without any
			// smell, it is the bare full name.
			if (Smell != VL.Core.SymbolSmell.None)
				return $"{Category.ToString()}{SymbolSmellHelpers.ToVerboseString(Smell)}";
			return Category.ToString();
		}
	}
}
