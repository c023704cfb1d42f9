/*
 * Keeps a symbol reference as an ordered list of choices, with one cached main choice that a
 * subclass picks through FetchMainChoice, and matches or resolves language symbols against it.
 * Name, Kind, Label and SortKey all read through that main choice, while the container choices act
 * as category filters in Matches, CategoriesMatch and ResolveMany. The Last* fields remember where
 * a symbol was last found, so TryRefineBasedOnLastSymbolInfo can later narrow an ambiguous set of
 * results. Decision, ActivateableChoice and NugetChoice are small carriers of choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Diagnostics;
using VL.Lang.Symbols;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// Abstract so that each subclass decides, through FetchMainChoice and FilterByType, which
    /// choice names the symbol and which symbol kinds qualify.
    /// </summary>
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class BundleSymbolReference : ISymbolReference, ICloneable, IObjectWriteable
    {
        /// <summary>
        /// Shared placeholder for "no main choice yet"; while FMainChoice still holds it, the Add
        /// and Insert methods call FetchMainChoice after adding.
        /// </summary>
        protected static readonly Choice DummyChoice = new Choice(ElementKind.None, default(NameAndVersion));

        public string LastSymbolSource;
        public string LastPackageId;
        public string LastCategoryFullName;

        List<IChoice> FChoices = new List<IChoice>();
        /// <summary>
        /// Cached result of FetchMainChoice; adding a choice while a real main choice exists does
        /// not recompute it.
        /// </summary>
        Choice FMainChoice = DummyChoice;

        public BundleSymbolReference()
        {
        }

        public BundleSymbolReference(IEnumerable<IChoice> choices)
        {
            this.AddChoices(choices);
        }

        public BundleSymbolReference(BundleSymbolReference other)
        {
            this.AddChoices(other.Choices);
            LastCategoryFullName = other.LastCategoryFullName;
            LastSymbolSource = other.LastSymbolSource;
            LastPackageId = other.LastPackageId;
        }

        /// <summary>
        /// The Last* strings are read before the choice range, and the choices then pass through
        /// AddChoices, which sets the main choice via FetchMainChoice.
        /// </summary>
        internal BundleSymbolReference(ObjectReader reader)
        {
            LastCategoryFullName = reader.ReadProperty<string>("LastCategoryFullName", default(string));
            LastSymbolSource = reader.ReadProperty<string>("LastSymbolSource", default(string));
            LastPackageId = reader.ReadProperty<string>("LastPackageId", default(string));

            this.AddChoices(reader.ReadRange<IChoice>());
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty<string>("LastCategoryFullName", LastCategoryFullName, default(string));
            writer.WriteProperty<string>("LastSymbolSource", LastSymbolSource, default(string));
            writer.WriteRange<IChoice>(Choices);
        }

        public abstract object Clone();

        public IEnumerable<IChoice> Choices => FChoices;

        /// <summary>
        /// Replacing the main choice also swaps it in the list: the old one is removed and the new
        /// one appended at the end, except where either is the placeholder.
        /// </summary>
        Choice MainChoice
        {
            get { return FMainChoice; }
            set
            {
                if (FMainChoice != DummyChoice)
                    FChoices.Remove(FMainChoice);
                FMainChoice = value;
                if (FMainChoice != DummyChoice)
                    FChoices.Add(value);
            }
        }

        public NameAndVersion Name
        {
            get { return MainChoice.Name; }
            // Kind is read from the current main choice before it is replaced, so renaming keeps
            // the kind; the new choice lands at the end of Choices.
            set { MainChoice = new Choice(Kind, value); }
        }

        public virtual ElementKind Kind => MainChoice.Kind;

        public string Label => MainChoice.Label;

        public string SortKey => MainChoice.SortKey;

        /// <summary>
        /// Every choice that is an IContainerReference counts as a category; with none, the All
        /// checks below pass trivially.
        /// </summary>
        public IEnumerable<IContainerReference> Categories => Choices.OfType<IContainerReference>();

        protected abstract Choice FetchMainChoice();

        protected abstract IEnumerable<ICategorizableSymbol> FilterByType(IEnumerable<INamedSymbol> symbols);

        protected void RefreshMainChoice() => FMainChoice = FetchMainChoice();

        /// <summary>
        /// Both branches add the choice; only while no main choice is known is FetchMainChoice run,
        /// so a later choice never displaces an existing main choice here.
        /// </summary>
        public void AddChoice(IChoice choice)
        {
            if (MainChoice != DummyChoice)
                FChoices.Add(choice);
            else
            {
                FChoices.Add(choice);
                RefreshMainChoice();
            }
        }

        /// <summary>
        /// Replaces the whole list and always recomputes the main choice.
        /// </summary>
        public void SetChoices(IChoice[] newChoices)
        {
            FChoices.Clear();
            FChoices.AddRange(newChoices);
            RefreshMainChoice();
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

        public void RemoveChoice(IChoice choice)
        {
            FChoices.Remove(choice);
            RefreshMainChoice();
        }

        /// <summary>
        /// With missingOuterCatMeansRootCat and no categories, the symbol passes unless it must be
        /// a direct child, in which case its parent must be Category.Root. In direct-child mode
        /// every category must contain the symbol and at least one must report it as a direct
        /// child, so no categories gives false. Otherwise all categories must contain it.
        /// </summary>
        public bool CategoriesMatch(VL.Lang.Symbols.ICategorizableSymbol symbol, bool symbolShouldBeDirectChild = false, bool missingOuterCatMeansRootCat = false)
        {
            if (missingOuterCatMeansRootCat && Categories.None())
                return !symbolShouldBeDirectChild || symbol.ParentCategory == Category.Root;

            if (symbolShouldBeDirectChild)
            {
                var result = false;
                foreach (var cat in Categories)
                {
                    var symbolIsInCatCategory = cat.ContainsSymbol(symbol, out var symbolIsDirectChildOfCatCategory);
                    if (!symbolIsInCatCategory)
                        return false;
                    result |= symbolIsDirectChildOfCatCategory;
                    //if none is direct child all categories belonging to the symbol need to be checked (e.g. the whole path of subpacks, or all inherited & directly implemented interfaces)
                    //just doing it that way due to a bad reference system that doesn't know if the destination is used as an inherited type (child), or as a member of the interface type (parent)
                }

                return result;
            }
            else
                return Categories.All(c => c.ContainsSymbol(symbol));
        }

        /// <summary>
        /// Kind is masked with SymbolMask before the flag test, so only those bits must be present
        /// in the symbol's kind; if none remain, any kind passes.
        /// </summary>
        public bool Matches(VL.Lang.Symbols.ICategorizableSymbol symbol)
        {
            return symbol.Kind.HasFlag(Kind & ElementKind.SymbolMask) &&
                symbol.Name == Name &&
                Categories.All(c => c.ContainsSymbol(symbol));
        }

        /// <summary>
        /// Candidates come from an exact lookup of the main choice's name part, are filtered by
        /// type in the subclass, then must pass Matches.
        /// </summary>
        public virtual IEnumerable<INamedSymbol> ResolveMany(IResolver scope) =>
            FilterByType(scope.ResolveByName(MainChoice.Name.NamePart, matchPartialName: false))
            .Where(Matches)
            .Memoize();

        /// <summary>
        /// updatedReference stays null except in the first case. Example with three symbols: if
        /// exactly one lies in LastCategoryFullName, it is returned with a clone whose category
        /// choices become one FullNameCategoryReference to that name. If none lie there all three
        /// go on, if two do those two go on; more than one are then filtered by LastSymbolSource,
        /// and a single survivor is returned, else the original three. A null LastCategoryFullName
        /// matches symbols whose category name is null.
        /// </summary>
        public IEnumerable<T> TryRefineBasedOnLastSymbolInfo<T>(IBuffer<T> symbols, out BundleSymbolReference updatedReference) where T : ICategorizableSymbol
        {
            updatedReference = null;

            //first try: does a member in the category already known match?
            var matchesBasedOnCategory = symbols.Where(s => LastCategoryFullName == GetCategoryFullName(s)).Memoize();

            if (matchesBasedOnCategory.One())
            {
                //write back the new category
                updatedReference = Clone() as BundleSymbolReference;
                updatedReference.SetChoices(FChoices.Where(c => !(c is IContainerReference))
                                                    .Append(new FullNameCategoryReference(LastCategoryFullName)).ToArray());
                return matchesBasedOnCategory;
            }

            //second try, if we found no members in the category OR more than one we'll next try to find something in the same file (source)
            if (matchesBasedOnCategory.None())
                matchesBasedOnCategory = symbols; //use the original list of symbols if there was no member in the last category
            if (matchesBasedOnCategory.Many()) //only checkt he file source if there are more than one at this point
                matchesBasedOnCategory = matchesBasedOnCategory.Where(s => LastSymbolSource == s.SymbolSource?.ID).Memoize();
            if (matchesBasedOnCategory.One())
                return matchesBasedOnCategory;

            return symbols; //finally return the original list (more than a single match or still no idea)
        }

        /// <summary>
        /// A null symbol or a symbol with a null ParentCategory gives null.
        /// </summary>
        public static string GetCategoryFullName(ICategorizableSymbol s) => s?.ParentCategory?.FullName;

        /// <summary>
        /// A null symbol, or one without a SymbolSource, leaves all three Last* fields unchanged;
        /// the package id becomes null when no package contains the source file.
        /// </summary>
        public void SetLastKnownSymbol(ICategorizableSymbol s)
        {
            if (s == null)
                return;

            if (s.SymbolSource != null)
            {
                //save last category
                LastCategoryFullName = GetCategoryFullName(s);
                LastSymbolSource = s.SymbolSource.ID;

                //compute and save nuget package id of last symbol
                var package = NuGetAssemblyLoader.AssemblyLoader.FindPackageWithFile(s.SymbolSource.ID);
                LastPackageId = package?.Id;
            }
        }

        public override string ToString() => "ref:[" + string.Join<IChoice>("|", Choices) + "]";

        public virtual string DebugInfo => ToString();
    }

    public class Decision
    {
        public IEnumerable<IChoice> Choices;

        public Decision()
        {
        }

        public Decision(IEnumerable<IChoice> newChoices)
        {
            Choices = newChoices;
        }
    }

    public class Decision<TChoice> : Decision
        where TChoice : class, IChoice
    {
        /// <summary>
        /// Cast works lazily, so a choice of another type fails only when that element is
        /// enumerated.
        /// </summary>
        public new IEnumerable<TChoice> Choices => base.Choices.Cast<TChoice>();

        public Decision()
        {
        }

        public Decision(IEnumerable<TChoice> newChoices)
        {
            base.Choices = newChoices;
        }
    }

    public class ActivateableChoice : Choice, IActivateableChoice
    {
        /// <summary>
        /// Unfold passes this choice to it, and each Unfold call runs it again.
        /// </summary>
        Func<ActivateableChoice, IEnumerable<IChoice>> Activator;

        public ActivateableChoice(ElementKind kind, string label, string sortKey, Func<ActivateableChoice, IEnumerable<IChoice>> activator)
            : base(kind, label, sortKey)
        {
            Activator = activator;
        }

        public IEnumerable<IChoice> Unfold() =>
            Activator(this);
    }

    public class NugetChoice : IChoice
    {
        global::System.Collections.Immutable.ImmutableArray<string> global::VL.Model.IChoice.Tags => global::VL.Model.IChoiceDefaults.Tags(this);

        public NugetChoice(NuGet.IPackage package)
        {
            this.Package = package;
            // Keeps only the text before the first space of the package's full name; SortKey
            // reuses it.
            this.Label = NuGet.PackageExtensions.GetFullName(Package).Split(' ').First();
        }

        public NuGet.IPackage Package { get; }

        public bool Fixed => false;

        public ElementKind Kind => ElementKind.Package;

        public string Label { get; }

        public string SortKey => Label;

        public object Clone() => new NugetChoice(Package);
    }
}
