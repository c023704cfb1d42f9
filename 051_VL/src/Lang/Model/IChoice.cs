/*
 * Defines the choice and reference objects that name symbols in the model and resolve them against
 * an IResolver scope. Choice pairs a kind with a name and version, and CategoryReference chains
 * outer categories to constrain where a symbol lives. BundleSymbolReference keeps a list of
 * choices; its subclass picks a main choice that names the symbol, and container references in the
 * list narrow the match. Resolution asks the scope by name, filters with the choices, and breaks
 * ties with the last known category and symbol source recorded by SetLastKnownSymbol. Most types
 * clone themselves and read or write their properties through ObjectReader and ObjectWriter in
 * matching order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VL.Lang.Symbols;
using VL.Serialization;
using VL.Model;

namespace VL.Lang.Model
{
    #region Choices
    public class Choice : IChoice, ICloneable, IObjectWriteable
    {
        /// <summary>
        /// Name and version of the chosen item. Because it is readonly, a name change means
        /// building a new Choice, which is what the BundleSymbolReference proxies do.
        /// </summary>
        public readonly NameAndVersion Name;

        public ChoiceKind Kind { get; set; }

        /// <summary>
        /// Defaults to the name converted to text; CategoryReference overrides it to append its
        /// outer chain.
        /// </summary>
        public virtual string Label => Name;

        public bool Fixed { get; set; }

        public Choice(ChoiceKind kind, NameAndVersion name, bool @fixed = false)
        {
            Kind = kind;
            Name = name;
            Fixed = @fixed;
        }

        public Choice(Choice other)
        {
            Name = other.Name;
            Kind = other.Kind;
            Fixed = other.Fixed;
        }

        /// <summary>
        /// Reads the same three properties that WriteTo writes, using the same defaults WriteTo
        /// passes: Unset, the default name and false.
        /// </summary>
        internal Choice(ObjectReader reader)
        {
            Kind = reader.ReadProperty(nameof(Kind), ChoiceKind.Unset);
            Name = reader.ReadProperty(nameof(Name), default(NameAndVersion));
            Fixed = reader.ReadProperty(nameof(Fixed), false);
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            writer.WritePropertyFlat(nameof(Kind), Kind, ChoiceKind.Unset);
            writer.WritePropertyFlat(nameof(Name), Name, default(NameAndVersion));
            writer.WritePropertyFlat(nameof(Fixed), Fixed, false);
        }

        public virtual object Clone()
        {
            return new Choice(this);
        }

        /// <summary>
        /// Asks the scope for candidates by name and keeps only those whose Name equals this Name
        /// exactly.
        /// </summary>
        public IEnumerable<INamedSymbol> ResolveByName(IResolver scope) => scope.ResolveByName(Name, false).Where(s => Name == s.Name).Memoize();

        /// <summary>
        /// For example, an AnyNode choice named Add renders as "Node: Add".
        /// </summary>
        public override string ToString() => $"{Kind.ChoiceToString()}: {Label}";
    }

    public class NugetChoice : IChoice, ICloneable
    {
        public NugetChoice(NuGet.IPackage package)
        {
            this.Package = package;
            // Keeps the first space-separated token of the package's full name, so "My.Package
            // 1.0.0" gives "My.Package".
            Label = package.GetFullName().Split(' ').First();
        }

        public NuGet.IPackage Package { get; }

        public bool Fixed => false;

        public ChoiceKind Kind => ChoiceKind.Nuget;

        public string Label { get; }

        /// <summary>
        /// The clone shares the same package object and recomputes the label from it.
        /// </summary>
        public object Clone() => new NugetChoice(Package);
    }

    public class CategoryReference : Choice, ISymbolReference, IContainerReference
    {
        /// <summary>
        /// Chains to Choice with the given kind; Fixed stays false.
        /// </summary>
        public CategoryReference(string name, bool directParent = false, ChoiceKind kind = ChoiceKind.Category) : base(kind, name)
        {
            NeedsToBeDirectParent = directParent;
        }

        /// <summary>
        /// Builds a nested reference. The outer argument is the enclosing category reference, and
        /// isGlobal makes Matches require the category's parent to be the root.
        /// </summary>
        public CategoryReference(string name, CategoryReference outer, bool directParent = false, bool isGlobal = false) : this(name, directParent, ChoiceKind.Category)
        {
            OuterCategoryReference = outer;
            IsGlobal = isGlobal;
        }

        public CategoryReference(CategoryReference other) : this(other.Name, other.OuterCategoryReference, other.NeedsToBeDirectParent, other.IsGlobal) { }

        /// <summary>
        /// The base constructor reads Kind, Name and Fixed first, then this one reads the three
        /// reference properties in the same order WriteTo writes them.
        /// </summary>
        internal CategoryReference(ObjectReader reader) : base(reader)
        {
            NeedsToBeDirectParent = reader.ReadProperty(nameof(NeedsToBeDirectParent), false);
            IsGlobal = reader.ReadProperty(nameof(IsGlobal), false);
            OuterCategoryReference = reader.ReadProperty(nameof(OuterCategoryReference), (CategoryReference)null);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty(nameof(NeedsToBeDirectParent), NeedsToBeDirectParent, false);
            writer.WriteProperty(nameof(IsGlobal), IsGlobal, false);
            writer.WriteProperty(nameof(OuterCategoryReference), OuterCategoryReference, (CategoryReference)null);
        }

        public override object Clone() => new CategoryReference(this);

        #region Locators
        public CategoryReference OuterCategoryReference { get; set; }

        public bool NeedsToBeDirectParent { get; set; }

        public bool IsGlobal { get; internal set; }

        /// <summary>
        /// Appends the outer chain recursively, so Math inside Core inside VL is labelled "Math
        /// (Core (VL))".
        /// </summary>
        public override string Label => OuterCategoryReference != null ? $"{Name} ({OuterCategoryReference.Label})" : (string)Name;

        /// <summary>
        /// Walks outward from this reference, pushing each onto a stack, then pops so the outermost
        /// name comes first. Math in Core in VL gives "VL.Core.Math"; with no outer reference the
        /// result is just Name.
        /// </summary>
        public string DotSeparatedString
        {
            get
            {
                var results = new Stack<CategoryReference>(1);
                var current = this;
                var sb = new StringBuilder();

                while (current != null)
                {
                    results.Push(current);
                    current = current.OuterCategoryReference;
                }

                while (results.Count > 0)
                {
                    sb.Append(results.Pop().Name);
                    if (results.Count > 0)
                        sb.Append(".");
                }

                return sb.ToString();
            }
        }
        #endregion

        #region Matching
        /// <summary>
        /// A category matches when its name equals Name and, if IsGlobal is set, its parent is
        /// Category.Root. If an outer reference exists, that reference must also contain the
        /// category, which recursively checks the whole outer chain.
        /// </summary>
        public bool Matches(Category symbol)
        {
            return symbol.Name == Name && (!IsGlobal || symbol.ParentCategory == Category.Root) &&
                   (OuterCategoryReference == null || OuterCategoryReference.ContainsSymbol(symbol));
        }

        public IEnumerable<INamedSymbol> ResolveMany(IResolver scope)
        {
            // Resolves by name, keeps only Category symbols and filters them with Matches, so a
            // bare name such as Math is narrowed by IsGlobal and the outer chain.
            return scope.ResolveByName(Name, false).OfType<Category>().Where(Matches).Memoize();
        }

        public bool ContainsSymbol(ICategorizableSymbol symbol)
        {
            // With NeedsToBeDirectParent set, only the immediate parent category may match, and a
            // symbol without a parent is rejected.
            if (NeedsToBeDirectParent)
            {
                return symbol.ParentCategory != null && Matches(symbol.ParentCategory);
            }

            // Otherwise any category returned by GetAllCategories may match.
            return symbol.GetAllCategories().Any(Matches);
        }

        // Same as ContainsSymbol except non-direct-parent search doesn't contain first result
        public bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            // Ignores NeedsToBeDirectParent. The parent is tested first so the caller learns
            // whether the match was direct; CategoriesMatch relies on that flag.
            if (symbol.ParentCategory != null && Matches(symbol.ParentCategory))
            {
                symbolIsDirectChild = true;
                return true;
            }

            symbolIsDirectChild = false;
            // Skip(1) drops the first entry of GetAllCategories. If none of the rest match, the
            // result is false with the flag cleared.
            return symbol.GetAllCategories().Skip(1).Any(Matches);
        }
        #endregion
    }

    /// <summary>
    /// Base for references that identify a symbol by a list of choices. The main choice carries the
    /// symbol's name, version and kind, and the others narrow where it lives. Subclasses decide the
    /// main choice, how kinds match and which symbols are candidates.
    /// </summary>
    public abstract class BundleSymbolReference : ISymbolReference, ICloneable, IObjectWriteable
    {
        /// <summary>
        /// All choices in order; once a main choice is set through MainChoice it is also an element
        /// of this list.
        /// </summary>
        private List<IChoice> FChoices = new List<IChoice>();

        /// <summary>
        /// Starts as the shared DummyChoice sentinel, compared by reference, which means no main
        /// choice has been chosen yet.
        /// </summary>
        private Choice FMainChoice = DummyChoice;

        protected readonly static Choice DummyChoice = new Choice(ChoiceKind.Unset, default(NameAndVersion));

        /// <summary>
        /// Symbol source ID of the last known symbol; ResolveMany uses it as the second tie-break
        /// among several matches.
        /// </summary>
        public string LastSymbolSource;

        public string LastPackageId;

        /// <summary>
        /// Full name of the last known symbol's parent category. ResolveMany uses it as the first
        /// tie-break and may pin it as a category choice.
        /// </summary>
        public string LastCategoryFullName;

        public BundleSymbolReference()
        {
        }

        public BundleSymbolReference(IEnumerable<IChoice> choices)
        {
            AddChoices(choices);
        }

        /// <summary>
        /// Adds the other reference's choice objects themselves, not clones, and then copies the
        /// last-known hints.
        /// </summary>
        public BundleSymbolReference(BundleSymbolReference other)
        {
            this.AddChoices(other.Choices);
            LastCategoryFullName = other.LastCategoryFullName;
            this.LastSymbolSource = other.LastSymbolSource;
            this.LastPackageId = other.LastPackageId;
        }

        public abstract object Clone();

        /// <summary>
        /// Reads in the order WriteTo writes. AddChoices then lets the subclass pick the main
        /// choice from the restored list.
        /// </summary>
        internal BundleSymbolReference(ObjectReader reader)
        {
            LastCategoryFullName = reader.ReadProperty(nameof(LastCategoryFullName), (string)null);
            LastSymbolSource = reader.ReadProperty(nameof(LastSymbolSource), (string)null);
            LastPackageId = reader.ReadProperty(nameof(LastPackageId), (string)null);
            AddChoices(reader.ReadRange<IChoice>());
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty(nameof(LastCategoryFullName), LastCategoryFullName, (string)null);
            writer.WriteProperty(nameof(LastSymbolSource), LastSymbolSource, (string)null);
            writer.WriteProperty(nameof(LastPackageId), LastPackageId, (string)null);
            writer.WriteRange(this.Choices);
        }

        public IEnumerable<IChoice> Choices => FChoices;

        Choice MainChoice
        {
            get => FMainChoice;
            // Setting removes the old main choice from the list and appends the new one at the
            // end, so the main choice's position in Choices moves. Setting DummyChoice only
            // removes the old one.
            set
            {
                if (FMainChoice != DummyChoice)
                    FChoices.Remove(FMainChoice);
                FMainChoice = value;
                if (FMainChoice != DummyChoice)
                    FChoices.Add(value);
            }
        }

        #region Proxies
        public string Name
        {
            get => MainChoice.Name.NamePart;
            // Each proxy setter builds a fresh Choice from the current kind, name and version with
            // one part changed, and the new choice has Fixed false. For example, setting Version
            // to "2" on an AnyNode choice Add yields a new AnyNode choice Add at version "2".
            set => MainChoice = new Choice(Kind, new NameAndVersion(value, Version));
        }
        
        public string Version
        {
            get => MainChoice.Name.VersionPart;
            set => MainChoice = new Choice(Kind, new NameAndVersion(Name, value));
        }

        public NameAndVersion NameAndVersion
        {
            get => MainChoice.Name;
            set => MainChoice = new Choice(Kind, value);
        }

        public ChoiceKind Kind
        {
            get => MainChoice.Kind;
            set => MainChoice = new Choice(value, NameAndVersion);
        }

        public string Label => MainChoice.Label;

        /// <summary>
        /// Every choice that is a container reference, such as a CategoryReference, in list order.
        /// </summary>
        public IEnumerable<IContainerReference> Categories => Choices.OfType<IContainerReference>();
        #endregion
        

        /// <summary>
        /// Asks the subclass for the main choice without touching the list.
        /// </summary>
        protected void RefreshMainChoice() => FMainChoice = FetchMainChoice();

        protected abstract Choice FetchMainChoice();

        #region TypeName manipulation/search
        /// <summary>
        /// Both branches add the choice, but the subclass is asked again only while no main choice
        /// is set. Once a main choice exists, adding never changes it.
        /// </summary>
        public void AddChoice(IChoice choice)
        {
            if(MainChoice != DummyChoice)
                FChoices.Add(choice);
            else
            {
                FChoices.Add(choice);
                RefreshMainChoice();
            }
        }

        public void InsertChoice(int index, IChoice choice)
        {
            if (MainChoice != DummyChoice)
                FChoices.Insert(index, choice);
            else
            {
                FChoices.Insert(index, choice);
                RefreshMainChoice();
            }
        }

        /// <summary>
        /// Same rule as AddChoice, applied to a whole range. Constructors and deserialization use
        /// it to pick the initial main choice.
        /// </summary>
        public void AddChoices(IEnumerable<IChoice> choices)
        {
            if (MainChoice != DummyChoice)
                FChoices.AddRange(choices);
            else
            {
                FChoices.AddRange(choices);
                RefreshMainChoice();
            }
        }

        /// <summary>
        /// Always recomputes the main choice, since the removed item may have been it.
        /// </summary>
        public void RemoveChoice(IChoice choice)
        {
            FChoices.Remove(choice);
            RefreshMainChoice();
        }

        /// <summary>
        /// Checks the symbol against every container reference. With missingOuterCatMeansRootCat
        /// and no references, the symbol matches if no direct child is required, and otherwise only
        /// when its parent is the root category.
        /// </summary>
        public bool CategoriesMatch(ICategorizableSymbol symbol, bool symbolShouldBeDirectChild = false, bool missingOuterCatMeansRootCat = false)
        {
            if(missingOuterCatMeansRootCat && Categories.None())
                return !symbolShouldBeDirectChild || symbol.ParentCategory == Category.Root;

            // When a direct child is required, every reference must contain the symbol and at
            // least one must be its direct parent. References A and B with the symbol in A inside
            // B succeed through A; an empty reference list returns false here.
            if (symbolShouldBeDirectChild)
            {
                var directMatch = false;
                foreach (var c in Categories)
                {
                    bool cIsDirectChild;
                    if (!c.ContainsSymbol(symbol, out cIsDirectChild))
                        return false;
                    directMatch |= cIsDirectChild;
                }
                return directMatch;
            }
            else
                return Categories.All(c => c.ContainsSymbol(symbol));
        }

        /// <summary>
        /// The main choice needs an equal name (a null Name accepts any), an exactly equal version
        /// and a kind the subclass accepts. Container references must contain the symbol, and in
        /// this base version any other kind of choice fails.
        /// </summary>
        protected virtual bool MatchesChoice(IChoice c, ICategorizableSymbol symbol)
        {
            if (c == MainChoice)
            {
                return (Name == null || symbol.Name.NamePart == Name) &&
                    symbol.Name.VersionPart == Version &&
                    KindMatches(symbol);
            }
            else if (c is IContainerReference)
            {
                return ((IContainerReference)c).ContainsSymbol(symbol);
            }
            else
                return false;
        }

        protected abstract bool KindMatches(INamedSymbol symbol);

        /// <summary>
        /// A symbol matches only if every choice accepts it.
        /// </summary>
        public virtual bool Matches(ICategorizableSymbol symbol)
        {
            return Choices.All(c => MatchesChoice(c, symbol));
        }

        protected abstract System.Collections.Generic.IEnumerable<ICategorizableSymbol> FilterByType(IEnumerable<INamedSymbol> symbols);

        public virtual IEnumerable<INamedSymbol> ResolveMany(IResolver scope)
        {
            // Candidates come from the main name, are filtered to the subclass's symbol types and
            // then by Matches. When several remain, the recorded hints try to narrow them.
            var symbols = FilterByType(scope.ResolveByName(MainChoice.Name.NamePart, false)).Where(Matches).Memoize();

            if (symbols.SingleOrDefaultIfNoneOrMany() == null)
            {
                if (symbols.Many())
                {
                    // First tie-break: keep the candidates whose parent category full name equals
                    // LastCategoryFullName.
                    var resultRestriction = symbols.Where(s => LastCategoryFullName == GetCategoryFullName(s)).Memoize();
                    if (resultRestriction.One())
                    {
                        // With exactly one hit, all container references are replaced by a single
                        // FullNameCategoryReference for that category and the main choice is
                        // recomputed, so resolving changes this reference itself.
                        FChoices = new List<IChoice>(FChoices.Where(c => !(c is IContainerReference)).Append(new FullNameCategoryReference(LastCategoryFullName)));
                        RefreshMainChoice();
                        return resultRestriction;
                    }
                    else
                    {
                        // Second tie-break: with no category hit all candidates are used again,
                        // and if more than one remains they are filtered by symbol source ID.
                        // Three matches, none in the last category and one from the last source,
                        // return that one without changing the reference; otherwise all matches
                        // are returned.
                        if(resultRestriction.None())
                            resultRestriction = symbols;
                        if(resultRestriction.Many())
                            resultRestriction = resultRestriction.Where(s => LastSymbolSource == s.SymbolSource?.ID).Memoize();
                        if (resultRestriction.One())
                            return resultRestriction;

                        return symbols;
                    }
                }
                else
                    return symbols;
            }
            else
                return symbols;
        }

        /// <summary>
        /// Null for a null symbol or a symbol without a parent category.
        /// </summary>
        public static string GetCategoryFullName(ICategorizableSymbol s) => s?.ParentCategory?.FullName;

        /// <summary>
        /// Records tie-break hints from a resolved symbol. A null symbol leaves the previous hints
        /// in place, and LastPackageId is not touched.
        /// </summary>
        public void SetLastKnownSymbol(ICategorizableSymbol s)
        {
            if (s == null)
                return;
            LastCategoryFullName = GetCategoryFullName(s);
            this.LastSymbolSource = s.SymbolSource?.ID;
        }
        #endregion

        public override string ToString()
        {
            // Joins each choice's ToString, for example "ref:[Node: Add|Category: Math (Core)]".
            return "ref:[" + String.Join("|", Choices) + "]";
        }
    }

    /// <summary>
    /// A choice of kind Layer; Create and Update are shared static instances built from the two
    /// NameAndVersion presets.
    /// </summary>
    public class LayerReference : Choice
    {
        public LayerReference(NameAndVersion name) : base(ChoiceKind.Layer, name)
        {
        }

        public LayerReference(LayerReference other) : base(other)
        {
        }

        public override object Clone() => new LayerReference(this);

        public readonly static LayerReference Create = new LayerReference(NameAndVersion.Create);
        public readonly static LayerReference Update = new LayerReference(NameAndVersion.Update);
    }

    /// <summary>
    /// A type reference of kind TypeParameter with an empty name, no version, no type arguments and
    /// no categories. Only Fixed is stored and serialized.
    /// </summary>
    public class TypeParameterReference : ITypeSymbolReference
    {
        public TypeParameterReference()
        {
        }

        internal TypeParameterReference(ObjectReader reader)
        {
            Fixed = reader.ReadProperty(nameof(Fixed), false);
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty(nameof(Fixed), Fixed, false);
        }

        public object Clone() => new TypeParameterReference();

        public ChoiceKind Kind => ChoiceKind.TypeParameter;

        public string Label => Name;

        public bool Fixed { get; set; }

        public string Name => "";

        public string Version => null;

        public IEnumerable<ITypeSymbolReference> TypeArguments => Enumerable.Empty<ITypeSymbolReference>();

        public IEnumerable<IContainerReference> Categories => Enumerable.Empty<IContainerReference>();

        public string CompactRendering => Name;

        /// <summary>
        /// After trimming, the names "_", empty and "?" yield a new TypeParameterSymbol with that
        /// name on each call. Any other name resolves through the scope and keeps only type
        /// parameter symbols.
        /// </summary>
        public IEnumerable<INamedSymbol> ResolveMany(IResolver scope)
        {
            var name = Name.Trim();
            if (name != "_" && name != "" && name != "?")
            {
                return scope.ResolveByName(Name, false).OfType<ITypeParameterSymbol>();
            }
            else
            {
                return new TypeParameterSymbol(null, name).YieldReturn<INamedSymbol>();
            }
        }
    }

    #endregion
}
