/*
 * A symbol browser dialog for picking a type reference step by step. While the reference has no
 * name, each round of decisions lists matching types and categories from the source chosen by
 * SymbolSourceFallback, plus assembly choices before anything is chosen and NuGet packages the
 * document does not yet depend on. Once a name is set, it resolves candidates and, when they span
 * several categories, asks which category to use. OK reports the resolved reference through the
 * callback given to Show, and the extra None button reports an empty selection through the same
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.Lang.Symbols.SymbolRendering;
using FENROLIO.NuGetAssemblyLoader;
using System.Collections.Immutable;
using Stride.Core.Mathematics;

namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Selects which symbols a type reference is resolved against; GetSymbolSource maps each value
    /// to a scope source.
    /// </summary>
    public enum SymbolSourceFallback
    {
        Docs,
        Assemblies,
        DocsAndAssemblies
    }
    public partial class TypeBrowser : SymbolBrowser
    {
        /// <summary>
        /// Assigned by Show; both OK and the None button raise it with a null check, so nothing is
        /// reported before Show is called.
        /// </summary>
        private EventHandler<ReferenceEventArgs> ReferenceSelected;

        public Document FDocument;
        public override Document Document => FDocument;

        private Button NoneButton;
       
        public TypeReference TypeReference => SymbolReference as TypeReference;
        
        /// <summary>
        /// The parameterless constructor uses the Docs fallback and no filter, then runs
        /// InitializeComponent after the base setup.
        /// </summary>
        public TypeBrowser() : this(dealWithAssemblies: SymbolSourceFallback.Docs) { InitializeComponent(); }

        /// <summary>
        /// Passed to every CreateSymbol call here as the definition-only flag.
        /// </summary>
        bool DefinitionOnly = true;
        /// <summary>
        /// When null every type passes; otherwise types it rejects are never offered as choices.
        /// </summary>
        Func<ITypeSymbol, bool> Filter;
        SymbolSourceFallback DealWithAssemblies;
        public TypeBrowser(SymbolSourceFallback dealWithAssemblies, Func<ITypeSymbol, bool> filter = null)
            : base("Type Browser")
        {
            DealWithAssemblies = dealWithAssemblies;
            Filter = filter;

            // The OK button is widened to 100 so the 70-wide None button fits 10 units to its
            // right on the same row.
            var interactionRect = OKButton.InteractionRect;
            OKButton.InteractionRect = new RectangleF(interactionRect.X, interactionRect.Y, 100, interactionRect.Height);

            NoneButton = new Button();
            NoneButton.InteractionRect = new RectangleF(OKButton.InteractionRect.Right + 10, interactionRect.Y, 70, interactionRect.Height);
            NoneButton.Label = "None";
            NoneButton.Clicked += (_, __) =>
            {
                // A reference whose three parts are all null stands for choosing no type.
                ReferenceSelected?.Invoke(this, new ReferenceEventArgs(null, null, null));                
            };
        }

        public void Show(bool modal, EventHandler<ReferenceEventArgs> referenceSelected, EventHandler canceled)
        {
            ReferenceSelected = referenceSelected;
            Show(modal, canceled);
        }

        public override IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var item in base.EnumerateAllInteractionAreas)
                {
                    yield return item;
                }
                // Appended after the base areas so the None button is enumerated along with the
                // dialog's own controls.
                yield return NoneButton;
            }
        }

        protected override void OK(object sender)
        {
            // Resolution uses the same fallback source that
            // GetDecisionsByTypeReferenceAndSubString uses to list choices.
            var symbolSource = TypeReference.GetSymbolSource(Scope, DealWithAssemblies);
            var res = ReferenceSymbolHelpers.CreateSymbol(TypeReference as ITypeSymbolReference, Scope, DefinitionOnly, true, symbolSource);

            if (!SymbolReference.Name.IsDefaultOrEmpty)
            {
                // Pressing the OK button accepts any named reference, while other senders accept
                // it only when it resolves to a symbol. Candidates are synced into the reference
                // before it is reported.
                if (sender == OKButton || res.ResolvedSymbol != null)
                {
                    TypeReference.SyncToCandidates(res.DefinitionCandidates);
                    ReferenceSelected?.Invoke(this, new ReferenceEventArgs(TypeReference, null, null));
                }
            }
            if (ListBoxOfChoices.Items.Any())
            {
                m.Focus(ListBoxOfChoices.Items.First());
            }
        }

        protected override IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            // The text box contents filter every decision in this round.
            var substring = TextEdit.Text;

            foreach (var decision in GetDecisionsByTypeReferenceAndSubString(substring))
            {
                yield return decision;
            }
        }
        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            var choice = interactionArgs.Choice;
            if(choice != null)
            {
                // ShowTypeInfo supplies the text and the type symbol; concrete types also get
                // their element info in the tooltip.
                var res = ShowTypeInfo(choice, interactionArgs, out var typeSymbol);
                if(res != null)
                {
                    if (typeSymbol is IConcreteTypeSymbol symbol)
                    {
                        var info = symbol.GetElementInfo();
                        return ShowTooltip(interactionArgs.Point, res, interactionArgs.Alignment, true, interactionArgs.MaxWidth, info);
                    }
                }

                // Package choices show the package info string.
                if (res == null && choice is NugetChoice nuget)
                {
                    res = nuget.Package.GetInfoString();
                }

                if (res != null)
                    return ShowTooltip(interactionArgs.Point, res, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
            }
            // A choice left without text, or no choice at all, hides the tooltip.
            return HideTooltip();
        }

        public IEnumerable<Decision> GetDecisionsByTypeReferenceAndSubString(string substring)
        {
            var symbolSource = TypeReference.GetSymbolSource(Scope, DealWithAssemblies);

            // A named reference is already chosen, so at most a category decision is offered here,
            // and the yield break stops type and package lists.
            if (!TypeReference.Name.IsDefaultOrEmpty)
            {
                var matchingTypes = ReferenceSymbolHelpers.CreateSymbol(TypeReference as ITypeSymbolReference, Scope, DefinitionOnly, true, symbolSource).DefinitionCandidates
                                                          .SelectSymbols()
                                                          .ToArray();
                // Distinct parent categories of the candidates. For example, two candidates with
                // the same name in two categories give two entries and enter the Many branch
                // below.
                var categories = matchingTypes.Select(s => s.ParentCategory.Category).Distinct().ToArray();
                var result = new List<CategoryReference>();
                if (categories.Many())
                {
                    // Only categories holding at least one candidate visible here go on to
                    // RefineCategories.
                    var visibleCategories = categories.Where(p => matchingTypes.Where(n => n.ParentCategory.Category == p).Any(t => IsVisibleInHere(t)));
                    var singleCategory = categories.SingleOrDefaultIfNoneOrMany();
                    if (singleCategory != null)
                    {
                        TypeReference.AddChoice(singleCategory.GetCategoryReference(Scope, symbolSource, ifCategoryShouldBeDirectParent: true));
                    }
                    else
                    {
                        // RefineCategories fills result, and that list filtered by the typed text
                        // becomes the single decision.
                        RefineCategories(symbolSource, result, visibleCategories);
                        yield return new Decision(result.FilterByString(substring));
                    }
                }
                yield break;
            }

            var typeRefSymbol = ReferenceSymbolHelpers.CreateSymbol(TypeReference as ITypeSymbolReference, Scope, DefinitionOnly, true, symbolSource) as ChoiceBasedTypeReferenceSymbol;
            // The reference's own choices narrow the source before searching, passing false for
            // the definition-only restriction.
            symbolSource = typeRefSymbol.GetSymbolSource(false, symbolSource); //we don't use allowDefinitionSymbolsOnly here. Maybe bad idea

            // Types and categories matching the text are memoized so later enumerations reuse the
            // same results.
            var typesAndCategories = symbolSource.GetTypes(substring, allowDefiningTypes: true)
                                                    .SelectSymbols()
                                                    .Concat<ICategorizableSymbol>(symbolSource.GetCategories(substring, allowDefiningTypes: true)
                                                                                                .SelectSymbols())
                                                    .Memoize();
            // Choices are deduplicated by their string form, so entries that print the same text
            // collapse to one.
            var choices = typesAndCategories.SelectMany(s => YieldChoiceIfMatch(s, typeRefSymbol, substring)).Distinct(x => x.ToString()).Memoize();
              

            // Assembly choices are offered only before anything is chosen, and are added only when
            // a scope exists.
            if (TypeReference.Choices.None())
            {
                var assemblies = new List<IChoice>();
                if (Scope != null)
                {
                    AddAssemblyChoices(Document, assemblies);
                }
                choices = choices.Concat(assemblies.FilterByString(substring)).Memoize();
            }


            //Type selected from Choice List
            yield return new Decision(choices);

            // Packages are skipped without a document or when only assemblies are searched.
            // Otherwise they are listed when nothing is chosen yet or some text has been typed.
            if (Document != null && DealWithAssemblies != SymbolSourceFallback.Assemblies)
            {
                // Packages the session considers relevant, minus those the document already
                // depends on.
                var packages = Document.Session.RelevantNugets.Except(Document.Dependencies.OfType<NugetDependency>().Select(d => d.Package));

                //only add nugets if there are no other types to list
                //Nuget selected from Choice List
                if (TypeReference.Choices.None() || substring.Length > 0)
                {
                    yield return new Decision(packages.Select(n => new NugetChoice(n)).FilterByString(substring));
                }
            }
        }

        
        public IEnumerable<IChoice> YieldChoiceIfMatch(ICategorizableSymbol s, ChoiceBasedTypeReferenceSymbol typeRefSymbol, string substring, string label = null)
        {
            // Symbols not visible here, or outside the reference's categories, yield nothing.
            if (!IsVisibleInHere(s)) yield break;

            // Empty text requires direct children of the chosen categories, while typed text
            // accepts any descendant. With no categories chosen and empty text, only root-level
            // symbols pass.
            if (!typeRefSymbol.CategoriesMatch(s, substring == "", missingOuterCatMeansRootCat: true))
                yield break;

            if (s is ITypeSymbol t) // If it's a Type
            {
                var kind = KindForType(t);

                // A given label overrides the type name in the choice.
                if (Filter?.Invoke(t) ?? true)
                    yield return new Choice(kind, label ?? t.Name, null, false, null);
            }
            else if (s is CategoryAndSmell categoryAndSmell) // If it's a category
            {
                // Categories are resolved against documents plus local foreign symbols, whatever
                // DealWithAssemblies says.
                yield return categoryAndSmell.Category.GetCategoryReference(Scope, Scope.AllSymbolsInScopePlusLocalForeign, ifCategoryShouldBeDirectParent: false);
            }
        }

        private static ElementKind KindForType(ITypeSymbol t)
        {
            // Clears the Class, Structure, Tuple and GenericTypeDefinition flags and keeps all
            // others, so types that differ only in those flags get the same choice kind.
            return t.Kind & ~(ElementKind.Class | ElementKind.Structure | ElementKind.Tuple | ElementKind.GenericTypeDefinition);
        }

    }
}
