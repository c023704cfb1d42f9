/*
 * A symbol browser for choosing a type reference. From the typed text it builds decisions. Once
 * the reference has a name, it offers categories to narrow the candidates. Before that, it lists
 * matching types and categories, assembly choices while nothing is chosen yet, and NuGet packages.
 * OK resolves the reference, syncs it and reports it through the handler given to Show, while the
 * None button reports all-null arguments.
 */
using System;
using System.Linq;
using VL.Model;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lib.Basics.Imaging;
using VL.Lib.Collections;
using VL.Lib.Graphics.Drawing;
using VL.UI.Core;
using VL.Lang.PublicAPI;
using VL.Core;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static VL.Lang.PublicAPI.ElementHelpers;

namespace VL.HDE.SymbolBrowsers
{
    // Derived class to implement TypeBrowser-Specific stuff
    public class TypeBrowser : SymbolBrowser
    {
        /// <summary>
        /// Set by Show and invoked by OK and the None button; it is null until Show runs, hence the
        /// null-conditional calls.
        /// </summary>
        EventHandler<ReferenceEventArgs> ReferenceSelected;
        Button NoneButton;
        /// <summary>
        /// An optional predicate on types; when null, every type passes.
        /// </summary>
        Func<ITypeSymbol, bool> Filter;
        public VL.Model.TypeReference TypeReference
        {
            // Null when the current symbol reference is not a TypeReference.
            get { return SymbolReference as VL.Model.TypeReference; }
        }
        /// <summary>
        /// When this equals Assemblies, no NuGet decision is produced.
        /// </summary>
        SymbolSourceFallback DealWithAssemblies;

        public TypeBrowser(SymbolSourceFallback dealWithAssemblies, Func<ITypeSymbol, bool> filter = null) : base("Type Browser")
        {
            DealWithAssemblies = dealWithAssemblies;
            Filter = filter;

            var f = this.OKButton.InteractionRect;
            // OK and None share the bottom row, split at 60 + (BodyRight - 60) / 2, and each keeps
            // 10 from the split. With BodyRight 260 the split is 160, so OK spans 10 to 150 and
            // None spans 170 to 250.
            this.OKButton.Layouter = () => new AnchoredRectangle()
            {
                Left = 10,
                Top = ClientBottom - OKButtonSpace,
                Right = 60 + (BodyRight - 60) / 2 - 10,
                Bottom = ClientBottom - 10
            }.ToRectangleF();
            NoneButton = new Button();
            NoneButton.Layouter = () => new AnchoredRectangle()
            {
                Left = 60 + (BodyRight - 60) / 2 + 10,
                Top = ClientBottom - OKButtonSpace,
                Right = BodyRight - 10,
                Bottom = ClientBottom - 10
            }.ToRectangleF();
            NoneButton.Label = "None";
            NoneButton.Clicked += (_, __) =>
            {
                // All-null arguments tell the handler that no type was chosen.
                ReferenceSelected?.Invoke(this, new ReferenceEventArgs(null, null, null, null));
            };
        }

        public void Show(bool modal, EventHandler<ReferenceEventArgs> referenceSelected, EventHandler canceled)
        {
            // The handler is stored before the base Show, so clicks made while a modal browser is
            // open can reach it.
            this.ReferenceSelected = referenceSelected;
            this.Show(modal, canceled);
        }

        public override IEnumerable<IDrawing> EnumerateAllDrawings
        {
            get
            {
                foreach (var d in base.EnumerateAllDrawings)
                    yield return d;
                // The None button and the drag window are not part of the base set, so they are
                // appended here to be drawn.
                yield return NoneButton;
                yield return DragWindow;
            }
        }

        public Document FDocument;
        public override Document Document { get => FDocument; }

        /// <summary>
        /// A named reference is reported if the OK button was the sender or the type resolved. Any
        /// other sender reports only on successful resolution. When OK is clicked and resolution
        /// fails, SyncToSymbol receives a null symbol.
        /// </summary>
        protected override void OK(object sender)
        {
            var resolver = GetResolver(DealWithAssemblies, TypeReference);
            var resolveResult = resolver.ResolveType(TypeReference, tryHarderToResolveThroughTypeName: true);

            if (!SymbolReference.Name.IsDefaultOrEmpty)
                if (sender == OKButton || resolveResult.ResolvedSymbol != null)
                {
                    TypeReference.SyncToSymbol(resolveResult.ResolvedSymbol, resolveResult.FoundVia);
                    this.ReferenceSelected?.Invoke(this, new ReferenceEventArgs(TypeReference, null, null, null));
                }

            // If not doing the above, cause absence of the resolved symbol might prevent us from initiating a new type query, for instance when specializing a node with any type
            if (ListBoxOfChoices.Items.Any())
                m.Focus(ListBoxOfChoices.Items.First());
        }

        protected override IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            // The decisions are recomputed from the current edit text on each call and produced
            // lazily.
            var substring = TextEdit.Text;
            var decisions = GetDecisionsByTypeReferenceAndSubString(substring);

            foreach (var decision in decisions)
                yield return decision;
        }

        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            // Order of tooltips: type info, with element info added for concrete types; then the
            // package info for a NuGet choice; otherwise the tooltip is hidden.
            var choice = interactionArgs.Choice;
            if (choice is not null)
            {
                var typeInfo = this.ShowTypeInfo(choice, interactionArgs, out var symbol);
                if (typeInfo != null)
                    if (symbol is IConcreteTypeSymbol cts)
                        return this.ShowTooltip(interactionArgs.Point, typeInfo, interactionArgs.Alignment, true, interactionArgs.MaxWidth, ElementHelpers.GetElementInfo(cts));

                if (typeInfo == null)
                    if (choice is NugetChoice nc)
                        typeInfo = VL.Lang.Packages.PackageHelpers.GetInfoString(nc.Package);

                if (typeInfo != null)
                    return this.ShowTooltip(interactionArgs.Point, typeInfo, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
            }
            return HideTooltip();
        }

        public IEnumerable<Decision> GetDecisionsByTypeReferenceAndSubString(string substring)
        {
            // An empty substring matches everything.
            Func<string, bool> matcher = item => substring == "" || item.Contains(substring, StringComparison.OrdinalIgnoreCase);
            var resolver = GetResolver(DealWithAssemblies, TypeReference);

            // Once the reference carries a name, only category disambiguation is offered, and the
            // method ends without listing types or packages.
            if (!((ChoiceBasedReference)TypeReference).Name.IsDefaultOrEmpty)
            {
                var matchingTypes = resolver.GetCandidates(TypeReference, true);
                // The distinct parent categories of the candidates; foreign candidates use their
                // original category.
                var typeCats = matchingTypes.Select(r => r.Item1.GetParentCategory(r.Item2.IsForeign)).Distinct().ToList();
                var directCategories = new List<CategoryReference>();
                if (typeCats.Many())
                {
                    // Keeps categories in which at least one candidate type is visible here.
                    var unambiguousCats = typeCats.Where(p => matchingTypes.Where(n => n.Item1.GetParentCategory(n.Item2.IsForeign) == p).Any(t => IsVisibleInHere(t.Item1)));
                    var theOneTypeWeKnow = typeCats.SingleOrDefaultIfNoneOrMany();
                    // A single known category is added straight to the reference as a direct
                    // choice, and no decision is produced.
                    if (theOneTypeWeKnow is not null)
                    {
                        var categoryReference = theOneTypeWeKnow.GetCategoryReference(resolver, alwaysDirect: true);
                        TypeReference.AddChoice(categoryReference);
                    }
                    else
                    {
                        // RefineCategories fills the empty directCategories list, which is then
                        // filtered by the typed text.
                        RefineCategories(resolver, directCategories, unambiguousCats);
                        yield return new Decision(ReferenceDecisions.FilterByString(directCategories, substring, matcher));
                    }
                }
                yield break;
            }

            // Types and categories are wrapped as successful results of a common type so they can
            // be joined into one sequence.
            var types = resolver.Scope.GetSymbols<ITypeSymbol>(substring, true, false, matcher)
                .Select(r => ResolveResult<ICategorizableSymbol>.FromSuccess(r.ResolvedSymbol, r.FoundVia, false));
            var categories = resolver.Scope.GetCategories(substring, true, matcher)
                .Select(r => ResolveResult<ICategorizableSymbol>.FromSuccess(r.ResolvedSymbol, r.FoundVia, false));
            // Each symbol goes through YieldChoiceIfMatch, and duplicates are dropped by their
            // string form. Memoize keeps the resolver queries from running again on
            // re-enumeration.
            IEnumerable<IChoice> choices = types.Concat(categories).Memoize()
                .SelectMany(s => YieldChoiceIfMatch(resolver, s.ResolvedSymbol, s.FoundVia, TypeReference, substring))
                .Distinct(c => c.ToString())
                .Memoize();

            // Assembly choices are offered only before any choice has been made.
            if (TypeReference.Choices.None())
            {
                var assemblyChoices = new List<IChoice>();
                AddAssemblyChoices(Document, assemblyChoices);
                choices = choices.Concat(ReferenceDecisions.FilterByString(assemblyChoices, substring, matcher)).Memoize();
            }

            yield return new Decision(choices);

            // Add NuGet references
            var doc = Document;
            if (doc != null)
                if (DealWithAssemblies != SymbolSourceFallback.Assemblies)
                {
                    // Packages are offered while nothing is chosen or once some text is typed.
                    var availableNugets = Session.RelevantNugets;
                    if (TypeReference.Choices.None() || substring.Length > 0)
                        yield return new Decision(ReferenceDecisions.FilterByString(availableNugets.Select(n => new NugetChoice(n)), substring, matcher));
                }
        }

        /// <summary>
        /// Yields at most one choice. A direct child is required only when the text is empty, so
        /// empty text lists just the direct children while typed text searches deeper. A type is
        /// labelled with label if given, else with OriginalName for a foreign source or Name
        /// otherwise. A category yields its reference, and any other symbol yields nothing.
        /// </summary>
        public IEnumerable<IChoice> YieldChoiceIfMatch(Resolver resolver, ICategorizableSymbol s, LayerEntry entry, TypeReference typeRef, string substring, string label = null)
        {
            if (!IsVisibleInHere(s))
                yield break;
            if (!ReferenceDecisions.CategoriesMatch(typeRef, s, useOriginalCategory: entry.IsForeign, symbolShouldBeDirectChild: substring == "", missingOuterCatMeansRootCat: true))
                yield break;

            if (s is ITypeSymbol t)
            {
                var kind = KindForType(t);
                if (Filter?.Invoke(t) ?? true)
                    yield return new Choice(kind, label ?? (entry.SymbolSource.IsForeign ? t.OriginalName : t.Name));
            }
            else if (s is CategoryAndSmell csc)
            {
                var catReference = csc.Category.GetCategoryReference(resolver);
                yield return catReference;
            }
        }

        /// <summary>
        /// Clears the CategoryModifiers bits and keeps the rest of the kind.
        /// </summary>
        static ElementKind KindForType(ITypeSymbol t) => t.Kind & ~ElementKind.CategoryModifiers;
    }
}
