/*
 * Runs a borderless, semi-transparent popup in which the user builds SymbolReference by picking
 * entries from a filtered, sorted list. Each text change asks the subclass for its pending
 * decisions, sorts their choices against the typed text and rebuilds the choices list box. A click
 * adds the choice, saves a BrowserState and calls the subclass OK. Removing the last made choice
 * pops that state back. Hover and focus events on buttons flow through a reactive pipeline that
 * shows tooltips on the UI thread. Picking a package dependency recompiles the solution, and the
 * browser reloads when CompilationUpdated fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

using System.Windows.Forms;
using VL.Core;
using VL.Core.Properties;
using VL.Lang.Symbols;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using static VL.Lang.Symbols.ReferenceSymbolHelpers;
using static VL.Model.ModelExtensions;
using static VL.Model.NodeKindHelper;


namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Subclasses supply the Document, the decisions to offer, the OK action and the tooltip text
    /// for a hovered button.
    /// </summary>
    public abstract class SymbolBrowser : Renderer
    {
        /// <summary>
        /// Routes mouse and keyboard notifications to the interaction areas and tracks focusedArea;
        /// the constructor creates it with Invalidate as its redraw callback.
        /// </summary>
        protected ActiveControlManager m;

        /// <summary>
        /// Held only so Dispose can tear down the tooltip pipeline.
        /// </summary>
        IDisposable InfoSubscription;
        /// <summary>
        /// Receives the button under the mouse or with focus, or null when none; null ends up
        /// hiding the tooltip.
        /// </summary>
        protected Subject<IInteractionRect> InteractionRectStream = new Subject<IInteractionRect>();

        /// <summary>
        /// Sizes are in device-independent units and are converted with DIPToPixel where they size
        /// the form.
        /// </summary>
        protected const int LeftBarSize = 60;
        protected const int CompactWidth = 260;
        protected const int Height_ = 480;
        protected const int BigWidth = 460;

        #region Magic numbers (to remove)
        /// <summary>
        /// BodyTop plus BodyHeight equals BodyBottom (50 + 380 = 430); the choices list spans this
        /// range and the OK and Cancel buttons sit 10 below it.
        /// </summary>
        protected const int BodyTop = 50;
        protected const int BodyBottom = 430;
        protected const int BodyHeight = 380;
        #endregion

        #region InteractionRects

        protected TextEditor TextEdit;
        protected Button OKButton;
        protected Button CancelButton;
        protected ChoiceListBox ListBoxOfChoices;
        public ChoiceListBox ListBoxOfMadeChoices;

        /// <summary>
        /// Set by Show and invoked by DoCancel.
        /// </summary>
        protected EventHandler Canceled;
        #endregion

        /// <summary>
        /// Offset from the form's top-left corner of the point that the Location property reports
        /// and places.
        /// </summary>
        public readonly Point Center = new Point(56.DIPToPixel(), 56.DIPToPixel());
        readonly int SpaceToBorderLeft = 10, SpaceToBorderTop = 10, SpaceToBorderBottom = 10, SpaceToBorderRight = 10;
        /// <summary>
        /// Scroll offset into CurrentChoices: positive skips leading items, negative pads the top
        /// with empty rows; UpdateListBox clamps it.
        /// </summary>
        protected int SkipItemCount = 0;

        public abstract Document Document { get; }
        public ChoiceBasedReference SymbolReference;
        /// <summary>
        /// Full sorted list from the last ReloadSymbols; stays null until then, so the mouse wheel
        /// does nothing before the first reload.
        /// </summary>
        List<IChoice> CurrentChoices = null;
        protected abstract void OK(object sender);

        /// <summary>
        /// Background rectangles, enumerated before every other area.
        /// </summary>
        protected List<IInteractionRect> StaticInteractionAreas = new List<IInteractionRect>();
        /// <summary>
        /// One entry per choice picked by click, so removing the last made choice can restore the
        /// text, scroll offset and selected row.
        /// </summary>
        protected Stack<BrowserState> BrowserStates = new Stack<BrowserState>();

        /// <summary>
        /// Styles the form, creates the controls and wires their events, then builds the tooltip
        /// pipeline: repeats are dropped, a Button maps to args anchored at its bottom-left corner
        /// in screen pixels, and anything else maps to default args with a null button. Sampling
        /// every 10 ms keeps only the latest value. ObserveOn uses the SynchronizationContext
        /// current during this call, so UpdateInfo and the show or hide run there. Throttle waits
        /// for 100 ms of quiet before acting.
        /// </summary>
        protected override void InitializeComponent()
        {
            this.SuspendLayout();
            ClientSize = new Size(284.DIPToPixel(), 261.DIPToPixel());
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Opacity = 0.9d;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;

            ResumeLayout(false);

            var background = StyleExt.ToGrey(238);
            BackColor = background;

            int ListBoxLeft = CompactWidth;
            int ListBoxTop = 280;

            StaticInteractionAreas.Add(new Rectangle
            {
                InteractionRect = new RectangleF(0, 0, BigWidth, Height),
                FillColor = background,
                Fill = true,
                BorderWidth = 0,
            });

            StaticInteractionAreas.Add(new Rectangle
            {
                InteractionRect = new RectangleF(ListBoxLeft, ListBoxTop, BigWidth - ListBoxLeft, Height - ListBoxTop),
                FillColor = StyleExt.ToGrey(228),
                Fill = true,
                BorderWidth = 0,
            });

            OKButton = new Button()
            {
                InteractionRect = new RectangleF(10, BodyBottom + 10, CompactWidth - 20, 30),
                Label = "OK"
            };
            OKButton.Clicked += (_, __) => OK(OKButton);

            CancelButton = new Button()
            {
                InteractionRect = new RectangleF(ListBoxLeft + 10, BodyBottom + 10, 170, 30),
                Label = "Cancel"
            };
            CancelButton.Clicked += (_, __) => DoCancel();

            TextEdit = new TextEditor
            {
                InteractionRect = new RectangleF(70, 18, 170, 22)
            };

            TextEdit.TextChanged += TextEdit_TextChanged;
            TextEdit.TextEntered += TextEdit_TextEntered;
            TextEdit.IsCustomFocused = () => m.focusedArea == ListBoxOfChoices.Items.FirstOrDefault();

            ListBoxOfChoices = new ChoiceListBox()
            {
                InteractionRect = new RectangleF(70, BodyTop, 170, BodyHeight),
            };

            ListBoxOfMadeChoices = new ChoiceListBox()
            {
                InteractionRect = new RectangleF(ListBoxLeft + 10, ListBoxTop + 10, 180, 140),
            };

            TextEdit.InvalidDrawing += TextEdit_InvalidDrawing;

            InfoSubscription = InteractionRectStream
                .DistinctUntilChanged()
                .Select(args =>
                {
                    if (args is Button button)
                    {
                        var screenPoint = new Point((int)button.InteractionRect.Left, (int)button.InteractionRect.Bottom);
                        screenPoint = PointToScreen(screenPoint.DIPToPixel());
                        return new InteractionArgs(screenPoint, button, true, 300, ContentAlignment.TopRight);
                    }
                    return default(InteractionArgs);
                })
                .Sample(TimeSpan.FromMilliseconds(10))
                .ObserveOn(new SynchronizationContextScheduler(SynchronizationContext.Current))
                .Select(UpdateInfo)
                .Throttle(TimeSpan.FromMilliseconds(100))
                .ObserveOn(new SynchronizationContextScheduler(SynchronizationContext.Current))
                .Subscribe(args =>
                {
                    if (args.show)
                    {
                        HDE.Tooltip.Show(this, args.screenPoint, args.text, args.alignment, args.showBorder, args.maxWidth);
                    }
                    else
                    {
                        Tooltip.Hide();
                    }
                });
        }

        /// <summary>
        /// maxWidth 0 is passed through unchanged to Tooltip.Show.
        /// </summary>
        protected TooltipArgs ShowTooltip(Point screenPoint, string text,
            ContentAlignment alignment = ContentAlignment.TopLeft,
            bool showBorder = false,
            int maxWidth = 0)
        {
            return new TooltipArgs { screenPoint = screenPoint, text = text, alignment = alignment, showBorder = showBorder, maxWidth = maxWidth, show = true };
        }

        /// <summary>
        /// show = false makes the pipeline subscriber hide the tooltip.
        /// </summary>
        protected TooltipArgs HideTooltip() => new TooltipArgs() { show = false };

        /// <summary>
        /// Disposes the wrapped object and replaces it with a fresh instance of the same runtime
        /// type; Activator.CreateInstance throws if that type has no parameterless constructor.
        /// </summary>
        public static void Hide<T>(Ref<T> win) where T : class, IDisposable
        {
            var type = win.Value.GetType();
            win.Value.Dispose();
            win.Value = Activator.CreateInstance(type) as T;
        }

        protected static Tooltip Tooltip => HDE.Tooltip.Instance;

        public IScope Scope { get; set; } // should be set from the outside

        VLSession FSession;
        /// <summary>
        /// The old session is detached before the new one is attached, so at most one subscription
        /// comes from here; assigning null, as Dispose does, just detaches.
        /// </summary>
        public VLSession Session
        {
            set
            {
                if (FSession != null)
                    FSession.CompilationUpdated -= FSession_CompilationUpdated;

                FSession = value;

                if (FSession != null)
                {
                    FSession.CompilationUpdated += FSession_CompilationUpdated;
                }
            }
            get
            {
                return FSession;
            }
        }

        /// <summary>
        /// Hooks the control manager to the shared mouse and keyboard notifications and sizes the
        /// form to BigWidth by Height_ in pixels.
        /// </summary>
        public SymbolBrowser(string title)
        {
            m = new ActiveControlManager(Invalidate);
            m.MouseNotifications = Mouse.MouseNotifications;
            m.KeyNotifications = Keyboard.KeyNotifications;

            Width = BigWidth.DIPToPixel();
            Height = Height_.DIPToPixel();

            Name = title;
        }


        /// <summary>
        /// The interaction areas are handed over as the lazy EnumerateAllInteractionAreas, so the
        /// drawing follows later list box changes. The text is cleared and the editor focused
        /// before the made choices are rebuilt and the scroll offset is reset.
        /// </summary>
        protected void Show(bool modal, EventHandler canceled)
        {
            m.InteractionAreas = EnumerateAllInteractionAreas;
            Drawing = new GroupDrawing(m.AllVisibleInteractionAreas);

            Canceled = canceled;

            TextEdit.Text = "";
            m.Focus(TextEdit);

            UpdateMadeChoices();
            SkipItemCount = 0;

            Invalidate();
            Activate();

            if (modal)
                ShowDialog();
            else
                Show();
        }

        /// <summary>
        /// Yields, in order, the backgrounds, Cancel, OK, the choice rows, the made-choice rows and
        /// last the text editor.
        /// </summary>
        public virtual IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var item in StaticInteractionAreas)
                    yield return item;

                yield return CancelButton;

                yield return OKButton;

                foreach (var item in ListBoxOfChoices.InteractionAreas)
                    yield return item;

                foreach (var item in ListBoxOfMadeChoices.InteractionAreas)
                    yield return item;

                yield return TextEdit;
            }
        }

        void TextEdit_InvalidDrawing(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Enter in the editor acts like OK, with the editor as sender.
        /// </summary>
        void TextEdit_TextEntered(string text, TextEditor sender)
        {
            OK(sender);
        }

        /// <summary>
        /// The handler unsubscribes itself, so it reacts to one update per subscription. Invoke
        /// runs OnNewSolution on the form's thread and blocks until it returns.
        /// </summary>
        void FSession_CompilationUpdated(object sender, VLSession.CompilationUpdateEventArgs e)
        {
            var solution = e.Solution;

            ((VLSession)sender).CompilationUpdated -= FSession_CompilationUpdated;
            Invoke(new Action(() => OnNewSolution(solution)));
        }

        /// <summary>
        /// A choice that can be activated is unfolded and its contents are added, but ChoiceAdded
        /// still receives the original choice.
        /// </summary>
        protected void AddChoice(ChoiceBasedReference r, IChoice choice)
        {
            // If a group is to be added, add its contents instead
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

        protected virtual void ChoiceAdded(ChoiceBasedReference r, IChoice choice) { }

        /// <summary>
        /// Order of checks: a subclass's custom action wins, then package install; only otherwise
        /// is the choice added. The saved state keeps the skip count from before the reset and the
        /// index of the focused row, which is -1 when focus is not on a choice row. Then the text
        /// is cleared, focus is reset and OK runs.
        /// </summary>
        protected void choice_Clicked(object sender)
        {
            IChoice choice = (sender as ChoiceButton).Choice;

            if (!TryCustomChoiceAction(choice))
            {
                bool installingPackage = TryLoadPackage(choice);

                if (!installingPackage)
                {
                    AddChoice(this.SymbolReference, choice);

                    var skipped = SkipItemCount;
                    SkipItemCount = 0;

                    // remember the state of the browser
                    var current = ListBoxOfChoices.InteractionAreas.ToList().IndexOf(m.focusedArea);
                    this.BrowserStates.Push(new BrowserState()
                    {
                        Text = TextEdit.Text,
                        SkipItemCount = skipped,
                        CurrentSelectedItem = current
                    });

                    TextEdit.Text = "";
                    this.UpdateFocusAndMadeChoices(-1);

                    OK(sender);
                }
            }

        }

        /// <summary>
        /// Returning true stops choice_Clicked from adding the choice.
        /// </summary>
        public virtual bool TryCustomChoiceAction(IChoice choice)
        {
            return false;
        }

        /// <summary>
        /// A PackageDependency choice is cast to NugetChoice. The handler is attached before
        /// MakeCurrent so that compilation's update is caught. Refresh paints the status text at
        /// once, and true tells the caller not to add the choice.
        /// </summary>
        protected bool TryLoadPackage(IChoice choice)
        {
            bool packageSelected = choice.Kind == ElementKind.PackageDependency;
            if (packageSelected)
            {
                var nugetChoice = choice as NugetChoice;
                var package = nugetChoice.Package;

                //if according package has some dependencies
                //lazy load them
                var solutionWithDependencies = Document.GetOrAddPackageDependency(package.Id, package.Version).Solution;

                //wait until current solution has changed
                FSession.CompilationUpdated += FSession_CompilationUpdated;


                //"compile" the dependencies
                //after compilation is finished, the subscribed action above (FSession_CompilationUpdated) will be called
                TextEdit.Text = "adding dependency..";
                Refresh();
                installingNuget = true;
                solutionWithDependencies.MakeCurrent();
            }
            return packageSelected;
        }

        /// <summary>
        /// Clears the editor only when a package install set the status text, then reloads and
        /// resets focus.
        /// </summary>
        protected virtual void OnNewSolution(Solution solution)
        {
            if (installingNuget)
                TextEdit.Text = "";

            ReloadSymbols();
            UpdateFocusAndMadeChoices(-1);

            installingNuget = false;
        }

        #region UI callbacks

        /// <summary>
        /// Copies the clicked choice's label back into the editor and resets scrolling.
        /// </summary>
        void MadeChoice_Clicked(object sender)
        {
            SkipItemCount = 0;

            // put it back into the textbox
            var button = sender as ChoiceButton;
            TextEdit.Text = button.Choice.Label;

            UpdateFocusAndMadeChoices(-1);
        }

        /// <summary>
        /// Only removing the last made choice while a saved state exists restores that state. Any
        /// other removal discards all saved states, because they no longer match the made choices,
        /// and scrolls to the top.
        /// </summary>
        void CancelMadeChoice(ChoiceButton choiceButton)
        {
            int currentSelectedItem;
            if (choiceButton == ListBoxOfMadeChoices.Items.Last() && this.BrowserStates.Count > 0)
            {
                var state = this.BrowserStates.Pop();
                TextEdit.Text = state.Text;
                SkipItemCount = state.SkipItemCount;
                currentSelectedItem = state.CurrentSelectedItem;
            }
            else
            {
                this.BrowserStates.Clear();
                SkipItemCount = 0;
                currentSelectedItem = -1;
            }

            SymbolReference.RemoveChoice(choiceButton.Choice);
            ReloadSymbols();
            UpdateFocusAndMadeChoices(currentSelectedItem);
        }

        /// <summary>
        /// The close button's Tag carries the ChoiceButton it belongs to.
        /// </summary>
        void CancelMadeChoice_Clicked(object sender) => CancelMadeChoice(((Button)sender).Tag as ChoiceButton);


        /// <summary>
        /// If the first row's label contains the typed text, ignoring case, that row gets focus so
        /// Enter picks it; otherwise the editor keeps focus. With empty text, Contains is true, so
        /// a non-empty list focuses its first row.
        /// </summary>
        void TextEdit_TextChanged(string text, TextEditor sender)
        {
            SkipItemCount = 0;
            ReloadSymbols();

            if (ListBoxOfChoices.Items.Any() && ((string)ListBoxOfChoices.Items.First().Label).Contains(TextEdit.Text, StringComparison.InvariantCultureIgnoreCase))
                m.Focus(ListBoxOfChoices.Items.First());
            else
                m.Focus(TextEdit);
        }

        /// <summary>
        /// Every close request is refused, so the form is not closed this way.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Escape works in three stages: clear non-empty text, else remove the last made choice
        /// that is not Fixed, else cancel the browser.
        /// </summary>
        void Escape()
        {
            if (TextEdit.Text != "")
            {
                TextEdit.Text = "";
                return;
            }

            // remove the last choice that can be removed
            var last = this.ListBoxOfMadeChoices.Items.LastOrDefault(c => !c.Choice.Fixed);
            if (last != null)
            {
                CancelMadeChoice(last);
                return;
            }

            // if not, cancel searching at all
            this.DoCancel();
        }

        private void DoCancel()
        {
            this.Canceled?.Invoke(this, null);
        }

        #endregion

        /// <summary>
        /// SortedList.Add throws on a key that compares equal. EntryComparer only returns 0 for the
        /// same choice or equal hash codes, so the same choice object must not appear twice.
        /// </summary>
        public static List<IChoice> SortNicely(IEnumerable<IChoice> items, string substring)
        {
            var sortedEntries = new SortedList<IChoice, IChoice>(new EntryComparer() { subString = substring });
            foreach (IChoice item in items)
                sortedEntries.Add(item, item);
            return sortedEntries.Select(i => i.Key).ToList();
        }

        /// <summary>
        /// Flattens the choices of every pending decision, sorts them against the current text and
        /// redisplays them.
        /// </summary>
        internal void ReloadSymbols()
        {
            CurrentChoices = SortNicely(GetNecessaryUpcomingDecisions().SelectMany(d => d.Choices), TextEdit.Text);
            UpdateListBox(CurrentChoices);
        }

        protected abstract IEnumerable<Decision> GetNecessaryUpcomingDecisions();

        private bool installingNuget;

        /// <summary>
        /// A negative focus goes to the editor when the list has rows, else to OK. An index in
        /// range focuses that row after the made choices are rebuilt; a larger index leaves focus
        /// unchanged.
        /// </summary>
        protected void UpdateFocusAndMadeChoices(int focus = -1)
        {
            if (focus < 0)
                m.Focus(ListBoxOfChoices.Items.Any() ? TextEdit : (IInteractionRect)OKButton);

            this.UpdateMadeChoices();

            if (focus >= 0 && focus < ListBoxOfChoices.Items.Count)
                m.Focus(ListBoxOfChoices.Items.ToList()[focus]);
        }


        /// <summary>
        /// Default InteractionArgs, sent for non-buttons, has no Button and so hides the tooltip.
        /// </summary>
        protected TooltipArgs UpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button != null)
                return DoUpdateInfo(interactionArgs);
            else
                return HideTooltip();
        }

        protected abstract TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs);

        /// <summary>
        /// No click handler is given, so a made-choice row is clickable only if its choice is an
        /// IClickableChoice; Fixed choices get no close button.
        /// </summary>
        void UpdateMadeChoices()
        {
            ListBoxOfMadeChoices.AssignItems(this.YieldChoiceButtons(SymbolReference.Choices,
                onClick: null, closeClicked: CancelMadeChoice_Clicked));

            Width = BigWidth.DIPToPixel();
        }

        /// <summary>
        /// Example: clamp(-1, 5, 3) gives 3 and clamp(-1, -4, 3) gives -1.
        /// </summary>
        int clamp(int min, int x, int max) => Math.Max(min, Math.Min(x, max));

        /// <summary>
        /// Example: 20 choices with LineCount 10 allow skips from -1 to 11, so the view can show
        /// one blank row above the first item or after the last. Negative offsets insert null
        /// entries, which become null buttons. The null pushed at the end clears the tooltip for
        /// the replaced rows.
        /// </summary>
        public void UpdateListBox(List<IChoice> choices)
        {
            var c = ListBoxOfChoices.LineCount;
            SkipItemCount = clamp(-1, SkipItemCount, Math.Max(0, choices.Count() - c + 1));

            if (SkipItemCount > 0)
                choices = choices.Skip(SkipItemCount).ToList();

            if (SkipItemCount < 0)
                choices = Enumerable.Repeat<IChoice>(null, -SkipItemCount).Concat(choices).ToList();


            var itemButtons = YieldChoiceButtons(choices, onClick: choice_Clicked);

            ListBoxOfChoices.AssignItems(itemButtons);
            m.UpdateFocusedArea();

            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// Evaluated lazily. A null choice yields a null placeholder. A choice's own OnClick
        /// replaces onClick, a row with neither handler is not clickable, and only non-Fixed
        /// choices get the close handler. Hover and focus both feed the tooltip stream.
        /// </summary>
        IEnumerable<ChoiceButton> YieldChoiceButtons(IEnumerable<IChoice> choices, NotifyDelegate onClick, NotifyDelegate closeClicked = null)
            => choices.Select(c =>
            {
                if (c is null)
                    return null;

                var clickHandler = (c as IClickableChoice)?.OnClick ?? onClick;

                var btn = new ChoiceButton(c, clickHandler, clickable: clickHandler != null, notify: c.Fixed ? null : closeClicked, isPrimitive: c.IsPrimitive);

                btn.OnMouseEnter += Btn_OnFocus;
                btn.OnMouseLeave += Btn_OnUnFocus;
                btn.OnFocus += Btn_OnFocus;
                btn.OnUnFocus += Btn_OnUnFocus;
                return btn;
            });

        /// <summary>
        /// A sender that is not an IInteractionRect is pushed as null and hides the tooltip.
        /// </summary>
        protected void Btn_OnFocus(object sender) => InteractionRectStream.OnNext(sender as IInteractionRect);
        protected void Btn_OnUnFocus(object sender) => InteractionRectStream.OnNext(null);

        /// <summary>
        /// The setter puts Center on the given point, then clamps into the working area of the
        /// screen holding that point. Example: point (100,100) with Center (56,56) places the form
        /// at (44,44) unless that spills off screen.
        /// </summary>
        public Point Location
        {
            get => new Point(Convert.ToInt32(Left + Center.X), Convert.ToInt32(Top + Center.Y));
            set
            {
                var screen = Screen.GetWorkingArea(value);
                value.X = value.X - Center.X;
                value.Y = value.Y - Center.Y;
                if (!screen.Contains(new System.Drawing.Rectangle(value, new Size(Width, Height))))
                {
                    // Clamp x and y to the boundaries of the working area to keep 
                    // the form fully on the screen.
                    Left = Math.Max(screen.Left, Math.Min(value.X, screen.Right - Width));
                    Top = Math.Max(screen.Top, Math.Min(value.Y, screen.Bottom - Height));
                }
                else
                {
                    Left = value.X;
                    Top = value.Y;
                }
            }
        }

        /// <summary>
        /// textEditWasFocused means the editor holds keyboard focus while the manager has another
        /// area, such as a choice row, selected. It is read before base handling, which may move
        /// focus. Unhandled keys are then forwarded so typing reaches the editor.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Escape();
                e.Handled = true;
            }
            var textEditWasFocused = TextEdit.Focused && m.focusedArea != TextEdit;

            base.OnKeyDown(e);

            if (!e.Handled && textEditWasFocused)
                TextEdit.KeyDown(0, e.ToKeyDownNotification());
        }

        /// <summary>
        /// Same forwarding as OnKeyDown, for typed characters.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var textEditWasFocused = TextEdit.Focused && m.focusedArea != TextEdit;

            base.OnKeyPress(e);

            if (!e.Handled && textEditWasFocused)
                TextEdit.TextInput(e.ToKeyPressNotification());

        }

        /// <summary>
        /// A standard wheel notch has Delta 120, giving 4 rows; scrolling up makes Delta positive
        /// and lowers the skip count.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (CurrentChoices != null)
            {
                this.SkipItemCount -= e.Delta / 30;
                UpdateListBox(CurrentChoices);
                Invalidate();
            }

        }

        /// <summary>
        /// The back mouse button acts like Escape; the forward button is swallowed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.XButton1)
            {
                Escape();
                return;
            }
            else if (e.Button == MouseButtons.XButton2)
            { // do nothing, to prevent "open backward page" in browser context
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        #region Cleanup
        /// <summary>
        /// Stores the sequence as given and enumerates it on every Render, drawing children in that
        /// order.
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
                foreach (var child in childs)
                {
                    child.Render(drawingSession);
                }
            }
        }

        /// <summary>
        /// Setting Session to null detaches the compilation handler before the editor and tooltip
        /// pipeline are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Session = null;

            TextEdit.InvalidDrawing -= TextEdit_InvalidDrawing;
            TextEdit.Dispose();

            InfoSubscription.Dispose();

            Tooltip.Hide();

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Hook for subclasses to filter symbols; the default accepts all.
        /// </summary>
        protected virtual bool IsVisibleInHere(ICategorizableSymbol s) => true;

        // Takes the symbol of the parent category and creates a categoryReference with the given symbol as the Choice
        protected void RefineCategories(ISymbolSource symbolSource, List<CategoryReference> choices, IEnumerable<Category> visibleParents)
        {
            // Each parent's reference is qualified with further outer categories while Many()
            // holds for its resolved candidates. At the root, the outermost reference is marked
            // global and resolved once more. Example: if B resolves to two categories, A is added
            // outside it to give A.B. The reference is added only if at least one candidate
            // remains, with its label taken from the first.
            foreach (var visibleParent in visibleParents)
            {
                var outerC = ReferenceDecisions.GetCategoryReference(visibleParent, Scope, symbolSource, shouldWithSymbol: true);
                var t = outerC;
                var parent = visibleParent;

                var refinableCategories = CreateSymbol(outerC, Scope, symbolSource).Candidates;

                while (refinableCategories.Many())
                {
                    if (parent.ParentCategory != null)
                    {
                        parent = parent.ParentCategory;
                        var myParent = ReferenceDecisions.GetCategoryReference(parent, Scope, symbolSource, shouldWithSymbol: true);
                        t.OuterCategoryReference = myParent;
                        t = myParent;
                    }
                    else
                    {
                        t.IsGlobal = true;
                        refinableCategories = CreateSymbol(outerC, Scope, symbolSource).Candidates;
                        break;
                    }

                    refinableCategories = CreateSymbol(outerC, Scope, symbolSource).Candidates;
                }

                var selectedCategory = refinableCategories.FirstOrDefault();
                if (selectedCategory != null)
                {
                    outerC.SyncLabelToSymbol(selectedCategory, updateOuterCategory: false);
                    choices.Add(outerC);
                }
            }
        }

        /// <summary>
        /// Appends the summary, the remarks and the tags, each on its own line and only when
        /// non-empty; a symbol that is not IInfo returns info unchanged.
        /// </summary>
        protected static string AddInfo(ISymbol symbol, string info)
        {
            var infoSymbol = symbol as IInfo;
            if (infoSymbol != null)
            {
                if (!string.IsNullOrEmpty(infoSymbol.Summary))
                {
                    info += Environment.NewLine + infoSymbol.Summary;
                }

                if (!string.IsNullOrEmpty(infoSymbol.Remarks))
                {
                    info += Environment.NewLine + "Remarks: " + infoSymbol.Remarks;
                }
            }

            if (infoSymbol is ITaggedInfo tags)
            {
                if (tags.Tags.Any())
                {
                    info += Environment.NewLine + "Tags: " + string.Join(", ", tags.Tags);
                }
            }

            return info;
        }

        /// <summary>
        /// Snapshot restored when the last made choice is removed.
        /// </summary>
        protected struct BrowserState
        {
            public string Text { get; set; }
            public int SkipItemCount { get; set; }
            public int CurrentSelectedItem { get; set; }
        }

        /// <summary>
        /// Returns null for non-type choices and for labels that do not resolve to a type in Scope.
        /// </summary>
        protected string ShowTypeInfo(IChoice choice, InteractionArgs interactionArgs)
        {
            if (choice.Kind.IsAnyTypeDefinition())
            {
                var ts = CreateSymbol(new TypeReference(choice.Label.ToString(), ElementKind.TypeFlag), Scope).ResolvedSymbol;
                if (ts != null)
                {
                    var info = ts.GetInfoString();
                    info = AddInfo(ts, info);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Compare subtracts x's weight from y's, so heavier choices sort first. The prefix bit 256
        /// outweighs all the others combined (128 + 64 + 32 = 224). Ties fall back to SortKey, then
        /// the Kind name, then hash codes.
        /// </summary>
        private class EntryComparer : IComparer<IChoice>
        {
            // Created once prior to sorting session
            public string subString { get; set; }

            /// <summary>
            /// HasFlag with two combined flags is true only when both are set. Example: a member
            /// whose label starts with the typed text weighs 256 | 32 = 288.
            /// </summary>
            private int GetWeight(IChoice x, string subString)
            {
                var weight = 0;

                //pushes all the entries that do not start with the subString down, so that exact hits (like allways OR Op (Join)) are more prominent
                if (x.Label.AsOne.StartsWith(subString, StringComparison.InvariantCultureIgnoreCase))
                    weight |= 256;

                if (x is IContainerReference && !(x.Kind.HasFlag(ElementKind.TypeFlag | ElementKind.Namespace)))
                    weight |= 128;

                if (x is IContainerReference && x.Kind.HasFlag(ElementKind.TypeFlag | ElementKind.Namespace))
                    weight |= 64;

                if (x.Kind.HasFlag(ElementKind.MemberFlagsMask))
                    weight |= 32;
                else if (x.Kind.HasFlag(ElementKind.SelectionDropDown))
                    weight |= 8;
                else if (x.Kind.HasFlag(ElementKind.PackageDependency))
                    weight |= 4;
                else
                    weight |= 16;

                return weight;
            }


            public int Compare(IChoice x, IChoice y)
            {
                int weight = 0;
                weight -= GetWeight(x, subString);
                weight += GetWeight(y, subString);

                if (weight == 0) weight += String.Compare(x.SortKey, y.SortKey, StringComparison.InvariantCulture) << 1;
                if (weight == 0) weight += String.Compare(x.Kind.ToString(), y.Kind.ToString(), StringComparison.InvariantCulture);
                if (weight == 0) weight = y.GetHashCode() - x.GetHashCode();

                return weight;
            }
        }

        /// <summary>
        /// Adds nothing if the document has no symbols. A .dll dependency adds itself. A .pkg, read
        /// as an AggregateSymbolSource, adds each .dll source by file name, and other extensions
        /// are ignored.
        /// </summary>
        protected void AddAssemblyChoices(Document doc, List<IChoice> selectedChoices)
        {
            var info = doc.GetDocSymbols();
            if (info == null)
                return;

            foreach (var dependency in info.Dependencies)
            {
                var fullFileName = dependency.RemoteSymbolSource.FileNameWithExtension;
                if (fullFileName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                {
                    selectedChoices.Add(new AssemblyReference(dependency));
                }
                else if (fullFileName.EndsWith(".pkg", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var source in (dependency.RemoteSymbolSource as AggregateSymbolSource).SymbolSources)
                    {
                        if (source.FileNameWithExtension.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                        {
                            selectedChoices.Add(new AssemblyReference(source.FileNameWithExtension));
                        }
                    }
                }
            }
        }
    }
}
