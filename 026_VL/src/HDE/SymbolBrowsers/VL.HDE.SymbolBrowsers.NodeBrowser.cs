/*
 * Lets the user build a node reference, an IO box, a pad, a pin, a comment or a new definition for
 * a patch by picking entries from successive lists of choices. Show stores the caller's callbacks.
 * The base browser then asks GetNecessaryUpcomingDecisions for the next lists, built from the
 * typed text and the choices already in NodeReference. A picked entry goes through
 * TryCustomChoiceAction, and OK or DoCreateApplication resolve the reference and raise PadCreated
 * or ApplicationCreated. Visibility filters are static Ref<bool> flags shared by every instance.
 * IsVisibleInHere reads them and lights the matching button indicator whenever it hides a symbol.
 * Mode flags are kept as marker choices in CurrentModeChoices.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Lang;
using VL.Lang.Packages;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using VL.HDE.PatchEditor.Editors;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Works on node references: NodeReference casts SymbolReference with 'as', and most members
    /// dereference the result, so SymbolReference is expected to be a ChoiceBasedNodeReference
    /// whenever decisions are built or choices are handled.
    /// </summary>
    public class NodeBrowser : SymbolBrowser
    {
        /// <summary>
        /// Equality for pin definitions, used by GetPinChoicesForOverloads to merge identical pins
        /// coming from different overloads of one node. Two pins are equal when name, kind and
        /// parameter modifier match and their types unify within the given scope.
        /// </summary>
        class PinComparer : IEqualityComparer<IPinDefinitionSymbol>
        {
            /// <summary>
            /// Scope in which TypesEqual runs the type unification.
            /// </summary>
            private Scope scope;

            public PinComparer(Scope scope)
            {
                this.scope = scope;
            }

            /// <summary>
            /// Type comparison comes last, so thanks to short-circuiting the unification only runs
            /// when the three cheaper checks already pass.
            /// </summary>
            public bool Equals(IPinDefinitionSymbol x, IPinDefinitionSymbol y)
            {
                return x.Name == y.Name
                    && x.Kind == y.Kind
                    && x.GetParameterModifier() == y.GetParameterModifier()
                    && TypesEqual(x.Type, y.Type);
            }

            bool TypesEqual(ITypeSymbol a, ITypeSymbol b)
            {
                // Builds a single Equal constraint between the two types, with no source symbol,
                // as input for the unification below.
                var constraints = new List<TypeConstraint>() { new TypeConstraint(a, b, TypeConstraintRelation.Equal, (ISymbol)null, ConstraintReason.Expression) };
                var unification = new TypeUnification(constraints, true, true, scope: scope);
                // Even when the types unify, they count as equal only if every mapping substitutes
                // onto a type parameter. Unifying T with Float32 yields a mapping to a concrete
                // type and so counts as different. Two identical concrete types produce no
                // mappings, and All over an empty set gives true.
                if (unification.InvalidConstraints.Count == 0)
                {
                    // Mapping to itself means that it is the same type params
                    return unification.Mappings.All(c => c.SubstFrom != null && c.SubstTo is ITypeParameterSymbol);
                }
                // Any invalid constraint means the types cannot be made equal.
                return false;
            }

            /// <summary>
            /// Must agree with Equals. Pins whose type contains type variables can be equal by
            /// unification while their type objects differ, so the type then contributes 0 and such
            /// pins share a bucket decided by name, kind and modifier only.
            /// </summary>
            public int GetHashCode(IPinDefinitionSymbol obj)
            {
                // We can never be sure to get the same hashcode for equal generic collections
                return obj.Name.GetHashCode() ^ obj.Kind.GetHashCode() ^ obj.GetParameterModifier().GetHashCode() ^ (obj.Type.GetAllTypeVars().Value.Any() ? 0 : obj.Type.GetHashCode());
            }
        }

        #region  PatchGUI_Stuff ++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Shows the hovered node's name just above and to the right of the list. DoUpdateInfo
        /// makes it visible for a resolvable node choice, and HideTempNodeInfo hides it again.
        /// </summary>
        ChoiceButton TempNodeInfo;
        /// <summary>
        /// Lists the hovered node's pins: inputs, then one null entry as a separator, then outputs.
        /// Filled by DoUpdateInfo and emptied by HideTempNodeInfo.
        /// </summary>
        ChoiceListBox TempInfoPins;

        #endregion  PatchGUI_Stuff ++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// This browser picks by clicking or by Enter on a choice, so the base OK and Cancel
        /// buttons are turned off.
        /// </summary>
        public NodeBrowser() : base("Node Browser")
        {
            ShowOKAndCancelButtons = false;
        }

        /// <summary>
        /// The three handlers below are set by Show. The first two are wrappers that also rebuild
        /// the tooltip after the caller's handler runs.
        /// </summary>
        EventHandler<PadCreationEventArgs> PadCreated;
        EventHandler<ReferenceEventArgs> ApplicationCreated;
        EventHandler IoboxClicked;

        /// <summary>
        /// Each wrapper calls the caller's delegate directly, so padCreated, applicationCreated and
        /// canceled must not be null, or firing them throws. Only ioboxClicked is optional. When
        /// set, it replaces the built-in IO box type selection in TryCustomChoiceAction.
        /// </summary>
        public void Show(bool modal, EventHandler<PadCreationEventArgs> padCreated, EventHandler<ReferenceEventArgs> applicationCreated, EventHandler canceled, EventHandler ioboxClicked = null)
        {
            PadCreated = (sender, ea) =>
            {
                padCreated(sender, ea);
                Tooltip.Instance.Recreate();
            };
            ApplicationCreated = (sender, ea) =>
            {
                applicationCreated(sender, ea);
                Tooltip.Instance.Recreate();
            };
            this.IoboxClicked = ioboxClicked;

            // The cancel handler is handed to the base Show rather than stored here, again
            // followed by a tooltip rebuild.
            Show(modal, (sender, ea) =>
            {
                canceled(sender, ea);
                Tooltip.Instance.Recreate();
            });
            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// Drawing order: the temporary node info, only while visible, then the pin list, the base
        /// browser's drawings, the filter buttons and the drag window last.
        /// </summary>
        public override IEnumerable<IDrawing> EnumerateAllDrawings
        {
            get
            {
                if (TempNodeInfo.Visible)
                    yield return TempNodeInfo;
                yield return TempInfoPins;
                foreach (var b in base.EnumerateAllDrawings)
                    yield return b;
                yield return IncludeStdButton;
                yield return IncludeLegacyButton;
                yield return IncludeExperimentalButton;
                yield return IncludeAdvancedButton;
                yield return IncludeInternalButton;
                yield return IncludeForeignButton;
                yield return DragWindow;
            }
        }

        /// <summary>
        /// The patch is swapped for its counterpart in the new solution before the base runs, so
        /// base handling already sees the current model. Going through the Patch setter also
        /// refreshes ContainingRegion.
        /// </summary>
        protected override void OnNewSolution(Solution solution)
        {
            if (Patch != null)
                Patch = solution.GetNewElement(Patch);
            base.OnNewSolution(solution);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Every mouse press or key press in the browser updates the session's last-interaction
            // time.
            VLSession.Instance.LastUserInteraction = DateTime.UtcNow;
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            VLSession.Instance.LastUserInteraction = DateTime.UtcNow;

            // Pressing '.' with empty text while a type filter is active jumps straight into the
            // filtered type's default node category. It leaves connectable-nodes mode, adds that
            // category as a choice and reloads. The key is then swallowed by returning before
            // base.OnKeyDown. If the category cannot be turned into a reference, the key is
            // handled normally.
            if (e.KeyCode == Keys.OemPeriod && ModelExtensions.IsNullOrWhitespace(TextEdit.Text) && FilteredType != null)
            {
                var categoryReference = FilteredType.DefaultCategoryForNodes.Category.GetCategoryReference(Patch.GetResolver(), false, true);
                if (categoryReference != null)
                {
                    IsInConnectableNodesMode = false;
                    NodeReference.AddChoice(categoryReference);
                    UpdateFocusAndMadeChoices(-1);
                    ReloadSymbols();
                    return;
                }
            }

            // Tab toggles Advanced and Shift+Tab toggles Experimental. Both flags are static, so
            // the change carries over to every NodeBrowser. In both cases the key still goes on to
            // base.OnKeyDown.
            if (e.KeyCode == Keys.Tab)
            {
                if (!e.Shift)
                {
                    IncludeAdvanced.Value = !IncludeAdvanced.Value;
                    ReloadSymbols();
                    // The button state is synced after the reload, to the flag value just set.
                    IncludeAdvancedButton.Checked = IncludeAdvanced.Value;
                }
                else
                {
                    IncludeExperimental.Value = !IncludeExperimental.Value;
                    ReloadSymbols();
                    IncludeExperimentalButton.Checked = IncludeExperimental.Value;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// When a favored node-category choice is added, a "Primitive" category reference is also
        /// added to the same reference. The None check keeps it from being added twice.
        /// </summary>
        protected override void ChoiceAdded(ChoiceBasedReference r, IChoice choice)
        {
            if (choice.Favor && choice.Kind.HasFlag(ElementKind.NodeCategoryCategory))
            {
                if (r.Choices.None(c => c is CategoryReference cr && (string)cr.Name == "Primitive"))
                    r.AddChoice(new CategoryReference("Primitive", false, (ElementKind)2097153L));
            }
        }

        /// <summary>
        /// Kind given to the "Node" entry in GetNewChoices. TryCustomChoiceAction treats any choice
        /// carrying these flags as a request to create an application.
        /// </summary>
        public static ElementKind NewProcessApplicationKind = unchecked((ElementKind)(-1008806314115039232L));

        /// <summary>
        /// Smell bits that mark a symbol as part of the standard set. A smell with none of them
        /// counts as non-standard and is hidden while IncludeStd is off.
        /// </summary>
        private const SymbolSmell Mask = (SymbolSmell)287;

        //to allow for source/sink restriction in textPin-editing-mode
        public bool AllowSources { get; set; }
        /// <summary>
        /// Besides the text-pin case, GetNecessaryUpcomingDecisions passes AllowSinks as the
        /// add-super-types flag and AllowSources as the add-sub-types flag to AddSuperNodes.
        /// GetNewChoices uses them to offer Output and Input pins.
        /// </summary>
        public bool AllowSinks { get; set; }
        public bool AllowBuiltinRegions { get; set; }

        /// <summary>
        /// When set, GetNecessaryUpcomingDecisions picks things on its own: a single remaining
        /// category or a single overload signature is added to NodeReference without asking. The
        /// flag is also passed to ResolveOptions.ForNodeBrowser.
        /// </summary>
        public bool NodeCreation;

        /// <summary>
        /// Null when SymbolReference is of another type.
        /// </summary>
        public ChoiceBasedNodeReference NodeReference => SymbolReference as ChoiceBasedNodeReference;

        Patch FPatch;

        /// <summary>
        /// Reads through Patch, so Patch must be set before the document is requested.
        /// </summary>
        public override Document Document => Patch.Document;

        /// <summary>
        /// Setting the patch also sets ContainingRegion to its parent node. The value must not be
        /// null, because the setter dereferences it.
        /// </summary>
        public Patch Patch
        {
            get => FPatch;
            set
            {
                FPatch = value;
                ContainingRegion = FPatch.ParentNode;
            }
        }

        public Node ContainingRegion { get; set; }

        /// <summary>
        /// Places the widgets. The node info and pin list sit right of the body, and the node info
        /// ends 12 above the body top. The filter buttons are 12-pixel circles centred on x=30.
        /// With y0 = text centre minus 18, Std sits at (24, y0), Legacy and Experimental at x=12
        /// and x=36 one row (12) lower, Advanced at x=24 on y0+24, and Adaptive at y0+48. Internal
        /// and Foreign use layouters anchored 24 above BodyBottom, so they follow the body when it
        /// resizes.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            TempNodeInfo = new ChoiceButton();
            TempNodeInfo.Layouter = () =>
            {
                return new AnchoredRectangle()
                {
                    Left = BodyRight + 10,
                    Top = BodyTop - 18 - 12, // the 18 would be the height of one button
                    Right = ClientRight + 10,
                    Bottom = BodyTop - 12,
                }.ToRectangleF();
            };

            TempInfoPins = new ChoiceListBox();
            TempInfoPins.Layouter = () =>
            {
                return new AnchoredRectangle()
                {
                    Left = BodyRight + 10,
                    Top = BodyTop,
                    Right = ClientRight + 10,
                    Bottom = BodyBottom,
                }.ToRectangleF();
            };

            int size = 12;
            int o = 12;
            int radius = size / 2;
            int y = (int)TextEdit.InteractionRect.Center.Y - o - radius;

            IncludeStdButton = CreateSmellButton(IncludeStd, new RectangleF(30 - size / 2, y, size, size), "Include high level nodes (the standard set)");
            y += o;
            IncludeLegacyButton = CreateSmellButton(IncludeLegacy, new RectangleF(30 - o - size / 2, y, size, size), "Include obsolete old nodes (Obsolete)");
            IncludeExperimentalButton = CreateSmellButton(IncludeExperimental, new RectangleF(30 + o - size / 2, y, size, size), "Include potential future nodes (Experimental)");
            y += o;
            IncludeAdvancedButton = CreateSmellButton(IncludeAdvanced, new RectangleF(30 - size / 2, y, size, size), "Include low level nodes (Advanced). Switch with TAB key");
            y+= o * 2;
            IncludeAdaptiveButton = CreateSmellButton(IncludeAdaptive, () => new RectangleF(30 - size / 2, y, size, size), "Include adaptive nodes");
            IncludeInternalButton = CreateSmellButton(IncludeInternal, () => new RectangleF(30 - o - size / 2, BodyBottom - 10 - o - 2, size, size), "Include internal nodes (those that are only visible inside this document)");
            IncludeForeignButton = CreateSmellButton(IncludeForeign, () => new RectangleF(30 + o - size / 2, BodyBottom - 10 - o - 2, size, size), "Include foreign/external nodes (from Dlls and .Net Packages)");
        }

        RoundButton IncludeStdButton;
        /// <summary>
        /// These flags are static. A toggle in one browser applies to every NodeBrowser and
        /// outlives it, while each RoundButton only mirrors its flag. Std defaults to on.
        /// </summary>
        static Ref<bool> IncludeStd = new Ref<bool>(true);

        RoundButton IncludeLegacyButton;
        /// <summary>
        /// Off by default. Besides hiding legacy symbols, it also hides NuGet choices whose label
        /// contains "Obsolete".
        /// </summary>
        static Ref<bool> IncludeLegacy = new Ref<bool>(false);

        RoundButton IncludeExperimentalButton;
        /// <summary>
        /// Off by default unless the static constructor loads the saved setting. Shift+Tab toggles
        /// it.
        /// </summary>
        static Ref<bool> IncludeExperimental = new Ref<bool>(false);

        RoundButton IncludeAdvancedButton;
        /// <summary>
        /// Off by default unless the static constructor loads the saved setting. Tab toggles it.
        /// </summary>
        static Ref<bool> IncludeAdvanced = new Ref<bool>(false);

        RoundButton IncludeInternalButton;
        /// <summary>
        /// On by default. When off, symbols with an internal smell are hidden.
        /// </summary>
        static Ref<bool> IncludeInternal = new Ref<bool>(true);

        RoundButton IncludeForeignButton;
        /// <summary>
        /// Never read directly by the filters. They go through IncludeForeign_, which can turn
        /// foreign symbols on even while this flag is off.
        /// </summary>
        static Ref<bool> IncludeForeign = new Ref<bool>(false);

        RoundButton IncludeAdaptiveButton;
        static Ref<bool> IncludeAdaptive = new Ref<bool>(true);

        /// <summary>
        /// Foreign symbols count as included when the flag is set, or when the reference already
        /// holds an assembly-source or package choice. Drilling into a package therefore shows its
        /// external nodes without toggling the button.
        /// </summary>
        bool IncludeForeign_ => IncludeForeign.Value || NodeReference.Choices.Any(c => c.Kind.HasFlagFast(ElementKind.AssemblySource | ElementKind.Package));

        /// <summary>
        /// Decides whether resolvers built here search assemblies as well as documents. It follows
        /// IncludeForeign_, so picking a package choice also widens the scope.
        /// </summary>
        SymbolSourceFallback ScopeMode => IncludeForeign_ ? SymbolSourceFallback.DocsAndAssemblies : SymbolSourceFallback.Docs;

        /// <summary>
        /// Static field initializers run before this body, so these three flags end up with the
        /// saved user settings. Std, Legacy, Internal and Adaptive keep their initializer values.
        /// </summary>
        static NodeBrowser()
        {
            IncludeAdvanced.Value = UI.Core.SettingsManager.Settings.NodeBrowserEnableAdvanced.Value;
            IncludeForeign.Value = UI.Core.SettingsManager.Settings.NodeBrowserEnableExternal.Value;
            IncludeExperimental.Value = UI.Core.SettingsManager.Settings.NodeBrowserEnableExperimental.Value;
        }

        /// <summary>
        /// A click inverts the shared flag, updates this button's check state and reloads the
        /// lists. The initial check state is copied from the flag when the button is created.
        /// </summary>
        private RoundButton CreateSmellButton(Ref<bool> flag, string help)
        {
            var btn = new RoundButton();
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
        /// Fixed placement: the rectangle is set once and does not follow later layout changes.
        /// </summary>
        private RoundButton CreateSmellButton(Ref<bool> flag, RectangleF bounds, string help)
        {
            var b = CreateSmellButton(flag, help);
            b.InteractionRect = bounds;
            return b;
        }

        /// <summary>
        /// Dynamic placement: the function runs on every layout, so the button can follow values
        /// such as BodyBottom.
        /// </summary>
        private RoundButton CreateSmellButton(Ref<bool> flag, Func<RectangleF> bounds, string help)
        {
            var b = CreateSmellButton(flag, help);
            b.Layouter = bounds;
            return b;
        }


        /// <summary>
        /// Its keys are the IO box types offered by IOBoxTypes, and its values are the default
        /// value used when such an IO box is created. Null means no explicit default.
        /// ImmutableDictionary does not keep insertion order, so the order written here is not the
        /// enumeration order.
        /// </summary>
        ImmutableDictionary<IChoice, CompileTimeValue> Defaults = ImmutableDictionary<IChoice, CompileTimeValue>.Empty
                .Add(TypeReference.Float32Ref, null)
                .Add(TypeReference.Integer32Ref, null)
                .Add(TypeReference.BooleanRef, new CompileTimeValue("true"))
                .Add(TypeReference.StringRef, new CompileTimeValue("text"))
                .Add(TypeReference.NoRef, null)
                .Add(TypeReference.ByteRef, null)
                .Add(TypeReference.CharRef, new CompileTimeValue("v"))
                .Add(TypeReference.PathRef, new CompileTimeValue(@"C:\"))
                .Add(TypeReference.Vector2Ref, new CompileTimeValue("0, 0"))
                .Add(TypeReference.Vector3Ref, new CompileTimeValue("0, 0, 0"))
                .Add(TypeReference.Vector4Ref, new CompileTimeValue("0, 0, 0, 1"))
                .Add(TypeReference.QuaternionRef, new CompileTimeValue("0, 0, 0, 1"))
                .Add(TypeReference.MatrixRef, new CompileTimeValue("1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1"))
                .Add(TypeReference.Int2Ref, new CompileTimeValue("0, 0"))
                .Add(TypeReference.Int3Ref, new CompileTimeValue("0, 0, 0"))
                .Add(TypeReference.Int4Ref, new CompileTimeValue("0, 0, 0, 0"))
                .Add(TypeReference.RGBARef, new CompileTimeValue("1, 1, 1, 1"))
                .Add(TypeReference.SpreadRef, null)
                .Add(TypeReference.ObjectRef, null);

        #region Special Choices
        /// <summary>
        /// Marker choices used as mode flags in CurrentModeChoices. TryCustomChoiceAction handles
        /// them and does not add them to the model reference.
        /// </summary>
        IChoice ConnectableNodesChoice = new Choice(ElementKind.NodeCategoryCategory, "Connectable Nodes", "_");
        IChoice NewChoice = new Choice(ElementKind.ProcessAppSupportMask, "New", "_");
        /// <summary>
        /// IOBoxChoice and SubTypeChoice share a kind and a tag and differ only in their label.
        /// </summary>
        IChoice IOBoxChoice = new Choice(ElementKind.NodeCategoryPrimitive | ElementKind.IOBox, "IOBox", "IO!!");
        IChoice SubTypeChoice = new Choice(ElementKind.NodeCategoryPrimitive | ElementKind.IOBox, "Configuration", "IO!!");
        #endregion

        /// <summary>
        /// Turning a mode off removes the marker. Turning it on adds it only when absent, so a
        /// marker is never listed twice. CurrentModeChoices is reassigned, because Add and Remove
        /// return a new immutable collection.
        /// </summary>
        private void ToggleModeOnOff(bool value, IChoice choice)
        {
            if (!value)
            {
                CurrentModeChoices = CurrentModeChoices.Remove(choice);
            }
            if (value && !CurrentModeChoices.Contains(choice))
            {
                CurrentModeChoices = CurrentModeChoices.Add(choice);
            }
        }

        /// <summary>
        /// Each of these four properties is true exactly when its marker choice is in
        /// CurrentModeChoices.
        /// </summary>
        public bool IsInNewMode
        {
            get => CurrentModeChoices.Contains(NewChoice);
            set => ToggleModeOnOff(value, NewChoice);
        }

        public bool IsCreatingIOBox
        {
            get => CurrentModeChoices.Contains(IOBoxChoice);
            set => ToggleModeOnOff(value, IOBoxChoice);
        }
        public bool IsShowingSubTypes
        {
            get => CurrentModeChoices.Contains(SubTypeChoice);
            set => ToggleModeOnOff(value, SubTypeChoice);
        }

        public bool IsInConnectableNodesMode
        {
            get => CurrentModeChoices.Contains(ConnectableNodesChoice);
            set => ToggleModeOnOff(value, ConnectableNodesChoice);
        }

        /// <summary>
        /// Reverses the choices and pushes them onto a stack, so the first choice ends up on top.
        /// Choices [Spread, Float32] become the stack Spread over Float32, and createTypeReference
        /// returns Spread with the type argument Float32.
        /// </summary>
        public TypeReference IOBoxTypeReference => createTypeReference(ImmutableStack.CreateRange(SymbolReference.Choices.Reverse()));
        private TypeReference createTypeReference(ImmutableStack<IChoice> stack)
        {
            // A top entry that is not a TypeReference gives null, at any nesting level. Peek on an
            // empty ImmutableStack throws, so callers need at least one choice, which
            // IOBoxTypeIsClosed checks first.
            if (!(stack.Peek() is TypeReference root))
                return null;
            var newStack = stack.Pop();
            var reference = new TypeReference(root.Name, root.Kind);
            // Each level adds exactly one type argument, built from the rest of the stack.
            if (!newStack.IsEmpty)
                reference.TypeArguments = reference.TypeArguments.Add(createTypeReference(newStack));
            return reference;
        }

        /// <summary>
        /// True when the chosen IO box type has no open type parameters and creation can go ahead.
        /// No choices gives false. A single choice that is not a TypeReference counts as closed
        /// without resolving. Otherwise the nested type reference is resolved, and a failed
        /// resolution counts as not closed.
        /// </summary>
        public bool IOBoxTypeIsClosed
        {
            get
            {
                if (SymbolReference.Choices.None())
                    return false;
                var isSingleReference = SymbolReference.Choices.SingleOrDefaultIfNoneOrMany();
                if (isSingleReference != null && !(isSingleReference is TypeReference))
                    return true;
                var r = IOBoxTypeReference.Resolve(Patch.GetResolver());
                return r.Success ? r.ResolvedSymbol.IsClosed() : false;
            }
        }

        /// <summary>
        /// Handles special choices. True means the choice was fully handled and the browser may
        /// close, as the comments below put it. False lets the base continue. The order of the
        /// checks matters: mode markers first, then the IO box flow, then pad and pin creation,
        /// then definitions and applications.
        /// </summary>
        public override bool TryCustomChoiceAction(IChoice choice)
        {
            var k = choice.Kind;
            // Typed text becomes the name only when it is not a prefix of the picked label. With
            // text "Foo", picking "Pad" creates a pad named Foo. With text "pa", picking "Pad"
            // passes null, because the label starts with "pa" when case is ignored.
            var textIsTypedInIfAny = !string.IsNullOrEmpty(TextEdit.Text) && !choice.Label.AsOne.StartsWith(TextEdit.Text, StringComparison.OrdinalIgnoreCase);

            if (!IsInNewMode && choice == NewChoice)
            {
                IsInNewMode = true;
                UpdateMadeChoices();
                ReloadSymbols();
                return true;
                //don't add NewChoice to model reference
            }
            else if (FilteredType != null && !IsInConnectableNodesMode && choice == ConnectableNodesChoice)
            {
                IsInConnectableNodesMode = true;
                UpdateMadeChoices();
                ReloadSymbols();
                return true;
                //don't add ConnectableNodesChoice to model reference
            }
            else if (IsCreatingIOBox)
            {
                // A Boolean IO box does not get created yet. Instead the browser moves to a
                // subtype step, where GetNecessaryUpcomingDecisions then lists Toggle, Bang and
                // Press.
                if (Object.Equals(choice, TypeReference.BooleanRef))
                {
                    // This is a hack to specify that booleans preferably should be toggles
                    // The problem is that when the user enters a bool we are still in the process of creating an application
                    // We shouldn't unmodify the pin from the map of unchanged ones here as it actually is unmodified still (and we can't know if the user will change it later)
                    // We also don't want to force compile with the default value as it will have nasty side-effects (core/app mess, line somehow modified)

                    IsShowingSubTypes = true;
                    UpdateMadeChoices();
                    ReloadSymbols();
                    return false;
                }

                SubTypeChoice subtypechoice = null;
                CompileTimeValue defaultvalue;

                if (IsShowingSubTypes)
                {
                    // In subtype mode the picked choice must be a SubTypeChoice, or the 'as' cast
                    // gives null and Activate throws. Its default value and, further down, its
                    // ValueBoxSettings shape the new IO box.
                    subtypechoice = choice as SubTypeChoice;
                    subtypechoice.Activate();
                    defaultvalue = subtypechoice.DefaultValue;
                }
                else
                {
                    //IOBox's DefaultValue
                    defaultvalue = Defaults.ValueOrDefault(choice, null);
                    // Types missing from Defaults get a null default. The type choice goes into
                    // SymbolReference here, so that IOBoxTypeIsClosed and IOBoxTypeReference below
                    // see it.
                    AddChoice(SymbolReference, choice);
                }

                // The typed text becomes the IO box name only under the prefix rule explained at
                // textIsTypedInIfAny.
                if (IOBoxTypeIsClosed)
                {
                    var padArgs = PadCreationEventArgs.GetIOBox(
                        Patch,
                        textIsTypedInIfAny ? TextEdit.Text : null,
                        defaultvalue,
                        IOBoxTypeReference,
                        subtypechoice?.ValueBoxSettings);
                    PadCreated?.Invoke(this, padArgs);
                    return true; //dispose
                }
                else
                {
                    // An open type (a generic still missing arguments) is taken back out of the
                    // reference, and the browser stays open.
                    SymbolReference.RemoveChoice(choice);
                    return false; //don't dispose 
                }

            }

            // Choices for pads, IO boxes and pins. Pin creators count here only while the
            // reference is still empty, so they cannot be confused with a half-built node
            // reference.
            if (k.HasFlag(ElementKind.IOBox) || (k.HasFlag(ElementKind.PinCreator) && NodeReference.Choices.None()))
            {
                m.Focus(TextEdit);

                // A caller-supplied IO box handler takes over completely. Without one, the browser
                // enters IO box mode and lists the types from Defaults.
                if (choice == IOBoxChoice)
                {
                    if (IoboxClicked != null)
                    {
                        IoboxClicked(this, EventArgs.Empty);
                        return true;
                    }
                    IsCreatingIOBox = true;
                    UpdateMadeChoices();
                    ReloadSymbols();
                }
                else if (k == ElementKind.PadNode)
                {
                    // A new pad is named by the typed text when it passes the prefix rule,
                    // otherwise it gets a null name.
                    PadCreated?.Invoke(this, PadCreationEventArgs.GetPad(
                            textIsTypedInIfAny ? TextEdit.Text : null,
                            Patch));
                }
                else if (k.HasFlag(ElementKind.PinCreator) && NodeReference.Choices.None())
                {
                    // Unlike pads, a pin falls back to the choice label when no usable text was
                    // typed, and its kind decides whether it becomes an input or an output.
                    PadCreated?.Invoke(this, PadCreationEventArgs.GetPin(
                            Patch,
                            textIsTypedInIfAny ? TextEdit.Text : choice.Label.AsOne,
                            k));
                }
                else
                {
                    // Any other choice here copies its label into the text box. A pad is raised
                    // only when that label is a valid identifier (spaces allowed). Otherwise
                    // nothing is created, but the choice still counts as handled.
                    TextEdit.Text = choice.Label;
                    if (UserInputParsing.IsValidIdentifierWithSpaces(TextEdit.Text, false))
                        PadCreated?.Invoke(this, PadCreationEventArgs.GetPad(
                            TextEdit.Text,
                            Patch));
                }
                return true;
            }

            // Region creators, plain nodes, the "Node" entry and new definitions all become a
            // kind-only Choice in NodeReference, followed by ApplicationCreated. The name comes
            // from the typed text or else the label, so typing "Foo" and picking "Operation"
            // passes the name Foo.
            if (k.HasFlag(ElementKind.RegionCreator) || k == ElementKind.Node
                || k.HasFlag(NewProcessApplicationKind) || k.HasFlag(ElementKind.NewNode))
            {
                NodeReference.AddChoice(new Choice(k));
                ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch, textIsTypedInIfAny ? TextEdit.Text : choice.Label.AsOne));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancelling a made choice also leaves the Boolean subtype step, so the list goes back to
        /// the type choices.
        /// </summary>
        protected override void CancelMadeChoice(ChoiceButton choiceButton)
        {
            IsShowingSubTypes = false;
            base.CancelMadeChoice(choiceButton);
        }

        /// <summary>
        /// OK clicked with text but no filter type, no IO box mode and no made choices creates a
        /// comment from the text, but only while focus is on the text edit or the OK button. A call
        /// with a null sender skips this path.
        /// </summary>
        protected override void OK(object sender)
        {
            if (sender != null && FilteredType == null)
            {
                if (!IsCreatingIOBox && ListBoxOfMadeChoices.Items.None())
                {
                    if (m.focusedArea == TextEdit || m.focusedArea == OKButton)
                    {
                        var txt = TextEdit.Text;
                        // Text whose trimmed form parses as an absolute http or https URI is
                        // trimmed and flagged as a URL. Any other text is passed exactly as typed,
                        // spaces included.
                        var isUrl = txt.Trim() is var s && Uri.TryCreate(s, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
                        if (isUrl)
                        {
                            txt = txt.Trim();
                        }
                        PadCreated?.Invoke(this, PadCreationEventArgs.GetComment(Patch, txt, isUrl));
                        return;
                    }
                }
            }

            // Linker options are used here, so auto-creation is based on the same candidates the
            // final build would see.
            var resolver = GetResolver(ScopeMode, NodeReference);
            var matchingNodes = resolver.GetExactCandidates(NodeReference, ResolveOptions.ForLinker, null);

            // A reference with a name is created on an OK click, or when exactly one overload
            // matches and no decision is left open. Under the Node and ProcessAppLike strategies,
            // remaining pin choices do not count as open. So one match with only pin choices left
            // is created at once.
            if (!SymbolReference.Name.IsDefaultOrEmpty)
            {
                // Create it if the user clicked OK
                // Create it also if there is just one overload which takes no pins and no ListBoxOfChoices have been made
                if (sender == OKButton || (matchingNodes.One() && ((NodeReference.OverloadStrategy == OverloadStrategy.Node || NodeReference.OverloadStrategy == OverloadStrategy.ProcessAppLike)
                    ? ListBoxOfChoices.Items.Where(a => !(a.Choice is PinReference)).None()
                    : ListBoxOfChoices.Items.None())))
                {
                    DoCreateApplication();
                    return;
                }
            }

            // Otherwise proceed if there is something to choose
            if (ListBoxOfChoices.Items.Any() && matchingNodes.Many())
            {
                // With several matches and entries to pick from, keyboard focus moves to the first
                // entry. In all other cases OK does nothing more.
                m.Focus(ListBoxOfChoices.Items.First());
                return;
            }
        }

        protected override void Escape()
        {
            if (IsShowingSubTypes)
            {
                // Removes the last choice, normally the Boolean type that started the subtype
                // step, before the normal escape. Enumerable.Last throws on an empty sequence, so
                // at least one choice must be present in this mode.
                SymbolReference.RemoveChoice(SymbolReference.Choices.Last());
                base.Escape();
                return;
            }

            base.Escape();
        }

        /// <summary>
        /// Resolves the reference against the current scope mode. On success the reference is
        /// synced to the found symbol and normalized, and then raised together with that
        /// definition. A failed resolution raises nothing, and the browser stays as it is.
        /// </summary>
        private void DoCreateApplication()
        {
            var resolver = GetResolver(ScopeMode, NodeReference);
            var result = resolver.ResolveNode(NodeReference);
            if (result.Success)
            {
                NodeReference.SyncToSymbol(result.ResolvedSymbol, result.FoundVia);
                NodeRefHelpers.NormalizeNodeReferenceOnCreation(NodeReference, result.ResolvedSymbol);
                ApplicationCreated?.Invoke(this, new ReferenceEventArgs(NodeReference, Patch, definition: result.ResolvedSymbol));
            }
        }

        /// <summary>
        /// Offers the keys of Defaults, so adding an entry there is enough to list a new IO box
        /// type.
        /// </summary>
        IEnumerable<IChoice> IOBoxTypes()
        {
            return Defaults.Keys;
        }

        /// <summary>
        /// New instances on each call. Toggle carries no default value, while Bang and Press
        /// default to "false".
        /// </summary>
        IEnumerable<IChoice> YieldBooleanSubTypeChoices()
        {
            yield return new SubTypeChoice("buttonmode", ButtonModeEnum.Toggle, "Toggle", null, VolatileIOBoxConfigFlag.Toggle);
            yield return new SubTypeChoice("buttonmode", ButtonModeEnum.Bang, "Bang", new Model.CompileTimeValue("false"), VolatileIOBoxConfigFlag.Bang);
            yield return new SubTypeChoice("buttonmode", ButtonModeEnum.Press, "Press", new Model.CompileTimeValue("false"), VolatileIOBoxConfigFlag.Press);
        }

        #region UpdateResults
        /// <summary>
        /// Lazily builds the lists shown to the user, in display order. Being an iterator, its body
        /// (including the indicator reset) runs only when enumeration starts. IsVisibleInHere then
        /// sets indicators again as the lazy filters run, so an indicator reflects only the symbols
        /// checked so far.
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

            // In IO box mode, an open type shows only the type list and the subtype step shows
            // only the subtype list. A closed type without subtypes falls through to the normal
            // node listing.
            if (IsCreatingIOBox)
            {
                if (!IOBoxTypeIsClosed)
                {
                    yield return new Decision(IOBoxTypes());
                    yield break;
                }

                if (IsShowingSubTypes)
                {
                    yield return new Decision(YieldBooleanSubTypeChoices());
                    yield break;
                }
            }

            // Empty text matches every item, null ones included. Otherwise the test is a
            // case-insensitive substring check and null items fail it. Text "add" matches "Add
            // (Value)".
            Func<string, bool> matcher = (string item) => substring == "" || (item?.Contains(substring, StringComparison.OrdinalIgnoreCase) ?? false);


            // In New mode only the creation entries and the special category list are built, and
            // the whole operation and node section below is skipped.
            var showOperationAndAlike = !IsInNewMode;
            if (NodeReference.Choices.None())
            {
                // Creation entries appear in New mode, or as soon as any text is typed, so typing
                // a name offers Pad, Node and similar entries under that name.
                if (IsInNewMode || substring != "")
                    yield return GetNewChoices(substring, matcher, IsInNewMode);

                if (!IsInNewMode)
                {
                    // The "New" entry itself appears only while nothing is typed.
                    if (string.IsNullOrEmpty(substring))
                        yield return new Decision<IChoice>(new[] { NewChoice });

                    // A missing patch symbol falls back to the dummy patch symbol, so the
                    // description lookup below still works.
                    if (Patch.IsDataflow)
                    {
                        var pd = (Patch.GetSymbol() as IPatchSymbol ?? Dummy.PatchSymbol).PatchDescription;
                        var newChoices = new List<IChoice>();

                        if (AllowPins)
                        {
                            // Offer all pins as label sugar
                            foreach (var inletoutlet in pd.Children.OfType<IPin>())
                            {
                                // Pins that are visible only inside the patch are skipped.
                                if (inletoutlet.Visibility == PinVisibility.OnlyInPatch)
                                    continue;
                                newChoices.Add(new Choice(inletoutlet.Kind, inletoutlet.Name));
                            }
                        }
                        newChoices.Add(IOBoxChoice);

                        // An entry is kept when its label or any of its tags matches the text.
                        yield return new Decision<IChoice>(newChoices.Where(c => matcher(c.Label.AsOne) || c.Tags.Any(matcher)));
                    }

                    if (Patch.MasterPatch != null)
                    {
                        // Named slots of the master patch are offered as pad choices. Unnamed
                        // slots never appear.
                        yield return new Decision<Choice>(Patch.MasterPatch.Slots.Where(p => !string.IsNullOrEmpty(p.Name)).Where(f => matcher(f.Name)).Select(f => new Choice(ElementKind.Pad, f.Name)));
                    }
                }
            }

            if (showOperationAndAlike)
            {
                // Built from the current scope mode and reference, so it changes when foreign
                // symbols are turned on or a package is picked.
                var resolver = GetResolver(ScopeMode, NodeReference);
                var scope = resolver.Scope;

                // A type parameter with exactly one constraint stands for that constraint's sink
                // type. Otherwise the filtered type itself is used if it is concrete. Anything
                // else gives null. The type-parameter test reads FilteredType, not the argument.
                IConcreteTypeSymbol GetFilteredConcreteType(ITypeSymbol t)
                {
                    if (FilteredType is ITypeParameterSymbol typeParameter && typeParameter.TypeConstraints.Length == 1)
                        return typeParameter.TypeConstraints[0].SinkType as IConcreteTypeSymbol;
                    return t as IConcreteTypeSymbol;
                }

                // The first category that is a type reference decides the result and gives that
                // type's definition. Other categories gather candidate defining types, and a
                // second candidate makes the result null even when it names the same type. The
                // dynamic cast picks the GetCandidates overload at run time from the category's
                // actual type.
                IConcreteTypeSymbol GetCategoryDefiningType()
                {
                    IConcreteTypeSymbol definingType = null;
                    foreach (var category in NodeReference.Categories)
                    {
                        if (category is ITypeSymbolReference typeReference)
                        {
                            var type = typeReference.Resolve(resolver, true, false).ResolvedSymbol as IConcreteTypeSymbol;
                            return type?.Definition ?? type;
                        }

                        foreach (dynamic candidate in (IEnumerable)resolver.GetCandidates((dynamic)category))
                        {
                            var candidateType = candidate.TryGetCategoryDefiningType(resolver);
                            if (definingType != null)
                                return null;
                            definingType = candidateType;
                        }
                    }
                    return definingType;
                }

                // With a type filter and an empty reference, the first list offers "Connectable
                // Nodes" and, if the filtered type resolves, "By Type: <name>". Activating the
                // latter yields a category reference to that type's name.
                if (FilteredType != null && !IsInNewMode && !IsInConnectableNodesMode && NodeReference.Choices.None())
                {
                    var specialChoiceList = new List<IChoice>();
                    specialChoiceList.Add(ConnectableNodesChoice);

                    var ct = GetFilteredConcreteType(FilteredType);
                    if (ct != null)
                    {
                        // An instance falls back to its definition where one exists.
                        ct = ct.Definition ?? ct;
                        var typeRef = resolver.ResolveType(ReferenceToSymbol.ToTypeReference(ct, resolver), true, false);
                        if (typeRef.Success)
                            specialChoiceList.Add(new ActivateableChoice(unchecked((ElementKind)2147483648L), @$"By Type: {ct.Name}", "   ", _ => new CategoryReference(ct.Name, true, ct.Kind).YieldReturn()));
                    }
                    yield return new Decision<IChoice>(specialChoiceList);
                }

                var adaptiveResolver = this.Document.GetDocSymbols().AdaptiveResolver;

                // A named reference means the user already picked a node name. What follows only
                // resolves ambiguity between categories and overloads.
                var nameRef = NodeReference.Name;

                if (!nameRef.IsDefaultOrEmpty)
                {
                    // Candidates are found with node-browser options that depend on NodeCreation,
                    // and each is wrapped as a successful resolve result.
                    var matchingNodes = resolver.GetExactCandidates(NodeReference, ResolveOptions.ForNodeBrowser(NodeCreation), null).Select((x) => (ResolveResult<INodeDefinitionSymbol>)ResolveResult<INodeDefinitionSymbol>.FromSuccess(x.Item1, x.Item2, false));

                    // Zero or one match needs no further choice, so this branch yields nothing
                    // then.
                    if (matchingNodes.Many())
                    {
                        var cats = matchingNodes.Select(s => s.ResolvedSymbol.ParentCategory.Category).Distinct().ToList();

                        //part two: add the node categories (just in case there are multiple and only one contains the node)
                        var categories = new List<CategoryReference>();
                        if (cats.Many())
                        {
                            // Keeps only categories holding at least one matching node that is
                            // visible under the current filters.
                            var exactCategories = cats.Where((p) => matchingNodes.Where(n => n.ResolvedSymbol.ParentCategory.Category == p).Where(x => IsVisibleInHere(x.ResolvedSymbol)).Any());
                            bool oneEntryOverridesBrowser = false;

                            // During node creation the refined categories go into a scratch list
                            // first. If exactly one remains, it is added on its own and no
                            // category list is shown.
                            if (NodeCreation)
                            {
                                // It is necessary to yield this category ref as otherwise node browser overrides will not work correctly
                                var l = new List<CategoryReference>();
                                RefineCategories(resolver, l, exactCategories);

                                // If there is only this category remaining (through the override node browser) we don't need to offer it to the user
                                if (l.Count == 1)
                                {
                                    NodeReference.AddChoice(l[0]);
                                    oneEntryOverridesBrowser = true;
                                }
                            }

                            // If one entry overrides the browser, do NOT offer pins here as we know that we are gonna create a regular node afterwards
                            if (!oneEntryOverridesBrowser)
                            {
                                // Otherwise show categories for selection
                                RefineCategories(resolver, categories, exactCategories);
                                // Categories are filtered by the typed text and shown without
                                // duplicates.
                                yield return new Decision(ReferenceDecisions.FilterByString(categories, substring, matcher).Distinct());
                            }
                        }
                        else
                        {
                            //part three: pick overloads if everything else failed
                            // leave pins that any overload needs
                            var matchingNodesVisible = matchingNodes.Where(n => IsVisibleInHere(n.ResolvedSymbol)).ToList();

                            // Auto-create if only one node matches and no overloads exist
                            bool nodeChoiceAdded = false;
                            // All matches share one category, so the choice is between overloads.
                            // During creation, one visible node with exactly one signature choice
                            // gets that signature added at once.
                            if (NodeCreation && matchingNodesVisible.Count == 1)
                            {
                                var nodeChoices = GetNodeChoicesForOverloads(matchingNodes, matchingNodesVisible, resolver, NodeReference.OverloadStrategy);

                                if (nodeChoices.One())
                                {
                                    NodeReference.AddChoice(nodeChoices.Single());
                                    nodeChoiceAdded = true;
                                }
                            }

                            if (!nodeChoiceAdded)
                            {
                                // The strategy is set only while no pin has been chosen yet. The
                                // setting picks ProcessAppLike (choose pins one by one) or Viewer
                                // (choose whole signatures).
                                if (NodeReference.Pins.None())
                                {
                                    // Setting this makes only sense the first time we discover the need to overload it, as it will be set higher up otherwise
                                    NodeReference.OverloadStrategy = VL.UI.Core.SettingsManager.Settings.NodeBrowserEnablePinChoices.Value ? OverloadStrategy.ProcessAppLike : OverloadStrategy.Viewer;
                                }

                                // The Node strategy is treated as ProcessAppLike from here on, so
                                // it also lists pin choices.
                                if (NodeReference.OverloadStrategy == OverloadStrategy.Node)
                                    NodeReference.OverloadStrategy = OverloadStrategy.ProcessAppLike;

                                switch (NodeReference.OverloadStrategy)
                                {
                                    // Lists the pins that still tell overloads apart and leaves
                                    // out the ones already chosen.
                                    case OverloadStrategy.ProcessAppLike:
                                        yield return new Decision(GetPinChoicesForOverloads(matchingNodes, matchingNodesVisible, resolver, NodeReference.OverloadStrategy, NodeReference.Pins));
                                        break;
                                    default:
                                        // Other strategies list whole signatures, and only until a
                                        // signature has been chosen.
                                        if (NodeReference.Signature == null)
                                        {
                                            yield return new Decision(GetNodeChoicesForOverloads(matchingNodes, matchingNodesVisible, resolver, NodeReference.OverloadStrategy).ToList());
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (FilteredType != null && IsInConnectableNodesMode)
                {
                    // Connectable mode: lists every node that can connect to the filtered source
                    // or sink type, found by name or by category full name.
                    var query = ConnectableNodeQuery.Create(Document.GetDocSymbols(), FilteredSourceType, FilteredSinkType);

                    var symbols = scope.GetSymbols<INodeDefinitionSymbol>(null, false, false, matcher)
                        .Where(r => matcher(r.ResolvedSymbol.Name.FullName) || matcher(r.ResolvedSymbol.ParentCategory.Category.FullName));
                    // childsOnly is false here, so matching nodes in nested categories are listed
                    // as well.
                    var nodes = Filter(symbols, NodeReference, true, false).Memoize();

                    // Adaptive nodes grouped by name. isImplementationOfAdaptive hides a node when
                    // it implements an adaptive node of the same name, so only the adaptive one is
                    // listed.
                    var adaptives = nodes.Where(n => n.IsAdaptiveLeave).ToLookup(a => a.Name);
                    bool isImplementationOfAdaptive(ILookup<NameAndVersion, INodeDefinitionSymbol> adaptives, INodeDefinitionSymbol node)
                    {
                        foreach (var adaptive in adaptives[node.Name])
                        {
                            if (adaptiveResolver.IsImplementationOfAdaptive(node, adaptive))
                                return true;
                        }
                        return false;
                    }

                    // Each connectable node is shown as "Name [Category.Full.Name]", with the
                    // query's weight. Activating it yields its full category plus the node choice.
                    var results = nodes.Select(n => (result: query.GetResult(n, false), name: $"{n.Name} [{n.ParentCategory.Category.FullName}]"))
                               .Where((x) => x.result.canConnect && !isImplementationOfAdaptive(adaptives, x.result.node))
                               .Select(x =>
                               {
                                   var n = x.result.node;
                                   var c = new ActivateableChoice(KindForNewNodeChoice(n), new NameAndVersion(x.name), x.name, a => new IChoice[]
                                       {
                                            new FullNameCategoryReference(n.ParentCategory.Category.FullName),
                                            new Choice(a.Kind, n.Name),
                                       })
                                   {
                                       Weight = x.result.weight
                                   };

                                   var builder = new TextSpanBuilder();
                                   builder.Add(new TextSpan(n.Name, default));
                                   builder.Add(new TextSpan((" [" + n.ParentCategory.Category.FullName + "]"), TextSpanIdea.Type));

                                   c.SetLabel(builder.ToTextSpan());

                                   return c;
                               });

                    yield return new Decision(results);
                    // Ends the decisions here, so neither sticky application kinds nor special
                    // category choices are offered in this mode.
                    yield break;
                }
                else
                {
                    // Note: regarding smells, we could better do the filtering at hidden resolveNodes, but currently this is less
                    // performance critical than the pin adding because there is no "fancy" group overloading combinatorics needed (like for the pins).
                    // Having it here allows to really show also nodes in Asterisks (which would be filtered out inside resolver).
                    var categories = FilterCategories(scope.GetCategories(substring, true, matcher), NodeReference, substring == "").Memoize();
                    var allNodes = scope.GetSymbols<INodeDefinitionSymbol>(substring, true, false, matcher).Memoize();
                    var nodes = Filter(allNodes, NodeReference, true, substring == "").Memoize();

                    // Add the implementations of adaptive nodes that are not yet known as such
                    var adaptives = nodes.Where(n => n.IsAdaptiveLeave);
                    // For every adaptive node, other nodes with the same name that the adaptive
                    // resolver does not count as its implementation. They are listed with their
                    // category so they can be picked explicitly.
                    var adaptives_dfst = adaptives.SelectMany(a => nodes.Where(n => n.Name == a.Name && !n.IsAdaptiveLeave && !adaptiveResolver.IsImplementationOfAdaptive(n, a)));

                    // List order: categories, nodes, nodes of related types, then the extra
                    // adaptive-named nodes. AddSuperNodes gets addT false, AllowSinks for super
                    // types and AllowSources for sub types, starting from the type that defines
                    // the current category.
                    IEnumerable<IChoice> choices = categories.Select(c => (IChoice)c.GetCategoryReference(resolver, false, false))
                        .Concat(nodes.Select(node => (IChoice)new Choice(KindForNewNodeChoice(node), node.Name) { Favor = node.FavorInNodeBrowser }))
                        .Concat(AddSuperNodeChoices(AddSuperNodes(resolver, allNodes, GetCategoryDefiningType(), false, AllowSinks, AllowSources)))
                        .Concat(adaptives_dfst.Select(n =>
                        {
                            // Activating it yields the full category and the node name, so the
                            // pick lands on exactly this category.
                            var c = new ActivateableChoice(KindForNewNodeChoice(n), new NameAndVersion(n.Name + " [" + n.ParentCategory.Category.Name + "]"), n.Name + " " + n.ParentCategory, a => new IChoice[]
                            {
                                new FullNameCategoryReference(n.ParentCategory.Category.FullName), 
                                new Choice(a.Kind, n.Name)
                            } );
                            return c;
                        }));
                    // Merges entries with equal text. See MyDistinct for how their kinds are
                    // combined.
                    choices = MyDistinct(choices, false).Memoize();

                    // Assembly choices appear only at the top level, and only while foreign
                    // symbols are included.
                    if (NodeReference.Choices.None())
                    {
                        var assemblyChoices = new List<IChoice>();
                        if (IncludeForeign_)
                            AddAssemblyChoices(Patch.Document, assemblyChoices);
                        choices = choices.Concat(ReferenceDecisions.FilterByString(assemblyChoices, substring, matcher)).Memoize();
                    }

                    yield return new Decision(choices);

                    var nugets = Session.RelevantNugets;
                    // NuGet packages appear at the top level, or whenever text is typed.
                    if (NodeReference.Choices.None() || substring.Length > 0)
                    {
                        yield return new Decision(nugets.Select(n => new NugetChoice(n)).Where(x =>
                        {
                            var matches = matcher(x.Label.AsOne) || x.Tags.Any(matcher);
                            // A label containing "Obsolete" is hidden unless the Legacy flag is
                            // on, even when it matches the text.
                            if (!IncludeLegacy.Value && x.Label.AsOne.Contains("Obsolete", StringComparison.OrdinalIgnoreCase))
                                return false;
                            return matches;
                        }));
                    }
                }

                // While no choice is fixed, a node resolving to several application kinds offers
                // one sticky choice per kind. SingleOrDefault throws if more than one choice is
                // fixed, so at most one may be.
                if (NodeReference.Choices.SingleOrDefault(c => c.Fixed) == null)
                {
                    var ss = resolver.ResolveNode(NodeReference).ResolvedSymbol;
                    if (ss != null && ss.ApplicationKinds.Many())
                    {
                        yield return new Decision<Choice>(ss.ApplicationKinds.Select(k => NodeRefHelpers.GetStickyChoice(k)));
                    }
                }
            }

            // Appended last in every path that does not return early. GetSpecialCategoryChoices
            // yields no items, so this decision is empty.
            yield return new Decision<Choice>(GetSpecialCategoryChoices());
        }

        
        /// <summary>
        /// Filters categories based on visibility and kind and name
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="nodeRef"></param>
        /// <param name="childsOnly"></param>
        /// <returns></returns>
        public IEnumerable<Category> FilterCategories(IEnumerable<ResolveResult<CategoryAndSmell>> symbols, ChoiceBasedNodeReference nodeRef, bool childsOnly)
        {
            // A category is kept when it matches the reference's categories (foreign origin and
            // childsOnly taken into account) and its smell passes the visibility filters.
            foreach (var r in symbols)
            {
                var c = r.ResolvedSymbol;

                if (ReferenceDecisions.CategoriesMatch(nodeRef, c, r.FoundVia.IsForeign, childsOnly, true)
                    && IsVisibleInHere(c.Smell))
                {
                    yield return (Category)c;
                }
            }
        }

        /// <summary>
        /// Filters nodes and categories/packages based on current fixed kind (if any), current smell visibility and current 
        /// string-based filtering
        /// </summary>
        /// <param name="symbols"></param>
        /// <param name="nodeRef"></param>
        /// <param name="isDataflow"></param>
        /// <param name="childsOnly"></param>
        /// <returns></returns>
        public IEnumerable<T> Filter<T>(IEnumerable<ResolveResult<T>> symbols, ChoiceBasedNodeReference nodeRef, bool isDataflow, bool childsOnly) where T : class, ICategorizableSymbol
        {
            //If we have a fixed NodeKind (app, core version)
            //only list the ones of the same kind

            foreach (var r in symbols)
            {
                // A symbol must match the reference's categories and be visible. Symbols that are
                // neither a CategoryAndSmell nor a node definition are dropped, even when they
                // match.
                var s = r.ResolvedSymbol;

                if (ReferenceDecisions.CategoriesMatch(nodeRef, s, r.FoundVia.IsForeign, childsOnly, true)
                    && IsVisibleInHere(s))
                {
                    if (s is CategoryAndSmell)
                        yield return s;
                    else
                    {
                        if (s is INodeDefinitionSymbol n)
                        {
                            // Outside dataflow patches only definitions are listed.
                            if (!isDataflow && !s.Kind.IsAnyDefinition())
                                continue;

                            // With a fixed choice, a node is kept only if one of its application
                            // kinds has the same sticky choice type. SingleOrDefault throws when
                            // more than one choice is fixed.
                            var fixedChoice = nodeRef.Choices.Where(c => c.Fixed).SingleOrDefault();
                            if (fixedChoice == null)
                                yield return s;
                            else
                            {
                                var stickyChoiceType = fixedChoice.Kind.ToStickyChoiceType();
                                if (n.ApplicationKinds.Any(k => stickyChoiceType == k.ToStickyChoiceType()))
                                    yield return s;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get an appropriate kind flag for new node choices.
        /// </summary>
        private static ElementKind KindForNewNodeChoice(INodeDefinitionSymbol n)
        {
            // Clears two bookkeeping flags. Kinds that are not definitions gain both app and core
            // application flags. Such a kind is not a process app and not branchable, so the step
            // below also adds viewer application.
            var kind = n.Kind & ~(ElementKind.NodeFromResolvedImplementation | ElementKind.IgnoreForCachingOperations);
            if (!kind.IsAnyDefinition())
            {
                kind |= ElementKind.NodeAppApplication | ElementKind.NodeCoreApplication;
            }

            // In case we are an operation with bells and whistles, support its application kinds too
            if (kind.HasFlagFast(ElementKind.NodeAppApplication) && !kind.IsAnyProcessApp() && !kind.HasFlagFast(ElementKind.Branchable))
            {
                kind |= ElementKind.NodeViewerApplication; // remote and recording app is not yet support.
            }

            return kind;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that hides the smell lights its
        /// button's indicator and returns. A symbol that is both advanced and experimental lights
        /// only the Advanced indicator while both filters are off.
        /// </summary>
        protected bool IsVisibleInHere(SymbolSmell smell)
        {
            if (!IncludeStd.Value && (smell & Mask) == 0)
            {
                IncludeStdButton.Indicator = true;
                return false;
            }
            if (!IncludeAdvanced.Value && SymbolSmellHelpers.IsAdvanced(smell))
            {
                IncludeAdvancedButton.Indicator = true;
                return false;
            }
            if (!IncludeExperimental.Value && SymbolSmellHelpers.IsExperimental(smell))
            {
                IncludeExperimentalButton.Indicator = true;
                return false;
            }
            if (!IncludeLegacy.Value && SymbolSmellHelpers.IsLegacy(smell))
            {
                IncludeLegacyButton.Indicator = true;
                return false;
            }
            if (!IncludeInternal.Value && SymbolSmellHelpers.IsInternal(smell))
            {
                IncludeInternalButton.Indicator = true;
                return false;
            }
            if (!IncludeForeign_ && SymbolSmellHelpers.IsForeign(smell))
            {
                IncludeForeignButton.Indicator = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks and order as IsVisibleInHere, but it sets no indicators, so it leaves the
        /// buttons as they are.
        /// </summary>
        protected bool IsOfAcceptableSmell(SymbolSmell smell)
        {
            if (!IncludeStd.Value && (smell & Mask) == 0)
                return false;
            if (!IncludeAdvanced.Value && SymbolSmellHelpers.IsAdvanced(smell))
                return false;
            if (!IncludeExperimental.Value && SymbolSmellHelpers.IsExperimental(smell))
                return false;
            if (!IncludeLegacy.Value && SymbolSmellHelpers.IsLegacy(smell))
                return false;
            if (!IncludeInternal.Value && SymbolSmellHelpers.IsInternal(smell))
                return false;
            if (!IncludeForeign_ && SymbolSmellHelpers.IsForeign(smell))
                return false;
            return true;
        }

        protected override bool IsVisibleInHere(ICategorizableSymbol s)
        {
            // A symbol without a parent category is never visible, whatever its smell.
            if (s.ParentCategory.Category == null)
                return false;
            return IsVisibleInHere(s.Smell);
        }

        /// <summary>
        /// Add spread etc.
        /// </summary>
        private IEnumerable<Choice> AddSuperNodeChoices(IEnumerable<(INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool)> superTypeNodes)
        {
            // Each tuple holds the node, the related type it came from, its depth and whether it
            // is an operation of that type. Activating an entry yields the node choice plus its
            // full category, and ToBeRemoved is set to the reference's current categories.
            return superTypeNodes.Select(node =>
            {
                var cat = node.Item1.ParentCategory.Category;

                var nodeChoice = new Choice(KindForNewNodeChoice(node.Item1), node.Item1.Name)
                {
                    Favor = node.Item1.FavorInNodeBrowser,
                };

                // The depth is zero-padded to four digits, so sorting the key as text orders
                // entries by depth. Depth 3 gives "||0003||..." and sorts before depth 101,
                // "||0101||...".
                var fenrolioFormatOrder = $"{node.Item3:D4}";
                var o = new ActivateableChoice(KindForNewNodeChoice(node.Item1), node.Item1.Name, $"||{fenrolioFormatOrder}||{cat.Name}||{node.Item1.Name}", _ =>
                {
                    return cat != null
                    ? new IChoice[]
                    {
                        nodeChoice, new FullNameCategoryReference(cat.FullName)
                    }
                    : new[] { nodeChoice };
                })
                {
                    Favor = node.Item1.FavorInNodeBrowser,
                    ToBeRemoved = NodeReference.Categories,
                };

                var builder = new TextSpanBuilder();
                builder.Add(new TextSpan(node.Item1.Name, default));
                builder.Add(new TextSpan((" [" + cat.Name + "]"), TextSpanIdea.Type));

                o.SetLabel(builder.ToTextSpan());


                // Keeps the whole tuple on the choice.
                o.Symbol = node;
                return o;
            });
        }

        /// <summary>
        /// Collects the nodes of the super types and sub types of the given concrete type.
        /// </summary>
        /// <param name="resolver"></param>
        /// <param name="nodesForSubstring"></param>
        /// <param name="t"></param>
        /// <param name="addT"></param>
        /// <param name="addSuperTs"></param>
        /// <param name="addSubTs"></param>
        /// <returns> Only visible nodes </returns>
        IEnumerable<(INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool)> AddSuperNodes(Resolver resolver, IBuffer<ResolveResult<INodeDefinitionSymbol>> nodesForSubstring, IConcreteTypeSymbol t, bool addT, bool addSuperTs, bool addSubTs)
        {
            // Only add supernodes if we are looking for generic nodes or the actual type as generic parameter
            if (NodeReference.Categories.All(c => c is CategoryReference) && t != null && !t.IsStatic)
            {
                // Maps each related type to its depth. RegisterSuperType adds 100 for object and
                // disposable types to push them to the end. A first registration recurses into the
                // type's own super types at depth+1, while a repeat only keeps the larger depth.
                // With t deriving from A and A from object: A gets 1 and object gets 2+100 = 102.
                Dictionary<IConcreteTypeSymbol, int> extraTypes = new Dictionary<IConcreteTypeSymbol, int>();

                void RegisterSuperType(IConcreteTypeSymbol superT, int l)
                {
                    if (superT.IsObject() || superT.IsDisposable())
                        l += 100;

                    if (extraTypes.TryAdd(superT, l))
                    {
                        foreach (var superSuperT in superT.DirectSuperTypes)
                            RegisterSuperType(superSuperT, l + 1);
                        return;
                    }

                    extraTypes[superT] = Math.Max(extraTypes[superT], l);
                }

                if (addT)
                {
                    extraTypes.Add(t, 0);
                }

                if (addSuperTs)
                {
                    foreach (var superT in t.DirectSuperTypes)
                    {
                        // Exclude number types from the direct super types
                        if (!superT.Kind.IsANumber())
                        {
                            // Number types are skipped among the direct super types only. Deeper
                            // registrations do not check for numbers.
                            RegisterSuperType(superT, 1);
                        }
                    }
                }
                
                if (addSubTs)
                {
                    var supertypes_ = resolver.Scope.GetSymbols<IConcreteTypeSymbol>().ToArray();

                    // Finds types whose direct super type (or its definition) equals super. Spread
                    // types keep the depth, others add 2. Recursion runs before TryAdd, and the
                    // first depth stored for a type wins. Starting at 1, a non-spread subtype gets
                    // 3 and its own non-spread subtype 5.
                    void AddAdaptiveLikeTypesRecursively(IConcreteTypeSymbol super, int l)
                    {
                        foreach (var supertype in supertypes_.Where(s => s.ResolvedSymbol.DirectSuperTypes.Any(x => (x.Definition ?? x).Equals(super))).ToArray())
                        {
                            var weight = supertype.ResolvedSymbol.IsSpread() ? l : l + 2;
                            AddAdaptiveLikeTypesRecursively(supertype.ResolvedSymbol, weight);
                            extraTypes.TryAdd(supertype.ResolvedSymbol, weight);
                        }
                    }

                    AddAdaptiveLikeTypesRecursively(t.Definition ?? t, 1);
                }

                // lookup structure that speeds up name look up

                var nodesByName = nodesForSubstring.Where(x => IsVisibleInHere(x.ResolvedSymbol)).ToLookup(x => x.ResolvedSymbol.ParentCategory.Category);

                // The lookup above is keyed by parent category, not by name, and holds only
                // visible nodes. superNodes is keyed by name and category, so a node reachable
                // through several types keeps the first entry added.
                Dictionary<(NameAndVersion, Category), (INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool)> superNodes = new Dictionary<(NameAndVersion, Category), (INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool)>();

                foreach (var pair in extraTypes)
                {
                    var super = pair.Key;
                    var depth = pair.Value;
                    bool addOperations = true;
                    bool addNodes = true;

                    if (addOperations)
                    {
                        // An operation of a related type is offered only if a visible node of the
                        // same name exists in the same category in the current results.
                        foreach (var o in super.OperationDefinitions)
                        {
                            if (IsVisibleInHere(o) 
                                // Only operations that also exist in the actual types so we can enable pins etc.
                                && nodesByName[o.ParentCategory.Category].Any(n => n.ResolvedSymbol.Name == o.Name))
                            {
                                superNodes.TryAdd((o.Name, o.ParentCategory.Category), (o, super, depth, true));
                            }
                        }
                    }

                    if (addNodes)
                    {
                        // Offers the visible nodes of the type's default node category, except the
                        // default Create node. For a value type t, NULL, IsAssigned and anything
                        // starting with "CastAs" are also skipped.
                        var nodeCategory = super.DefaultCategoryForNodes.Category;
                        foreach (var r in nodesByName[nodeCategory])
                        {
                            var name = r.ResolvedSymbol.Name;

                            if (name == NameAndVersion.CreateDefault)
                                continue;

                            if (t.IsValueType && ((string)name == "NULL" || (string)name == "IsAssigned" || name.ToString().StartsWith("CastAs")))
                                continue;

                            superNodes.TryAdd((r.ResolvedSymbol.Name, r.ResolvedSymbol.ParentCategory.Category), (r.ResolvedSymbol, super, depth, false));
                        }
                    }
                }

                return superNodes.Values;
            }

            // Nothing is added when any category is not a plain CategoryReference, when no type is
            // given, or when the type is static.
            return Enumerable.Empty<(INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool)>();
        }

        /// <summary>
        /// A pin whose type contains type variables gets the Generic flag. The label reads "Name :
        /// type info". The using block disposes the type-variable collection after the check.
        /// </summary>
        ChoiceButton CreatePinBtn(IPinDefinitionSymbol pin, Scope scope)
        {
            var kind = pin.Kind;
            using (var typeVars = pin.Type.GetAllTypeVars(false))
            {
                if (typeVars.Value.Any())
                {
                    kind |= ElementKind.Generic; // for override choice
                }
                return new ChoiceButton(kind, (TextSpanList)(pin.Name + " : " + pin.Type.GetInfoString(scope)));
            }
        }

        /// <summary>
        /// Priority: a button tooltip string, then type info for type choices, then NuGet package
        /// info, then a resolvable node with its pin list. Anything else hides the tooltip and the
        /// temporary node info.
        /// </summary>
        protected override TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button?.Tooltip is string t)
            {
                return ShowTooltip(interactionArgs.Point, t, interactionArgs.Alignment, true, interactionArgs.MaxWidth);
            }

            if (interactionArgs.Choice is IChoice choice)
            {
                HideTempNodeInfo();
                var s = ShowTypeInfo(choice, interactionArgs, out var typeSymb);
                if (s != null)
                {
                    if (typeSymb is IConcreteTypeSymbol ct)
                    {
                        // Show info
                        HideTempNodeInfo();
                        return ShowTooltip(interactionArgs.Point, s, interactionArgs.Alignment, true, interactionArgs.MaxWidth,
                            view: ct.GetElementInfo());
                    }
                }

                if (choice is NugetChoice nc)
                {
                    var p = nc.Package;
                    var info = PackageHelpers.GetInfoString(p);
                    HideTempNodeInfo();
                    return ShowTooltip(interactionArgs.Point, info, interactionArgs.Alignment, true, interactionArgs.MaxWidth, view: p.Description);
                }

                // Choices of kind NewNode are not resolved and give no node info.
                var n = choice.Kind == ElementKind.NewNode ? null : GetNodeDefinitionForChoiceAsSeenByLinker(choice);
                if (n != null)
                {
                    var scope = GetScope(ScopeMode, NodeReference);

                    TempNodeInfo.Visible = true;
                    TempNodeInfo.Choice = new Choice(n.Kind, n.Name);
                    // Leaves out the "Node Context" input and inserts one null between inputs and
                    // outputs. The selector below turns that null into a null button, which splits
                    // the list.
                    var pins = n.Inputs.Where(p => p.Name != "Node Context")
                        .Concat(EnumerableExtensions.YieldReturn<IPinDefinitionSymbol>(null)).Concat(n.Outputs);
                    TempInfoPins.AssignItems(pins.Select<IPinDefinitionSymbol, ChoiceButton>(pin =>
                    {
                        if (pin is null)
                            return null;
                        return CreatePinBtn(pin, scope);
                    }));

                    s = n.GetInfoString(scope);
                    s = AddInfo(n, s);

                    // An empty info string skips the tooltip and ends in HideTooltip, but the node
                    // name and pin list stay visible.
                    if (s != string.Empty)
                        return ShowTooltip(interactionArgs.Point, s, interactionArgs.Alignment, true, interactionArgs.MaxWidth, view: n.GetElementInfo());
                }

                return HideTooltip();
            }

            HideTempNodeInfo();
            return HideTooltip();
        }

        /// <summary>
        /// Forces node to build in linker-way (not lenient) and returns result
        /// </summary>
        /// <param name="choice"></param>
        /// <returns></returns>
        public INodeDefinitionSymbol GetNodeDefinitionForChoiceAsSeenByLinker(IChoice choice)
        {
            // Applies the hovered choice to a clone (SaveClone) when it is not already part of the
            // reference, so the browser's own reference stays unchanged. The resolver is still
            // built from the real NodeReference. A dummy result means no node.
            var n = NodeReference;
            if (!n.Choices.Contains(choice))
            {
                n = ResolvingHelpers.SaveClone(n);
                AddChoice(n, choice);
            }
            var node = GetResolver(ScopeMode, NodeReference).ResolveNode(n, ResolveOptions.ForLinker).ResolvedSymbol;
            if (node.IsDummy())
                return null;
            return node;
        }

        /// <summary>
        /// Besides hiding the name button, the pin list is emptied so no old pins remain.
        /// </summary>
        void HideTempNodeInfo()
        {
            TempNodeInfo.Visible = false;
            TempInfoPins.AssignItems(Enumerable.Empty<ChoiceButton>());
        }


        #endregion UpdateResults

        /// <summary>
        /// Allows the patch's own pins to be offered as label choices, and Input and Output entries
        /// in GetNewChoices.
        /// </summary>
        public bool AllowPins
        {
            get;
            set;
        }

        /// <summary>
        /// Allows the "Node" entry in GetNewChoices, together with a master patch and text that is
        /// valid as a node name.
        /// </summary>
        public bool AllowNewNode
        {
            get;
            set;
        }

        /// <summary>
        /// Allows the "Frame" entry in GetNewChoices.
        /// </summary>
        public bool AllowOverlay
        {
            get;
            set;
        }

        /// <summary>
        /// Prefers the source type when both are set. Any non-null value switches on the
        /// connectable-node features and blocks the comment path in OK.
        /// </summary>
        public ITypeSymbol FilteredType => FilteredSourceType ?? FilteredSinkType;

        public ITypeSymbol FilteredSourceType
        {
            get;
            set;
        }

        public ITypeSymbol FilteredSinkType
        {
            get;
            set;
        }

        /// <summary>
        /// Inverts the caller's setting by reference and reloads the lists.
        /// </summary>
        protected void specialFolder_Clicked(object sender, ref bool switchableSetting)
        {
            switchableSetting = !switchableSetting;
            ReloadSymbols();
        }

        /// <summary>
        /// Non-Choice entries pass through untouched. A Choice whose key (sort key or ToString) was
        /// already seen is dropped, and its kind is ANDed into the first one: kinds A|B and A leave
        /// A. Since the first object was already yielded, its Kind can narrow later while
        /// enumeration goes on.
        /// </summary>
        IEnumerable<IChoice> MyDistinct(IEnumerable<IChoice> input, bool bySortKey)
        {
            var set = new Dictionary<string, Choice>();
            foreach (var c in input) //we show input first
            {
                var sh = c as Choice;
                if (sh == null)
                {
                    //otherwise we don't know how "strong" these are (e.g. Group-sticky or not)
                    yield return c;
                    continue;
                }

                var s = bySortKey ? c.SortKey : c.ToString();
                if (set.TryGetValue(s, out var existing))
                {
                    existing.Kind &= c.Kind;
                    continue;
                }
                else
                {
                    set.Add(s, sh);
                    yield return sh;
                }
            }
        }

        //special config and navigation section items

        IEnumerable<Choice> GetSpecialCategoryChoices()
        {
            yield break;
        }

        /// <summary>
        /// Builds the creation entries in a fixed order. Group and the two Category entries appear
        /// only in non-dataflow patches, and Frame only with AllowOverlay.
        /// </summary>
        Decision<VL.Model.IChoice> GetNewChoices(string substring, Func<string, bool> matcher, bool showOperationAndAlike)
        {
            // Check if on creating a node in a lib, so there is such a thing as no pad available.
            var p = this.Patch.GetSymbol() as VL.Lang.Symbols.IPatchSymbol ?? Dummy.PatchSymbol;
            var pd = p.PatchDescription;

            var l = new List<IChoice>();
            if (!Patch.IsDataflow)
            {
                l.Add(new Choice(ElementKind.RegionCreator, "Group"));
                l.Add(new Choice(ElementKind.CategoryCategory | ElementKind.AdaptiveTypeCategory, "Category"));
                l.Add(new Choice(ElementKind.CategoryGlobal | ElementKind.AdaptiveTypeCategory, "Category (Global)"));
            }
            if (AllowOverlay)
            {
                l.Add(new Choice(ElementKind.Node, "Frame"));
            }

            // Empty or whitespace text allows every entry. Otherwise the text decides whether it
            // can name a variable (identifier with spaces) or a node (identifier with version).
            bool canBeVariable =   string.IsNullOrWhiteSpace(substring) || UserInputParsing.IsValidIdentifierWithSpaces(substring, false);
            bool canBeNode = string.IsNullOrWhiteSpace(substring) || UserInputParsing.IsValidIdentifierWithVersion(substring, false);
            // Definition entries are offered for non-dataflow patches, or for dataflow patches
            // that support pins and whose PatchTopo is not 18432. The sort keys Z1 to Z5 keep them
            // in this order.
            if (!Patch.IsDataflow || pd.SupportsPins && (long)Patch.PatchTopo != 18432L)// only for operations in the editor, viewing probably also shouldn't show this.
            {
                // Creating definitions requires no type filter and text usable as a node name.
                if (canBeNode && FilteredType == null)
                {
                    l.Add(new Choice(unchecked((ElementKind)(-2161727818721918976L)), "Process", "Z1", description: "Creates a new process definition") { Favor = true });
                    l.Add(new Choice(unchecked((ElementKind)(-2305843004918661120L)), "Operation", "Z2", description: "Creates a new operation definition") { Favor = true });
                    l.Add(new Choice(unchecked((ElementKind)(-2161727818185048064L)), "Class", "Z3", description: "Creates a new class definition") { Favor = true });
                    l.Add(new Choice(unchecked((ElementKind)(-2161727817648177152L)), "Record", "Z4", description: "Creates a new record definition") { Favor = true });
                    l.Add(new Choice(unchecked((ElementKind)(-2161727818713530368L)), "Interface", "Z5", description: "Creates a new interface definition") { Favor = true });
                }
            }

            // Pad and Node need a master patch and are also excluded when PatchTopo is 18432.
            if (Patch.MasterPatch != null
                && (long)Patch.PatchTopo != 18432L) // For now no need to show pads etc features in the compare view
            {
                if (canBeVariable)
                {
                    l.Add(new Choice(ElementKind.PadNode, "Pad", "P!!"));
                }
                if (AllowNewNode && canBeNode)
                {
                    l.Add(new Choice(NewProcessApplicationKind, "Node", "N!!"));
                }
            }

            // Input and Output pins need a dataflow patch that supports pins, AllowPins, a
            // variable-valid name and AllowSources or AllowSinks respectively.
            if (Patch.IsDataflow && AllowPins && pd.SupportsPins)
            {
                if (AllowSources && canBeVariable)
                {
                    l.Add(new Choice(ElementKind.InputPinGroup, "Input", "I!!", description: "Get data into the patch - leads to an input pin on application side.", tags: ImmutableArray.Create("Pin", "Inlet")));
                }
                if (AllowSinks && canBeVariable)
                {
                    l.Add(new Choice(ElementKind.OutputPinGroup, "Output", "O!!", description: "Feed data outof the patch - leads to an output pin on application side.", tags: ImmutableArray.Create("Pin", "Outlet")));
                }
            }

            return new Decision<VL.Model.IChoice>(l);
        }

        #region StaticHelper section
        /// <summary>
        /// Works one resolve layer (FoundVia) at a time and merges identical pins through
        /// PinComparer. A pin is skipped if its name is already chosen, or if its name is
        /// unambiguous and present on every match, since choosing it would not narrow anything.
        /// Ambiguous names carry a type: Add(A: Float32) and Add(A: Int32) give two A choices with
        /// data types. A choice is kept only if at least one visible node matches it.
        /// </summary>
        static IEnumerable<PinReference> GetPinChoicesForOverloads(IEnumerable<ResolveResult<INodeDefinitionSymbol>> matchingNodes,
            IEnumerable<ResolveResult<INodeDefinitionSymbol>> visibleMatchingNodes,
            Resolver resolver, 
            OverloadStrategy overloadStrategy,
            IEnumerable<PinReference> madeChoices)
        {
            // We don't need the pins and layers of invisible nodes for the overloading list as these will be only used for selection and not creation
            foreach (var layer in matchingNodes.GroupBy(n => n.FoundVia))
            {
                var pinSet = new HashSet<IPinDefinitionSymbol>(layer.SelectMany(n => n.ResolvedSymbol.GetAllPinsRelevantForOverloadPicking(overloadStrategy)), new PinComparer(resolver.Scope));
                var pinsByName = pinSet.GroupBy(p => p.Name).ToDictionary(g => g.Key);

                foreach (var p in pinSet)
                {
                    if (madeChoices.Any(c => (string)c.Name == p.Name))
                        continue;
                    if (pinsByName[p.Name].One() && matchingNodes.All(n => n.ResolvedSymbol.GetPins().Any(np => np.Name == p.Name)))
                        continue;

                    var pinRef = new PinReference(p.Name);

                    pinRef.Kind = p.IsInput ? ElementKind.InputPinGroup : ElementKind.OutputPinGroup;
                    pinRef.ParameterModifier = p.GetParameterModifier();

                    // Only get back the semantic type result in case its ambiguous and we really need it
                    if (pinsByName[p.Name].Many())
                        pinRef.DataTypeReference = ReferenceToSymbol.ToTypeReference(p.Type, resolver, null, false, layer.Key.IsForeign);

                    // Make sure the resulting pinRef would match at least one visible node
                    if (visibleMatchingNodes.Any(n => resolver.Matches(pinRef, n.ResolvedSymbol, layer.Key.IsForeign)))
                        yield return pinRef;
                }
            }
        }

        /// <summary>
        /// Computes pin choices once with nothing chosen, then for each visible node keeps those it
        /// matches. They are sorted in the order the node lists its pins for overload picking.
        /// </summary>
        static IEnumerable<(INodeDefinitionSymbol node, IEnumerable<PinReference> pins)> GetPinChoicesForOverloadsByNode(IEnumerable<ResolveResult<INodeDefinitionSymbol>> matchingNodes,
            IEnumerable<ResolveResult<INodeDefinitionSymbol>> visibleNodes,
            Resolver resolver,
            OverloadStrategy overloadStrategy)
        {
            var pinChoices = GetPinChoicesForOverloads(matchingNodes, visibleNodes, resolver, overloadStrategy, Enumerable.Empty<PinReference>())
                .ToList();

            foreach (var n in visibleNodes)
            {
                yield return (n.ResolvedSymbol, 
                    pinChoices.Where(pC => resolver.Matches(pC, n.ResolvedSymbol, n.FoundVia.IsForeign))
                    .OrderBy(pC => n.ResolvedSymbol.GetAllPinsRelevantForOverloadPicking(overloadStrategy).Select(p => p.Name).ToList().IndexOf((string)pC.Name)));
            }
        }

        /// <summary>
        /// Each visible node becomes one signature choice carrying its ordered pin choices, so
        /// picking a signature picks an overload directly.
        /// </summary>
        static IEnumerable<IChoice> GetNodeChoicesForOverloads(IEnumerable<ResolveResult<INodeDefinitionSymbol>> matchingNodes, 
            IEnumerable<ResolveResult<INodeDefinitionSymbol>> visibleNodes,
            Resolver resolver, 
            OverloadStrategy overloadStrategy)
        {
            foreach (var (node, pins) in GetPinChoicesForOverloadsByNode(matchingNodes, visibleNodes, resolver, overloadStrategy))
            {
                yield return new SignatureReference(pins.ToImmutableArray(), (ElementKind)1572929L);
            }
        }
        #endregion
    }
}
