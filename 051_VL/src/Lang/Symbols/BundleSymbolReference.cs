/*
 * Holds a list of choices that together describe one symbol and resolves them against a resolver
 * scope. One choice is the "main" choice, supplying Name, Version and Kind; the other choices are
 * mostly container references that the symbol must lie in. Subclasses decide which choice is main
 * (FetchMainChoice) and how kinds match (KindMatches). Matches requires every choice to accept a
 * symbol. When resolution is ambiguous, ResolveMany narrows the result using the category and
 * source recorded by SetLastKnownSymbol, and may rewrite the choice list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public abstract class BundleSymbolReference<T> : ISymbolReference<T> where T : CategorizableSymbol
    {
        /// <summary>
        /// Sentinel meaning "no main choice", compared by reference; because the MainChoice setter
        /// skips it, it is never added to FChoices.
        /// </summary>
        protected static readonly Choice DummyChoice = new Choice(ChoiceKind.Unset, null, null);

        /// <summary>
        /// Every choice, the main one included; the order is kept for InsertChoice and for
        /// ToString.
        /// </summary>
        List<IChoice> FChoices = new List<IChoice>();
        Choice FMainChoice = DummyChoice;

        public BundleSymbolReference()
        {
        }

        public BundleSymbolReference(IEnumerable<IChoice> choices)
        {
            AddChoices(choices);
        }

        /// <summary>
        /// Re-adds the other reference's choice objects to a new list, so the lists are separate
        /// but the choices are shared; AddChoices then picks the main choice, because this instance
        /// starts with DummyChoice.
        /// </summary>
        public BundleSymbolReference(BundleSymbolReference<T> other)
        {
            AddChoices(other.Choices);

            LastCategoryFullName = other.LastCategoryFullName;
            LastSymbolSource = other.LastSymbolSource;
        }

        public IEnumerable<IChoice> Choices
        {
            get { return FChoices; }
        }

        /// <summary>
        /// The setter removes the old main choice from FChoices and appends the new one at the end,
        /// keeping the invariant that a real main choice is also in the list.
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

        public string Name
        {
            get { return MainChoice.Name; }
            // Replaces the main choice with a new Choice rather than mutating it; with no main
            // choice yet, Kind and Version come from DummyChoice (Unset, null).
            set { MainChoice = new Choice(this.Kind, value, this.Version); }
        }

        public string Version
        {
            get { return MainChoice.Version; }
            set { MainChoice = new Choice(this.Kind, this.Name, value); }
        }

        public ChoiceKind Kind
        {
            get { return MainChoice.Kind; }
            set { MainChoice = new Choice(value, this.Name, this.Version); }
        }

        public string Label
        {
            get { return MainChoice.Label; }
        }

        public IEnumerable<IContainerReference> Categories
        {
            get { return Choices.OfType<IContainerReference>(); }
        }

        public string LastSymbolSource;
        public string LastCategoryFullName;

        public abstract object Clone();

        /// <summary>
        /// Assigns the field directly, bypassing the setter, so FChoices is left unchanged.
        /// </summary>
        protected void RefreshMainChoice()
        {
            FMainChoice = FetchMainChoice();
        }

        protected abstract Choice FetchMainChoice();

        /// <summary>
        /// Once a main choice exists, added choices never replace it; only while it is DummyChoice
        /// is the subclass asked to pick one.
        /// </summary>
        public void AddChoice(IChoice choice)
        {
            if (this.MainChoice != DummyChoice)
            {
                FChoices.Add(choice);
            }
            else
            {
                FChoices.Add(choice);
                RefreshMainChoice();
            }
        }

        public void InsertChoice(int index, IChoice choice)
        {
            if (this.MainChoice != DummyChoice)
            {
                FChoices.Insert(index, choice);
            }
            else
            {
                FChoices.Insert(index, choice);
                RefreshMainChoice();
            }
        }

        public void AddChoices(IEnumerable<IChoice> choices)
        {
            if (this.MainChoice != DummyChoice)
            {
                FChoices.AddRange(choices);
            }
            else
            {
                FChoices.AddRange(choices);
                RefreshMainChoice();
            }
        }

        /// <summary>
        /// Always refreshes, so removing the main choice either promotes another qualifying choice
        /// or falls back to DummyChoice.
        /// </summary>
        public void RemoveChoice(IChoice choice)
        {
            FChoices.Remove(choice);
            RefreshMainChoice();
        }

        /// <summary>
        /// Checks only the container-reference choices; with no categories, the result is true
        /// unless the root-category rule below applies.
        /// </summary>
        public bool CategoriesMatch(
            CategorizableSymbol symbol, 
            bool symbolShouldBeDirectChild = false,
            bool missingOuterCatMeansRootCat = false)
        {
            // No outer category means root: a symbol passes only if it has no parent category,
            // unless direct childhood is not required.
            if (missingOuterCatMeansRootCat && Categories.None())
                return !symbolShouldBeDirectChild || symbol.ParentCategory == null;

            // Every category must contain the symbol, and at least one must be its direct parent.
            if (symbolShouldBeDirectChild)
            {
                var directChildFound = false; bool isDirect;
                foreach (var c in Categories)
                {
                    if (!c.ContainsSymbol(symbol, out isDirect))
                        return false;
                    directChildFound |= isDirect;
                }
                return directChildFound;
            }
            else
            {
                return Categories.All(c => c.ContainsSymbol(symbol));
            }
        }



        protected virtual bool MatchesChoice(IChoice c, T symbol)
        {
            // Example: Name null, Version "1", symbol "Foo" version "1" with a matching kind
            // passes; a null Name is a wildcard, but Version must be equal, so null matches only
            // null.
            if (c == this.MainChoice)
            {
                return (Name == null || symbol.Name == Name) 
                    && symbol.Version == Version 
                    && KindMatches(symbol);
            }

            var containerRef = c as IContainerReference;
            if (containerRef != null)
                return containerRef.ContainsSymbol(symbol);

            // Any other choice kind rejects the symbol, which makes Matches fail.
            return false;
        }


        protected abstract bool KindMatches(T symbol);

        public virtual bool Matches(T symbol)
        {
            // With no choices at all, All returns true for every symbol.
            return Choices.All(c => MatchesChoice(c, symbol));
        }



        public virtual IEnumerable<T> ResolveMany(IResolver scope)
        {
            // Candidates are looked up by the main name and filtered through Matches; Memoize
            // keeps the repeated Many/One checks from re-querying the scope.
            var candidates = scope.ResolveByName<T>(MainChoice.Name).Where(Matches).Memoize();
            var single = candidates.SingleOrDefaultIfNoneOrMany();

            //Special case "ambiguous shit filtering"
            if (single == null && candidates.Many())
            {
                // Several candidates matched; keep those whose parent category has the last known
                // full name.
                var filteredByCat = candidates.Where(s => LastCategoryFullName == GetCategoryFullName(s)).Memoize();
                if (filteredByCat.One())
                {
                    // Exactly one hit: every container choice is replaced by a single
                    // FullNameCategoryReference to that category, so later resolutions find it
                    // directly.
                    this.FChoices = new List<IChoice>(FChoices.Where(c => !(c is IContainerReference)).Append(new FullNameCategoryReference(LastCategoryFullName)));
                    RefreshMainChoice();
                    return filteredByCat;
                }
                else if (filteredByCat.None())
                {
                    // No category hit, so source filtering starts again from all candidates.
                    filteredByCat = candidates;
                }

                if (filteredByCat.Many())
                {
                    // Example: three candidates, two in the remembered category; these two are
                    // narrowed to the one whose source ID equals LastSymbolSource.
                    filteredByCat = filteredByCat.Where(s => LastSymbolSource == GetSymbolSource(s)).Memoize();
                }

                // If narrowing ends at exactly one symbol, that symbol is returned; otherwise the
                // full ambiguous set is returned unchanged.
                if (filteredByCat.One())
                    return filteredByCat;
                else
                    return candidates;
            }

            return candidates;
        }

        public static string GetCategoryFullName(CategorizableSymbol s)
        {
            return s?.ParentCategory?.FullName;
        }

        public static string GetSymbolSource(CategorizableSymbol s)
        {
            // NodeDefinitions and ConcreteTypes each provide a source; a symbol of neither kind,
            // or a null one, gives a null ID.
            ISymbolSource source = null;
            var def = s as NodeDefinition;
            if (def != null)
                source = def.GetSymbolSource();

            var con = s as ConcreteType;
            if (con != null)
                source = con.SymbolSource;

            return source?.ID;
        }

        /// <summary>
        /// Records the hints that ResolveMany uses later to break ties between equally matching
        /// candidates.
        /// </summary>
        public void SetLastKnownSymbol(CategorizableSymbol s)
        {
            LastCategoryFullName = GetCategoryFullName(s);
            LastSymbolSource = GetSymbolSource(s);
        }

        public override string ToString()
        {
            // Example: choices "A" and "B" give "ref:[A|B]", using each choice's ToString.
            return "ref:[" + string.Join("|", Choices) + "]";
        }
    }
}
