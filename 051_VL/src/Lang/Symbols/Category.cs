/*
 * Interns category objects by full name, so each dotted path such as "Math.Vector" maps to one
 * shared Category instance, with separate maps for ordinary and assembly categories.
 * GetCategoryForFullName and GetCategory create missing parents as they go, and the static
 * constructor seeds the root and the well-known top-level categories. The smell methods read
 * segments such as "Obsolete" or "Experimental" from a dotted path as flags rather than as nesting
 * levels, then return the remaining category together with the flags. Because instances are
 * interned, reference comparison of categories is reliable, and CategoryAndSmell equality depends
 * on it. Each cache is locked on itself during lookup and insert.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A category node in the tree of dotted names, with a short Name, a FullName, a parent, and a
    /// flag that says which of the two cache families it belongs to.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    public sealed class Category : IInfo, ICategorizableSymbol
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        /// <summary>
        /// Has null Name and FullName. IsRoot tests this, and ToString returns "" for it.
        /// </summary>
        public static readonly Category Root;
        public static readonly Category Primitive;
        public static readonly Category Control;
        public static readonly Category Math;
        public static readonly Category Main;
        public static readonly Category Text;
        public static readonly Category Collections;
        public static readonly Category FENROLIO, VL;
        public static readonly Category Assembly_System;

#pragma warning disable
        /// <summary>
        /// Maps a full name to the summary passed to GetCategoryForFullName. A later non-null
        /// summary for the same name overwrites an earlier one.
        /// </summary>
        static Dictionary<string, string> Summaries = new Dictionary<string, string>();

        /// <summary>
        /// Maps a raw smelly path to its parsed result, so that each distinct spelling is parsed
        /// only once per cache family.
        /// </summary>
        static readonly Dictionary<string, CategoryAndSmell> SmellyCache = new Dictionary<string, CategoryAndSmell>();
        static readonly Dictionary<string, CategoryAndSmell> SmellyAssemblyCache = new Dictionary<string, CategoryAndSmell>();
        static readonly Dictionary<string, Category> Cache = new Dictionary<string, Category>();
        static readonly Dictionary<string, Category> AssemblyCache = new Dictionary<string, Category>();

        /// <summary>
        /// Keyed by Category instance rather than by name. This works because instances are
        /// interned.
        /// </summary>
        static Dictionary<Category, CategoryAndSmell> ModelToSymbolCategoryCache = new Dictionary<Category, CategoryAndSmell>();
#pragma warning restore

        /// <summary>
        /// The root must be created and registered before any GetCategoryForFullName call, because
        /// those calls resolve top-level names to Root as their parent.
        /// </summary>
        static Category()
        {
            Root = new Category(null, null, null, false);
            // Root is registered under the empty key in both maps, so both families share the one
            // root instance.
            Cache.Add("", Root);
            AssemblyCache.Add("", Root);

            Primitive = GetCategoryForFullName("Primitive", "Contains all built in symbols");
            Text = GetCategoryForFullName("Text", "Contains all text types and nodes operating on them");
            Math = GetCategoryForFullName("Math", "Contains all numeric types and nodes operating on them");
            Control = GetCategoryForFullName("Control", "Contains boolean operations, toggles and more complicated reasoning.");
            Collections = GetCategoryForFullName("Collections", "Contains all collection types and nodes operating on them");
            Main = GetCategoryForFullName("Main");
            FENROLIO = GetCategoryForFullName("FENROLIO");
            VL = GetCategoryForFullName("VL");

            // Goes into AssemblyCache, so it is a separate instance from any ordinary "System"
            // category.
            Assembly_System = GetCategoryForFullName("System", null, true);
        }
        
        /// <summary>
        /// Returns the child called name under parent, creating and caching it if needed. A null
        /// name returns parent unchanged. The child inherits the parent's assembly flag and uses
        /// the same cache family.
        /// </summary>
        public static Category GetCategory(string name, Category parent)
        {
            if (name == null)
                return parent;

            if (parent == null)
                throw new ArgumentNullException("parent");

            var dict = parent.IsAssemblyCategory ? AssemblyCache : Cache;
            lock (dict)
            {
                var fullname = "";
                // Root's ToString is "", so without this branch top-level children would get a
                // leading dot. For example, parent "Math" with name "Vector" gives "Math.Vector",
                // and Root with name "Math" gives "Math". These are the same keys
                // GetCategoryForFullName uses.
                if (parent == Root)
                    fullname = name;
                else
                    fullname = $"{parent}.{name}";

                Category symbolCategory;
                if (!dict.TryGetValue(fullname, out symbolCategory))
                {
                    symbolCategory = new Category(name, fullname, parent, parent.IsAssemblyCategory);
                    dict.Add(fullname, symbolCategory);
                }

                return symbolCategory;
            }
        }

        /// <summary>
        /// Resolves a dotted full name to its interned Category and builds the parent chain
        /// recursively. A null or whitespace name yields Root.
        /// </summary>
        public static Category GetCategoryForFullName(string fullName, string summary = null, bool isAssemblyCategory = false)
        {
            if(fullName.IsNullOrWhitespace())
            {
                return Root;
            }
            
            if(summary != null)
            {
                Summaries[fullName] = summary;
            }

            var dict = isAssemblyCategory ? AssemblyCache : Cache;
            lock (dict)
            {
                Category symbolCategory;
                // For "Math.Vector": lastDot is 4, so name is "Vector" and the parent is resolved
                // recursively from "Math". That call finds nothing to split and uses Root as its
                // parent. The recursive call locks the same dictionary again, which is allowed
                // because C# lock is reentrant on the owning thread.
                if (!dict.TryGetValue(fullName, out symbolCategory))
                {
                    string name;
                    Category parent;
                    var lastDot = fullName.LastIndexOf('.');
                    // A dot at index 0 is not treated as a separator, so ".X" becomes a single
                    // top-level segment with that whole text as its name.
                    if (lastDot > 0)
                    {
                        name = fullName.Substring(lastDot + 1);
                        parent = GetCategoryForFullName(fullName.Substring(0, lastDot), null, isAssemblyCategory);
                    }
                    else
                    {
                        name = fullName;
                        parent = Root;
                    }
                    symbolCategory = new Category(name, fullName, parent, isAssemblyCategory);
                    dict.Add(fullName, symbolCategory);
                }
                return symbolCategory;
            }
        }

        /// <summary>
        /// For a name of nested smelly categories like Obsolete.Bla.Experimental.Blubb returns the Category Bla.Blubb and the smell Legacy | Experimental.
        /// </summary>
        public static CategoryAndSmell GetCategoryAndSmellForFullName(string smellyFullName, bool isAssemblyCategory = false)
        {
            if(smellyFullName.IsNullOrWhitespace())
                return CategoryAndSmell.Root;

            var dict = isAssemblyCategory ? SmellyAssemblyCache : SmellyCache;
            lock (dict)
            {
                CategoryAndSmell resultSymbolCategory;
                if (!dict.TryGetValue(smellyFullName, out resultSymbolCategory))
                {
                    // Assembly paths are not scanned for smell segments. The whole path becomes
                    // the category, flagged with AssemblyFlag.
                    if(isAssemblyCategory)
                    {
                        resultSymbolCategory = new CategoryAndSmell(GetCategoryForFullName(smellyFullName, null, isAssemblyCategory),
                            isAssemblyCategory ? SymbolSmell.AssemblyFlag : SymbolSmell.None);
                    }
                    else
                    {
                        resultSymbolCategory = new CategoryAndSmell();
                        // Smell segments are dropped and their flags ORed together. The other
                        // segments are rejoined in order. For example,
                        // "Obsolete.Math.Experimental.Vector" keeps "Math" and "Vector", giving
                        // category "Math.Vector" with Legacy|Experimental. A path made only of
                        // smells rejoins to "" and therefore maps to Root.
                        var names = smellyFullName.SplitNoAlloc('.');

                        var builderScope = Pooled.GetArrayBuilder<string>();
                        foreach (var name in names)
                        {
                            var nameSmell = ToSmell(name);
                            if (nameSmell == SymbolSmell.None)
                                builderScope.Value.Add(name.ToString());
                            resultSymbolCategory.Smell |= nameSmell;
                        }
                        resultSymbolCategory.Category = GetCategoryForFullName(string.Join(".", builderScope.Value), null, isAssemblyCategory);
                        // Returns the pooled builder. The joined string has already been built, so
                        // the builder's contents are no longer needed.
                        builderScope.Free();
                    }
                    dict.Add(smellyFullName, resultSymbolCategory);
                }
                return resultSymbolCategory;
            }
        }

        /// <summary>
        /// Folds the segments left to right, starting from parent. Each step receives the result of
        /// the previous one, so ordinary segments nest deeper and smell segments only add flags.
        /// </summary>
        private static CategoryAndSmell GetCategoryAndSmellInternal(in SplitEnumerable names, SymbolSmell smell, CategoryAndSmell parent)
        {
            var result = parent;
            foreach (var name in names)
            {
                result = GetCategoryAndSmellInternal(name, smell, result);
            }
            return result;
        }

        /// <summary>
        /// An ordinary segment becomes a child of the current category. A smell segment leaves the
        /// category unchanged. In both cases the extra smell argument is ORed in again at every
        /// step.
        /// </summary>
        private static CategoryAndSmell GetCategoryAndSmellInternal(in ReadOnlySpan<char> name, SymbolSmell smell, CategoryAndSmell parent)
        {
            var nameSmell = ToSmell(name);
            if (nameSmell == SymbolSmell.None)
                return new CategoryAndSmell(GetCategory(name.ToString(), parent.Category), parent.Smell | smell);
            return new CategoryAndSmell(parent.Category, parent.Smell | nameSmell | smell);
        }


        /// <summary>
        /// For a potential smelly name like Obsolete.Bla.Experimental.Blubb below the given parent returns the Category parent.Bla.Blubb and the smell Legacy | Experimental combined with the smells of the parent.
        /// </summary>
        public static CategoryAndSmell GetCategoryAndSmell(string name, CategoryAndSmell parent, SymbolSmell smell = SymbolSmell.None)
        {
            if(name == null) 
                return parent;
            // Below an assembly category, name is taken whole and not split or scanned for smells,
            // and the result carries only AssemblyFlag. Any flags on parent are not kept.
            if(parent.Category.IsAssemblyCategory)
                return new CategoryAndSmell(GetCategory(name, parent.Category), SymbolSmell.AssemblyFlag);
            return GetCategoryAndSmellInternal(name.SplitNoAlloc('.'), smell, parent);
        }

        /// <summary>
        /// Converts a category into its parsed category-and-smell form by re-reading its FullName
        /// through the smell parser, then caches the result per instance. The parentsmell argument
        /// is not read here.
        /// </summary>
        public static CategoryAndSmell GetCategoryAndSmell(Category modelCategory, SymbolSmell parentsmell)
        {
            lock (ModelToSymbolCategoryCache)
            {
                if(!ModelToSymbolCategoryCache.TryGetValue(modelCategory, out var result))
                {
                    result = GetCategoryAndSmellForFullName(modelCategory.FullName, modelCategory.IsAssemblyCategory);
                    ModelToSymbolCategoryCache.Add(modelCategory, result);
                }
                return result;
            }
        }

        /// <summary>
        /// Searches for smell. If not found returns Smell.None;
        /// </summary>
        public static SymbolSmell ToSmell(string smellyCatName)
        {
            return ToSmell(smellyCatName.AsSpan());
        }

        /// <summary>
        /// Searches for smell. If not found returns Smell.None;
        /// </summary>
        static public SymbolSmell ToSmell(ReadOnlySpan<char> smellyCatName)
        {
            if (smellyCatName.SequenceEqual(Legacy.AsSpan()))
                return SymbolSmell.LegacyFlag;
            if (smellyCatName.SequenceEqual(Experimental.AsSpan()))
                return SymbolSmell.ExperimentalFlag;
            if (smellyCatName.SequenceEqual(Advanced.AsSpan()))
                return SymbolSmell.AdvancedFlag;
            if (smellyCatName.SequenceEqual(Internal.AsSpan()))
                return SymbolSmell.InternalFlag;
            if (smellyCatName.SequenceEqual(Adaptive.AsSpan()))
                return SymbolSmell.AdaptiveFlag;
            if (smellyCatName.SequenceEqual(Hidden.AsSpan()))
                return SymbolSmell.HiddenFlag;
            return SymbolSmell.None;
        }

        Category(string name, string fullName, Category parent, bool isAssemblyCategory)
        {
            this.Name = name;
            this.FullName = fullName;
            this.ParentCategory = parent;
            this.IsAssemblyCategory = isAssemblyCategory;
            // Relies on an implicit conversion from string to NameAndVersion. For Root this
            // receives null.
            FNameAndVersion = name;
        }

        public string FullName { get; }
        public string Name { get; }


        public NameAndVersion NameAndVersion => FNameAndVersion;

        private NameAndVersion FNameAndVersion;
        public Category ParentCategory { get; }

        CategoryAndSmell FParentCategory;

        CategoryAndSmell FDefaultCategory;

        string FMetadataName;
        /// <summary>
        /// Computed on first access and then cached. Root yields "" without consulting the name.
        /// </summary>
        public string MetadataName => FMetadataName ?? (FMetadataName = IsRoot ? "" : FNameAndVersion.GetNameForTextualCode());

        public string Summary => Summaries.ValueOrDefault(FullName);
        public string Remarks => null;

        public bool IsAssemblyCategory { get; }
        public bool IsRoot => FullName == null;
        public ElementKind Kind => ElementKind.Category;

        /// <summary>
        /// Cached on first use. The category itself, with no smell, serves as the default category
        /// for nodes placed in it.
        /// </summary>
        CategoryAndSmell ICategorizableSymbol.DefaultCategoryForNodes => FDefaultCategory ?? (FDefaultCategory = new CategoryAndSmell(this, SymbolSmell.None));

        CategoryAndSmell ICategorizableSymbol.ParentCategory => FParentCategory ?? (FParentCategory = new CategoryAndSmell(ParentCategory, SymbolSmell.None));

        CategoryAndSmell ICategorizableSymbol.OriginalCategory => ((ICategorizableSymbol)this).ParentCategory;

        Category ICategorizableSymbol.MetadataCategory => ParentCategory;

        SymbolSmell ICategorizableSymbol.Smell => SymbolSmell.None;

        NameAndVersion ICategorizableSymbol.Name => FNameAndVersion;

        NameAndVersion ICategorizableSymbol.OriginalName => ((ICategorizableSymbol)this).Name;

        /// <summary>
        /// Uses the short Name, not FullName, so categories with the same last segment share a key.
        /// </summary>
        public string LookupKey => Name;

        IElement ISymbol.Element => null;

        bool ISymbol.IsUnused => false;

        ISymbol ISymbol.Parent => ParentCategory;

        ISymbolSource ISymbol.SymbolSource => Dummy.SymbolSource;

        uint ISymbol.TracingId => 0;

        Core.UniqueId ISymbol.UniqueId => default;

        ImmutableArray<AttributeData> ISymbol.Attributes => ImmutableArray<AttributeData>.Empty;

        public const string Internal = "Internal";
        public const string Advanced = "Advanced";
        public const string Experimental = "Experimental";
        public const string Legacy = "Obsolete";
        public const string Adaptive = "Adaptive";
        public const string Hidden = "Hidden";

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// True when this instance appears among the categories GetAllCategories reports for symbol
        /// in this category's family, compared by reference.
        /// </summary>
        public bool Contains(ICategorizableSymbol symbol)
        {
            return symbol.GetAllCategories(this.IsAssemblyCategory).Any(c => c == this);
        }

        public override string ToString()
        {
            return FullName ?? String.Empty;
        }

        /// <summary>
        /// Checks whether a type exists whose name is this category's Name, located in the parent
        /// category. For example, "Math.Vector" looks for a type Vector in Math. Returns null for
        /// Root, or when the resolved symbol is not a concrete type.
        /// </summary>
        public IConcreteTypeSymbol TryGetCategoryDefiningType(Resolver resolver)
        {
            if (IsRoot)
                return null;

            var reference = new TypeReference(Name, new FullNameCategoryReference(ParentCategory.FullName), ElementKind.TypeFlag);
            return resolver.ResolveType(reference, true, true)
                   .ResolvedSymbol as IConcreteTypeSymbol;
        }

        /// <summary>
        /// The kind is chosen in order. It starts as Category, is replaced by the defining type's
        /// kind when a real (non-dummy) type exists, and is finally forced to AssemblyCategory for
        /// assembly categories, overriding the type's kind. With NullIfNotFound set, a missing
        /// defining type returns null before any of this.
        /// </summary>
        public CategoryReference GetCategoryReference(Resolver resolver, bool alwaysDirect = false, bool NullIfNotFound = false)
        {
            // Categories defined in code get a special reference kind
            var categoryKind = ElementKind.Category;
            var concreteTypeForCategory = TryGetCategoryDefiningType(resolver);
            if (concreteTypeForCategory == null && NullIfNotFound)
                return null;

            if (concreteTypeForCategory != null && concreteTypeForCategory.IsNotDummy())
            {
                categoryKind = concreteTypeForCategory.Kind;
            }

            if (IsAssemblyCategory)
            {
                categoryKind = ElementKind.AssemblyCategory;
            }

            return new CategoryReference(Name, alwaysDirect, categoryKind);
        }

        public bool IsAlsoAType(Resolver resolver)
        {
            return TryGetCategoryDefiningType(resolver) != null;
        }
    }
}
