using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;
using VL.Core;
using VL.Lib.Basics.Resources;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using System.Drawing;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Expressions;
using VL.HDE.PatchEditor;
using VL.UI.Core;
using VL.Model.SyntaxAnalysis;
using VL.Lib.Collections;
using VL.Lang.PublicAPI;
using VL.Lib.Collections.Collections;
using WinFormsTimer = System.Windows.Forms.Timer;
using WinFormsCursors = System.Windows.Forms.Cursors;
using WinFormsCursor = System.Windows.Forms.Cursor;
using VL.Core.Diagnostics;
using VL.Lang;

namespace VL.HDE.SymbolBrowsers
{
    public class TypeBrowser : SymbolBrowser 
    {
        EventHandler<ReferenceEventArgs> ReferenceSelected;   
        private Button NoneButton;
        private Func<ElementKind, bool> Filter;
        private SymbolSourceFallback DealWithAssemblies;
        public Document FDocument;
        private bool DefinitionOnly = true;

        public TypeBrowser(SymbolSourceFallback dealWithAssemblies, Func<ElementKind, bool> filter = null)
            : base("Type Browser")
        {
            this.DealWithAssemblies = dealWithAssemblies;
            this.Filter = filter;

            // The OK button is resized to a fixed width so the None button fits right of it with a
            // 10 pixel gap.
            var oldRect = OKButton.InteractionRect;
            OKButton.InteractionRect = new RectangleF(oldRect.X, oldRect.Y, 100, oldRect.Height);

            // add new Button
            NoneButton = new Button() 
            {
                InteractionRect = new RectangleF(OKButton.InteractionRect.Right + 10, oldRect.Y, 70, oldRect.Height), 
                Label = "None"
            };
            // The "none" button reports a selection with a null reference and null patch; handlers
            // must treat a null Reference as "no type".
            NoneButton.Clicked += (b, o) => { ReferenceSelected?.Invoke(this, new ReferenceEventArgs(null, null)); };
        }

        public TypeReference TypeReference => SymbolReference as TypeReference;

        public void Show(bool modal, EventHandler<ReferenceEventArgs> referenceSelected, EventHandler canceled)
        {
            // The handler is replaced on every Show; only the most recent caller receives the
            // selection.
            this.ReferenceSelected = referenceSelected;
            base.Show(modal, canceled);
        }

        public override IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var ir in base.EnumerateAllInteractionAreas)
                    yield return ir;
                yield return NoneButton;
            }
        }    

        public override Document Document => FDocument;

        protected override void OK(object sender)
        {
            // The symbol is rebuilt on each OK because the reference's choices change between
            // presses.
            var symbolSource = ReferenceDecisions.GetSymbolSource(TypeReference, Scope, DealWithAssemblies);
            var typeRefSymbol = ReferenceSymbolHelpers.CreateSymbol(TypeReference, Scope, DefinitionOnly, true, symbolSource);
            // User selection is allowed if something has been found, to be sure the typereference is assigned

            if (!SymbolReference.Name.IsDefaultOrEmpty)
            {
                // A resolved symbol means that the fouind candiates are already added in the typereference.
                // In this case, use OK button only the second time
                if (sender == OKButton || typeRefSymbol.ResolvedSymbol != null)
                {
                    // Just to make sure the node reference will also be redirected, set the candidate here explicitely
                    TypeReference.SyncToCandidates(typeRefSymbol.DefinitionCandidates);

                    // forward the node reference to the patch (the Patch editor) ... to be dragged in
                    ReferenceSelected?.Invoke(this, new ReferenceEventArgs(TypeReference, null)); // Patch is always null here, for the patch browser use the NodeBrowser
                }
            }

            // Focus on the next button. This feels more Visual-Studio like. Browse until something stands out, because the path is already chosen.

            if (ListBoxOfChoices.Items.Any())
            {
                // After confirming or narrowing, focus moves to the first remaining choice so the
                // user can keep browsing with the keyboard.
                m.Focus(ListBoxOfChoices.Items.First());
            }
        }

        protected override IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            // Look for the necessary types fitting the reference

            var substring = TextEdit.Text;

            // Now, dig into the decisions
            foreach (var d in GetDecisionsByTypeReferenceAndSubString(substring))
                yield return d;
        }

        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            var choice = interactionArgs.Choice;
            if (choice != null)
            {
                var info = ShowTypeInfo(choice, interactionArgs);
                // Falls back from type info to package info and then to the plain label, so a
                // tooltip always has text.
                if (info == null)
                {
                    var nugetChoice = choice as NugetChoice;
                    if (nugetChoice != null)
                    {
                        info = PackageHelpers.GetInfoString(nugetChoice.Package);
                    }
                }
                if (info == null)
                    info = choice.Label;

                return ShowTooltip(
                    interactionArgs.Point,
                    info,
                    alignment: interactionArgs.Alignment,
                    showIdInTitle: true,
                    maxWidth: interactionArgs.MaxWidth);
            }

            return HideTooltip();
        }


        #region Getting possible decisions

        public IEnumerable<Decision> GetDecisionsByTypeReferenceAndSubString(string substring)
        { 
            // Define which choices should be corresponding with the "input"...

            var symbolSource = ReferenceDecisions.GetSymbolSource(TypeReference, Scope, DealWithAssemblies);
            var mayBeMatchingNodeNames = TypeReference.Name;

            if (!mayBeMatchingNodeNames.IsDefaultOrEmpty)
            {
                // First check what current CATEGORIES fit
                var matchingTypes = ReferenceSymbolHelpers.CreateSymbol(TypeReference, Scope, DefinitionOnly, true, symbolSource)
                                                         .DefinitionCandidates
                                                         .SelectSymbols()
                                                         .ToArray();

                // Several matching types may share a parent category; Distinct collapses them so
                // each category is offered once.
                var categories = matchingTypes.Select(s => s.ParentCategory.Category).Distinct().ToArray();
                // Do we fit in different categories?
                var matchCategoriesList = new List<CategoryReference>();
                if (categories.Many())
                {
                    // Test if a current one is already mentioned...
                    var categoriesInList = categories.Where(p => matchingTypes.Where(n => n.ParentCategory.Category == p).Any(t => this.IsVisibleInHere(t)));

                    // Yields a category only when there is exactly one, otherwise null; since the
                    // branch already required several categories, this mostly falls through to the
                    // refinement path.
                    var category = categories.SingleOrDefaultIfNoneOrMany();
                    if (category != null)
                    {
                        // Auto-Select if there is only one applicable category and found.
                        var existingCatReference = ReferenceDecisions.GetCategoryReference(category, Scope, symbolSource, true);
                        // Adding the choice changes TypeReference, so the symbol created below
                        // sees the auto-selected category.
                        TypeReference.AddChoice(existingCatReference);
                    }
                    else
                    {
                        RefineCategories(symbolSource, matchCategoriesList, categoriesInList);
                        yield return new Decision(ReferenceDecisions.FilterByString(matchCategoriesList, substring));
                        // Supply the menu with possible other choice
                    }
                }
            }

            // Now find the names defined below the category, give user back so that he can explore the Namescape structure...
            var choiceTypeRefSymbol = ReferenceSymbolHelpers.CreateSymbol(TypeReference, Scope, DefinitionOnly, true, symbolSource) as ChoiceBasedTypeReferenceSymbol;
            // The symbol source is narrowed to what the choices made so far allow; later lookups
            // must use this narrowed source, not the one built above.
            symbolSource = choiceTypeRefSymbol.GetSymbolSource(false, symbolSource);

            // Types and categories are combined, then deduplicated by their label text; Memoize
            // keeps the lazy lookup from running again for each enumeration.
            IEnumerable<IChoice> choiceItems = symbolSource.GetTypes(substring, true).Concat(symbolSource.GetCategories(substring, true))
                                                                               .SelectSymbols()
                                                                               .Memoize()
                                                                               .SelectMany(s => YieldChoiceIfMatch(s, choiceTypeRefSymbol, substring))  // Filter through all matching Types from this category
                                                                               .Distinct(c => c.ToString()) // and take only one of each category 
                                                                               .Memoize();

            // If there are no nodes in the current assembly, also BROWSE the others and list all types and categories from them, using the same filter


            if (TypeReference.Choices.None())
            {
                var assemblyNames = new List<IChoice>();
                if(Scope != null)
                    AddAssemblyChoices(Document, assemblyNames);
                // Memoize is applied again so the concatenated sequence is only evaluated once
                // when the decision enumerates it repeatedly.
                choiceItems = choiceItems.Concat(ReferenceDecisions.FilterByString(assemblyNames, substring)).Memoize();
            }

            yield return new Decision(choiceItems);

            // Missing packages are listed only when a document exists and lookup is not already
            // falling back to assemblies.
            if (Document != null && DealWithAssemblies != SymbolSourceFallback.Assemblies)
            {
                // Mostly ref from external Nugets
                var missingNugets = Document.Session.RelevantNugets.Except(Document.Dependencies.OfType<NugetDependency>().Select(d => d.Package));
                // Missing packages are offered only while nothing is chosen yet or the user has
                // typed something, so the list does not clutter a narrowed-down reference.
                if (TypeReference.Choices.Any() == false || substring.Length > 0)
                {
                    yield return new Decision(ReferenceDecisions.FilterByString(missingNugets.Select(n => new NugetChoice(n)), substring));
                }
            }

        }

        public IEnumerable<IChoice> YieldChoiceIfMatch(ICategorizableSymbol s, ChoiceBasedTypeReferenceSymbol typeRefSymbol, string substring, string label = null)
        {

            // Invisible symbols produce no choice at all; the method yields zero or one item.
            if (!IsVisibleInHere(s))
                yield break;
            // An empty substring is passed as a flag so category matching can behave differently
            // before the user types anything.
            if (!ReferenceDecisions.CategoriesMatch(typeRefSymbol, s, substring == "", true))
                yield break;
            var t = s as ITypeSymbol;
            if (t != null)
            {
                var kind = KindForType(t);
                // Without a filter every kind is accepted.
                if (Filter?.Invoke(kind) ?? true)
                {
                    yield return new Choice(kind, label ?? t.Name, null, false, null, null);
                }
            }
            else
            {
                var cat = s as CategoryAndSmell;
                if (cat != null)
                    yield return ReferenceDecisions.GetCategoryReference(cat.Category, Scope, Scope.AllSymbolsInScopePlusLocalForeign, false);
            }

            yield break;
        }

        /// <summary>
        /// Strips modifier bits so kinds compare and filter by their base kind only.
        /// </summary>
        static ElementKind KindForType(ITypeSymbol t) => t.Kind & ~ElementKind.AllModifiers;

        #endregion
    }

    /// <summary>
    /// A mutable box that lets a value be shared and updated by reference, for example from inside
    /// lambdas.
    /// </summary>
    public sealed class Ref<T>
    {
        public T Value;

        public Ref(T value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Carries the chosen reference and an optional patch; either may be null.
    /// </summary>
    public class ReferenceEventArgs : EventArgs
    {
        public readonly ISymbolReference Reference;
        public readonly Patch Patch;

        public ReferenceEventArgs(ISymbolReference reference, Patch patch)
        {
            Reference = reference;
            Patch = patch;
        }

        public ChoiceBasedNodeReference NodeReference => Reference as ChoiceBasedNodeReference;

        public TypeReference TypeReference => Reference as TypeReference;
    }

    public struct InteractionArgs
    {
        public Point Point;
        public Button Button;
        public bool Hovered;
        public int MaxWidth;
        public ContentAlignment Alignment;

        public InteractionArgs(Point point, Button button, bool hovered, int maxWidth, ContentAlignment alignment)
        {
            Point = point;
            Button = button;
            Hovered = hovered;
            MaxWidth = maxWidth;
            Alignment = alignment;
        }

        /// <summary>
        /// Null when the button does not hold a choice, which makes the tooltip update hide the
        /// tooltip.
        /// </summary>
        public IChoice Choice => (Button as ChoiceButton)?.Choice;
    }
}
