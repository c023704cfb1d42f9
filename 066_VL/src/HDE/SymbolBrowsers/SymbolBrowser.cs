/*
 * Base WinForms window for the symbol browsers: it draws its own controls (a text editor, a list
 * of offered choices, a list of made choices, and OK and Cancel buttons) and routes mouse,
 * keyboard and focus through the ActiveControlManager `m`. Each text change asks the subclass for
 * its pending decisions through GetNecessaryUpcomingDecisions, sorts their choices with
 * EntryComparer and shows a scrolled window of them, with the scroll position kept in
 * SkipItemCount. Clicking a choice adds it to SymbolReference, pushes a BrowserState so Escape can
 * undo it, and then calls the subclass's OK. Hovered or focused buttons are pushed into
 * InteractionRectStream, which is sampled and throttled on the UI context and turned into tooltips
 * through DoUpdateInfo. Picking a NuGet package adds a dependency and waits for the session's next
 * compilation update before reloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Drawing;
using System.Windows.Forms;
using VL.Lib.Graphics.Drawing;
using VL.Lang.Symbols;
using Stride.Core.Mathematics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Core;
using VL.Model;
using System.Collections.Immutable;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using System.Threading;
using System.Threading.Tasks;
using Point = System.Drawing.Point;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE.SymbolBrowsers
{
    public abstract class SymbolBrowser : Renderer
    {
        // shared across all SymbolBrowser instances
        private static SynchronizationContext UIContext;

        /// <summary>
        /// Holds the interaction areas and the focused area, receives mouse and keyboard
        /// notifications, and calls Invalidate when the window needs repainting.
        /// </summary>
        protected ActiveControlManager m;
        IDisposable InfoSubscription;
        /// <summary>
        /// Receives the hovered or focused area, or null when nothing is hovered; the pipeline
        /// built in InitializeComponent turns these values into tooltip show or hide calls.
        /// </summary>
        protected Subject<IInteractionRect> InteractionRectStream = new Subject<IInteractionRect>();

        abstract public Document Document { get; }

        /// <summary>
        /// Sizes in device-independent units, converted with DIPToPixel where they become window
        /// sizes.
        /// </summary>
        protected const int LeftBarSize = 60;
        protected const int CompactWidth = 260;
        protected const int Height_ = 480;
        protected const int BigWidth = 460;

        protected const int BodyTop = 50;
        /// <summary>
        /// BodyBottom = 480 - 50 = 430 and BodyHeight = 430 - 50 = 380; the choice list fills this
        /// band and the buttons sit 10 units below it.
        /// </summary>
        protected const int BodyBottom = Height_ - 50;
        protected const int BodyHeight = BodyBottom - BodyTop;

        protected TextEditor TextEdit;
        protected Button OKButton;
        protected Button CancelButton;
        protected ChoiceListBox ListBoxOfChoices;
        public ChoiceListBox ListBoxOfMadeChoices;
        /// <summary>
        /// Replaced on every Show call and raised by DoCancel, from the Cancel button or from the
        /// last stage of Escape.
        /// </summary>
        protected EventHandler Canceled = null;

        /// <summary>
        /// Accumulates the choices made so far; the made-choices list is rebuilt from its Choices.
        /// </summary>
        public ChoiceBasedReference SymbolReference;
        public IScope Scope { get; set; }

        protected static Tooltip Tooltip => VL.HDE.Tooltip.Instance;

        /// <summary>
        /// The full sorted result of the last ReloadSymbols, kept so that mouse-wheel scrolling can
        /// re-slice it without querying the decisions again.
        /// </summary>
        List<IChoice> CurrentChoices;

        VLSession FSession;
        public VLSession Session
        {
            get { return FSession; }
            // Moves the compilation handler from the old session to the new one; Dispose assigns
            // null here to detach it.
            set
            {
                if (FSession != null) FSession.CompilationUpdated -= FSession_CompilationUpdated;

                FSession = value;

                if (FSession != null) FSession.CompilationUpdated += FSession_CompilationUpdated;
            }
        }

        protected List<IInteractionRect> StaticInteractionAreas = new List<IInteractionRect>();
        /// <summary>
        /// One entry is pushed per clicked choice. CancelMadeChoice pops an entry only when the
        /// last made choice is removed; removing any other made choice clears the stack.
        /// </summary>
        protected Stack<BrowserState> BrowserStates = new Stack<BrowserState>();
        /// <summary>
        /// Set by TryLoadPackage, so that OnNewSolution knows to clear the "adding dependency.."
        /// text, and cleared again once the reload is done.
        /// </summary>
        bool installingNuget;

        /// <summary>
        /// Pixel offset between the window's top-left corner and the point that Location reports
        /// and accepts.
        /// </summary>
        public readonly Point Center = new Point(56.DIPToPixel(), 56.DIPToPixel());
        /// <summary>
        /// Number of leading choices scrolled out of view; -1 inserts one empty row above the first
        /// choice. UpdateListBox clamps it.
        /// </summary>
        protected int SkipItemCount = 0;

        public SymbolBrowser(string title)
        {
            // Repaints requested by the manager go to this form's Invalidate, and it listens to
            // the Renderer's own mouse and keyboard streams.
            m = new ActiveControlManager(Invalidate);
            m.MouseNotifications = this.Mouse.Notifications;
            m.KeyNotifications = this.Keyboard.Notifications;

            this.Width = BigWidth.DIPToPixel();
            this.Height = Height_.DIPToPixel();
            this.Name = title;
        }

        /// <summary>
        /// Builds the native text box and the drawn controls, then the tooltip pipeline.
        /// DistinctUntilChanged drops repeated reports of the same area. Only Buttons produce
        /// InteractionArgs, anchored at the button's bottom-left and converted to screen pixels;
        /// anything else yields default args, whose null Button makes UpdateInfo hide the tooltip.
        /// Sampling at 10 ms limits how often DoUpdateInfo runs, and the 100 ms throttle shows a
        /// tooltip only after the pointer rests. Both run on UIContext so the form and Tooltip are
        /// touched on the UI thread.
        /// </summary>
        protected override void InitializeComponent()
        {
            VL.UI.Core.Viewer.CommonStyles.Refresh();
            var styles = VL.UI.Core.Viewer.CommonStyles.Instance;

            TextEdit = new TextEditor();
            SuspendLayout();
            ClientSize = new System.Drawing.Size(284, 261).DIPToPixel();
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            BackColor = styles.SymbolBrowser.Fill.Color.RGBOnly();
            Opacity = styles.SymbolBrowser.Fill.Color.A / 255.0;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;

            var customFont = styles.ControlFont;

            // TextEditor
            TextEdit.TextBox.BorderStyle = BorderStyle.None;
            TextEdit.TextBox.Dock = DockStyle.None;
            TextEdit.TextBox.Font = new System.Drawing.Font("Segoe UI", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            TextEdit.TextBox.Location = new Point(74, 19).DIPToPixel();
            TextEdit.TextBox.Name = "TextBox";
            TextEdit.TextBox.Size = new System.Drawing.Size(163, 22).DIPToPixel();
            TextEdit.TextBox.BackColor = this.BackColor;
            TextEdit.TextBox.ForeColor = customFont.Fill.Color;
            Controls.Add(TextEdit.TextBox);

            ResumeLayout(false);
            PerformLayout();

            var choiceXOff = CompactWidth;
            var choiceYoff = 280;
            StaticInteractionAreas.Add(new Rectangle() { FillColor = BackColor, Fill = true, BorderWidth = 0, InteractionRect = new RectangleF(0, 0, 420 + 40, Height) });
            StaticInteractionAreas.Add(new Rectangle() { FillColor = styles.SymbolBrowser_MadeChoices.Fill.Color, Fill = true, BorderWidth = 0, InteractionRect = new RectangleF(choiceXOff, choiceYoff, 420 + 40 - choiceXOff, Height - choiceYoff) });

            OKButton = new Button() { InteractionRect = new RectangleF(10, BodyBottom + 10, CompactWidth - 20, 30), Label = "OK" };
            OKButton.Clicked += (btn, arg) => OK(OKButton);

            CancelButton = new Button() { InteractionRect = new RectangleF(choiceXOff + 10, BodyBottom + 10, 170, 30), Label = "Cancel", };
            CancelButton.Clicked += (btn, arg) => DoCancel();

            TextEdit.InteractionRect = new RectangleF(70, 18, 170, 22);
            TextEdit.TextChanged += TextEdit_TextChanged;
            TextEdit.TextEntered += TextEdit_TextEntered;
            TextEdit.IsCustomFocused = () => m.focusedArea == ListBoxOfChoices.Items.FirstOrDefault();
            TextEdit.InvalidDrawing += TextEdit_InvalidDrawing;
            TextEdit.TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            TextEdit.TextBox.KeyDown += TextBox_KeyDown;
            TextEdit.TextBox.KeyUp += TextBox_KeyUp;

            ListBoxOfChoices = new ChoiceListBox() { InteractionRect = new RectangleF(70, BodyTop, 170, BodyHeight) };
            ListBoxOfMadeChoices = new ChoiceListBox() { InteractionRect = new RectangleF(choiceXOff + 10, choiceYoff + 10, 180, 140) };

            if (UIContext is null) UIContext = SynchronizationContext.Current;
            var scheduler = new SynchronizationContextScheduler(UIContext);
            InfoSubscription = InteractionRectStream.DistinctUntilChanged()
                .Select(args =>
                {
                    if (args is Button btn)
                    {
                        var screenPoint = new Point((int)btn.InteractionRect.Left, (int)btn.InteractionRect.Bottom);
                        screenPoint = PointToScreen(screenPoint.DIPToPixel());
                        return new InteractionArgs(screenPoint, btn, true, 300, ContentAlignment.TopRight);
                    }
                    return default(InteractionArgs);
                })
                .Sample(TimeSpan.FromMilliseconds(10), scheduler)
                .Select(UpdateInfo)
                .Throttle(TimeSpan.FromMilliseconds(100), scheduler)
                .Subscribe(args =>
                {
                    if (args.show)
                    {
                        // update location and style
                        VL.HDE.Tooltip.PrepareTooltip(this, args.screenPoint, args.alignment, args.showBorder, args.maxWidth);
                        // show text or snippet
                        if (args.view != null)
                            Tooltip.Subscription = VL.UI.Core.TooltipHelpers.ShowTooltip(new TooltipWrapper(args.view), Scope, null, args.text);
                        else
                            Tooltip.Text = args.text;
                    }
                    else
                    {
                        Tooltip.Hide();
                    }
                });
            }

        void TextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marks Tab and Shift+Tab as input keys so they reach KeyDown instead of moving
            // WinForms focus to another control.
            if (e.KeyData is Keys.Tab)
            {
                e.IsInputKey = true;
            }

            if (e.KeyData == (Keys.Tab | Keys.Shift))
            {
                e.IsInputKey = true;
            }
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pass arrow keys on to the text box if it's selected
            if (TextEdit.Selected)
            {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                {
                    return;
                }
            }

            // Forwards every other key to the form's handler, which handles Escape and whatever
            // the Renderer base does with keys.
            OnKeyDown(e);

            // Ignore caret movement if not selected
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
            }
            if (!TextEdit.Selected)
            {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                {
                    e.Handled = true;
                }
            }
        }

        void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        /// <summary>
        /// Only builds the arguments; the subscription made in InitializeComponent shows them when
        /// a subclass returns them from DoUpdateInfo.
        /// </summary>
        protected TooltipArgs ShowTooltip(Point screenPoint, string text, ContentAlignment alignment = ContentAlignment.TopLeft, bool showBorder = false, int maxWidth = 0, object view = null)
            => new TooltipArgs()
            {
                screenPoint = screenPoint,
                text = text,
                alignment = alignment,
                showBorder = showBorder,
                maxWidth = maxWidth,
                show = true,
                view = view,
            };

        protected TooltipArgs HideTooltip() => new TooltipArgs() { show = false };

        /// <summary>
        /// Disposes the current value, if any, and stores a new T, so the Ref keeps holding an
        /// instance after the call.
        /// </summary>
        public static void Hide<T>(Ref<T> win) where T : IDisposable, new()
        {
            win.Value?.Dispose();
            win.Value = new T();
        }

        /// <summary>
        /// A lazy iterator that is walked again on each enumeration, so items later assigned to
        /// either list box are included without assigning it to `m` again. The backgrounds come
        /// first and the text editor last.
        /// </summary>
        public virtual IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var item in StaticInteractionAreas)
                {
                    yield return item;
                }
                yield return CancelButton;
                yield return OKButton;
                foreach (var item in ListBoxOfChoices.InteractionAreas)
                {
                    yield return item;
                }
                foreach (var item in ListBoxOfMadeChoices.InteractionAreas)
                {
                    yield return item;
                }
                yield return TextEdit;
            }
        }

        protected void Show(bool modal, EventHandler canceled)
        {
            // The enumerable itself is handed over, not a snapshot, so later list changes become
            // visible through `m`.
            m.InteractionAreas = EnumerateAllInteractionAreas;
            Drawing = new GroupDrawing(m.AllVisibleInteractionAreas);
            Canceled = canceled;
            TextEdit.Text = "";
            // Focus goes to the editor before the made choices are rebuilt and the scroll position
            // is reset, so each showing starts with an empty query and the list scrolled to the
            // top.
            m.Focus(TextEdit);
            UpdateMadeChoices();
            SkipItemCount = 0;
            Invalidate();
            Activate();

            // ShowDialog blocks until the dialog ends; Show returns at once.
            if (modal)
                ShowDialog();
            else
                Show();
        }

        private void TextEdit_InvalidDrawing(object sender, EventArgs e)
        {
            Invalidate();
        }

        void TextEdit_TextEntered(string text, TextEditor sender)
        {
            OK(sender);
        }

        Task FSession_CompilationUpdated(object sender, CompilationUpdateEventArgs e)
        {
            ((VLSession)sender).CompilationUpdated -= FSession_CompilationUpdated;

            var currentSolution = e.Solution;
            // Runs OnNewSolution directly when already on the UI context, and otherwise posts it
            // there.
            if (SynchronizationContext.Current == UIContext)
            {
                OnNewSolution(currentSolution);
            }
            else
            {
                UIContext.Post(_ => OnNewSolution(currentSolution), null);
            }
            return Task.CompletedTask;
        }

        protected void AddChoice(ChoiceBasedReference r, IChoice choice)
        {
            // An activatable choice is replaced by the choices it unfolds to, while ChoiceAdded
            // still receives the original choice.
            if (choice is IActivateableChoice ac)
            {
                r.AddChoices(ac.Unfold());
            }
            else
            {
                r.AddChoice(choice);
            }
            ChoiceAdded(r, choice);
        }

        protected virtual void ChoiceAdded(ChoiceBasedReference r, IChoice choice)
        {
        }

        protected void choice_Clicked(object sender)
        {
            // A subclass's custom action or a NuGet install consumes the click before anything is
            // added to SymbolReference.
            var choice = (sender as ChoiceButton).Choice;

            if (TryCustomChoiceAction(choice))
                return;
            
            if (TryLoadPackage(choice))
                return;

            AddChoice(SymbolReference, choice);
            // Saves the scroll offset and the index of the focused list item before both are
            // reset. IndexOf gives -1 when the focus is outside the choice list, and
            // CancelMadeChoice later passes that value to UpdateFocusAndMadeChoices.
            var skip = SkipItemCount;
            var focus = ListBoxOfChoices.InteractionAreas.ToList().IndexOf(m.focusedArea);
            SkipItemCount = 0;
            BrowserStates.Push(new BrowserState() { Text = TextEdit.Text, SkipItemCount = skip, CurrentSelectedItem = focus});
            TextEdit.Text = "";
            UpdateFocusAndMadeChoices();
            OK(sender);
        }

        public virtual bool TryCustomChoiceAction(IChoice choice) => false;

        /// <summary>
        /// Returns true for NuGet package choices after adding the package as a dependency of
        /// Document and making the resulting solution current.
        /// </summary>
        protected bool TryLoadPackage(IChoice choice)
        {
            var isAsset = choice.Kind == ElementKind.NugetPackage;
            if (isAsset)
            {
                var entry = (NugetChoice)choice;
                var package = entry.Package;
                var solution = Document.GetOrAddPackageDependency(package.Id, package.Version).Solution;
                // Attached before MakeCurrent so the compilation update that follows reaches
                // OnNewSolution.
                FSession.CompilationUpdated += FSession_CompilationUpdated;
                TextEdit.Text = "adding dependency..";
                // Repaints at once so "adding dependency.." is visible while MakeCurrent runs.
                Refresh();
                installingNuget = true;
                solution.MakeCurrent();
            }
            return isAsset;
        }

        protected virtual void OnNewSolution(Solution solution)
        {
            // Clears the progress text only when the new solution came from a package install, so
            // typed text survives other compilation updates.
            if (installingNuget)
            {
                TextEdit.Text = "";
            }
            ReloadSymbols();
            UpdateFocusAndMadeChoices();
            installingNuget = false;
        }

        void MadeChoice_Clicked(object sender)
        {
            SkipItemCount = 0;
            var choice = sender as ChoiceButton;
           
            // Copies the made choice's label into the editor, then refreshes focus and the
            // made-choices list.
            TextEdit.Text = (string)choice.Choice.Label;
            UpdateFocusAndMadeChoices();
        }

        private void CancelMadeChoice(ChoiceButton choiceButton)
        {
            var currentSelected = 0;
            // Only the newest made choice has a matching saved state, so only its removal restores
            // the earlier text, scroll offset and focused index.
            if (choiceButton == ListBoxOfMadeChoices.Items.Last() && BrowserStates.Count > 0)
            {
                var lastState = BrowserStates.Pop();
                TextEdit.Text = lastState.Text;
                SkipItemCount = lastState.SkipItemCount;
                currentSelected = lastState.CurrentSelectedItem;
            }
            else
            {
                // Removing an older choice leaves the saved states out of step, so all of them are
                // dropped and UpdateFocusAndMadeChoices picks the focus.
                BrowserStates.Clear();
                SkipItemCount = 0;
                currentSelected = -1;
            }

            SymbolReference.RemoveChoice(choiceButton.Choice);
            ReloadSymbols();
            UpdateFocusAndMadeChoices(currentSelected);
            HideTooltip();
        }

        private void CancelMadeChoice_Clicked(object sender)
        {
            CancelMadeChoice(((Button)sender).Tag as ChoiceButton);
        }

        private void TextEdit_TextChanged(string text, TextEditor sender)
        {
            // A new query always starts at the top of the list.
            SkipItemCount = 0;
            ReloadSymbols();
            // When the first sorted choice contains the typed text, ignoring case, it gets the
            // focus, which IsCustomFocused shows on the editor. For example, typing "add" focuses
            // a first item labelled "Add"; otherwise the editor keeps the focus.
            if (ListBoxOfChoices.Items.Any() 
                && ((string)ListBoxOfChoices.Items.First().Label).Contains(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase))
                m.Focus(ListBoxOfChoices.Items.First());
            else
                m.Focus(TextEdit);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // to prevent the form closing
            e.Cancel = true;
        }


        /// <summary>
        /// Undoes one step per press: first it clears the text, then it removes the last made
        /// choice that is not Fixed, and when neither applies it cancels the browser.
        /// </summary>
        void Escape()
        {
            if (TextEdit.Text != "")
            {
                TextEdit.Text = "";
                return;
            }

            var lastChild = ListBoxOfMadeChoices.Items.LastOrDefault(c => !c.Choice.Fixed);
            if (lastChild != null)
            {
                CancelMadeChoice(lastChild);
            }
            else
            {
                DoCancel();
            }

        }

        void DoCancel()
        {
            Canceled?.Invoke(this, null);
        }

        internal void ReloadSymbols()
        {
            IEnumerable<IChoice> SortNicely(IEnumerable<IChoice> items, string substring)
            {
                // OrderBy is a stable sort, and EntryComparer receives the current query so it can
                // rank prefix matches first.
                IEnumerable<IChoice> ordered = items.OrderBy(i => i, new EntryComparer { subString = substring });
                return ordered;
            }

            // Flattens the choices of all pending decisions into one list before sorting.
            CurrentChoices = SortNicely(GetNecessaryUpcomingDecisions().SelectMany(d => d.Choices), TextEdit.Text).ToList();
            UpdateListBox(CurrentChoices);
        }

        protected void UpdateFocusAndMadeChoices(int focus = -1)
        {
            // With no explicit index, the editor gets the focus while choices exist and the OK
            // button gets it when the list is empty.
            if (focus < 0)
            {
                if (ListBoxOfChoices.Items.Any())
                    m.Focus(TextEdit);
                else
                    m.Focus(OKButton);
            }

            UpdateMadeChoices();

            // An index taken from a BrowserState is applied after the made-choices list is
            // rebuilt; an index at or past the item count leaves the focus unchanged.
            if (focus >= 0 && focus < ListBoxOfChoices.Items.Count)
            {
                m.Focus(ListBoxOfChoices.Items.ToList()[focus]);
            }
        }

        protected TooltipArgs UpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button != null)
            {
                return DoUpdateInfo(interactionArgs);
            }
            else
            {
                // Default InteractionArgs from non-button areas hide the tooltip.
                return HideTooltip();
            }
        }

        private void UpdateMadeChoices()
        {
            // Made-choice buttons get no click handler unless the choice is an IClickableChoice,
            // and every non-fixed one gets a close callback that removes it.
            ListBoxOfMadeChoices.AssignItems(YieldChoiceButtons(SymbolReference.Choices, null, CancelMadeChoice_Clicked));
            this.Width = BigWidth.DIPToPixel();
        }

        /// <summary>
        /// Limits x to the range min..max; for example clamp(-1, 9, 6) is 6 and clamp(-1, -3, 6) is
        /// -1.
        /// </summary>
        int clamp(int min, int x, int max) => Math.Max(min, Math.Min(x, max));

        /// <summary>
        /// Let's draw the first n choices the user might
        /// </summary>
        public void UpdateListBox(List<IChoice> choices)
        {
            var CompactItemCount = ListBoxOfChoices.LineCount;
            // With 25 choices and 20 lines, SkipItemCount is limited to -1..6, and skipping 6
            // shows items 6 to 24. An empty list allows only -1..0.
            SkipItemCount = clamp(-1, SkipItemCount, Math.Max(0, choices.Count() - CompactItemCount + 1));
            if (SkipItemCount > 0)
                choices = choices.Skip(SkipItemCount).ToList();

            if (SkipItemCount < 0)
                choices = ((IChoice)null).YieldReturnMany(-SkipItemCount).Concat(choices).ToList();

            var items = YieldChoiceButtons(choices, choice_Clicked);

            ListBoxOfChoices.AssignItems(items);
            // The manager rechecks its focused area, since the buttons it referred to may have
            // been replaced.
            m.UpdateFocusedArea();
            // Hides any tooltip that belonged to a button that was just replaced.
            this.InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// A lazy projection; null choices pass through as null buttons. An IClickableChoice's own
        /// OnClick replaces onClick, and a button is clickable only when some handler remains.
        /// Mouse hover and keyboard focus both feed the tooltip stream.
        /// </summary>
        IEnumerable<ChoiceButton> YieldChoiceButtons(IEnumerable<IChoice> choices, NotifyDelegate onClick, NotifyDelegate closeClicked = null) =>
            choices.Select(c =>
            {
                if (c == null)
                    return null;
                var onClickOverride = c is IClickableChoice cc ? cc.OnClick : onClick;
                var btn = new ChoiceButton(c, onClickOverride, onClickOverride != null, c.Fixed ? null : closeClicked, c.IsPrimitive);
                btn.OnMouseEnter += Btn_OnFocus;
                btn.OnMouseLeave += Btn_OnUnFocus;
                btn.OnFocus += Btn_OnFocus;
                btn.OnUnFocus += Btn_OnUnFocus;
                return btn;
            });

        protected void Btn_OnFocus(object sender)
        {
            this.InteractionRectStream.OnNext(sender as IInteractionRect);
        }

        protected void Btn_OnUnFocus(object sender)
        {
            this.InteractionRectStream.OnNext(null);
        }

        public Point Location
        {
            get
            {
                // Reports the Center point in screen coordinates rather than the window's top-left
                // corner.
                return new Point(Convert.ToInt32(this.Left + Center.X), Convert.ToInt32(this.Top + Center.Y));
            }
            set
            {
                //Bildschirm, auf dem das Element angezeigt wird
                System.Drawing.Rectangle workingRectangle = Screen.GetWorkingArea(value);

                value.X = value.X - Center.X;
                value.Y = value.Y - Center.Y;

                // Example: a working area of 0..1920, a window 460 px wide and a shifted X of 1700
                // gives Left = max(0, min(1700, 1460)) = 1460.
                if (!(workingRectangle.Contains(new System.Drawing.Rectangle(value.X, value.Y, this.Width, this.Height))))
                {
                    /* Math.Max prüft, ob ein Wert kleiner als das Minimum ist.
                     * Falls ja, wird das Minimum ausgegeben, anderenfalls (Min < Wert) wird der Wert zurückgegben.
                     * Math.Min prüft, ob ein Wert grösser als das Maximum ist.
                     * Falls ja, wird das Maximum ausgegeben, anderenfalls (Max > Wert) wird der Wert zurückgegben.
                     * 
                     * Berechnung erfolgt intern von rechts zu links. Zuerst wird der Wert auf < Maximum überprüft,
                     * danach wird der (evtl.) korrigierte Wert auf > Minimum überprüft.
                     */
                    this.Left = Math.Max(workingRectangle.Left, Math.Min(value.X, workingRectangle.Right - this.Width));
                    this.Top = Math.Max(workingRectangle.Top, Math.Min(value.Y, workingRectangle.Bottom - this.Height));
                }
                else
                {
                    this.Left = value.X;
                    this.Top = value.Y;
                }
            }
        }

        /// <summary>
        /// Lets outside code inject keys; they go through the same overrides as real input, so
        /// Escape still steps back.
        /// </summary>
        public void SendKeyDown(Keys key)
        { OnKeyDown(new KeyEventArgs(key)); }

        public void SendKeyPress(char key)
        { OnKeyPress(new KeyPressEventArgs(key)); }

        public void SendKeyUp(Keys key)
        { OnKeyUp(new KeyEventArgs(key)); }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Escape();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (CurrentChoices != null)
            {
                // Each 120-unit wheel notch gives 4 steps, or 8 with Ctrl held. A positive delta
                // (wheel up) lowers SkipItemCount, and UpdateListBox clamps the result.
                var steps = e.Delta / 30;
                if (ModifierKeys.HasFlag(Keys.Control))
                    steps *= 2;
                // + is down
                SkipItemCount -= steps;
                UpdateListBox(CurrentChoices);
                this.Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The mouse back button acts like Escape, the forward button is ignored, and all other
            // buttons reach the base handler.
            if (e.Button is MouseButtons.XButton1)
                Escape();
            else if (e.Button != MouseButtons.XButton2)
                base.OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the compilation handler through the Session setter before the editor and
            // the tooltip subscription are disposed.
            Session = null;
            TextEdit.InvalidDrawing -= TextEdit_InvalidDrawing;
            TextEdit.Dispose();
            InfoSubscription.Dispose();
             
            // The tooltip is a shared instance, so it is hidden explicitly rather than disposed.
            Tooltip.Hide();
            
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Overwrite to customize the symbols that are displayed in the list.
        /// </summary>
        protected virtual bool IsVisibleInHere(ICategorizableSymbol s) => true;

        /// <summary>
        /// Adds one reference per visible parent category, lengthened with outer categories until
        /// it resolves to a single symbol. A category whose reference resolves to no candidate is
        /// skipped.
        /// </summary>
        protected void RefineCategories(ISymbolSource symbolSource, List<CategoryReference> choices, IEnumerable<Category> visibleParents)
        {
            foreach (var p in visibleParents)
            {
                // `c` stays the innermost reference, while `lastC` walks outward as each new outer
                // reference is linked onto it.
                var c = ReferenceDecisions.GetCategoryReference(p, Scope, symbolSource);
                var lastC = c;
                var category = p;
                var candidates = c.CreateSymbol(Scope, symbolSource).Candidates;
                // Widens the category reference outward through its parents until it names a
                // single symbol. At the root it is marked global instead, and the loop ends there
                // even if the reference stays ambiguous.
                while (candidates.Many())
                {
                    if (category.ParentCategory != null)
                    {
                        category = category.ParentCategory;
                        var lastC2 = ReferenceDecisions.GetCategoryReference(category, Scope, symbolSource);
                        lastC.OuterCategoryReference = lastC2;
                        lastC = lastC2;
                    }
                    else
                    {
                        lastC.IsGlobal = true;
                        candidates = c.CreateSymbol(Scope, symbolSource).Candidates;
                        break;
                    }
                    candidates = c.CreateSymbol(Scope, symbolSource).Candidates;
                }

                var parent = candidates.FirstOrDefault();
                if (parent != null)
                {
                    // The label is synced to the first resolved candidate before the reference is
                    // offered.
                    c.SyncLabelToSymbol(parent, false);
                    choices.Add(c);
                }
            }
        }

        protected abstract void OK(object sender);


        /// <returns>The decisions that have to be made to make the the final decision submitted by OK</returns>
        protected abstract IEnumerable<Decision> GetNecessaryUpcomingDecisions();

        protected abstract TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs);

        /// <summary>
        /// Appends the symbol's summary, its remarks and its tags on separate lines after the given
        /// text. Tags are read only from symbols that also implement IInfo, and empty parts add no
        /// line.
        /// </summary>
        protected static string AddInfo(ISymbol symbol, string info)
        {
            var cm = symbol as IInfo;
            if (cm != null)
            {
                if (!string.IsNullOrEmpty(cm.Summary))
                    info += Environment.NewLine + cm.Summary;

                if (!string.IsNullOrEmpty(cm.Remarks))
                {
                    info += Environment.NewLine + "Remarks: " + cm.Remarks;
                }
            }
            var t = cm as ITaggedInfo;
            if (t != null)
            {
                if (t.Tags.Any())
                {
                    info += Environment.NewLine + "Tags: " + string.Join(", ", t.Tags);
                }
            }

            return info;
        }

        protected string ShowTypeInfo(IChoice choice, InteractionArgs interactionArgs, out ITypeSymbol t)
        {
            t = null;
            // Only type-definition choices are looked up. The label is resolved as a .NET type
            // reference in Scope, and the method returns null when it does not resolve to a real
            // symbol; the out value may still hold the resolved symbol.
            if (choice.Kind.IsAnyTypeDefinition())
            {
                var tr = new TypeReference(choice.Label.ToString(), ElementKind.DotNetType | ElementKind.ImplicitChoice);
                t = tr.CreateSymbol(Scope, true).ResolvedSymbol;
                if (t != null && t.IsNotDummy())
                {
                    var info = t.GetInfoString();
                    info = AddInfo(t, info);

                    return info;
                }
            }
            return null;
        }

        protected void AddAssemblyChoices(Document doc, List<IChoice> selectedChoices)
        {
            var ds = doc.GetDocSymbols();
            if (ds is null) return;
            // A ".dll" dependency becomes one assembly choice. A ".pkg" dependency is expanded
            // into one choice per ".dll" source it aggregates, made from the file name. The file
            // extensions are compared ignoring case.
            foreach (var item in ds.Dependencies)
            {
                if (item.RemoteSymbolSource.FileNameWithExtension.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                {
                    selectedChoices.Add(new AssemblyReference(item));
                }
                else if (item.RemoteSymbolSource.FileNameWithExtension.EndsWith(".pkg", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var ss in (item.RemoteSymbolSource as AggregateSymbolSource).SymbolSources)
                    {
                        if (ss.FileNameWithExtension.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                        {
                            selectedChoices.Add(new AssemblyReference(ss.FileNameWithExtension));
                        }
                    }
                }
            }
        }

        private class GroupDrawing : IDrawing
        {
            /// <summary>
            /// Holds the enumerable itself, so every Render walks the current set of visible areas.
            /// </summary>
            IEnumerable<IDrawing> childs;
            public GroupDrawing(IEnumerable<IDrawing> childs)
            {
                this.childs = childs;
            }

            public void Render(Graphics drawingSession)
            {
                foreach (var item in childs)
                {
                    item.Render(drawingSession);
                }
            }
        }

        /// <summary>
        /// The snapshot restored when the newest made choice is removed: the query text, the scroll
        /// offset, and the focused list index (-1 when the focus was not in the list).
        /// </summary>
        protected struct BrowserState
        {
            public string Text
            {
                get;
                

                set;
            }

            public int SkipItemCount
            {
                get;
                set;
            }

            public int CurrentSelectedItem
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Orders by weight, highest first, because Compare subtracts x's weight and adds y's. For
        /// example, a method whose label starts with the query weighs 0x200|0x10 = 0x210, and a
        /// property that does not start with it weighs 0x100|0x10 = 0x110. Compare then returns
        /// -0x100, so the method sorts first.
        /// </summary>
        class EntryComparer : IComparer<IChoice>
        {
            public string subString { get; set; }

            private int GetWeight(IChoice x, string subString)
            {
                var res = 0;

                // The prefix bit is the highest bit, so a label that starts with the query
                // outranks any combination of the lower bits.
                if (x.Label.AsOne.StartsWith(subString, StringComparison.InvariantCultureIgnoreCase))
                    res |= 0x200;

                if (x.Kind.HasFlag(ElementKind.Property) || x.Kind.HasFlag(ElementKind.Variable))
                    res |= 0x100;

                if (x is IContainerReference && !x.Kind.HasFlag(ElementKind.Category | ElementKind.Assembly))
                    res |= 0x80; // could see that as dev flow after category choice 

                if (x is IContainerReference && x.Kind.HasFlag(ElementKind.Category | ElementKind.Assembly))
                    res |= 0x40;

                // Exactly one of these kind bits is set; plain kinds (0x10) rank below emit
                // methods but above constructors and packages.
                if (x.Kind.HasFlag(ElementKind.SimpleEmitMethod))
                    res |= 0x20;
                else if (x.Kind.HasFlag(ElementKind.Constructor))
                    res |= 0x8;
                else if (x.Kind.HasFlag(ElementKind.NugetPackage))
                    res |= 0x4;
                else
                    res |= 0x10;

                return res;
            }

            public int Compare(IChoice x, IChoice y)
            {
                var result = 0;
                result -= GetWeight(x, subString);
                result += GetWeight(y, subString);

                if (result == 0)
                    result += string.Compare(x.SortKey, y.SortKey, StringComparison.InvariantCulture) << 1;

                if (result == 0)
                    result += string.Compare(x.Kind.ToString(), y.Kind.ToString(), StringComparison.InvariantCulture);

                if (result == 0)
                    result = y.GetHashCode() - x.GetHashCode();

                return result;
            }
        }
    }
}
