/*
 * Shows a borderless, always-on-top window where the user builds a node reference step by step, by
 * typing filter text and clicking entries in a sorted choice list, and then reports the outcome
 * through the callbacks handed to Show. Each text change or accepted choice re-queries the
 * upcoming decisions, sorts their choices with SortNicely and pages them into the list through
 * UpdateListBox. Accepted choices go into NodeReference and appear in the made-choices list. A
 * stack of earlier browser states lets cancelling the newest choice restore the previous text,
 * scroll offset and selected row. OK, Escape and the buttons end in PadCreated, ApplicationCreated
 * or Canceled. After a compilation, Session_Compiled re-fetches the Patch, which also refreshes
 * the Resolver, and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Lib.Graphics.Drawing;
using VL.Lib.Graphics.Shading;
using VL.Lib.UserInput;
using VL.Model;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lib.Mathematics;
using System.Collections.Immutable;
using VL.UI.Core;
using VL.Core.CompilerServices;
using VL.Core;

namespace VL.HDE.NodeBrowser
{
    /// <summary>
    /// Derives from Renderer. The constructor places every widget at fixed coordinates and
    /// registers them with an ActiveControlManager, which handles hit testing, focus and keyboard
    /// routing and repaints through Invalidate.
    /// </summary>
    public class NodeBrowser : Renderer
    {
        /// <summary>
        /// The focus manager; its focusedArea is what OK, the key handlers and choice_Clicked
        /// inspect to decide what the user is pointing at.
        /// </summary>
        ActiveControlManager m;
        protected const int LeftBarSize = 0;
        /// <summary>
        /// Width of the left column, which holds the text box and the choice list. Widgets at x
        /// &gt;= LeftBarSize + CompactWidth (200) form the right-hand info column.
        /// </summary>
        protected const int CompactWidth = 200;
        const int Height_ = 480;
        protected const int BigWidth = 400;

        /// <summary>
        /// The choice list spans y 42 to 430, so BodyHeight is 388.
        /// </summary>
        const int BodyTop = 42;
        const int BodyBottom = 430;
        const int BodyHeight = BodyBottom - BodyTop;

        TextEditor TextEdit;
        Button OKButton;
        Button CancelButton;

        ChoiceListBox ListBoxOfChoices;
        public ChoiceListBox ListBoxOfMadeChoices;
        ChoiceButton TempNodeInfo;
        ChoiceListBox InputButtons;
        ChoiceListBox OutputButtons;

        Tooltip FTooltip;
        /// <summary>
        /// Created on first access. Dispose only disposes it if it was ever created.
        /// </summary>
        Tooltip Tooltip { get { if (FTooltip == null)  FTooltip = new Tooltip(); return FTooltip; } }

        PadOrRegionButton selectedPadButton;
        PadOrRegionButton SelectedPadButton
        {   
            get { return selectedPadButton; } 
            // Clears HoldPressed on the previously selected button before replacing it. The new
            // button's pressed state is not touched here.
            set { if (selectedPadButton != null) selectedPadButton.HoldPressed = false; selectedPadButton = value; }
        }

        public Node ContainingRegion { get; private set; }
        public IResolver Resolver { get; private set; }
        private Patch patch;
        /// <summary>
        /// Setting Patch also derives Resolver from the patch's document and ContainingRegion from
        /// its parent node, so a null patch cannot be assigned. UpdatePatch goes through this
        /// setter, so the resolver follows each recompiled solution.
        /// </summary>
        public Patch Patch 
        { 
            get => patch;
            set 
            {
                patch = value;
                Resolver = patch.Document.GetResolver();
                ContainingRegion = patch.ParentNode;
            }
        }

        /// <summary>
        /// The choices accepted so far. Choices are added and removed here, it is resolved on
        /// creation, and the made-choices list is rebuilt from its Choices.
        /// </summary>
        public NodeReference NodeReference;

        /// <summary>
        /// Replaced on every Show call and invoked with the ?. operator, so an unset callback is
        /// simply skipped.
        /// </summary>
        EventHandler<PadCreationEventArgs> PadCreated;
        EventHandler<ApplicationCreationEventArgs> ApplicationCreated;
        EventHandler Canceled;

        /// <summary>
        /// The full sorted result of the last ReloadSymbols. The mouse wheel re-pages this list
        /// without querying decisions again.
        /// </summary>
        List<IChoice> CurrentChoices;

        public bool AutoChooseAdaptive;

        VLSession FSession;
        /// <summary>
        /// Moves the Compiled subscription from the old session to the new one. Session_Compiled
        /// unsubscribes itself from the sender after it runs once, so a set session receives a
        /// single notification.
        /// </summary>
        public VLSession Session
        {
            get => FSession;
            set
            {
                if (FSession != null)
                    FSession.Compiled -= Session_Compiled;

                FSession = value;
                if (FSession != null)
                    FSession.Compiled += Session_Compiled;
            }
        }

        public List<IInteractionRect> StaticInteractionAreas = new List<IInteractionRect>();
        /// <summary>
        /// True from the start of a package install in choice_Clicked until the next compilation.
        /// During that time the text box shows a progress message, and the compile handler clears
        /// it instead of reloading symbols.
        /// </summary>
        bool installingNuget;

        /// <summary>
        /// AllowPins, AllowSources and AllowSinks are forwarded to the decision lookup in
        /// GetNecessaryUpcomingDecisions.
        /// </summary>
        public bool AllowPadsAndProcesses { get; set; }
        public bool AllowSources { get; set; }
        public bool AllowSinks { get; set; }
        public bool AllowBuiltinRegions { get; set; }
        public bool AllowPins { get; set; }

        public SymbolHost SymbolHost { get; set; }
        ElementKind LastKindChoice;

        /// <summary>
        /// When true, the list offers only IOBoxTypes, and any click on a choice creates an IO box
        /// of that type.
        /// </summary>
        public bool IsCreatingIOBox;
         
        /// <summary>
        /// One entry is pushed each time a choice is accepted in choice_Clicked. It is popped when
        /// the newest made choice is cancelled, restoring the text, scroll offset and focused row
        /// that were current before that choice.
        /// </summary>
        Stack<NodeBrowserState> NodeBrowserStates = new Stack<NodeBrowserState>();
        struct NodeBrowserState
        {
            public string Text { get; set; }
            public int SkipItemCount { get; set; }
            public int CurrentSelectedItem { get; set; }
        }

        /// <summary>
        /// Initial values for new IO boxes, looked up by the clicked type in choice_Clicked. Types
        /// that are not listed here, such as the vector types, fall through to ValueOrDefault.
        /// </summary>
        ImmutableDictionary<IChoice, object> Defaults = ImmutableDictionary<IChoice, object>.Empty
            .Add(TypeReference.Float32Ref, 0f)
            .Add(TypeReference.Integer32Ref, 0)
            .Add(TypeReference.BooleanRef, true)
            .Add(TypeReference.StringRef, "text")
            .Add(TypeReference.NoRef, null);

        /// <summary>
        /// StartPosition Manual leaves placement to the Location property below. The 0.8 opacity
        /// and TopMost make the window a floating overlay.
        /// </summary>
        protected override void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = VL.Core.Properties.Settings.DIPToPixel(new Size(284, 261));
            this.ControlBox = false;
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Opacity = .8;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the instance and replaces the caller's variable with a fresh object of the same
        /// runtime type, created with its parameterless constructor. win must not be null, because
        /// GetType is called on it.
        /// </summary>
        public static void Hide<T>(ref T win) where T : class, IDisposable
        {
            var type = win.GetType();
            win.Dispose();
            win = Activator.CreateInstance(type) as T;
        }

        /// <summary>
        /// Offset from the form's top-left corner to the point that Location reports and accepts.
        /// Setting Location to the cursor position puts this point, at (22, 62), under the cursor.
        /// </summary>
        public readonly Point Center = new Point(22, 62);
        readonly int SpaceToBorderLeft;
        readonly int SpaceToBorderTop;
        readonly int SpaceToBorderBottom;
        readonly int SpaceToBorderRight;

        /// <summary>
        /// Widget rectangles use fixed coordinates, while the form's own Width and Height are
        /// converted with DIPToPixel.
        /// </summary>
        public NodeBrowser()
        {
            // Invalidate is passed in so that every focus or state change in the manager triggers
            // a repaint.
            m = new ActiveControlManager(Invalidate);
            m.MouseNotifications = Mouse.MouseNotifications;
            m.KeyNotifications = Keyboard.KeyNotifications;

            SpaceToBorderLeft = 10;
            SpaceToBorderTop = 10;
            SpaceToBorderBottom = 10;
            SpaceToBorderRight = 10;

            Width = VL.Core.Properties.Settings.DIPToPixel(BigWidth);
            Height = VL.Core.Properties.Settings.DIPToPixel(Height_);
            Name = "Node Browser";
            var GreyBrush = StyleExt.ToGrey(238);
            BackColor = GreyBrush;

            // compactWidth is 0 + 200 = 200, the x where the right column starts. FYCompact, 280,
            // is where the lower-right shaded area and the made-choices list begin.
            var compactWidth = LeftBarSize + CompactWidth;
            var FYCompact = 280;
            var TopAreaRect = new Rectangle
            {
                FillColor = GreyBrush,
                Fill = true,
                BorderWidth = 0,
            };
            // Uses the form's Height, which was already assigned above.
            TopAreaRect.InteractionRect = new System.Drawing.RectangleF(0, 0, BigWidth, Height);
            StaticInteractionAreas.Add(TopAreaRect);

            var BottomAreaRect = new Rectangle
            {
                FillColor = StyleExt.ToGrey(228),
                Fill = true,
                BorderWidth = 0,
            };
            // Slightly darker block (grey 228 against 238) covering x 200 to 400, from y 280 down
            // to the bottom of the form.
            BottomAreaRect.InteractionRect = new System.Drawing.RectangleF(compactWidth, FYCompact, BigWidth - compactWidth, Height - FYCompact);
            StaticInteractionAreas.Add(BottomAreaRect);

            OKButton = new Button();
            OKButton.InteractionRect = new RectangleF(10, 440, 180, 30);
            OKButton.Label = "OK";
            OKButton.Clicked += (Button _, object __) => { OK(); };

            CancelButton = new Button();
            CancelButton.InteractionRect = new RectangleF(compactWidth + 10, 440, 170, 30);
            CancelButton.Label = "Cancel";
            CancelButton.Clicked += (Button _, object __) => { DoCancel(); };

            TextEdit = new TextEditor();
            TextEdit.InteractionRect = new RectangleF(10, 10, 170, 22);
            TextEdit.TextChanged += TextEdit_TextChanged;
            TextEdit.TextEntered += TextEdit_TextEntered;
            // The text box also counts as focused while the first list row holds focus. OnKeyDown
            // and OnKeyPress rely on this to keep feeding typed keys into the text.
            TextEdit.IsCustomFocused = () => m.focusedArea == ListBoxOfChoices.Items.FirstOrDefault();

            ListBoxOfChoices = new ChoiceListBox
            {
                InteractionRect = new System.Drawing.RectangleF(10, BodyTop, 170, BodyBottom - BodyTop),
            };

            // The list starts at y 290, so its height is 430 - 290 = 140.
            var madeChoicesTop = FYCompact + 10;
            ListBoxOfMadeChoices = new ChoiceListBox
            {
                InteractionRect = new System.Drawing.RectangleF(compactWidth + 10, madeChoicesTop, BigWidth - compactWidth - 20, BodyBottom - madeChoicesTop),
            };

            TempNodeInfo = new ChoiceButton();
            TempNodeInfo.InteractionRect = new RectangleF(compactWidth + 10, 12, BigWidth - compactWidth - 20, 18);

            // The input pin list occupies y 42 to 182. The output list starts at 42 - 20 + 140 =
            // 162, so the two rectangles overlap by 20.
            const int PinSectionHeight = 140;
            InputButtons = new ChoiceListBox
            {
                InteractionRect = new System.Drawing.RectangleF(compactWidth + 10,
                    BodyTop,
                    BigWidth - compactWidth - 20,
                    PinSectionHeight)
            };
            OutputButtons = new ChoiceListBox
            {
                InteractionRect = new System.Drawing.RectangleF(compactWidth + 10,
                    BodyTop - 20 + PinSectionHeight,
                    BigWidth - compactWidth - 20,
                    PinSectionHeight)
            };

            TextEdit.InvalidDrawing += TextEdit_InvalidDrawing;

            // An iterator property runs its body again on every enumeration, so the manager and
            // the group drawing always see the widgets that are current at that moment.
            m.InteractionAreas = EnumerateAllInteractionAreas;
            Drawing = new GroupDrawing(m.AllVisibleInteractionAreas);

            Invalidate();
        }

        /// <summary>
        /// NodeReference must already be set, because UpdateMadeChoices reads its choices. A modal
        /// call blocks in ShowDialog, so SkipItemCount is reset only after the dialog returns.
        /// </summary>
        public void Show(bool modal, EventHandler<PadCreationEventArgs> padCreated, EventHandler<ApplicationCreationEventArgs> applicationCreated, EventHandler canceled)
        {
            PadCreated = padCreated;
            ApplicationCreated = applicationCreated;
            Canceled = canceled;

            TextEdit.Text = "";
            
            m.Focus(TextEdit);

            UpdateMadeChoices();

            this.Activate();
            if (modal)
                ShowDialog();
            else
                Show();

            SkipItemCount = 0;
        }

        /// <summary>
        /// Yields the static background rectangles, both buttons, the rows of each list and the
        /// text box. TempNodeInfo is included only while it holds a choice.
        /// </summary>
        public IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var s in StaticInteractionAreas) yield return s;

                yield return CancelButton;
                yield return OKButton;

                foreach (var item in ListBoxOfChoices.InteractionAreas) yield return item;
                foreach (var item in ListBoxOfMadeChoices.InteractionAreas) yield return item;

                yield return TextEdit;

                if (TempNodeInfo.Choice != null)
                    yield return TempNodeInfo;

                foreach (var item in InputButtons.InteractionAreas) yield return item;
                foreach (var item in OutputButtons.InteractionAreas) yield return item;
            }
        } 

        void TextEdit_InvalidDrawing(object sender, EventArgs e)
        {
            Invalidate();
        }

        void TextEdit_TextEntered(string text, TextEditor sender)
        {
            OK();
        }

        /// <summary>
        /// A second click on the already selected pad button confirms through OK. Any other click
        /// selects the button and returns focus to the text box.
        /// </summary>
        void padButton_Clicked(object sender)
        {
            SkipItemCount = 0;
            if (sender == SelectedPadButton)
            {
                OK();
                return;
            }

            SelectedPadButton = sender as PadOrRegionButton;

            m.Focus(TextEdit);
        }

        /// <summary>
        /// A region button without its own reference keeps the current NodeReference, then creation
        /// proceeds right away.
        /// </summary>
        void regionButton_Clicked(object sender)
        {
            SkipItemCount = 0;
            var regionBtn = sender as PadOrRegionButton;
            //User clicks on null value region, place valid region from textEditor
            NodeReference = regionBtn.NodeReference ?? NodeReference;

            DoCreateApplication();
        }

        /// <summary>
        /// The scroll offset and focused row index are captured before SkipItemCount is reset, so
        /// they can be pushed onto NodeBrowserStates if this choice is accepted.
        /// </summary>
        void choice_Clicked(object sender)
        {
            var btnSkipItemCount = SkipItemCount;
            var btnSelectedIndex = ListBoxOfChoices.InteractionAreas.ToList().IndexOf(m.focusedArea);
            SkipItemCount = 0;

            var choice = (sender as ChoiceButton).Choice;
            var kind = choice.Kind;
            LastKindChoice = kind;
            // True when the typed text is not a prefix of the label. For example, with text "Foo"
            // and label "Float" the typed text becomes the name; with text "flo" the label or null
            // is used instead.
            var userItemAdded = !(String.IsNullOrEmpty(TextEdit.Text)) && !choice.Label.StartsWith(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase);

            if (IsCreatingIOBox)
            {
                PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetIOBox(Patch, userItemAdded ? TextEdit.Text : null, Defaults.ValueOrDefault(choice), choice as TypeReference));
            }
            else if (kind.HasFlag(ElementKind.Pad) || kind.HasFlag(ElementKind.Pin))
            {
                m.Focus(TextEdit);
                // Switches to type-picking mode. The reload now lists IO box types, and the next
                // click takes the IsCreatingIOBox branch above.
                if (kind == ElementKind.IOBox)
                {
                    IsCreatingIOBox = true;
                    ReloadSymbols();
                }
                else if (kind == ElementKind.PatchNodeUserProgrammable)
                {
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(userItemAdded ? TextEdit.Text : null, Patch));
                }
                else if (kind.HasFlag(ElementKind.Pin))
                {
                    PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPin(Patch, userItemAdded ? TextEdit.Text : choice.Label, kind));
                }                   
                else
                {
                    // Other pad kinds take the choice's label as their name, and a pad is created
                    // only if that label passes IsValidIdentifierWithSpaces.
                    TextEdit.Text = choice.Label;
                    if (UserInputParsing.IsValidIdentifierWithSpaces(TextEdit.Text))
                        PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetPad(TextEdit.Text, Patch));
                }
            }
            else if (kind == ElementKind.NuGet)
            {
                // see IVLExtensionServices
                var document = Patch.Document;
                // Adds the package as a dependency and makes the resulting solution current. The
                // one-shot Compiled subscription on the line below clears the progress text once
                // compilation finishes.
                var solution = document.GetOrAddPackageDependency((choice as NugetChoice).Package).Solution;
                document.Session.Compiled += Session_Compiled;
                TextEdit.Text = "installing ...";
                installingNuget = true;
                solution.MakeCurrent(VLSession.SolutionUpdateKind.All);
                ReloadSymbols();
            }
            else if (kind == ElementKind.Comment)
            {
                // Comments clear NodeReference and report creation with a null reference.
                NodeReference = null;
                ApplicationCreated?.Invoke(this, new ApplicationCreationEventArgs(NodeReference, Patch));
            }
            else
            {
                if (choice.Kind.IsAnyLoop() || choice.Kind == ActivityPatternHelper.LoopKind || choice.Kind == ActivityPatternHelper.LinqLoopKind)
                {
                    //Add Primitive Category as a hint, since hardly any Loop requires Adaptive
                    NodeReference.AddChoice(new CategoryReference("Primitive", false));
                }

                // An activatable choice expands into several choices that are all added to the
                // reference.
                if (choice is IActivateableChoice activatableChoice)
                    NodeReference.AddChoices(activatableChoice.Unfold());
                else
                    NodeReference.AddChoice(choice);


                // Records the state as it was before this choice, including the typed text, so
                // CancelMadeChoice can restore it.
                NodeBrowserStates.Push(new NodeBrowserState() { Text = TextEdit.Text, SkipItemCount = btnSkipItemCount, CurrentSelectedItem = btnSelectedIndex });

                // With the text cleared, OK focuses the first remaining choice if there is one.
                // Otherwise it creates the application once NodeReference has a name.
                TextEdit.Text = "";
                UpdateFocusAndMadeChoices(-1);

                OK();
            }
        }

        /// <summary>
        /// Runs the refresh on the UI thread through Invoke. It re-fetches the Patch, which also
        /// refreshes the Resolver, and reloads the list unless a package install is pending. It
        /// then unsubscribes from the sender, so each subscription fires once.
        /// </summary>
        void Session_Compiled(object sender, CompilationEventArgs<PreCompilation> e)
        {
            var session = (VLSession)sender;
            Invoke(new Action(() =>
            {
                UpdatePatch();
                if (installingNuget)
                    TextEdit.Text = "";
                else
                    ReloadSymbols();
                UpdateFocusAndMadeChoices(-1);
                installingNuget = false;
                session.Compiled -= Session_Compiled;
            }));
        }

        /// <summary>
        /// Puts the clicked made choice's label back into the text box and resets the scroll
        /// offset.
        /// </summary>
        void MadeChoice_Clicked(object sender)
        {
            SkipItemCount = 0;
            var btn = sender as ChoiceButton;

            TextEdit.Text = btn.Choice.Label;
            UpdateFocusAndMadeChoices(-1);
        }

        /// <summary>
        /// Only cancelling the newest made choice can restore the saved state. Cancelling an older
        /// one clears the whole history, because the saved states no longer match the remaining
        /// choices.
        /// </summary>
        void CancelMadeChoice(ChoiceButton choiceButton)
        {
            var focus = -1;
            if (choiceButton == ListBoxOfMadeChoices.Items.Last() &&
                NodeBrowserStates.Count > 0)
            {
                var nbs = NodeBrowserStates.Pop();
                TextEdit.Text = nbs.Text;
                SkipItemCount = nbs.SkipItemCount;
                focus = (nbs.CurrentSelectedItem);
            }
            else
            {
                NodeBrowserStates.Clear();
                SkipItemCount = 0;
                focus = -1;
            }

            NodeReference.RemoveChoice(choiceButton.Choice);
            ReloadSymbols();
            // A restored index must still fall inside the reloaded list, because
            // UpdateFocusAndMadeChoices indexes the list with it.
            UpdateFocusAndMadeChoices(focus);

        }

        void CancelMadeChoice_Clicked(object sender)
        {
            // The close button's Tag carries the ChoiceButton it belongs to.
            CancelMadeChoice(((Button)sender).Tag as ChoiceButton);
        }

        void TextEdit_TextChanged(string text, TextEditor sender)
        {
            SkipItemCount = 0;
            ReloadSymbols();
            // The match is case-insensitive. Empty text is contained in every label, so clearing
            // the text focuses the first row whenever the list is not empty.
            if (ListBoxOfChoices.Items.Any() && ListBoxOfChoices.Items.First().Label.Contains(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase))    // if it contains the text, we can focus it and to what we expect
            {
                m.Focus(ListBoxOfChoices.Items.First());
            }
            else
            {
                m.Focus(TextEdit);
            }


        }

        /// <summary>
        /// Close requests are always cancelled, so the form object stays alive between uses.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // closing is intentionally suppressed
            e.Cancel = true;
        }

        /// <summary>
        /// Works in three stages. With no made choices and focus on the text box or OK button, it
        /// creates a comment from the text. Otherwise, if choices remain, it only focuses the first
        /// one. Otherwise it creates the application once NodeReference has a name.
        /// </summary>
        void OK()
        {
            if (!IsCreatingIOBox && (!ListBoxOfMadeChoices.Items.Any() && (m.focusedArea == TextEdit || m.focusedArea == OKButton)))
            {
                PadCreated?.Invoke(SelectedPadButton, PadCreationEventArgs.GetComment(Patch, TextEdit.Text));
                return;
            }

            // if any, focus choices
            if (ListBoxOfChoices.Items.Any())
            {
                m.Focus(ListBoxOfChoices.Items.First());
                return;
            }

            if (NodeReference.Name != null)
                DoCreateApplication();
        }

        /// <summary>
        /// Each press undoes one level. A non-empty text is cleared first, then the newest
        /// non-fixed made choice is cancelled, and only when neither is left is the browser
        /// cancelled.
        /// </summary>
        void Escape()
        {
            if (TextEdit.Text != "")
                // first let text edit be empty
                TextEdit.Text = "";
            else
            {
                var choice = NodeReference.Choices.LastOrDefault(c => c.Fixed == false);
                if (choice != null)
                {
                    CancelMadeChoice(ListBoxOfMadeChoices.Items.FirstOrDefault(b => b.Choice == choice));
                    return;
                }
                else
                {
                    // if text edit is empty, lets cancel
                    DoCancel();
                }
            }
        }
        
        void DoCancel()
        {
            Canceled?.Invoke(this, null);
        }

        /// <summary>
        /// Resolves the reference with the current Resolver and records the resulting symbol on it
        /// before reporting creation. The symbol may be null if resolution fails.
        /// </summary>
        void DoCreateApplication()
        {
            var nodeDefinition = NodeReference.Resolve<INodeDefinitionSymbol>(Resolver);

            NodeReference.SetLastKnownSymbol(nodeDefinition);

            ApplicationCreated?.Invoke(this, new ApplicationCreationEventArgs(NodeReference, Patch));
        }

        void UpdatePatch()
        {
            // Maps the stale Patch to its counterpart in the session's current solution. The Patch
            // setter then refreshes Resolver and ContainingRegion.
            Patch = Patch.Session.CurrentSolution.GetNewElement(Patch);
        }

        /// <summary>
        /// Renders each child in enumeration order. childs is enumerated afresh on each Render, so
        /// a live sequence reflects widgets added or removed since the last frame.
        /// </summary>
        class GroupDrawing : IDrawing
        {
            IEnumerable<IDrawing> childs;
            public GroupDrawing(IEnumerable<IDrawing> childs)
            {
                this.childs = childs;
            }

            public void Render(Graphics drawingSession)
            {
                foreach (var c in childs)
                {
                    c.Render(drawingSession);
                }
            }
        }

        /// <summary>
        /// Higher weight sorts first, then the sort key, then the kind name. The sort key is
        /// doubled so it outweighs the kind name when the comparisons return -1, 0 or 1.
        /// </summary>
        class EntryComparer : IComparer<IChoice>
        {
            public string subString { get; set; }

            int GetWeight(IChoice x, string subString)
            {
                int result = 0;
                // The weights are distinct bits (16, 8 and 4), so two different weights differ by
                // at least 4. That exceeds the largest possible string part of 2 + 1 = 3 when the
                // comparisons return -1, 0 or 1.
                if (x.Label.StartsWith(subString, StringComparison.InvariantCultureIgnoreCase))
                    result |= 16;
                if (x.Kind.HasFlag(ElementKind.CategoryNode) || x.Kind.HasFlag(ElementKind.ActivationReference))
                    result |= 8;
                if (x.Kind.HasFlag(ElementKind.Pad))
                    result |= 4;

                return result;
            }

            public int Compare(IChoice x, IChoice y)
            {
                // For example, a prefix match (16) against a plain entry (0) gives -16 plus at
                // most 3, so the prefix match sorts first. With equal weights, a sort key of -1
                // and a kind of +1 gives -2 + 1 = -1.
                var comparison = 
                    (0 - GetWeight(x, subString) + GetWeight(y, subString)) +
                    String.Compare(x.SortKey, y.SortKey, StringComparison.InvariantCulture) * 2 +
                    String.Compare(x.Kind.ToString(), y.Kind.ToString(), StringComparison.InvariantCulture);
                return comparison;
            }
        }

        public static List<IChoice> SortNicely(IEnumerable<IChoice> items, string substring)
        {
            var comparer = new EntryComparer();
            comparer.subString = substring;
            // SortedList rejects keys that compare equal, so each item must differ from the others
            // in weight, sort key or kind name.
            var sl = new SortedList<IChoice, IChoice>(comparer);
            foreach (var item in items)
            {
                sl.Add(item, item);
            }

            return sl.Select(i => i.Key).ToList();
        }

        internal void ReloadSymbols()
        {
            // Flattens the choices of all upcoming decisions into one list and sorts it against
            // the current text before paging it into the list box.
            CurrentChoices =  SortNicely(GetNecessaryUpcomingDecisions().SelectMany(d => d.Choices), TextEdit.Text);
            UpdateListBox(CurrentChoices);
        }

        /// <summary>
        /// The types offered in IO box mode. They still pass through SortNicely, so the order shown
        /// here is not the display order.
        /// </summary>
        IEnumerable<IChoice> IOBoxTypes()
        {
            yield return TypeReference.Float32Ref;
            yield return TypeReference.Integer32Ref;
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

        IEnumerable<Decision> GetNecessaryUpcomingDecisions()
        {
            var substring = TextEdit.Text;

            // In IO box mode, the only decision is the IO box type.
            if (IsCreatingIOBox)
            {
                yield return new Decision(IOBoxTypes());
                yield break;
            }

            // The two computed arguments tell the lookup whether the patch has no parent
            // definition and whether no pad button is selected.
            foreach (var d in NodeReferenceDecisions.GetDecisionsByNodeReferenceAndSubString(Resolver,
                NodeReference, substring, AutoChooseAdaptive, Patch,
                Patch.ParentDefinition == null,
                AllowPins, AllowSources, AllowSinks, SelectedPadButton == null))
            {
                yield return d;
            }
        }

        /// <summary>
        /// A negative focus means no row to restore. Focus goes to the text box if the list has
        /// rows, or to the OK button if it is empty. A non-negative focus selects that row after
        /// the made choices are refreshed.
        /// </summary>
        void UpdateFocusAndMadeChoices(int focus = -1)
        {
            // if no choice exists, focus ok button
            if (focus < 0)
            {
                if (ListBoxOfChoices.Items.Any())
                {
                    m.Focus(TextEdit);
                }
                else
                {
                    m.Focus(OKButton);
                }
            }
            UpdateMadeChoices();

            if (focus >= 0)
                m.Focus(ListBoxOfChoices.Items.ToList()[focus]);
        }

        /// <summary>
        /// Both input and output pins use the PadOutput kind, labelled as the name followed by the
        /// type info in parentheses, for example "X (Float32)".
        /// </summary>
        ChoiceButton CreatePinBtn(IPinDefinitionSymbol pin)
        {
            return new ChoiceButton(
                 ElementKind.PadOutput,
                 $"{pin.Name} ({pin.Type.GetInfoString()})");
        }

        /// <summary>
        /// With a null argument the tooltip and pin preview are cleared, because the display branch
        /// below also requires hoveredButton.
        /// </summary>
        void UpdateInfo(ChoiceButton hoveredButton)
        {
            // hoveredButton can be null
            // if it is not null, we copy it to selectedChoice
            // if it is null, try check focus

            IChoice selectedChoice = null;
            if (hoveredButton != null)
            {
                selectedChoice = hoveredButton.Choice;
            }
            else
            {
                //what if user hovers over a button with mouse and moves with up/down arrows
                var selectedChoiceButton = ListBoxOfChoices.InteractionAreas.FirstOrDefault(a => a.Focused) as ChoiceButton;

                if (selectedChoiceButton != null)
                {
                    selectedChoice = selectedChoiceButton.Choice;
                }
            }

            if (selectedChoice != null && hoveredButton != null)
            {
                // The tooltip is placed 5 pixels below the hovered row's bottom edge, converted to
                // screen coordinates, and 15 pixels right of the cursor.
                var mouse = new Point(0, (int)(hoveredButton.InteractionRect.Location.Y + hoveredButton.InteractionRect.Height));
                mouse = PointToScreen(VL.Core.Properties.Settings.DIPToPixel(mouse));
              
                if (selectedChoice is NugetChoice)
                {
                    var infoText = (selectedChoice as NugetChoice).Package.GetInfoString();
                    Tooltip.Show(new Point(Cursor.Position.X + 15, mouse.Y + 5), infoText, false, true, 300);
                    return;
                }
                else
                {
                    // Tries the hovered choice on a clone so NodeReference itself is unchanged. If
                    // nothing resolves, it retries with an added Adaptive category.
                    var ttNodeReference = NodeReference.SaveClone();
                    ttNodeReference.AddChoice(selectedChoice);
                    if (ttNodeReference != null)
                    {
                        var nodeDef = ttNodeReference.Resolve<INodeDefinitionSymbol>(Resolver);
                        // we don't have primitive, we can try adaptive than
                        if (nodeDef == null)
                        {
                            ttNodeReference.AddChoice(new VL.Model.CategoryReference("Adaptive", false));
                            nodeDef = ttNodeReference.Resolve<INodeDefinitionSymbol>(Resolver);
                        }

                        if (nodeDef != null)
                        {
                            TempNodeInfo.Visible = true;
                            TempNodeInfo.Choice = selectedChoice;
                            // Previews at most 6 inputs and 6 outputs.
                            InputButtons.AssignItems(nodeDef.Inputs.Take(6).Select(pin => CreatePinBtn(pin)));
                            OutputButtons.AssignItems(nodeDef.Outputs.Take(6).Select(pin => CreatePinBtn(pin)));

                            // Begins with the name and category, so infoText is never empty. Each
                            // non-empty documentation field is appended on its own line.
                            var infoText = $"{nodeDef.Name} [{nodeDef.ParentCategory.Name}]";
                            if (!String.IsNullOrEmpty(nodeDef.Info?.Summary))
                                infoText += Environment.NewLine + nodeDef.Info?.Summary;
                            if (!String.IsNullOrEmpty(nodeDef.Info?.Remarks))
                                infoText += Environment.NewLine + "Remarks: " + nodeDef.Info?.Remarks;
                            if (!String.IsNullOrEmpty(nodeDef.Info?.Authors))
                                infoText += Environment.NewLine + "Authors: " + nodeDef.Info?.Authors;
                            if (!String.IsNullOrEmpty(nodeDef.Info?.Credits))
                                infoText += Environment.NewLine + "Credits: " + nodeDef.Info?.Credits;
                            if (nodeDef.Info?.Tags.Any() ?? false)
                                infoText += Environment.NewLine + "Tags: " + String.Join(", ", nodeDef.Info.Tags);

                            if (infoText != String.Empty)
                            {
                                Tooltip.Show(new Point(Cursor.Position.X + 15, mouse.Y + 5), infoText, false, true, 300);
                                return;
                            }   

                        }

                        Tooltip.Hide();
                    }
                    else
                    {
                        Tooltip.Hide();
                    }
                }
            }
            else
            {
                Tooltip.Hide();
            }

            // Reached whenever no tooltip was shown. It hides the node header and empties both pin
            // lists.
            TempNodeInfo.Visible = false;
            InputButtons.AssignItems(System.Linq.Enumerable.Empty<ChoiceButton>());
            OutputButtons.AssignItems(System.Linq.Enumerable.Empty<ChoiceButton>());
        }

        void UpdateMadeChoices()
        {
            // Made-choice buttons get no click handler. Only non-fixed choices receive the close
            // handler that cancels them.
            ListBoxOfMadeChoices.AssignItems(YieldChoiceButtons(NodeReference.Choices, null, CancelMadeChoice_Clicked));
            Width = VL.Core.Properties.Settings.DIPToPixel(BigWidth);
        }

        /// <summary>
        /// Scroll offset. A positive value skips rows, and a negative value, clamped to -1, inserts
        /// one blank row at the top.
        /// </summary>
        int SkipItemCount = 0;
        public void UpdateListBox(List<IChoice> choices)
        {
            if (SkipItemCount > 0)
            {
                // Keeps at least 20 rows visible. With 50 choices and an offset of 40, the offset
                // becomes min(40, 30) = 30 and rows 30 to 49 are shown. With 15 choices, min(k,
                // -5) clamps to 0 and nothing is skipped.
                SkipItemCount = Math.Max(0, Math.Min(SkipItemCount, choices.Count() - 20));
                choices = choices.Skip(SkipItemCount).ToList();
            }
            if (SkipItemCount < 0)
            {
                SkipItemCount = Math.Max(-1, SkipItemCount);
                // Prepends a null placeholder, which YieldChoiceButtons turns into a null entry.
                choices = ((IChoice)null).YieldReturnMany(Math.Abs(SkipItemCount)).Concat(choices).ToList();
            }
            var listView = YieldChoiceButtons(choices, choice_Clicked);
            ListBoxOfChoices.AssignItems(listView);
            // Lets the manager re-check which of the new buttons holds focus.
            m.UpdateFocusedArea();
        }

        /// <summary>
        /// Builds the buttons lazily as the sequence is enumerated. Meta kinds are greyed, and both
        /// mouse hover and keyboard focus route to UpdateInfo.
        /// </summary>
        IEnumerable<ChoiceButton> YieldChoiceButtons(IEnumerable<IChoice> choices, NotifyDelegate onClick, NotifyDelegate closeClicked = null)
        {
            return choices.Select(c =>
            {
                if (c == null) return null;
                var res = new ChoiceButton(c, onClick, onClick != null,
                    closeClicked: !c.Fixed ? closeClicked : null,
                    greyed: NodeKindHelper.IsMeta(c.Kind));
                res.OnMouseEnter += Btn_OnFocus;
                res.OnMouseLeave += Btn_OnUnFocus;
                res.OnFocus += Btn_OnFocus;
                res.OnUnFocus += Btn_OnUnFocus;
               
                return res;
            });
        }

        void Btn_OnFocus(object sender)
        {
            var btn = sender as ChoiceButton;
            if (btn != null)
                UpdateInfo(btn);
        }

        void Btn_OnUnFocus(object sender)
        {
            UpdateInfo(null);
        }

        /// <summary>
        /// The getter returns the anchor point at Center. The setter subtracts Center and, if the
        /// form would leave the working area of the screen under that point, clamps it inside.
        /// </summary>
        public Point Location
        {
            get
            {
                return new Point(Convert.ToInt32(Left + Center.X), Convert.ToInt32(Top + Center.Y));
            }

            set
            {
                System.Drawing.Rectangle workingArea = Screen.GetWorkingArea(value);
                value.X -= Center.X;
                value.Y -= Center.Y;

                var width = BigWidth;
                var height = Height;

                System.Drawing.Rectangle formArea = new System.Drawing.Rectangle(value, new Size(width, height));

                // Example on a 1920 by 1040 working area: setting (1900, 500) gives (1878, 438),
                // which does not fit. Left becomes max(0, min(1878, 1920 - 400)) = 1520, and with
                // Height 480, Top is min(438, 560) = 438.
                if (!workingArea.Contains(formArea))
                {
                    Left = Math.Max(0, Math.Min(value.X, workingArea.Right - width));
                    Top = Math.Max(0, Math.Min(value.Y, workingArea.Bottom - height));
                }
                else
                {
                    Left = value.X;
                    Top = value.Y;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Escape();
                e.Handled = true;
            }

            // Computed before base handling. When a list row holds manager focus but the text box
            // still counts as focused, unhandled keys are forwarded so typing continues.
            bool fillText = TextEdit.Focused && m.focusedArea != TextEdit;
            base.OnKeyDown(e);
            if (!e.Handled)
                if (fillText)
                    TextEdit.KeyDown(0, e.ToKeyDownNotification());
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool fillText = TextEdit.Focused && m.focusedArea != TextEdit;
            base.OnKeyPress(e);
            if (!e.Handled)
                if (fillText)
                    TextEdit.TextInput(e.ToKeyPressNotification());
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (CurrentChoices != null)
            {
                // One 120-unit wheel notch changes the offset by 4 rows. Scrolling up, with
                // positive Delta, lowers the offset.
                SkipItemCount -= e.Delta / 30;
                UpdateListBox(CurrentChoices);
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The back mouse button acts like Escape, and the forward button is swallowed.
            if (e.Button == MouseButtons.XButton1)
            {
                Escape();
                return;
            }
            if (e.Button == MouseButtons.XButton2)
            {
                return;
            }

            base.OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Assigning null removes the Compiled subscription through the Session setter.
            Session = null;
            TextEdit.InvalidDrawing -= TextEdit_InvalidDrawing;
            TextEdit.Dispose();
            if (FTooltip != null)
                FTooltip.Dispose();

            base.Dispose(disposing);
        }
    }
}
