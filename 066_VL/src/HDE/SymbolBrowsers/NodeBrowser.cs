/*
 * Runs the node browser, a popup symbol browser for adding things to a patch: new nodes, pads,
 * IOBoxes, pins, comments, groups, frames, assembly references and NuGet packages. As the user
 * types and picks choices, GetNecessaryUpcomingDecisions builds the next list of choices from the
 * patch, its scope and static visibility filters that all browser instances share.
 * TryCustomChoiceAction, OK and DoCreateApplication turn the selection into PadCreated or
 * ApplicationCreated callbacks, which Show installs. DoUpdateInfo resolves the hovered choice on a
 * clone of the node reference to fill a tooltip and a small node preview. The Patch property must
 * be set before use, because its setter derives Scope and ContainingRegion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using Stride.Core.Mathematics;
using VL.HDE.PatchEditor;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;
using VL.UI.Core.ViewModels;
using VL.UI.PatchEditor;
using Color = Stride.Core.Mathematics.Color;
using Path = VL.Lib.IO.Path;
using static VL.Model.NodeRefHelpers;
using VL.UI.Core.Views;
using FENROLIO.NuGetAssemblyLoader;
using NuGet;

namespace VL.HDE.SymbolBrowsers
{
    public class NodeBrowser : SymbolBrowser
    {
        public bool AllowPins { get; set; }
        public bool AllowNewNode { get; set; }
        public bool AllowOverlay { get; set; }
        public bool AllowSources { get; set; }
        public bool AllowSinks { get; set; }
        public bool AllowBuiltinRegions { get; set; }

        /// <summary>
        /// Preview of the hovered node, placed just right of the compact browser width;
        /// DoUpdateInfo fills it and HideTempNodeInfo clears it.
        /// </summary>
        private ChoiceButton TempNodeInfo;
        /// <summary>
        /// Pin list shown under TempNodeInfo, filled with at most 12 pin buttons for the hovered
        /// node.
        /// </summary>
        private ChoiceListBox TempInfoPins;

        private PadOrRegionButton selectedPadButton;
        /// <summary>
        /// The setter unchecks the previously selected button before storing the new one, so at
        /// most one pad button is shown as checked.
        /// </summary>
        private PadOrRegionButton SelectedPadButton
        {
            get
            {
                return selectedPadButton;
            }
            set
            {
                if (selectedPadButton != null)
                {
                    selectedPadButton.Checked = false;
                }
                selectedPadButton = value;
            }
        }

        /// <summary>
        /// Returns null when SymbolReference is not a ChoiceBasedNodeReference; most members below
        /// dereference it without a check.
        /// </summary>
        public ChoiceBasedNodeReference NodeReference 
        { 
            get 
            { 
                return SymbolReference as ChoiceBasedNodeReference; 
            } 
        }

        public override Document Document
        {
            get
            {
                return Patch.Document;
            }
        }

        /// <summary>
        /// Set only by Show, which wraps the caller's handler so the shared tooltip is recreated
        /// after each creation.
        /// </summary>
        EventHandler<PadCreationEventArgs> PadCreated;
        EventHandler<ReferenceEventArgs> ApplicationCreated;
        /// <summary>
        /// When true, symbol resolution uses ResolveOptions.ForNodeBrowser(true), and a single
        /// visible parent category is picked automatically instead of being offered.
        /// </summary>
        public bool NodeCreation;
        /// <summary>
        /// When set, GetNecessaryUpcomingDecisions offers only IOBox types, and a picked choice
        /// becomes an IOBox instead of a node.
        /// </summary>
        public bool IsCreatingIOBox;

        Patch FPatch;
        public Patch Patch 
        {
            get { return FPatch; }
            // Scope and ContainingRegion are recomputed from the new patch here, so reading Scope
            // before the first assignment gives no patch-based scope.
            set 
            { 
                FPatch = value; 
                Scope = FPatch.Document.GetScope();
                ContainingRegion = FPatch.ParentNode;
            } 
        }
        public Node ContainingRegion { get; set; }
        RoundButton IncludeStdButton, IncludeLegacyButton, IncludeExperimentalButton, IncludeAdvancedButton, IncludeInternalButton, IncludeForeignButton, IncludeAdaptiveButton;
        /// <summary>
        /// These flags are static, so every NodeBrowser instance shares them, and a toggle made in
        /// one showing still applies in the next one.
        /// </summary>
        static Ref<bool> IncludeStd = new Ref<bool>(true), IncludeLegacy = new Ref<bool>(false), IncludeExperimental = new Ref<bool>(false), IncludeAdvanced = new Ref<bool>(false), IncludeInternal = new Ref<bool>(true), IncludeForeign = new Ref<bool>(false), IncludeAdaptive = new Ref<bool>(true);


        /// <summary>
        /// Lays out the pin preview to the right of the compact width and the filter buttons in a
        /// column centred at x = 30. With size 12 and spacing 12, the side buttons sit at x = 12
        /// and x = 36 and the centre ones at x = 24. The first row starts 18 px above the text box
        /// centre, and later rows step down by 12.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            var browserLeft = CompactWidth;
            TempNodeInfo = new ChoiceButton();
            TempNodeInfo.InteractionRect = new RectangleF(browserLeft + 10, 20, 180, 18);
            TempInfoPins = new ChoiceListBox();
            TempInfoPins.InteractionRect = new RectangleF(browserLeft + 10, 50, 180, 280);

            const int buttonsCenter = 30;
            var buttonSize = 12;
            var distance = 12;
            var top = (int)TextEdit.InteractionRect.Center.Y - distance - buttonSize / 2;

            // Top row
            IncludeStdButton = CreateSmellButton(IncludeStd, new RectangleF(buttonsCenter - buttonSize / 2, top, buttonSize, buttonSize), "Include high level nodes (the standard set)");
            top += distance;
            IncludeLegacyButton = CreateSmellButton(IncludeLegacy, new RectangleF(buttonsCenter - distance - buttonSize / 2, top, buttonSize, buttonSize), "Include obsolete old nodes (Obsolete)");
            IncludeExperimentalButton = CreateSmellButton(IncludeExperimental, new RectangleF(buttonsCenter + distance - buttonSize / 2, top, buttonSize, buttonSize), "Include potential future nodes (Experimental)");
            top += distance;
            IncludeAdvancedButton = CreateSmellButton(IncludeAdvanced, new RectangleF(buttonsCenter - buttonSize / 2, top, buttonSize, buttonSize), "Include low level nodes (Advanced). Switch with TAB key");
            top += distance * 2;
            IncludeAdaptiveButton = CreateSmellButton(IncludeAdaptive, new RectangleF(buttonsCenter - buttonSize / 2, top, buttonSize, buttonSize), "Include adaptive nodes");

            // Bottom row
            top = BodyBottom - distance - 2;
            IncludeInternalButton = CreateSmellButton(IncludeInternal, new RectangleF(buttonsCenter - distance - buttonSize / 2, top, buttonSize, buttonSize), "Include internal nodes (those that are only visible inside this document)");
            IncludeForeignButton = CreateSmellButton(IncludeForeign, new RectangleF(buttonsCenter + distance - buttonSize / 2, top, buttonSize, buttonSize), "Include foreign/external nodes (from Dlls and .Net Packages)");
        }

        /// <summary>
        /// Each button toggles its shared flag, mirrors it in Checked and reloads symbols, so the
        /// visible list changes at once; the initial Checked state comes from the flag's current
        /// value.
        /// </summary>
        RoundButton CreateSmellButton(Ref<bool> flag, RectangleF bounds, string help)
        {
            var btn = new RoundButton();
            btn.InteractionRect = bounds;
            btn.Clicked += (sender, state) =>
            {
                flag.Value = !flag.Value;
                btn.Checked = flag.Value;
                ReloadSymbols();
            };
            btn.Checked = flag.Value;
            btn.Tooltip = help;
            btn.OnMouseEnter += Btn_OnFocus;
            btn.OnMouseLeave += Btn_OnUnFocus;
            return btn;
        }

        /// <summary>
        /// Assemblies are searched only when the foreign filter is on; otherwise symbols come from
        /// documents alone.
        /// </summary>
        SymbolSourceFallback ScopeMode
        {
            get
            {
                if (IncludeForeign.Value)
                    return SymbolSourceFallback.DocsAndAssemblies;
                else
                    return SymbolSourceFallback.Docs;
            }
        }

        /// <summary>
        /// Runs once per process, before any instance exists, so the saved user settings replace
        /// the defaults of these three filters; the other filters keep their initial values.
        /// </summary>
        static NodeBrowser()
        {
            IncludeAdvanced.Value = UI.Core.Settings.Default.NodeBrowserEnableAdvanced;
            IncludeForeign.Value = UI.Core.Settings.Default.NodeBrowserEnableExternal;
            IncludeExperimental.Value = UI.Core.Settings.Default.NodeBrowserEnableExperimental;
        }

        public NodeBrowser()
            : base("Node Browser")
        {

        }

        /// <summary>
        /// Each callback is wrapped so that VL.HDE.Tooltip.Instance.Recreate runs after the
        /// caller's handler, whichever way the browser closes.
        /// </summary>
        public void Show(bool modal,
                        EventHandler<PadCreationEventArgs> padCreated,
                        EventHandler<ReferenceEventArgs> applicationCreated,
                        EventHandler canceled
                        )
        {
            PadCreated = (sender, ea) =>
            {
                padCreated(sender, ea);
                VL.HDE.Tooltip.Instance.Recreate();
            };
            ApplicationCreated = (sender, ea) =>
            {
                applicationCreated(sender, ea);
                VL.HDE.Tooltip.Instance.Recreate();
            };
            Show(modal, (sender, ea) =>
            {
                canceled(sender, ea);
                VL.HDE.Tooltip.Instance.Recreate();
            });
            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// TempNodeInfo is listed only while it holds a choice, so an empty preview takes no hits;
        /// the pin list adds its own areas.
        /// </summary>
        public override IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var area in base.EnumerateAllInteractionAreas)
                    yield return area;
                if (TempNodeInfo.Choice is object)
                    yield return TempNodeInfo;
                foreach (var area in TempInfoPins.InteractionAreas)
                    yield return area;
                yield return IncludeStdButton;
                yield return IncludeLegacyButton;
                yield return IncludeExperimentalButton;
                yield return IncludeAdvancedButton;
                yield return IncludeInternalButton;
                yield return IncludeForeignButton;
            }
        }

        protected override void OnNewSolution(Solution solution)
        {
            // First get the new patch so the value is ready when setting up the base state
            Patch = solution.GetNewElement(Patch);
            // The base class sets up its state from the patch assigned on the line above.
            base.OnNewSolution(solution);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            VLSession.Instance.LastUserInteraction = DateTime.UtcNow;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Tab toggles the advanced filter and Shift+Tab toggles the foreign filter. Symbols are
        /// reloaded before the button state is synced, and the key is still passed to the base
        /// class.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            VLSession.Instance.LastUserInteraction = DateTime.UtcNow;
            if (e.KeyCode == Keys.Tab)
            {
                if (e.Shift)
                {
                    IncludeForeign.Value = !IncludeForeign.Value;
                    ReloadSymbols();
                    IncludeForeignButton.Checked = IncludeForeign.Value;
                }
                else
                {
                    IncludeAdvanced.Value = !IncludeAdvanced.Value;
                    ReloadSymbols();
                    IncludeAdvancedButton.Checked = IncludeAdvanced.Value;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// A second click on the already selected pad button confirms through OK; a first click
        /// only selects it and returns focus to the text box.
        /// </summary>
        void padButton_Clicked(object sender)
        {
            SkipItemCount = 0; // Jump to top when pressing button
            if (sender == SelectedPadButton)
            {
                OK(sender);
            }
            else
            {
                SelectedPadButton = sender as PadOrRegionButton;
                m.Focus(TextEdit);
            }
        }

        void regionButton_Clicked(object sender)
        {
            SkipItemCount = 0; // Jump to top when pressing button
            var btn = sender as PadOrRegionButton;
            // A button without its own node reference falls back to the current one before the
            // application is created.
            SymbolReference = btn.NodeReference ?? NodeReference;
            DoCreateApplication();
        }

        /// <summary>
        /// When a primitive definition is chosen, a "Primitive" category choice is added once; the
        /// Any check stops a duplicate when several primitives are picked.
        /// </summary>
        protected override void ChoiceAdded(ChoiceBasedReference r, IChoice choice)
        {
            if (choice.IsPrimitive && choice.Kind.HasFlag(ElementKind.Definition))
            {
                if (!r.Choices.Any(c => c is CategoryReference cr && (string)cr.Name == "Primitive"))
                {
                    r.AddChoice(new CategoryReference("Primitive", false, ElementKind.Category));
                }
            }
        }

        /// <summary>
        /// Returns true when the choice was handled here (IOBox, pad, pin, slot or new
        /// group/process) and false so the base class handles normal node choices.
        /// </summary>
        public override bool TryCustomChoiceAction(IChoice choice)
        {
            var kind = choice.Kind;
            // The typed text names the new element only when it is not a prefix of the chosen
            // label. For example, typing "speed" and picking "Pad" names the pad "speed", while
            // typing "pa" and picking "Pad" passes null.
            var createWithSearchQuery = !string.IsNullOrEmpty(TextEdit.Text) && !choice.Label.AsOne.StartsWith(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase);

            if (IsCreatingIOBox)
            {
                var t = choice as TypeReference;
                // Choices missing from Defaults give a null default value.
                var value = Defaults.ValueOrDefault(choice);
                PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetIOBox(Patch, createWithSearchQuery ? TextEdit.Text : null, value, t));
            }

            else if (kind.HasFlag(ElementKind.Pin) || kind.HasFlag(ElementKind.OpPin) && !NodeReference.Choices.Any())
            {
                m.Focus(TextEdit);
                // A slot choice flagged as IOBox switches to IOBox mode and reloads, so the next
                // decision lists IOBox types.
                if (kind == (ElementKind.Slot| ElementKind.IOAttribute))
                {
                    IsCreatingIOBox = true;
                    ReloadSymbols();
                }
                else if (kind == (ElementKind.Slot | ElementKind.PadAttribute))
                {
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(createWithSearchQuery ? TextEdit.Text : null, Patch));
                }
                else if (kind.HasFlag(ElementKind.OpPin) && !NodeReference.Choices.Any())
                {
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPin(Patch, createWithSearchQuery ? TextEdit.Text : choice.Label.AsOne, kind));
                }
                else
                {
                    // Any other pin choice puts its label in the text box, and a pad is created
                    // only if that label is a valid identifier.
                    TextEdit.Text = (string)choice.Label;
                    if (UserInputParsing.IsValidIdentifierWithSpaces(TextEdit.Text))
                    {
                        PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(TextEdit.Text, Patch));
                    }
                }
            }
            else if (kind.HasFlag(ElementKind.Group) || kind == ElementKind.ImplicitProcessDefinition || kind.HasFlag(NewProcessApplicationKind))
            {
                // The kind is recorded as a choice on the node reference before ApplicationCreated
                // fires, so the handler sees it.
                NodeReference.AddChoice(new Choice(kind));
                ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch, createWithSearchQuery ? TextEdit.Text : choice.Label.AsOne));
            }
            else return false;

            return true;
        }

        /// <summary>
        /// With nothing chosen and focus on the text box or OK button, the typed text becomes a
        /// comment. An absolute http or https URL is trimmed and flagged as a link.
        /// </summary>
        protected override void OK(object sender)
        {
            if (!IsCreatingIOBox && !ListBoxOfMadeChoices.Items.Any())
            {
                if (m.focusedArea == TextEdit || m.focusedArea == OKButton)
                {
                    var text = TextEdit.Text;
                    var isUrl = Uri.TryCreate(text.Trim(), UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
                    if (isUrl)
                        text = text.Trim();
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetComment(Patch, text, isUrl));
                    return;
                }
            }

            // Candidates are resolved against the current scope, using assemblies too when the
            // foreign filter is on.
            var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
            var candidates = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource).Candidates;
            if (!SymbolReference.Name.IsDefaultOrEmpty)
            {
                // The application is created when the OK button was pressed or exactly one
                // candidate remains with no choices listed; otherwise, with choices listed and
                // several candidates, focus moves to the first list entry.
                if (sender == (object)OKButton || candidates.One() && !ListBoxOfChoices.Items.Any())
                {
                    DoCreateApplication();
                    return;
                }
            }
            if (ListBoxOfChoices.Items.Any() && candidates.Many())
            {
                m.Focus(ListBoxOfChoices.Items.First());
            }
        }

        /// <summary>
        /// The node reference is synced to the resolved candidates and normalised against the
        /// resolved symbol before ApplicationCreated fires, so the handler receives a settled
        /// reference.
        /// </summary>
        void DoCreateApplication()
        {
            var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
            var symbol = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource);
            NodeReference.SyncToCandidates(symbol.Candidates);
            NodeReference.NormalizeNodeReferenceOnCreation(symbol.ResolvedSymbol);
            ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch, null));
        }

        /// <summary>
        /// Kind of the "Node" entry offered by GetLocalChoices; TryCustomChoiceAction checks for
        /// this flag to raise ApplicationCreated directly.
        /// </summary>
        public static ElementKind NewProcessApplicationKind = ElementKind.NestedProcessDefinition_AndUsePatchAppBlackMago;

        /// <summary>
        /// Symbols that have none of these smell bits count as non-standard and are hidden when the
        /// standard filter is off.
        /// </summary>
        const SymbolSmell Mask = SymbolSmell.Primitive | SymbolSmell.Builtin | SymbolSmell.Library;

        /// <summary>
        /// IOBox types and their initial values; the keys make up the IOBox type list, and NoRef
        /// maps to a null value.
        /// </summary>
        ImmutableDictionary<IChoice, object> Defaults = ImmutableDictionary<IChoice, object>.Empty
                                          .Add(TypeReference.Float32Ref, 0.0f)
                                          .Add(TypeReference.Integer32Ref, 0)
                                          .Add(TypeReference.BooleanRef, true)
                                          .Add(TypeReference.StringRef, "text")
                                          .Add(TypeReference.NoRef, null)
                                          .Add(TypeReference.ByteRef, (byte)0)
                                          .Add(TypeReference.CharRef, 'v')
                                          .Add(TypeReference.PathRef, (Path)@"C:\")
                                          .Add(TypeReference.Vector2Ref, new Vector2(0, 0))
                                          .Add(TypeReference.Vector3Ref, new Vector3(0, 0, 0))
                                          .Add(TypeReference.Vector4Ref, new Vector4(0, 0, 0, 1f))
                                          .Add(TypeReference.RGBARef, new Color4(1, 1, 1, 1));

        IEnumerable<IChoice> IOBoxTypes() { return Defaults.Keys; }

        /// <summary>
        /// Yields the decisions shown, in order. In IOBox mode only the IOBox types are yielded.
        /// Otherwise local patch choices come first while nothing is chosen. Then, if no pad is
        /// selected: categories or pins that narrow a typed node name, or the filtered categories,
        /// nodes, special entries and packages. Then sticky application kinds and a trailing
        /// category decision.
        /// </summary>
        protected override IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            var substring = TextEdit.Text;

            // Indicators are cleared here because the visibility checks below set them again for
            // each filter that hid something in this pass.
            IncludeStdButton.Indicator = false;
            IncludeAdvancedButton.Indicator = false;
            IncludeExperimentalButton.Indicator = false;
            IncludeLegacyButton.Indicator = false;
            IncludeInternalButton.Indicator = false;
            IncludeForeignButton.Indicator = false;

            if (IsCreatingIOBox)
            {
                yield return new Decision(IOBoxTypes());
                yield break;
            }

            bool isTopLevel = Patch.ParentDefinition is null;
            bool noPadSelected = SelectedPadButton is null;
            // Local choices come from the master patch if there is one, else from this patch.
            var master = Patch.MasterPatch ?? Patch;
            if (!NodeReference.Choices.Any() && master is object)
            {
                yield return GetLocalChoices(substring, master);
            }

            if (noPadSelected)
            {
                var isDataflow = true;
                var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);

                if (!NodeReference.Name.IsDefaultOrEmpty)
                {
                    // A name is already given, so candidates are gathered to decide whether a
                    // category or pins are still needed to single out one node.
                    var matchingNodes = NodeReference.CreateSymbol(Scope, ResolveOptions.ForNodeBrowser(NodeCreation), false, symbolSource).Candidates.SelectSymbols().ToArray();
                    if (matchingNodes.Many())
                    {
                        var matches = matchingNodes.Select(s => s.ParentCategory.Category).Distinct().ToArray();
                        var categoryChoices = new List<CategoryReference>();
                        // The candidates span several categories, so the next step is to pick a
                        // category.
                        if (matches.Many())
                        {
                            // Only categories with at least one candidate that passes the
                            // visibility filters are considered.
                            var visibleMatches = matches.Where(p => matchingNodes.Where(n => n.ParentCategory.Category == p).Any(n => IsVisibleInHere(n)));
                            var singleVisibleParent = visibleMatches.SingleOrDefaultIfNoneOrMany();

                            bool stop = false;
                            // During node creation, a single visible category is chosen
                            // automatically, and the node is normalised if exactly one candidate
                            // lives there; no category decision is yielded then.
                            if (NodeCreation && !stop && singleVisibleParent is object)
                            {
                                var singleParentRef = ReferenceDecisions.GetCategoryReference(singleVisibleParent, Scope, symbolSource, isResolved: true);
                                NodeReference.AddChoice(singleParentRef);
                                var node = matchingNodes.Where(n => n.ParentCategory.Category == singleVisibleParent).SingleOrDefaultIfNoneOrMany();
                                if (node is object)
                                {
                                    NodeReference.NormalizeNodeReferenceOnCreation(node);
                                }
                                stop = true;
                            }

                            if (!stop)
                            {
                                RefineCategories(symbolSource, categoryChoices, visibleMatches);

                                yield return new Decision(ReferenceDecisions.FilterByString(categoryChoices, substring).Distinct());
                            }
                        }
                        else
                        {
                            // All candidates share one category, so pins are offered to tell them
                            // apart. The reference is normalised early if only one visible
                            // candidate is left.
                            matchingNodes = matchingNodes.Where(n => IsVisibleInHere(n)).ToArray();
                            if (matchingNodes.One())
                                NodeReference.NormalizeNodeReferenceOnCreation(matchingNodes.First());

                            // Offer pins to the rest (and remove already given pins)
                            var madeChoices = NodeReference.Choices.OfType<PinReference>();
                            yield return new Decision(GetPinChoicesForNodes(matchingNodes, matchingNodes.SelectMany(n => n.Inputs.Concat(n.Outputs)), madeChoices, Scope));
                        }
                    }
                }
                else
                {
                    // No name yet, so the symbol source is narrowed by what has been chosen so
                    // far; with empty text only direct children are listed.
                    var x = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource);
                    symbolSource = x.GetSymbolSource(false, symbolSource);

                    var cats = FilterCategories(symbolSource.GetCategories(substring, true), x, substring == "").Memoize();
                    var nodes = Filter(symbolSource.GetNodes(substring, true), x, isDataflow: isDataflow, childsOnly: substring == "").Memoize();

                    // For each adaptive node, collects the other nodes with the same name that are
                    // not adaptive and do not implement it, so they can be listed separately with
                    // their category.
                    var adaptiveSubSteps = from a in nodes
                                          where a.Symbol.IsAdaptiveLeave
                                          from n in nodes
                                          where n.Symbol.Name == a.Symbol.Name && (!n.Symbol.IsAdaptiveLeave && !VL.Lang.Symbols.PatchAndDataflowHelpers.IsImplementationOfAdaptive(n.Symbol, a.Symbol, Scope))
                                          select n;

                    var choices = cats.Select(c => ReferenceDecisions.GetCategoryReference(c, Scope, symbolSource, isResolved: false) as IChoice)
                                .Concat(nodes.Select(s =>
                                {
                                    var smol = s.Symbol;

                                    return new Choice(KindForNewNodeChoice(smol), smol.Name)
                                    {
                                        IsPrimitive = smol.ParentCategory.Category == Category.Primitive
                                    };
                                }));

                    // Each extra entry shows its category in the label; activating it adds both
                    // the node choice and a full-name category reference, so the exact node is
                    // selected.
                    choices = choices.Concat(
                                adaptiveSubSteps.Select(n => new ActivateableChoice(KindForNewNodeChoice(n.Symbol), $"{n.Symbol.Name} [{n.Symbol.ParentCategory.Category.Name}]", $"{n.Symbol.Name} {n.Symbol.ParentCategory}", c => new IChoice[]
                {
                                                                    new Choice(c.Kind, n.Symbol.Name),
                                                                    new FullNameCategoryReference(n.Symbol.ParentCategory.Category.FullName)

                })));

                    // Force enumeration
                    choices = MyDistinct(choices).Memoize();

                    // Special entries are offered only for the first choice. Group and Category
                    // are offered only at top level, and assembly choices only when the foreign
                    // filter is on.
                    if (!NodeReference.Choices.Any())
                    {
                        var specialChoices = new List<IChoice>();
                        if (isTopLevel)
                        {
                            specialChoices.Add(new Choice(ElementKind.Group, "Group"));
                            specialChoices.Add(new Choice(ElementKind.Category | ElementKind.Group, "Category"));
                        }
                        if (AllowOverlay)
                        {
                            specialChoices.Add(new Choice(ElementKind.Frame, "Frame"));
                        }
                        if (IncludeForeign.Value)
                        { 
                            AddAssemblyChoices(Patch.Document, specialChoices);
                        }
                        choices = choices.Concat(ReferenceDecisions.FilterByString(specialChoices, substring)).Memoize();
                    }

                    yield return new Decision(choices);

                    // NuGet packages the session knows but the document does not yet depend on.
                    // They are offered for the first choice or when text is typed, matched
                    // case-insensitively on label or tags.
                    var packages = Patch.Session.RelevantNugets.Except(Patch.Document.Dependencies.OfType<NugetDependency>().Select(d => d.Package));
                    if (!NodeReference.Choices.Any() || substring.Length > 0)
                    {
                        yield return new Decision(packages.Select(p => new NugetChoice(p)).Where(c => c.Label.AsOne.Contains(substring, StringComparison.OrdinalIgnoreCase) || c.Tags.Any(t => t.Contains(substring, StringComparison.OrdinalIgnoreCase))));
                    }
                }

                // With no fixed choice yet, a resolved symbol that supports several application
                // kinds offers them as sticky choices, so the user picks how it is applied.
                if (NodeReference.Choices.SingleOrDefault(c => c.Fixed) is null)
                {
                    var myDefinitionICreateANodeDefinitionFor = NodeReference.CreateSymbol(Scope, symbolSource: symbolSource).ResolvedSymbol;

                    if (myDefinitionICreateANodeDefinitionFor is object && myDefinitionICreateANodeDefinitionFor.ApplicationKinds.Many())
                    {
                        yield return new Decision<Choice>(myDefinitionICreateANodeDefinitionFor.ApplicationKinds.Select(k => k.GetStickyChoice()));
                    }
                }
            }

            yield return new Decision<Choice>(GetSpecialCategoryChoices());
        }

        /// <summary>
        /// Builds the kind for a node choice: the Overlay flag is removed, Definition is added if
        /// no definition flag is present, and PatchApplication is added unless the kind is already
        /// a process application or an application.
        /// </summary>
        static ElementKind KindForNewNodeChoice(INodeDefinitionSymbol n)
        {
            var kind = n.Kind & ~ElementKind.Overlay;
            if (!kind.IsAnyDefinition())
                kind |= ElementKind.Definition;
            if (kind.HasFlag(ElementKind.Definition) && !kind.IsAnyProcessApp() && !kind.HasFlag(ElementKind.Application))
            {
                kind |= ElementKind.PatchApplication;
            }
            return kind;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failing one marks its button's indicator
        /// and hides the symbol. A symbol that is both advanced and legacy therefore flags only the
        /// advanced button.
        /// </summary>
        protected bool IsVisibleInHere(SymbolSmell smell)
        {
            if ((IncludeStd.Value == false) && ((smell & Mask) == 0))
            {
                IncludeStdButton.Indicator = true;
                return false;
            }

            if (IncludeAdvanced.Value == false && SymbolSmellHelpers.IsAdvanced(smell))
            {
                IncludeAdvancedButton.Indicator = true;
                return false;
            }

            if (IncludeExperimental.Value == false && SymbolSmellHelpers.IsExperimental(smell))
            {
                IncludeExperimentalButton.Indicator = true;
                return false;
            }

            if (IncludeLegacy.Value == false && SymbolSmellHelpers.IsLegacy(smell))
            {
                IncludeLegacyButton.Indicator = true;
                return false;
            }

            if (IncludeInternal.Value == false && SymbolSmellHelpers.IsInternal(smell))
            {
                IncludeInternalButton.Indicator = true;
                return false;
            }

            if (IncludeForeign.Value == false && SymbolSmellHelpers.IsForeign(smell))
            {
                IncludeForeignButton.Indicator = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Symbols without a parent category are always hidden; the rest go through the smell
        /// filters.
        /// </summary>
        protected override bool IsVisibleInHere(ICategorizableSymbol s)
        {
            if (s.ParentCategory.Category is null)
                return false;
            return IsVisibleInHere(s.Smell);
        }

        /// <summary>
        /// Flips the setting passed by reference, then reloads so the list shows the new state.
        /// </summary>
        protected void specialFolder_Clicked(object sender, ref bool switchableSetting)
        {
            switchableSetting = !switchableSetting;
            ReloadSymbols();
        }

        /// <summary>
        /// Passes non-Choice items through unchanged and removes Choice duplicates that have the
        /// same ToString text. The first one is kept and its Kind becomes the intersection of all
        /// duplicates' kinds, so Definition|PatchApplication merged with Definition leaves
        /// Definition.
        /// </summary>
        IEnumerable<IChoice> MyDistinct(IEnumerable<IChoice> input)
        {
            var set = new Dictionary<string, Choice>();
            foreach (var c in input)
            {
                var t = c as Choice;
                if (t == null)
                {
                    yield return c;
                    continue;
                }
                var id = c.ToString();
                if (set.TryGetValue(id, out var value))
                {
                    value.Kind &= c.Kind;
                }
                else
                { 
                    set.Add(id, t);
                    yield return t;
                }
            }
        }

        IEnumerable<Choice> GetSpecialCategoryChoices()
        {
            return Enumerable.Empty<Choice>();
        }

        /// <summary>
        /// Named slots of the master patch matching the text become IOBox-kind choices. Pad and
        /// optional Node entries are added unless the patch is a definition. Dataflow patches add
        /// Input and Output when allowed, an IOBox entry, and their visible pins filtered by label
        /// or tags. The fixed entries are not filtered by the typed text here.
        /// </summary>
        Decision<Choice> GetLocalChoices(string substring, Patch master)
        {
            var answ = new List<Choice>();
            answ.AddRange(master.Slots.Where(p => !string.IsNullOrEmpty(p.Name)).Where(f => f.Name.Contains(substring, StringComparison.OrdinalIgnoreCase)).Select(f => new Choice(ElementKind.Slot | ElementKind.IOAttribute, f.Name)));
            var processDef = new List<Choice>();
            if (Patch.PatchTopo != PatchTopology.Definition)
            {
                answ.Add(new Choice(ElementKind.Slot | ElementKind.PadAttribute, "Pad", "P!!"));
                if (AllowNewNode)
                {
                    answ.Add(new Choice(NewProcessApplicationKind, "Node", "N!!"));
                }
            }
            if (Patch.IsDataflow)
            {
                if (AllowPins)
                {
                    var pd = (Patch.GetSymbol() as IPatchSymbol ?? Dummy.PatchSymbol).PatchDescription;
                    foreach (IPin item in pd.Children.OfType<IPin>())
                    {
                        if (item.Visibility != PinVisibility.Nowhere)
                        {
                            processDef.Add(new Choice(item.Kind, item.Name));
                        }
                    }
                    if (pd.SupportsPins)
                    {
                        if (AllowSources)
                            answ.Add(new Choice(ElementKind.Pin | ElementKind.Definition, "Input", "I!!", description: "Get data into the patch - leads to an input pin on application side.", tags: ImmutableArray.Create("Pin", "Inlet")));
                        
                        if (AllowSinks)
                            answ.Add(new Choice(ElementKind.Pin | ElementKind.Application, "Output", "O!!", description: "Feed data outof the patch - leads to an output pin on application side.", tags: ImmutableArray.Create("Pin", "Outlet")));
                    }   
                }
                answ.Add(new Choice(ElementKind.Slot | ElementKind.IOAttribute, "IOBox", "IO!!"));
            }

            answ.AddRange(processDef.Where(x => x.Label.AsOne.Contains(substring, StringComparison.OrdinalIgnoreCase) || x.Tags.Any(t => t.Contains(substring, StringComparison.OrdinalIgnoreCase))));
            return new Decision<Choice>(answ);
        }

        /// <summary>
        /// Pin definitions are first deduplicated with PinComparer, then grouped by name. A pin not
        /// yet chosen is offered when its name has several distinct definitions or is missing on
        /// some candidate node. Example: if nodes A and B both have input "X" of the same type, "X"
        /// cannot tell them apart and is skipped, while an input "Z" only on B is offered.
        /// </summary>
        static IEnumerable<PinReference> GetPinChoicesForNodes(IEnumerable<VL.Lang.Symbols.INodeDefinitionSymbol> matchingNodes, IEnumerable<IPinDefinitionSymbol> pinDefs, IEnumerable<PinReference> madeChoices, IScope scope)
        {
            var defenitionsSet = new HashSet<IPinDefinitionSymbol>(new PinComparer(scope));

            foreach (var def in pinDefs)
                defenitionsSet.Add(def);

            var pinsByName = defenitionsSet.GroupBy(p => p.Name).ToDictionary(g => g.Key);

            foreach (var p in defenitionsSet)
            {
                if (!madeChoices.Any(c => (string)c.Name == p.Name))
                {
                    if (!pinsByName[p.Name].One() || !matchingNodes.All(n => n.GetPins().Any(np => np.Name == p.Name)))
                    {
                        var pin = new PinReference(p.Name);
                        // Inputs are offered as definition-side pins and outputs as
                        // application-side pins, so the direction matches the pin.
                        pin.Kind = p.IsInput ? (ElementKind.Pin | ElementKind.Definition) : (ElementKind.Pin | ElementKind.Application); // Offer only the correctly directed pin
                        pin.ParameterModifier = ImportedPinHelper.GetParameterModifier(p);
                        // Several definitions share this name, so a non-generic type is attached
                        // to pick the right one.
                        if (pinsByName[p.Name].Many() && !(p.Type is ITypeParameterSymbol))
                            pin.DataTypeReference = p.Type.ToTypeReference();
                        yield return pin;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps categories that match the current node reference (supercategories too) and pass
        /// the smell filters.
        /// </summary>
        public IEnumerable<Category> FilterCategories(IEnumerable<Found<CategoryAndSmell>> symbols, ChoiceBasedNodeReferenceSymbol nodeRef, bool childsOnly)
        {
            foreach (var s in symbols)
            {
                //Only lower categories shown because the higher is already specified
                var symbol = s.Symbol;
                var matching = ReferenceDecisions.CategoriesMatch(nodeRef, symbol, childsOnly, matchingSupersToo: true);
                if (matching && IsVisibleInHere(symbol.Smell) && symbol != null)
                {
                    yield return symbol.Category;
                }
            }
        }

        /// <summary>
        /// When a fixed choice exists, only symbols with an application kind of the same sticky
        /// type are kept; the visibility filters then apply to all symbols.
        /// </summary>
        public IEnumerable<Found<T>> Filter<T>(IEnumerable<Found<T>> symbols, ChoiceBasedNodeReferenceSymbol nodeRef, bool isDataflow, bool childsOnly) where T : ICategorizableSymbol
        {
            var stickyChoice = NodeReference.Choices.SingleOrDefault(c => c.Fixed);
            var stickyChoiceType = stickyChoice is object ? stickyChoice.Kind.ToStickyChoiceType() : StickyChoiceType.None;
            foreach (var symbol in symbols)
            {
                if (stickyChoice is object && !symbol.Symbol.ApplicationKinds.Any(k => stickyChoiceType == k.ToStickyChoiceType()))
                    continue;

                if (!IsVisibleInHere(symbol.Symbol))
                    continue;

                yield return symbol;
            }
        }

        /// <summary>
        /// Treats two pin definitions as the same when their name, kind and parameter modifier
        /// agree and their types unify. A type that differs only by a generic parameter therefore
        /// merges with its concrete form.
        /// </summary>
        class PinComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            IScope scope;
            public PinComparer(IScope scope)
            {
                this.scope = scope;
            }
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                return x.Name == y.Name // Same name
                && x.Kind == y.Kind // Same kind
                && ImportedPinHelper.GetParameterModifier(x) == ImportedPinHelper.GetParameterModifier(y) // Same modifer
                && TypesEqual(x.Type, y.Type); // Same base type (ignore generic type)
            }

            /// <summary>
            /// Unifies the two types both ways. They count as equal only with no invalid
            /// constraints and with every mapping substituting into a type parameter; identical
            /// types produce no mappings and so compare equal.
            /// </summary>
            bool TypesEqual(ITypeSymbol a, ITypeSymbol b)
            {
                var unification = new TypeUnification(new[] { new TypeConstraint(a, b, TypeConstraintRelation.SymbolEquality) }, covariant: true, bidirectional: true, scope: scope);
                if (unification.InvalidConstraints.Count == 0)
                {
                    return unification.Mappings.All(c => c.SubstFrom != null && c.SubstTo is ITypeParameterSymbol);
                }
                return false;
            }

            /// <summary>
            /// A type parameter contributes 0, so generic pins hash on name, kind and modifier
            /// alone.
            /// </summary>
            public int GetHashCode(IPinDefinitionSymbol obj)
            {
                return obj.Name.GetHashCode() ^ obj.Kind.GetHashCode() ^ ImportedPinHelper.GetParameterModifier(obj).GetHashCode() ^ (obj.Type is ITypeParameterSymbol ? 0 : obj.Type.GetHashCode());
            }
        }

        /// <summary>
        /// Pins whose type has type variables also get the Decision flag; the label is the pin name
        /// followed by its type info.
        /// </summary>
        ChoiceButton CreatePinBtn(IPinDefinitionSymbol pin)
        {
            var k = pin.Kind;
            var typeVars = pin.Type.GetAllTypeVars();
            if (typeVars.Value.Any())
                k |= ElementKind.Decision;
            typeVars.Free();

            var btn = new ChoiceButton(k, $"{pin.Name} : {pin.Type.GetInfoString()}");
            return btn;
        }

        /// <summary>
        /// Returns null for a null pin, so the null separator between inputs and outputs in
        /// DoUpdateInfo stays an empty entry in the pin list.
        /// </summary>
        ChoiceButton bp(IPinDefinitionSymbol pin)
        {
            if (pin is null)
                return null;
            return CreatePinBtn(pin);
        }
        /// <summary>
        /// Checks in order: a button tooltip, no choice (hides everything), concrete type info, a
        /// NuGet package, then a node preview. The preview adds the choice to a clone of the node
        /// reference, so the real reference is not changed while hovering. It is shown only if
        /// exactly one candidate resolves.
        /// </summary>
        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button?.Tooltip is object)
            {
                return ShowTooltip(interactionArgs.Point, interactionArgs.Button?.Tooltip, interactionArgs.Alignment, align: true, maxWidth: interactionArgs.MaxWidth);
            }

            var choice = interactionArgs.Choice;

            if (choice is null)
            {
                HideTempNodeInfo();
                return HideTooltip();
            }

            var infoString = ShowTypeInfo(choice, interactionArgs, out var type);
            if (infoString is object)
            {
                if (type is IConcreteTypeSymbol cts)
                {
                    HideTempNodeInfo();
                    return ShowTooltip(interactionArgs.Point, infoString, interactionArgs.Alignment, align: true, maxWidth: interactionArgs.MaxWidth, content: ElementHelpers.GetElementInfo(cts));
                }
            }

            if (choice is NugetChoice n)
            {
                var package = n.Package;
                var pInfo = package.GetInfoString();
                HideTempNodeInfo();
                return ShowTooltip(interactionArgs.Point, pInfo, interactionArgs.Alignment, align: true, maxWidth: interactionArgs.MaxWidth, content: package);
            }

            var tempNodeRef = NodeReference.SaveClone();
            AddChoice(tempNodeRef, choice);
            var symbolSource = ReferenceDecisions.GetSymbolSource(NodeReference, Scope, ScopeMode);
            var nodeSymbol = tempNodeRef.CreateSymbol(Scope, symbolSource: symbolSource).Candidates.SingleOrDefaultIfNoneOrMany().Symbol;

            if (nodeSymbol is object)
            {
                TempNodeInfo.Visible = true;
                TempNodeInfo.Choice = new Choice(nodeSymbol.Kind, nodeSymbol.Name);
                // Inputs other than "Node Context", then a null separator, then outputs; only the
                // first 12 entries are shown.
                var pars = nodeSymbol.Inputs.
                    Where(p => p.Name != "Node Context")
                    .Concat(nodeSymbol.Outputs.Prepend(default(IPinDefinitionSymbol)));

                TempInfoPins.AssignItems(pars.Take(12).Select(pin => bp(pin)));
                infoString = nodeSymbol.GetInfoString();
                infoString = AddInfo(nodeSymbol, infoString);
                if (infoString != string.Empty)
                {
                    var infoContent = ElementHelpers.GetElementInfo(nodeSymbol);
                    return ShowTooltip(interactionArgs.Point, infoString, interactionArgs.Alignment, align: true, maxWidth: interactionArgs.MaxWidth, content: infoContent);
                }
            }

            HideTempNodeInfo();

            return HideTooltip();
        }

        /// <summary>
        /// Clears the preview and empties the pin list, so stale entries no longer take part in hit
        /// testing.
        /// </summary>
        private void HideTempNodeInfo()
        {
            TempNodeInfo.Visible = false;
            TempInfoPins.AssignItems(Enumerable.Empty<ChoiceButton>());
        }
    }
}
