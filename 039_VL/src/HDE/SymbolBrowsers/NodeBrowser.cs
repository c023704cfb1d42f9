/*
 * Provides the browser where a user picks what to place in a patch: a comment, a pad, an IOBox, a
 * pin, a group or frame, or an application of a node found through the scope. Setting Patch
 * derives Scope and ContainingRegion, which every later lookup uses. While the user types,
 * GetNecessaryUpcomingDecisions builds the choice lists through
 * GetDecisionsByNodeReferenceAndSubString, and static smell toggles hide symbols across all
 * instances. OK, TryCustomChoiceAction and DoCreateApplication resolve NodeReference against Scope
 * and raise the PadCreated or ApplicationCreated handlers installed by Show. DoUpdateInfo resolves
 * the hovered choice on a cloned reference to show a tooltip and a preview of the node's pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lang.PublicAPI;
using System.Collections.Immutable;
using VL.Model;
using Keys = System.Windows.Forms.Keys;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using m = VL.HDE.SymbolBrowsers.ManagedInteraction;
using VL.Lang;
using VL.Core.Diagnostics;

namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Specialises SymbolBrowser for node placement: the reference being built is a
    /// ChoiceBasedNodeReference, and results go out through the handlers passed to Show.
    /// </summary>
    public class NodeBrowser : SymbolBrowser
    {
        /// <summary>
        /// Treats two pin definitions as one pin when name, kind and parameter modifier are equal
        /// and their types unify; GetPinChoicesForNodes uses it to merge the pins of several
        /// candidate nodes.
        /// </summary>
        private class PinComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            /// <summary>
            /// Scope handed to the type unification, so type comparison depends on the scope of the
            /// browsed document.
            /// </summary>
            private IScope scope;

            public PinComparer(IScope scope)
            {
                this.scope = scope;
            }

            /// <summary>
            /// Names are compared first, so pins with different names never reach the costlier type
            /// unification.
            /// </summary>
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                return x.Name == y.Name
                    && x.Kind == y.Kind
                    && x.GetParameterModifier() == y.GetParameterModifier()
                    && TypesEqual(x.Type, y.Type);
            }

            /// <summary>
            /// Runs a unification with the single constraint a against b; the types count as equal
            /// only when no constraint fails and every mapping it produces has a source and lands
            /// on a type parameter, so any other substitution makes them different.
            /// </summary>
            private bool TypesEqual(ITypeSymbol a, ITypeSymbol b)
            {
                var myScope = scope;
                var c = new Lang.Symbols.TypeUnification(
                    new List<TypeConstraint> {new TypeConstraint(a, b, true)},
                    allowSubstToTo: true,
                    allowSubstFromOnly: true,
                    scope: myScope);
                // DoUnify has to run before InvalidConstraints and Mappings are read, since those
                // are its results.
                c.DoUnify();
                return c.InvalidConstraints.Count == 0 && c.Mappings.All(c2 => c2.SubstFrom != null && c2.SubstTo is ITypeParameterSymbol);
            }

            /// <summary>
            /// A pin whose type is a type parameter contributes nothing for its type, so it hashes
            /// by name, kind and modifier alone.
            /// </summary>
            public int GetHashCode(IPinDefinitionSymbol obj)
            {
                return obj.Name.GetHashCode() ^ obj.Kind.GetHashCode() ^ obj.GetParameterModifier().GetHashCode() ^ (obj.Type is ITypeParameterSymbol ? 0 : obj.Type.GetHashCode());
            }
        }

        /// <summary>
        /// Hover preview of a node's kind and name, filled by DoUpdateInfo and hidden again by
        /// HideTempNodeInfo.
        /// </summary>
        private ChoiceButton TempNodeInfo;
        /// <summary>
        /// Lists the previewed node's pins, inputs then a null separator then outputs, at most
        /// twelve entries.
        /// </summary>
        private ChoiceListBox TempInfoPins;
        /// <summary>
        /// Pad button the user has selected; while it is set, GetNecessaryUpcomingDecisions leaves
        /// out global symbols.
        /// </summary>
        private PadOrRegionButton selectedPadButton;
        /// <summary>
        /// Set by Show to a wrapper around the caller's handler; it stays null until Show runs, so
        /// the invocations use ?. to skip it.
        /// </summary>
        private EventHandler<PadCreationEventArgs> PadCreated;
        private EventHandler<ReferenceEventArgs> ApplicationCreated;
        /// <summary>
        /// Passed into ResolveOptions.ForNodeBrowser and required before a lone visible category is
        /// added to the reference automatically.
        /// </summary>
        public bool NodeCreation;

        Model.Patch FPatch;

        RoundButton IncludeStdButton;
        /// <summary>
        /// The toggles are static Ref&lt;bool&gt; values, so every browser instance shares them and
        /// they keep their state between openings; each has a RoundButton created in
        /// InitializeComponent.
        /// </summary>
        static Ref<bool> IncludeStd = new Ref<bool>(true);

        RoundButton IncludeLegacyButton;
        static Ref<bool> IncludeLegacy = new Ref<bool>(false);
        RoundButton IncludeExperimentalButton;
        static Ref<bool> IncludeExperimental = new Ref<bool>(false);

        RoundButton IncludeAdvancedButton;
        static Ref<bool> IncludeAdvanced = new Ref<bool>(false);

        RoundButton IncludeInternalButton;
        static Ref<bool> IncludeInternal = new Ref<bool>(true);
        RoundButton IncludeForeignButton;
        static Ref<bool> IncludeForeign = new Ref<bool>(false);
        RoundButton IncludeAdaptiveButton;
        static Ref<bool> IncludeAdaptive = new Ref<bool>(true);

        /// <summary>
        /// Bit mask used by the standard-set check in IsVisibleInHere: a smell sharing no bit with
        /// it is hidden while IncludeStd is off.
        /// </summary>
        private const SymbolSmell Mask = (SymbolSmell)287;

        /// <summary>
        /// Only the advanced, foreign and experimental toggles are seeded from the user settings;
        /// the others start from their field initialisers.
        /// </summary>
        static NodeBrowser()
        {
            IncludeAdvanced.Value = Core.Properties.Settings.Default.NodeBrowserEnableAdvanced;
            IncludeForeign.Value = Core.Properties.Settings.Default.NodeBrowserEnableExternal;

            IncludeExperimental.Value = Core.Properties.Settings.Default.NodeBrowserEnableExperimental;
        }

        /// <summary>
        /// Together with AllowSinks and AllowPins, this gates the local Input, Output and pin
        /// choices offered by GetLocalChoices.
        /// </summary>
        public bool AllowSources { get; set; } // Pin
        public bool AllowSinks { get; set; } // Pin
        public bool AllowPins { get; set; } // Pin
        public bool AllowBuiltinRegions { get; set; }
        /// <summary>
        /// When set, GetDecisionsByNodeReferenceAndSubString offers a Frame choice while nothing
        /// has been chosen yet.
        /// </summary>
        public bool AllowOverlay { get; set; } // Overlay

        /// <summary>
        /// Set when the IOBox choice is taken; from then on the decisions are the IOBox type list,
        /// and the next choice raises an IOBox creation.
        /// </summary>
        public bool IsCreatingIOBox;

        /// <summary>
        /// Initial IOBox values per type; ValueOrDefault yields null for types not listed, such as
        /// Vector3Ref.
        /// </summary>
        private ImmutableDictionary<IChoice, object> Defaults = ImmutableDictionary<IChoice, object>.Empty
            .Add(TypeReference.Float32Ref, 0f)
            .Add(TypeReference.Integer32Ref, 0)
            .Add(TypeReference.BooleanRef, true)
            .Add(TypeReference.StringRef, "text")
            .Add(TypeReference.NoRef, null);

        public NodeBrowser()
            : base("Node Browser")
        {

        }

        /// <summary>
        /// Replacing the selection releases the hold on the previous button, so at most one pad
        /// button looks pressed.
        /// </summary>
        private PadOrRegionButton SelectedPadButton
        {
            get { return selectedPadButton; }

            set
            {
                if (selectedPadButton != null)
                    selectedPadButton.HoldPressed = false;

                selectedPadButton = value;
            }
        }
        /// <summary>
        /// Null when SymbolReference is not a ChoiceBasedNodeReference; most methods below
        /// dereference it without a check.
        /// </summary>
        public ChoiceBasedNodeReference NodeReference
        {
            get { return SymbolReference as ChoiceBasedNodeReference; }
        }

        public override Document Document => Patch.Document;
        /// <summary>
        /// Must be assigned before the browser is used, because Document, Scope and
        /// ContainingRegion are all taken from it.
        /// </summary>
        public Patch Patch
        {
            get => FPatch;
            set
            {
                FPatch = value;
                // The scope comes from the patch's document, so moving to a patch in another
                // document changes which symbols resolve.
                Scope = FPatch.Document.GetScope();
                ContainingRegion = FPatch.ParentNode;
            }
        }
        public Node ContainingRegion { get; set; }

        /// <summary>
        /// Wraps the three callbacks so the shared tooltip is recreated after each outcome, then
        /// opens the browser and pushes null onto InteractionRectStream.
        /// </summary>
        public void Show(bool modal, EventHandler<PadCreationEventArgs> padCreated, EventHandler<ReferenceEventArgs> applicationCreated, EventHandler canceled)
        {
            PadCreated = (sender, ea) =>
            {
                padCreated(sender, ea);
                HDE.Tooltip.Instance.Recreate();
            };

            ApplicationCreated = (sender, ea) =>
            {
                applicationCreated(sender, ea);
                HDE.Tooltip.Instance.Recreate();
            };

            Show(modal, (sender, ea) =>
            {
                canceled(sender, ea);
                HDE.Tooltip.Instance.Recreate();
            });
            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// The toggle buttons are laid out around x = 30 relative to the text field's centre; with
        /// size 12 and btnDist 12, the centred buttons start at x = 24, the left and right pair at
        /// 12 and 36, each row sits 12 lower, and the adaptive button 24 below the advanced one.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            var w = CompactWidth;

            TempNodeInfo = new ChoiceButton
            {
                InteractionRect = new RectangleF(w + 10, 20, 180, 18)
            };

            TempInfoPins = new ChoiceListBox()
            {
                InteractionRect = new RectangleF(w + 10, 50, 180, 280)
            };

            var btnDist = 12;
            var size = 12;



            var yPos = TextEdit.InteractionRect.Center().ToPoint().Y - btnDist - size / 2;
            IncludeStdButton = CreateSmellButton(IncludeStd, new RectangleF(30 - size / 2, yPos, size, size), "Include high level nodes (the standard set)");

            yPos += btnDist;
            IncludeLegacyButton = CreateSmellButton(IncludeLegacy, new RectangleF(30 - btnDist - size / 2, yPos, size, size), @"Include obsolete old nodes (Obsolete)");
            IncludeExperimentalButton = CreateSmellButton(IncludeExperimental, new RectangleF(30 + btnDist - size / 2, yPos, size, size), @"Include potential future nodes (Experimental)");

            yPos += btnDist;
            IncludeAdvancedButton = CreateSmellButton(IncludeAdvanced, new RectangleF(30 - size / 2, yPos, size, size), "Include low level nodes (Advanced). Switch with TAB key");

            yPos += btnDist * 2;
            IncludeAdaptiveButton = CreateSmellButton(IncludeAdaptive, new RectangleF(30 - size / 2, yPos, size, size), "Include adaptive nodes");

            yPos = BodyBottom - btnDist - 2;
            IncludeInternalButton = CreateSmellButton(IncludeInternal, new RectangleF(30 - btnDist - size / 2, yPos, size, size), @"Include internal nodes (those that are only visible inside this document)");
            IncludeForeignButton = CreateSmellButton(IncludeForeign, new RectangleF(30 + btnDist - size / 2, yPos, size, size), @"Include foreign/external nodes (from Dlls and .Net Packages)");
        }

        /// <summary>
        /// A click flips the shared flag, mirrors it in HoldPressed and reloads the symbols, so the
        /// lists reflect the new filter at once.
        /// </summary>
        private RoundButton CreateSmellButton(Ref<bool> flag, RectangleF bounds, string help)
        {
            var btn = new RoundButton();
            btn.InteractionRect = bounds;
            btn.Clicked += delegate (Button sender, object state) { flag.Value = !flag.Value; btn.HoldPressed = flag.Value; ReloadSymbols(); };
            btn.HoldPressed = flag.Value;
            btn.Tooltip = help;
            btn.OnMouseEnter += Btn_OnFocus;
            btn.OnMouseLeave += Btn_OnUnFocus;
            return btn;
        }

        /// <summary>
        /// With foreign nodes enabled, lookups also search assemblies instead of documents only.
        /// </summary>
        private SymbolSourceFallback ScopeMode => IncludeForeign.Value ? SymbolSourceFallback.DocsAndAssemblies : SymbolSourceFallback.Docs;

        /// <summary>
        /// Adds the hover preview, its pin entries and the toggle buttons to the base areas; the
        /// preview button is yielded only while it holds a choice.
        /// </summary>
        public override IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var b in base.EnumerateAllInteractionAreas)
                {
                    yield return b;
                }

                if (TempNodeInfo.Choice != null)
                    yield return TempNodeInfo;
                foreach (var info in TempInfoPins.InteractionAreas)
                    yield return info;

                yield return IncludeStdButton;
                yield return IncludeLegacyButton;
                yield return IncludeExperimentalButton;
                yield return IncludeAdvancedButton;
                yield return IncludeInternalButton;
                yield return IncludeForeignButton;
            }
        }

        /// <summary>
        /// The patch is swapped for its counterpart in the new solution before the base reacts, so
        /// Scope and ContainingRegion are rebuilt first through the Patch setter.
        /// </summary>
        protected override void OnNewSolution(Solution solution)
        {
            Patch = solution.GetNewElement(Patch);
            base.OnNewSolution(solution);
        }

        /// <summary>
        /// Tab toggles advanced nodes and Shift+Tab toggles foreign nodes; the key is still passed
        /// on to the base handler afterwards.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                if (!e.Shift)
                {
                    IncludeAdvanced.Value = !IncludeAdvanced.Value;
                    ReloadSymbols();
                    IncludeAdvancedButton.HoldPressed = IncludeAdvanced.Value;
                }
                else
                {
                    IncludeForeign.Value = !IncludeForeign.Value;
                    ReloadSymbols();
                    IncludeForeignButton.HoldPressed = IncludeForeign.Value;
                }
            }
            base.OnKeyDown(e);
        }


        /// <summary>
        /// Flips the passed setting through ref and reloads the symbols so the lists follow it.
        /// </summary>
        protected void specialFolder_Clicked(object sender, ref bool switchableSetting)
        {
            switchableSetting = !switchableSetting;
            ReloadSymbols();
        }
        /// <summary>
        /// A second click on the selected pad button confirms through OK; a first click selects it
        /// and returns focus to the text field.
        /// </summary>
        private void padButton_Clicked(object sender)
        {
            SkipItemCount = 0;
            if (sender == SelectedPadButton)
                OK(sender);
            else
            {
                SelectedPadButton = sender as PadOrRegionButton;
                m.Focus(TextEdit);
            }
        }

        /// <summary>
        /// Creates straight away, using the button's own reference if it has one and otherwise the
        /// reference built so far.
        /// </summary>
        private void regionButton_Clicked(object sender)
        {
            SkipItemCount = 0;
            var b = sender as PadOrRegionButton;
            SymbolReference = b.NodeReference ?? NodeReference;
            DoCreateApplication();
        }

        protected override void ChoiceAdded(ChoiceBasedReference r, IChoice choice)
        {
            // Add the choice that lead into the primitive category, since the primitive category
            // is implizit for most primitive nodes.

            if (choice.IsPrimitive && choice.Kind.HasFlag(ElementKind.Node))
            {
                // Checks by name so the implicit Primitive category is added only once per
                // reference.
                var primitiveCategoryExists = r.Choices.Any(c => c is CategoryReference && ((CategoryReference)c).Name == "Primitive");
                if (!primitiveCategoryExists)
                {
                    r.AddChoice(new CategoryReference("Primitive", false, ElementKind.Category));
                }
            }
        }

        /// <summary>
        /// Handles choices that need no node resolution and returns true when it did; false leaves
        /// the choice to the base browser.
        /// </summary>
        public override bool TryCustomChoiceAction(IChoice choice)
        {
            var ct = choice.Kind;

            // The typed text becomes the new element's name only when the choice label does not
            // start with it, ignoring case: typing "speed" and picking Float32 names the IOBox
            // "speed", while typing "flo" passes null.
            var isToBeRenamed = !string.IsNullOrEmpty(TextEdit.Text) && !choice.Label.AsOne.StartsWith(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase);

            // Second stage of IOBox creation: the chosen choice is the type, and its default value
            // comes from Defaults.
            if (IsCreatingIOBox)
            {
                PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetIOBox(Patch, isToBeRenamed ? TextEdit.Text : null, Defaults.ValueOrDefault(choice, null), choice as TypeReference));
                return true;
            }

            // Pins are only handled this way while no other choice has been made, so a pin choice
            // inside a node reference goes through the normal path.
            if (ct.HasFlag(ElementKind.AnyPad) ||
                (ct.HasFlag(ElementKind.Pin) &&
                    NodeReference.Choices.None()))
            {
                m.Focus(TextEdit);

                if (ct == ElementKind.IOBox)
                {
                    // Switches the decision lists to IOBoxTypes; the IOBox is created on the next
                    // choice.
                    IsCreatingIOBox = true;
                    ReloadSymbols();
                }
                else if (ct == ElementKind.Pad)
                {
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(isToBeRenamed ? TextEdit.Text : null, Patch));
                }
                else if (ct.HasFlag(ElementKind.Pin) && NodeReference.Choices.None())
                {
                    // Without a differing typed name, the pin takes the choice's label as its
                    // name.
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPin(Patch, isToBeRenamed ? TextEdit.Text : choice.Label.AsOne, ct));
                }
                else
                {
                    // Other pad kinds, such as slot choices, take the label as their name, and a
                    // pad is raised only if that label is a valid identifier allowing spaces.
                    TextEdit.Text = choice.Label;
                    if (UserInputParsing.IsValidIdentifierWithSpaces(TextEdit.Text))
                        PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(TextEdit.Text, Patch));
                }

                return true;
            }

            // Group, category canvas and frame choices are added to the reference and raised as an
            // application without resolving a symbol.
            if (ct.HasFlag(ElementKind.Canvas) || ct == ElementKind.OverlayLayer)
            {
                NodeReference.AddChoice(new Choice(ct));
                ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch));
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no choices made and not creating an IOBox, confirming from the text field or OK
        /// button turns the typed text into a comment.
        /// </summary>
        protected override void OK(object sender)
        {
            if (!IsCreatingIOBox && ListBoxOfMadeChoices.Items.None())
            {
                if (m.focusedArea == TextEdit || m.focusedArea == OKButton)
                {
                    // Create a comment
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetComment(Patch, TextEdit.Text));
                    return;
                }
            }

            // Resolves the current reference to find how many nodes still match.
            var matchingNodes = NodeReference.CreateSymbol(Scope, symbolSource: ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode)).Candidates;
            if (!SymbolReference.Name.IsDefaultOrEmpty)
            {
                // Creates when OK is pressed explicitly, or when exactly one node matches and no
                // further choices are offered.
                if (sender == OKButton
                    || (matchingNodes.One() && ListBoxOfChoices.Items.None()))
                {
                    DoCreateApplication();
                    return;
                }
            }

            // Several candidates with choices still pending: focus moves to the first choice
            // instead of creating.
            if (ListBoxOfChoices.Items.Any() && matchingNodes.Many())
                m.Focus(ListBoxOfChoices.Items.First());
        }

        /// <summary>
        /// The reference is synced to the candidates and normalised against the resolved symbol
        /// before the handler runs, so the handler receives the final form.
        /// </summary>
        private void DoCreateApplication()
        {
           var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
            var reference = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource);

            NodeReference.SyncToCandidates(reference.Candidates);
            NodeReference.NormalizeNodeReferenceOnCreation(reference.ResolvedSymbol);

            ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch));
        }

        /// <summary>
        /// Fixed list offered while creating an IOBox; the order here is the order shown, with
        /// NoRef last.
        /// </summary>
        private IEnumerable<IChoice> IOBoxTypes()
        {
            yield return TypeReference.Float32Ref;
            yield return TypeReference.Integer32Ref;
            yield return TypeReference.ByteRef;
            yield return TypeReference.BooleanRef;
            yield return TypeReference.StringRef;
            yield return TypeReference.CharRef;
            yield return TypeReference.PathRef;
            yield return TypeReference.Vector2Ref;
            yield return TypeReference.Vector3Ref;
            yield return TypeReference.Vector4Ref;
            yield return TypeReference.RGBARef;
            yield return TypeReference.NoRef;
        }

        /// <summary>
        /// Indicators are cleared first because IsVisibleInHere sets them while the lazily built
        /// decisions are enumerated, so afterwards they mark the toggles that hid something.
        /// </summary>
        protected override IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            IncludeStdButton.Indicator = false;
            IncludeAdvancedButton.Indicator = false;
            IncludeExperimentalButton.Indicator = false;
            IncludeLegacyButton.Indicator = false;
            IncludeInternalButton.Indicator = false;
            IncludeForeignButton.Indicator = false;

            var substring = TextEdit.Text;

            if (IsCreatingIOBox)
            {
                yield return new Decision(IOBoxTypes());
                yield break;
            }

            // Group and category canvases are allowed unless the parent definition is an
            // operation; global symbols are skipped while a pad button is selected.
            foreach (var d in GetDecisionsByNodeReferenceAndSubString(
                substring,
                Patch.ParentDefinition == null || !Patch.ParentDefinition.IsOperationDefinition,
                SelectedPadButton == null))
            {
                yield return d;
            }
            yield break;
        }

        /// <summary>
        /// Labels the pin as name, colon, type info, and adds the Generic flag when the pin type
        /// contains type variables.
        /// </summary>
        private ChoiceButton CreatePinBtn(IPinDefinitionSymbol pin)
        {
            var kind = pin.Kind;
            if (pin.Type.GetAllTypeVars(false).Any())
                kind |= ElementKind.Generic;
            return new ChoiceButton(kind, $"{pin.Name} : {pin.Type.GetInfoString(null)}");
        }

        /// <summary>
        /// Tooltip precedence: a button's own tooltip, then type info, then NuGet package info,
        /// then a resolved node with pin preview, and finally the plain label.
        /// </summary>
        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button?.Tooltip != null)
                return ShowTooltip(interactionArgs.Point, interactionArgs.Button?.Tooltip, interactionArgs.Alignment, true, interactionArgs.MaxWidth);

            var choice = interactionArgs.Choice;
            if (choice != null)
            {
                var info = ShowTypeInfo(choice, interactionArgs);
                if (info != null)
                {
                    HideTempNodeInfo();
                    return ShowTooltip(interactionArgs.Point, info, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
                }

                if (choice is NugetChoice nugetChoice)
                {
                    var packageInfo = VL.UI.Core.PackageHelpers.GetInfoString(nugetChoice.Package);
                    HideTempNodeInfo();
                    return ShowTooltip(interactionArgs.Point, packageInfo, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
                }

                // Works on a clone so hovering a choice never changes the reference the user is
                // building.
                var nodeRef = ResolvingHelpers.SaveClone(NodeReference);
                AddChoice(nodeRef, choice);
                var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
                // Only a unique candidate is previewed; none or several give null and fall through
                // to the label tooltip.
                var node = nodeRef.CreateSymbol(Scope, symbolSource: symbolSource).Candidates.SingleOrDefaultIfNoneOrMany()?.Symbol;
                if (node != null)
                {
                    TempNodeInfo.Visible = true;
                    TempNodeInfo.Choice = new Choice(node.Kind, node.Name);
                    // Inputs named "Node Context" are left out, and a null entry separates inputs
                    // from outputs; with 10 inputs and 5 outputs, Take(12) keeps the 10 inputs,
                    // the separator and one output.
                    var pins = node.Inputs.Where(p => p.Name != "Node Context")
                        .Concat(System.Collections.Generic.EnumerableExtensions.YieldReturn<IPinDefinitionSymbol>(null).Concat(node.Outputs));
                    TempInfoPins.AssignItems(pins.Take(12).Select(pin => pin != null ? CreatePinBtn(pin) : null));
                    info = node.GetInfoString(null);
                    info = AddInfo(node, info);
                    // An empty info string falls through to the label tooltip, which also hides
                    // the preview.
                    if (info != string.Empty)
                        return ShowTooltip(interactionArgs.Point, info, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
                }

                HideTempNodeInfo();
                return ShowTooltip(interactionArgs.Point, (string)choice.Label, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
            }

            HideTempNodeInfo();
            return HideTooltip();
        }

        private void HideTempNodeInfo()
        {
            TempNodeInfo.Visible = false;
            TempInfoPins.AssignItems(Enumerable.Empty<ChoiceButton>());
        }

        /// <summary>
        /// Yields, in order: local choices, then either category or pin decisions for a named
        /// reference or category, node and NuGet decisions while browsing, then application kinds,
        /// and last the special category choices.
        /// </summary>
        public IEnumerable<Decision> GetDecisionsByNodeReferenceAndSubString(string substring, bool allowCanvas, bool includeGlobalSymbols)
        {
            // Local stuff
            var master = Patch.MasterPatch ?? Patch;
            // Local choices such as slots, pads and pins are offered only before anything has been
            // chosen.
            if (NodeReference.Choices.None() && master != null)
            {
                yield return this.GetLocalChoices(substring, master);
            }

            // Global sym
            if (includeGlobalSymbols)
            {
                var isDataflow = true;
                var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
                var name = NodeReference.Name;
                // A named reference is being narrowed down; otherwise the user is still browsing
                // categories and nodes.
                if (!name.IsDefaultOrEmpty)
                {
                    var matchingNodes = NodeReference.CreateSymbol(Scope, Lang.Symbols.ResolveOptions.ForNodeBrowser(this.NodeCreation), false, symbolSource)
                        .Candidates.SelectSymbols().ToArray();
                    // Several nodes share the name, so the user must disambiguate by category or
                    // by pins.
                    if (matchingNodes.Many())
                    {
                        // For nodes with the same name, but different adaptive dimensions, display versions that are currently not matched by the library
                        var mostSpecificCategories = matchingNodes.Select(s => s.ParentCategory.Category).Distinct().ToArray();
                        var categories = new List<CategoryReference>();

                        // The candidates come from several categories; only categories holding at
                        // least one visible candidate are considered.
                        if (mostSpecificCategories.Many())
                        {
                            // first try to reduce work by reducing it to single category change
                            var visibleCategories = mostSpecificCategories.Where(p =>
                                matchingNodes.Where(n => n.ParentCategory.Category == p)
                                             .Any(n => IsVisibleInHere(n)));

                            var singleVisibleParent = visibleCategories.SingleOrDefaultIfNoneOrMany();
                            // While creating, a single visible category is added as a sticky
                            // choice directly instead of being offered as a decision.
                            if (this.NodeCreation && singleVisibleParent != null)
                            {
                                var categoryRef = ReferenceDecisions.GetCategoryReference(singleVisibleParent, Scope, symbolSource, isSticky: true);
                                NodeReference.AddChoice(categoryRef);

                                // Store back the optimistic singleton differences now, as we know the category is correct.
                                var matchingNode = matchingNodes.Where(n => n.ParentCategory.Category == singleVisibleParent).SingleOrDefaultIfNoneOrMany();
                                if (matchingNode != null)
                                {
                                    // Normalises only when that category holds exactly one
                                    // candidate.
                                    this.NodeReference.NormalizeNodeReferenceOnCreation(matchingNode);
                                }
                            }
                            else
                            {
                                // Otherwise RefineCategories fills categories, and the decision
                                // offers them filtered by the typed text.
                                RefineCategories(symbolSource, categories, visibleCategories);
                                yield return new Decision(
                                    ReferenceDecisions
                                        .FilterByString(categories, substring)
                                        .Distinct()
                                );
                            }
                        }
                        else
                        {
                            // All candidates share a category, so they are told apart by pins;
                            // hidden candidates are removed first.
                            matchingNodes = matchingNodes.Where(n => IsVisibleInHere(n)).ToArray();
                            if (matchingNodes.One())
                            {
                                // That didn't work because there was only one node, but all referenced categories were not the right ones.
                                // This currently happens with OperationEntry and VL.Core"Category fixed" nodes, since they can be create from
                                // two different categories.
                                NodeReference.NormalizeNodeReferenceOnCreation(matchingNodes.First());
                            }

                            // Pins already chosen are passed along so they are not offered again.
                            var choices = NodeReference.Choices;
                            var pinRefs = choices.OfType<PinReference>();

                            yield return new Decision(
                                GetPinChoicesForNodes(
                                    matchingNodes,
                                    matchingNodes
                                    .SelectMany(n => n.Inputs.Concat(n.Outputs)),
                                    pinRefs,
                                    Scope));
                        }
                    }
                }
                else
                {
                    // Categories

                    var categories = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource);
                    // The symbol source is narrowed to what the chosen categories contain, leaving
                    // out statics and members.
                    symbolSource = categories.GetSymbolSource(includeStaticsAndMembers: false, defaultSymbolSource: symbolSource);
                    // With empty text only direct children of the chosen category match; typed
                    // text searches deeply.
                    var symbols = FilterCategories(symbolSource.GetCategories(substring, deep: true), categories, substring == "");
                    var filteredCategories = symbols.Memoize();

                    // Nodes
                    var nodes = Filter(symbolSource.GetNodes(substring, deep: true), categories, isDataflow, substring == "").Cast<IFound<INodeDefinitionSymbol>>().Memoize();

                    // For each adaptive leaf, collects same-named nodes that are not leaves and
                    // that the leaf does not implement, so these are offered separately with their
                    // category in the label.
                    var adaptiveNodes = nodes.Where(n => n.Symbol.IsAdaptiveLeave)
                        .SelectMany(a => nodes.Where(n => n.Symbol.Name == a.Symbol.Name && !n.Symbol.IsAdaptiveLeave && !a.Symbol.IsImplementationOfAdaptive(n.Symbol, Scope)));

                    var choices = filteredCategories.Select(c => ReferenceDecisions.GetCategoryReference(c, Scope, symbolSource))
                        .Concat<IChoice>(
                            nodes.Select(s =>
                            {
                                // Dirty fix: Needed for NodeBrowser version results list
                                var n = s.Symbol;
                                // Primitive nodes are flagged so ChoiceAdded can insert the
                                // implicit Primitive category.
                                return new Choice(KindForNewNodeChoice(n), n.Name) { IsPrimitive = n.ParentCategory.Category == Lang.Symbols.Category.Primitive };
                            }))
                            .Concat(
                                adaptiveNodes.Select(
                                n => new ActivateableChoice(
                                    KindForNewNodeChoice(n.Symbol),
                                    $"{n.Symbol.Name} [{n.Symbol.ParentCategory.Category.Name}]",
                                    $"{n.Symbol.Name} {n.Symbol.ParentCategory}",
                                    c => new IChoice[]
                                    {
                                        new Choice(c.Kind, n.Symbol.Name),
                                        new FullNameCategoryReference(n.Symbol.ParentCategory.Category.FullName)
                                    })));

                    // Merges choices with identical text, as MyDistinct describes.
                    choices = MyDistinct(choices).Memoize();

                    // Group, Category, Frame and assembly choices appear only at the start,
                    // filtered by the typed text.
                    if (NodeReference.Choices.None())
                    {
                        var choices2 = new List<IChoice>();
                        if (allowCanvas)
                        {
                            choices2.Add(new Choice(ElementKind.Canvas, "Group"));
                            choices2.Add(new Choice(ElementKind.Canvas | ElementKind.Category, "Category"));
                        }
                        if (AllowOverlay)
                        {
                            choices2.Add(new Choice(ElementKind.OverlayLayer, "Frame"));
                        }
                        if (IncludeForeign.Value)
                        {
                            AddAssemblyChoices(Patch.Document, choices2);
                        }
                        choices = choices.Concat(ReferenceDecisions.FilterByString(choices2, substring)).Memoize();
                    }
                    yield return new Decision(choices);

                    // Nugets

                    // Fixes #9, displays nuget choices
                    var nugets = Patch.Session.RelevantNugets.Except(Patch.Document.Dependencies.OfType<NugetDependency>().Select(d => d.Package));
                    if (NodeReference.Choices.None() || substring.Length > 0)
                    {
                        yield return new Decision(ReferenceDecisions.FilterByString(nugets.Select(n => new NugetChoice(n)), substring));
                    }
                }

                // Without a fixed choice, a resolved symbol with several application kinds gets a
                // decision between them.
                if (NodeReference.Choices.SingleOrDefault(c => c.Fixed) == null)
                {
                    var symbol = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource).ResolvedSymbol;
                    if (symbol != null && symbol.ApplicationKinds.Many())
                        yield return new Decision<Choice>(symbol.ApplicationKinds.Select(k => k.GetStickyChoice()));
                }
            }

            yield return new Decision<Choice>(GetSpecialCategoryChoices());
        }

        /// <summary>
        /// Non-Choice items pass straight through; a later Choice with the same text is dropped,
        /// and its Kind is intersected into the one already yielded, so Input|Generic followed by
        /// Input leaves one choice of kind Input.
        /// </summary>
        private IEnumerable<IChoice> MyDistinct(IEnumerable<IChoice> input)
        {
            var set = new Dictionary<string, Choice>();
            foreach (var c in input)
            {
                var x = c as Choice;
                if (x == null)
                {
                    yield return c;
                    continue;
                }
                var key = c.ToString();
                if (set.TryGetValue(key, out var existing))
                    existing.Kind &= c.Kind;
                else
                {
                    set.Add(key, x);
                    yield return x;
                }
            }
        }

        private IEnumerable<Choice> GetSpecialCategoryChoices()
        {
            yield break;
        }

        /// <summary>
        /// Slots are filtered by name and pin choices by label or tags, both ignoring case; the
        /// Pad, Input, Output and IOBox entries are always included when their conditions hold.
        /// </summary>
        private Decision<Choice> GetLocalChoices(string substring, Patch master)
        {
            var choices = new List<Choice>();
            choices.AddRange(master.Slots.Where(p => !string.IsNullOrEmpty(p.Name))
                .Where(f => f.Name.Contains(substring, StringComparison.OrdinalIgnoreCase))
                .Select(f => new Choice(ElementKind.Slot, f.Name)));
            var pinChoices = new List<Choice>();
            // Region node patches get no Pad choice.
            if (Patch.PatchTopo != PatchTopo.RegionNode)
            {
                choices.Add(new Choice(ElementKind.Pad, "Pad"));
            }
            // Pin, Input, Output and IOBox choices exist only in dataflow patches.
            if (Patch.IsDataflow)
            {
                if (AllowPins)
                {
                    // Falls back to a dummy symbol when the patch has no patch symbol, so the
                    // description is never read from null.
                    var patchDesc = (Patch.GetSymbol() as IPatchSymbol ?? Dummy.PatchSymbol).PatchDescription;
                    foreach (var pin in patchDesc.Children.OfType<IPin>())
                    {
                        // Hidden pins are not offered.
                        if (pin.Visibility != PinVisibility.Hidden)
                        {
                            pinChoices.Add(new Choice(pin.Kind, pin.Name));
                        }
                    }

                    if (patchDesc.SupportsPins)
                    {
                        if (AllowSources)
                        {
                            choices.Add(new Choice(ElementKind.Input | ElementKind.Generic, "Input", null, false, "Get data into the patch - leads to an input pin on application side.", ImmutableArray.Create("Pin", "Inlet")));
                        }
                        if (AllowSinks)
                        {
                            choices.Add(new Choice(ElementKind.Output | ElementKind.Generic, "Output", null, false, "Feed data outof the patch - leads to an output pin on application side.", ImmutableArray.Create("Pin", "Outlet")));
                        }
                    }
                }

                choices.Add(new Choice(ElementKind.IOBox, "IOBox"));
            }
            choices.AddRange(pinChoices.Where(x => x.Label.AsOne.Contains(substring, StringComparison.OrdinalIgnoreCase) || x.Tags.Any(t => t.Contains(substring, StringComparison.OrdinalIgnoreCase))));

            return new Decision<Choice>(choices);
        }

        /// <summary>
        /// Yields a pin reference for each merged pin not yet chosen whose name either belongs to
        /// several distinct pins or is missing on some candidate; with nodes A(In: Float32) and
        /// B(In: Integer32, X), In is yielded with its data type and X without one.
        /// </summary>
        private static IEnumerable<PinReference> GetPinChoicesForNodes(IEnumerable<INodeDefinitionSymbol> matchingNodes, IEnumerable<IPinDefinitionSymbol> pinDefs, IEnumerable<PinReference> madeChoices, IScope scope)
        {
            // Some pins might not be strictly necessary for a "full match" because the lineup we will
            // chose will fit the requested input because of the backtracking style of the evaluator. So, lets chose
            // an extra unambigous pin in this case.
            var _pinDefs = new HashSet<IPinDefinitionSymbol>(pinDefs, new PinComparer(scope));
            // Groups the merged pins by name; a name with several entries means the pins differ in
            // kind, modifier or type.
            var pinsByName = _pinDefs.GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g);
            foreach (var p in _pinDefs)
            {
                if (!madeChoices.Any(c => c.Name == p.Name))
                {
                    if (!pinsByName[p.Name].One() || !matchingNodes.All(n => n.GetPins().Any(np => np.Name == p.Name)))
                    {
                        var pRef = new PinReference(p.Name) { Kind = p.IsInput ? ElementKind.Input : ElementKind.Output };
                        pRef.ParameterModifier = ImportedPinHelper.GetParameterModifier(p);
                        // The data type is attached only when the name alone cannot tell the pins
                        // apart.
                        if (pinsByName[p.Name].Many())
                            pRef.DataTypeReference = p.Type.ToTypeReference();
                        yield return pRef;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the categories that match the reference and whose smell passes the visibility
        /// toggles.
        /// </summary>
        public IEnumerable<Lang.Symbols.Category> FilterCategories(IEnumerable<IFound<CategoryAndSmell>> symbols, ChoiceBasedNodeReferenceSymbol nodeRef, bool childsOnly)
        {
            foreach (var t in symbols)
            {
                var s = t.Symbol;

                if (ReferenceDecisions.CategoriesMatch(nodeRef, s, childsOnly) && IsVisibleInHere(s.Smell))
                {
                    if (s != null)
                        yield return s.Category;
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first toggle that hides the smell, so only
        /// that toggle's button gets its indicator set.
        /// </summary>
        protected bool IsVisibleInHere(SymbolSmell smell)
        {
            if (!IncludeStd.Value && (smell & Mask) == 0)
            {
                IncludeStdButton.Indicator = true; return false;
            }

            if (!IncludeAdvanced.Value && smell.IsAdvanced())
            {
                IncludeAdvancedButton.Indicator = true; return false;
            }

            if (!IncludeExperimental.Value && smell.IsExperimental())
            {
                IncludeExperimentalButton.Indicator = true; return false;
            }

            if (!IncludeLegacy.Value && smell.IsLegacy())
            {
                IncludeLegacyButton.Indicator = true; return false;
            }

            if (!IncludeInternal.Value && smell.IsInternal())
            {
                IncludeInternalButton.Indicator = true; return false;
            }

            if (!IncludeForeign.Value && smell.IsForeign())
            {
                IncludeForeignButton.Indicator = true; return false;
            }

            return true;
        }

        /// <summary>
        /// Symbols without a parent category are always hidden.
        /// </summary>
        protected override bool IsVisibleInHere(ICategorizableSymbol s)
        {
            if (s.ParentCategory.Category is null)
                return false; // System category - doesn't match query - should not exist

            return IsVisibleInHere(s.Smell);
        }

        /// <summary>
        /// Categories pass once they match and are visible; nodes must also fit a fixed application
        /// kind when the reference carries one.
        /// </summary>
        public IEnumerable<IFound<ICategorizableSymbol>> Filter(IEnumerable<IFound<ICategorizableSymbol>> symbols, ChoiceBasedNodeReferenceSymbol nodeRef, bool isDataflow, bool childsOnly)
        {
            foreach (var x in symbols)
            {
                var s = x.Symbol;
                if (ReferenceDecisions.CategoriesMatch(nodeRef, s, childsOnly) && IsVisibleInHere(s))
                {
                    if (s is CategoryAndSmell)
                    {
                        yield return x;
                    }
                    else
                    {
                        if (s is INodeDefinitionSymbol node)
                        {
                            // Only show valid stuff
                            if (!isDataflow && !s.Kind.IsAnyDefinition())
                                continue;

                            // If fixed kind is specified, only let matching nodes through
                            var fixedChoice = nodeRef.Model.Choices.SingleOrDefault(c => c.Fixed);
                            if (fixedChoice is null)
                            {
                                yield return x;
                                continue;
                            }
                            // Compared by sticky choice type, so a node passes when any of its
                            // application kinds maps to the same type as the fixed choice.
                            var stickyChoiceType = fixedChoice.Kind.ToStickyChoiceType();
                            if (node.ApplicationKinds.Any(k => stickyChoiceType == k.ToStickyChoiceType()))
                                yield return x;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the node kind bits, marks non-definitions as Node, and adds FlowApplication to
        /// nodes that are neither process applications nor patches.
        /// </summary>
        static ElementKind KindForNewNodeChoice(INodeDefinitionSymbol n)
        {
            var kind = n.Kind & ~ElementKind.NodeKindMask;
            if (!kind.IsAnyDefinition())
                kind |= ElementKind.Node;
            if (kind.HasFlag(ElementKind.Node) && !kind.IsAnyProcessApp() && !kind.HasFlag(ElementKind.Patch))
                kind |= ElementKind.FlowApplication;
            return kind;
        }
    }
}
