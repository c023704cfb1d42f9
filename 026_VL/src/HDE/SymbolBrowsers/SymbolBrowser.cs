/*
 * Provides a borderless symbol-picking form. Typed text filters and sorts the choices from
 * GetNecessaryUpcomingDecisions into a scrollable list. Clicking a choice appends it to
 * SymbolReference and pushes a BrowserState, so that cancelling that last made choice restores the
 * earlier text, scroll offset and selection. Made choices and mode choices appear in a second
 * list, where close buttons undo them. Each session compilation update reloads the choices, which
 * also completes a NuGet dependency install started from the list. Hover and focus on buttons feed
 * InteractionRectStream, which is sampled and throttled on the UI context before subclass-built
 * tooltips are shown or hidden.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

using VL.Core;
using VL.Lib.Graphics.Drawing;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.Skia;
using VL.Core.Diagnostics;
using VL.Lib.Reactive;

using Element = VL.Model.Element;
using IStyle = VL.Core.Viewer.IStyle;
using Stride.Core.Mathematics;
using Microsoft.VisualStudio.Threading;

using static VL.Core.Viewer.DrawingExtensions;
using static VL.HDE.SymbolBrowsers.NodeBrowser;
using static VL.Skia.Extensions;
using static VL.Model.NodeKindHelper;
using Message = System.Windows.Forms.Message;


namespace VL.HDE.SymbolBrowsers
{
    /// <summary>
    /// Subclasses supply Document, the decisions whose choices are listed, what OK does and the
    /// tooltip content. This class owns layout, input routing, filtering, paging and undo of made
    /// choices.
    /// </summary>
    public abstract class SymbolBrowser : Renderer
    {
        /// <summary>
        /// Tracks the focused interaction area and receives the form's mouse and keyboard
        /// notifications. It is created with base.Invalidate, so focus changes repaint the form.
        /// </summary>
        protected ActiveControlManager m;
        /// <summary>
        /// Subscription to the tooltip pipeline built in InitializeComponent; it is disposed in
        /// Dispose.
        /// </summary>
        IDisposable InfoSubscription;

        /// <summary>
        /// Emits the button under the mouse or keyboard focus, and null when it is left or when the
        /// list is rebuilt.
        /// </summary>
        protected Subject<IInteractionRect> InteractionRectStream = new Subject<IInteractionRect>();


		#region Public and Visual Interface

        public abstract Document Document { get; }

        #endregion

        /// <summary>
        /// Called on Enter in the text box, on the OK button, after a list choice is added, and
        /// with a null sender after a made choice is cancelled.
        /// </summary>
        protected abstract void OK(object sender);

        /// <summary>
        /// Source of the listed choices: ReloadSymbols flattens the choices of every returned
        /// decision and sorts them against the current text.
        /// </summary>
        protected abstract IEnumerable<Decision> GetNecessaryUpcomingDecisions();


        /// <summary>
        /// An activateable choice is expanded. Its ToBeRemoved choices are first removed from the
        /// reference, and then the choices from Unfold are added in place of the choice itself.
        /// ChoiceAdded always receives the original choice.
        /// </summary>
        protected void AddChoice(ChoiceBasedReference r, IChoice choice)
        {
            if (choice is IActivateableChoice avtivateable)
            {
                if (avtivateable.ToBeRemoved != null)
                {
                    foreach (var removable in avtivateable.ToBeRemoved)
                        r.RemoveChoice(removable);
                }
                r.AddChoices(avtivateable.Unfold());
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

        /// <summary>
        /// Handler for list buttons. Custom actions and package choices end the handling early.
        /// Otherwise the choice is added, and the text, scroll offset and focused item index are
        /// pushed so that CancelMadeChoice can restore them. The filter is then cleared before OK
        /// runs.
        /// </summary>
        protected void choice_Clicked(object sender)
        {
            var choice = (sender as ChoiceButton).Choice;

            if (TryCustomChoiceAction(choice))
            {
                return;
            }

            if (TryLoadPackage(choice))
            {
                return;
            }

            AddChoice(SymbolReference, choice);
            // SkipItemCount is saved before it is reset, so the state records the scroll position
            // at which the choice was picked.
            var skipSave = this.SkipItemCount;
            // IndexOf yields -1 when the focused area is not a list item, for example when the
            // text box has focus.
            var selectedChoiceItem = ListBoxOfChoices.InteractionAreas.ToList().IndexOf(m.focusedArea);
            this.SkipItemCount = 0;

            BrowserStates.Push(new BrowserState { Text = TextEdit.Text, SkipItemCount = skipSave, CurrentSelectedItem = selectedChoiceItem });
            TextEdit.Text = "";
            UpdateFocusAndMadeChoices();

            OK(sender);
        }

        public virtual bool TryCustomChoiceAction(IChoice choice)
        {
            return false;
        }

        /// <summary>
        /// Returns true only for choices of kind Package, which are cast to NugetChoice. The
        /// dependency is added and restored. The current text is pushed and replaced by a progress
        /// message, and installingNuget tells OnNewSolution to pop that state once the new solution
        /// arrives.
        /// </summary>
        protected bool TryLoadPackage(IChoice choice)
        {
            var nugetChoice = choice.Kind == ElementKind.Package;
            if (nugetChoice)
            {
                var nugetPackage = (choice as NugetChoice).Package;
                var solution = Document.GetOrAddPackageDependency(nugetPackage.Id, nugetPackage.Version).Solution;
                BrowserStates.Push(new BrowserState { Text = TextEdit.Text });
                TextEdit.Text = "adding dependency..";
                // Refresh repaints at once, so the progress message is drawn before the restore
                // call runs.
                Refresh();
                installingNuget = true;
                solution.RestoreAndMakeCurrent();
            }

            return nugetChoice;
        }

        /// <summary>
        /// Runs on each compilation update. Only while a package install is pending does it pop the
        /// state that TryLoadPackage pushed; other states stay on the stack. The choices are then
        /// reloaded from the new solution and focus is reset.
        /// </summary>
        protected virtual void OnNewSolution(Solution solution)
        {
            if (installingNuget && BrowserStates.Any())
            {
                var state = BrowserStates.Pop();
                TextEdit.Text = state.Text;
            }

            ReloadSymbols();
            UpdateFocusAndMadeChoices();
            installingNuget = false;
            UpdateListBox(CurrentChoices);
            this.Invalidate();
        }

        /// <summary>
        /// Copies a made choice's label into the filter text and scrolls back to the top.
        /// </summary>
        void MadeChoice_Clicked(object sender)
        {
            SkipItemCount = 0;
            var choiceButton = sender as ChoiceButton;
            TextEdit.Text = (string)choiceButton.Choice.Label;
            UpdateFocusAndMadeChoices();
        }

        /// <summary>
        /// Handles three cases in order. A mode choice is dropped from CurrentModeChoices. A NuGet
        /// choice removes the matching document dependency and restores the solution, leaving
        /// SymbolReference untouched. Any other choice leaves SymbolReference and triggers OK.
        /// </summary>
        protected virtual void CancelMadeChoice(ChoiceButton choiceButton)
        {
            if (CurrentModeChoices.Contains(choiceButton.Choice))
            {
                CurrentModeChoices = CurrentModeChoices.Remove(choiceButton.Choice);
                UpdateMadeChoices();
                ReloadSymbols();
                return;
            }

            // Remove Nuget Package
            if (choiceButton.Choice is NugetChoice package)
            {
                var dependency = Document.Dependencies.OfType<NugetDependency>()
                                 .FirstOrDefault(d => d.PackageId == package.Package.Id);
                
                if (dependency != null)
                {
                    Document.RemoveChild(dependency).Solution.RestoreAndMakeCurrent();
                }
                return;
            }

            int newSelectedItem;
            // Only removing the last made choice pops its saved state; removing an earlier one
            // clears the whole stack. Example: after picking A and then B, two states are stacked.
            // Cancelling B restores the text and scroll position from when B was clicked, while
            // cancelling A empties the stack and resets scrolling.
            if (choiceButton == ListBoxOfMadeChoices.Items.Last() && BrowserStates.Count > 0)
            {
                var state = BrowserStates.Pop();
                TextEdit.Text = state.Text;
                SkipItemCount = state.SkipItemCount;
                newSelectedItem = state.CurrentSelectedItem;
            }
            else
            {
                BrowserStates.Clear();
                SkipItemCount = 0;
                newSelectedItem = -1;
            }

            SymbolReference.RemoveChoice(choiceButton.Choice);
            ReloadSymbols();

            // A restored index focuses that list item. The value -1 falls back to the text box, or
            // to OK when the list is empty.
            UpdateFocusAndMadeChoices(focus: newSelectedItem);
            HideTooltip();
            OK(null);
        }

        void CancelMadeChoice_Clicked(object sender)
        {
            // Each close button carries its ChoiceButton in Tag.
            CancelMadeChoice(((Button)sender).Tag as ChoiceButton);
        }

        /// <summary>
        /// Every keystroke resets scrolling and refilters the list. Focus moves to the first item
        /// when its label contains the text case-insensitively, so the top match is preselected;
        /// otherwise focus stays in the text box.
        /// </summary>
        void TextEdit_TextChanged(string text, TextEditor sender)
        {
            SkipItemCount = 0;
            ReloadSymbols();

            if (ListBoxOfChoices.Items.Any() &&
                ((string)ListBoxOfChoices.Items.First().Label).Contains(TextEdit.Text, StringComparison.OrdinalIgnoreCase))
            {
                m.Focus(ListBoxOfChoices.Items.First());
            }
            else
            {
                m.Focus(TextEdit);
            }
        }

        /// <summary>
        /// Every close request is cancelled, so this form instance survives and can be shown again
        /// through Show.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Unwinds one level per press. It first removes the last mode choice, then clears the
        /// filter text, then cancels the last non-fixed made choice. Only when none of these remain
        /// does it raise Canceled.
        /// </summary>
        protected virtual void Escape()
        {
            if (CurrentModeChoices.Any())
            {
                CurrentModeChoices = CurrentModeChoices.Remove(CurrentModeChoices.Last());
                UpdateMadeChoices();
                ReloadSymbols();
                return;
            }

            if (TextEdit.Text != "")
            {
                TextEdit.Text = "";
            }
            else if (ListBoxOfMadeChoices.Items.LastOrDefault(c => !c.Choice.Fixed) is { } last)
            {
                CancelMadeChoice(last);
            }
            else
            {
                DoCancel();
            }
        }

        private void DoCancel()
        {
            Canceled?.Invoke(this, null);
        }

        /// <summary>
        /// Rebuilds CurrentChoices from all pending decisions, ordered by EntryComparer against the
        /// current text, and then refreshes the visible page.
        /// </summary>
        internal void ReloadSymbols()
        {
            IEnumerable<VL.Model.IChoice> SortNicely(IEnumerable<VL.Model.IChoice> items, string subString)
            {
                return items.OrderBy(i => i, new EntryComparer { subString = subString });
            }

            CurrentChoices = SortNicely(GetNecessaryUpcomingDecisions()
                .SelectMany(d => d.Choices), TextEdit.Text).ToList();

            UpdateListBox(CurrentChoices);
        }

        /// <summary>
        /// A negative focus targets the text box when choices exist, and otherwise the OK button. A
        /// valid index focuses that list item after the made choices are rebuilt. An index past the
        /// end focuses nothing new.
        /// </summary>
        protected void UpdateFocusAndMadeChoices(int focus = -1)
        {
            if (focus < 0)
            {
                var target = ListBoxOfChoices.Items.Any() ?
                    (IInteractionRect)TextEdit : OKButton;
                m.Focus(target);
            }
            UpdateMadeChoices();

            if (focus >= 0 && focus < ListBoxOfChoices.Items.Count)
            {
                m.Focus(ListBoxOfChoices.Items.ToList()[focus]);
            }
        }

        /// <summary>
        /// Maps a stream event to tooltip arguments. An event without a button hides the tooltip.
        /// </summary>
        protected TooltipArgs UpdateInfo(InteractionArgs interactionArgs)
        {
            if (interactionArgs.Button != null)
            {
                return DoUpdateInfo(interactionArgs);
            }
            else
            {
                return HideTooltip();
            }
        }

        protected abstract TooltipArgs DoUpdateInfo(InteractionArgs interactionArgs);

        /// <summary>
        /// Lists mode choices before the reference's choices. Each button gets
        /// CancelMadeChoice_Clicked as its close action unless the choice is fixed.
        /// </summary>
        public void UpdateMadeChoices()
        {
            var allMadeChoices = CurrentModeChoices.Concat(this.SymbolReference.Choices);
            ListBoxOfMadeChoices.AssignItems(YieldChoiceButtons(allMadeChoices, null, this.CancelMadeChoice_Clicked));
        }

        /// <summary>
        /// The arguments are ordered min, value, max. When max is below min, the result is min.
        /// </summary>
        int clamp(int min, int x, int max) => Math.Max(min, Math.Min(x, max));

        /// <summary>
        /// SkipItemCount is clamped to the range from -1 to max(0, count - page + 1). Example: 30
        /// choices with 10 lines allow offsets from -1 to 21. A positive offset drops that many
        /// leading choices. A negative offset prepends that many null entries, which
        /// YieldChoiceButtons passes through as null buttons.
        /// </summary>
        public void UpdateListBox(List<VL.Model.IChoice> choices)
        {
            var page = this.ListBoxOfChoices.LineCount;
            SkipItemCount = clamp(-1, SkipItemCount, Math.Max(0, choices.Count() - page + 1));
            if (SkipItemCount > 0)
                choices = choices.Skip(SkipItemCount).ToList();
            if (SkipItemCount < 0)
                choices = System.Collections.Generic.EnumerableExtensions.YieldReturnMany<VL.Model.IChoice>(null, -SkipItemCount).Concat(choices).ToList();

            var visibleChoices = YieldChoiceButtons(choices, choice_Clicked);
            ListBoxOfChoices.AssignItems(visibleChoices);
            // Focus is re-evaluated against the new buttons, and the tooltip target is cleared
            // because the previous buttons are gone.
            m.UpdateFocusedArea();
            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// Lazily maps choices to buttons; the Select runs when the list box enumerates the result.
        /// Clickable choices use their own OnClick, and the flag passed is whether any click
        /// handler exists. A listed NuGet package that is already a dependency gets a close action,
        /// so it can be removed directly.
        /// </summary>
        IEnumerable<ChoiceButton> YieldChoiceButtons(IEnumerable<VL.Model.IChoice> choices, NotifyDelegate onClick,
            NotifyDelegate closeClicked = null)
        {
            return choices.Select(c =>
            {
                if (c == null)
                    return null;

                var clickable = c as IClickableChoice;
                var clicked = (clickable != null) ? clickable.OnClick : onClick;
                var cClickDelegate = c.Fixed ? null : closeClicked;

                if (c is NugetChoice packageChoice)
                {
                    if (Document.Dependencies.OfType<NugetDependency>().Select(d => d.PackageId)
                                .Contains(packageChoice.Package.Id))
                    {
                        cClickDelegate = CancelMadeChoice_Clicked;
                    }
                }

                var btn = new ChoiceButton(this, c, clicked, clicked != null, cClickDelegate, c.Favor);
                btn.OnMouseEnter += Btn_OnFocus;
                btn.OnMouseLeave += Btn_OnUnFocus;
                btn.OnFocus += Btn_OnFocus;
                btn.OnUnFocus += Btn_OnUnFocus;

                var labelStr = btn.Label.AsOne;
                var searchStr = TextEdit.Text;
                // Only single-span labels are re-highlighted. The first case-insensitive match of
                // the filter is split into a leading span, a highlighted span and a trailing span.
                // Example: the label Foreach with the filter each gives For, then a highlighted
                // each, and no trailing span, because 3 + 4 equals the length 7.
                if (btn.Label.Spans.One() && searchStr != "")
                {
                    var tsb = new TextSpanBuilder();
                    if (labelStr.Contains(searchStr, StringComparison.OrdinalIgnoreCase))
                    {
                        var beginIndex = labelStr.IndexOf(TextEdit.Text, StringComparison.OrdinalIgnoreCase);
                        if (beginIndex > 0)
                            tsb.Add(TextSpan.Span(labelStr.Substring(0, beginIndex)));

                        tsb.Add(TextSpan.HighlightedSpan(labelStr.Substring(beginIndex, searchStr.Length)));

                        if (beginIndex + searchStr.Length < labelStr.Length)
                            tsb.Add(TextSpan.Span(labelStr.Substring(beginIndex + searchStr.Length)));
                    }
                    else
                    {
                        tsb.Add(new TextSpan(labelStr));
                    }

                    btn.Label = tsb.ToTextSpan();
                }

                // Subtype choices pass their IOBox configuration flag on to the button.
                if (c is SubTypeChoice subTypeChoice)
                {
                    btn.IOBoxConfigFlag = subTypeChoice.IOBoxConfigFlag;
                }

                return btn;
            });
        }

        /// <summary>
        /// Publishes the focused or hovered button to the tooltip stream.
        /// </summary>
        protected void Btn_OnFocus(object sender)
        {
            InteractionRectStream.OnNext(sender as IInteractionRect);
        }

        /// <summary>
        /// Publishes null, which makes UpdateInfo hide the tooltip.
        /// </summary>
        protected void Btn_OnUnFocus(object sender)
        {
            InteractionRectStream.OnNext(null);
        }

        /// <summary>
        /// Offsets the point so that it lands 56 logical units inside the window's top-left corner.
        /// Only if the window would then leave the screen's working area is each axis clamped
        /// inside it. Example: at scale 1, point x 1900 on a 1920-wide area with a 460-wide window
        /// gives 1844, which is clamped to 1920 - 460 = 1460.
        /// </summary>
        public Point ComputeStartPosition(Control window, Point screenPoint)
        {
            var point = screenPoint;
            var workingArea = Screen.GetWorkingArea(screenPoint);

            var grip = new Point(window.LogicalToDeviceUnits(56), window.LogicalToDeviceUnits(56));

            point.X -= grip.X;
            point.Y -= grip.Y;

            // Converts this form's size to logical units at its own DPI and back at the target
            // window's DPI, so the size matches that window's scaling.
            var size = window.LogicalToDeviceUnits(this.DeviceToLogicalUnits(new Size(this.Width, this.Height)));

            if (!workingArea.Contains(new System.Drawing.Rectangle(point, size)))
            {
                point.X = Math.Max(workingArea.Left, Math.Min(point.X, workingArea.Right - size.Width));
                point.Y = Math.Max(workingArea.Top, Math.Min(point.Y, workingArea.Bottom - size.Height));
            }

            return point;
        }

        /// <summary>
        /// Lets other code inject keystrokes into this form's handling, as if they were typed.
        /// </summary>
        public void SendKeyDown(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }

        public void SendKeyPress(char key)
        {
            OnKeyPress(new KeyPressEventArgs(key));
        }

        public void SendKeyUp(Keys key)
        {
            OnKeyUp(new KeyEventArgs(key));
        }

        /// <summary>
        /// Escape is consumed here; all keys still reach base handling afterwards.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Escape();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// A typed period is dropped before base handling.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
                return;

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Each 30 units of wheel delta scroll one line, and Control doubles this. A positive delta
        /// lowers SkipItemCount and so scrolls up. Example: a notch of 120 moves 4 lines, or 8 with
        /// Control, and UpdateListBox clamps the result.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (CurrentChoices != null)
            {
                var step = e.Delta / 30;

                if ((ModifierKeys & Keys.Control) != 0)
                {
                    step *= 2;
                }

                this.SkipItemCount -= step;

                UpdateListBox(CurrentChoices);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The first extra mouse button acts like Escape. The second is swallowed, and all other
        /// buttons go to base handling.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.XButton1)
            {
                Escape();
            }
            else if (e.Button != MouseButtons.XButton2)
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Renders its children in enumeration order. Show wraps EnumerateAllDrawings, an iterator
        /// that is re-enumerated on each Render, so the current widget set and the button
        /// visibility are used every frame.
        /// </summary>
        class GroupDrawing : IDrawing
        {
            private IEnumerable<IDrawing> childs;

            public GroupDrawing(IEnumerable<IDrawing> childs)
            {
                this.childs = childs;
            }

            public void Render(CallerInfo callerInfo)
            {
                foreach (var child in childs)
                    child.Render(callerInfo);
            }
        }

        /// <summary>
        /// Detaches from the session and text box events before disposing, so that later
        /// compilation updates do not reach this browser.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Session.CompilationUpdated -= FSession_CompilationUpdatedAsync;
            TextEdit.InvalidDrawing -= TextEdit_InvalidDrawing;
            TextEdit.Dispose();

            InfoSubscription.Dispose();

            Tooltip?.Hide();

            base.Dispose(disposing);
        }

        protected virtual bool IsVisibleInHere(ICategorizableSymbol s)
        {
            return true;
        }

        /// <summary>
        /// For each category, starting from its own reference, outer category references are
        /// chained on while the resolver still returns more than one candidate. Reaching the root
        /// category instead marks the outermost reference global and resolves once more. The first
        /// candidate names the reference, which is added; a category with no candidate adds
        /// nothing.
        /// </summary>
        protected void RefineCategories(Resolver resolver, List<CategoryReference> choices, IEnumerable<Category> visibleParents)
        {
            foreach (var category in visibleParents)
            {
                var deepestRef = category.GetCategoryReference(resolver);
                var last = deepestRef;
                var c = category;
                var candidates = resolver.GetCandidates(deepestRef);
                while (candidates.Many())
                {
                    if (c.ParentCategory != null)
                    {
                        c = c.ParentCategory;
                        var newParent = c.GetCategoryReference(resolver);
                        // Each step links the newly found parent reference outward from the
                        // previous one, while resolution always starts at deepestRef.
                        last.OuterCategoryReference = newParent;
                        last = newParent;
                    }
                    else
                    {
                        last.IsGlobal = true;
                        candidates = resolver.GetCandidates(deepestRef);
                        break;
                    }
                    candidates = resolver.GetCandidates(deepestRef);
                }
                var toAdd = candidates.FirstOrDefault();
                if (toAdd != null)
                {
                    deepestRef.SyncLabelToSymbol(toAdd);
                    choices.Add(deepestRef);
                }
            }
        }

        /// <summary>
        /// Appends the summary, the remarks and the tags on new lines. A symbol without info
        /// returns the text unchanged.
        /// </summary>
        protected static string AddInfo(ISymbol symbol, string info)
        {
            var i = symbol as IInfo;
            if (i != null)
            {
                if (!string.IsNullOrEmpty(i.Summary))
                    info += Environment.NewLine + i.Summary;
                if (!string.IsNullOrEmpty(i.Remarks))
                    info += Environment.NewLine + "Remarks: " + i.Remarks;
            }
            if (i is ITaggedInfo tagged && tagged.Tags.Any())
            {
                info += Environment.NewLine + "Tags: " + string.Join(", ", tagged.Tags);
            }
            return info;
        }

        /// <summary>
        /// Looks up only type definition kinds, parsing the label as name and version, in documents
        /// and assemblies. Returns null when nothing usable resolves; t may then still hold a dummy
        /// symbol.
        /// </summary>
        protected string ShowTypeInfo(IChoice choice, InteractionArgs interactionArgs, out ITypeSymbol t)
        {
            t = null;
            if (choice.Kind.IsAnyTypeDefinition())
            {
                var typeReference = new TypeReference((NameAndVersion)choice.Label.ToString(), ElementKind.TypeDefinition);
                var typeResolver = GetResolver(SymbolSourceFallback.DocsAndAssemblies);
                t = typeResolver.ResolveType(typeReference).ResolvedSymbol;
                if (t != null && t.IsNotDummy())
                {
                    var info = t.GetInfoString(typeResolver.Scope);
                    info = AddInfo(t, info);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an AssemblyReference for each foreign assembly file referenced by any dependency.
        /// Nothing is added while the document has no symbols.
        /// </summary>
        protected void AddAssemblyChoices(Document doc, List<IChoice> selectedChoices)
        {
            var docSymbols = doc.GetDocSymbols();
            if (docSymbols is null) return;
            foreach (var dep in docSymbols.Dependencies)
            {
                foreach (var symbolSource in dep.References)
                {
                    if (symbolSource.IsForeign && AssemblyUtils.IsAssemblyFile(symbolSource.FileNameWithExtension))
                        selectedChoices.Add(new AssemblyReference(symbolSource.FileNameWithExtension));
                }
            }
        }

        /// <summary>
        /// An AssemblyReference among the reference's choices narrows the scope to that assembly's
        /// non-extended layers. Without such a choice, or if it has no layers, the fallback selects
        /// the documents, assemblies or combined scope; an unknown fallback throws.
        /// </summary>
        public Scope GetScope(SymbolSourceFallback x = SymbolSourceFallback.Docs, ChoiceBasedReference reference = null)
        {
            var docSymbols = Document.GetDocSymbols();

            var assemblyRef = reference?.Choices.OfType<AssemblyReference>().FirstOrDefault();
            if (assemblyRef != null)
            {
                var layers = docSymbols.AssembliesScope.GetLayersForSymbolSource(assemblyRef.Name).Where(l => !l.IsExtended).ToImmutableArray();
                if (layers.Any())
                    return new Scope(docSymbols.Compilation, layers);
            }

            switch (x)
            {
                case SymbolSourceFallback.Docs:
                    return docSymbols.DocumentsOnlyScope;
                case SymbolSourceFallback.Assemblies:
                    return docSymbols.AssembliesScope;
                case SymbolSourceFallback.DocsAndAssemblies:
                    return docSymbols.DocumentsPlusAssembliesScope;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds a new resolver on each call over the scope that GetScope selects.
        /// </summary>
        public Resolver GetResolver(SymbolSourceFallback x = SymbolSourceFallback.Docs, ChoiceBasedReference reference = null)
        {
            return new Resolver(GetScope(x, reference));
        }

        public VLSession Session { get; }

        public Resolver Resolver { get; set; }

        /// <summary>
        /// Reads the saved size as width x height in logical units. OnFormClosing writes spaces
        /// around the x, which int.TryParse tolerates as leading and trailing whitespace. A missing
        /// or unparsable value falls back to 460 by 480.
        /// </summary>
        protected override System.Drawing.Size DefaultSize
        {
            get
            {
                string[] size = (SettingsManager.Settings.SymbolBrowserSize.Value ?? "").Split('x');
                if (int.TryParse(size.ElementAtOrDefault(0), out int w) &&
                    int.TryParse(size.ElementAtOrDefault(1), out int h))
                    return this.LogicalToDeviceUnits(new Size(w, h));
                return this.LogicalToDeviceUnits(new Size(460, 480));
            }
        }

        /// <summary>
        /// Edge-based rectangle; ToRectangle converts it to a position with width and height.
        /// </summary>
        public struct Area {
            public Area(int left, int top, int right, int bottom){
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
            public int Left { get; set; }
            public int Top { get; set; }
            public int Right { get; set; }
            public int Bottom { get; set; }
            public System.Drawing.Rectangle ToRectangle()
            {
                return new System.Drawing.Rectangle(Left, Top, Right - Left, Bottom - Top);
            }
        }

        /// <summary>
        /// For message 132, the client point is tested against eight bands lying between 3 and 10
        /// logical units in from the borders. The code of the first band that contains the point is
        /// returned instead of running base handling. Example: at scale 1 with a 460 by 480 client,
        /// the point (5, 200) lies in the band spanning x 3 to 10 and y 10 to 470, so 10 is
        /// returned.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            var offset = this.LogicalToDeviceUnits(10);
            var rMargin = this.LogicalToDeviceUnits(3);
            if (m.Msg == 132) {
                // LParam carries a screen point, which is converted to client coordinates. Points
                // in the outer 3-unit rim or in the interior match no band and fall through to
                // base handling.
                var pointLParam = new Point(m.LParam.ToInt32());
                var pointHTClient = PointToClient(pointLParam);
                var leftLeft    = rMargin;
                var leftRight   = offset;
                var rightLeft   = ClientSize.Width - offset;
                var rightRight  = ClientSize.Width - rMargin;
                var topTop      = rMargin;
                var topBottom   = offset;
                var bottomTop   = ClientSize.Height - offset;
                var bottomBottom= ClientSize.Height - rMargin;
                foreach((uint attr, var area) in new (uint, Area)[] { 
                    (10, new Area(  leftLeft,   topBottom,  leftRight,  bottomTop)), //Left
                    (11, new Area(  rightLeft,  topBottom,  rightRight, bottomTop)), //Right
                    (12, new Area(  leftRight,  topTop,     rightLeft,  topBottom)), //Top
                    (15, new Area(  leftRight,  bottomTop,  rightLeft,  bottomBottom)), //Bottom
                    (13, new Area(  leftLeft,   topTop,     leftRight,  topBottom)), //TopLeft
                    (14, new Area(  rightLeft,  topTop,     rightRight, topBottom)), //TopRight
                    (16, new Area(  leftLeft,   bottomTop,  leftRight,  bottomBottom)), //BottomLeft
                    (17, new Area(  rightLeft,  bottomTop,  rightRight, bottomBottom)) //BottomRight
                }) {
                    if(area.ToRectangle().Contains(pointHTClient)){
                        m.Result = (IntPtr)attr;
                        return;
                    }
                }
            }
            base.WndProc(ref m);
        }

		#region Drawing and Layouting

        /// <summary>
        /// Layout values below are in logical units; the layouters read them again on every layout,
        /// so resizing takes effect.
        /// </summary>
        public Size ClientSizeInDIP => this.DeviceToLogicalUnits(ClientSize);
        protected const int BodyLeft = 60;
        /// <summary>
        /// Splits the width to the right of BodyLeft in half. With a 460-wide client this gives 60
        /// + 400 / 2 = 260; the choice list ends 10 units left of it and the made choices panel
        /// starts 10 units right of it.
        /// </summary>
        protected int BodyRight => BodyLeft + (ClientRight - BodyLeft) / 2;
        protected int ClientRight => ClientSizeInDIP.Width;

        protected int OKButtonSpace => ShowOKAndCancelButtons ? 40 : 0;
        /// <summary>
        /// Places the made choices panel 164 units above the button strip. With a height of 480 and
        /// the buttons shown, its top is at 480 - 40 - 164 = 276.
        /// </summary>
        protected int MadeChoicesTop => ClientBottom - OKButtonSpace - 95 - 69;
        protected int ClientBottom => ClientSizeInDIP.Height;
        protected int BodyBottom => ClientBottom - OKButtonSpace;

        protected int TextTop = 18;
        protected int BodyTop = 50;
        protected int BodyHeight => BodyBottom - BodyTop;

        protected DragWindow DragWindow;
        protected bool ShowOKAndCancelButtons = true;

        protected TextEditor TextEdit;
        protected Button OKButton;
        protected Button CancelButton;
        protected ChoiceListBox ListBoxOfChoices;
        public ChoiceListBox ListBoxOfMadeChoices;

        /// <summary>
        /// Choices that alter browsing without joining SymbolReference. They are listed first among
        /// the made choices and are removed first by Escape.
        /// </summary>
        private ImmutableList<VL.Model.IChoice> currentModeChoices = ImmutableList<VL.Model.IChoice>.Empty;
        protected ImmutableList<VL.Model.IChoice> CurrentModeChoices { get => currentModeChoices; set => currentModeChoices = value; }

        protected static Tooltip Tooltip => VL.HDE.Tooltip.Instance;


        protected EventHandler Canceled;

        /// <summary>
        /// Accumulates the choices made so far; AddChoice and CancelMadeChoice edit it.
        /// </summary>
        public ChoiceBasedReference SymbolReference;

        /// <summary>
        /// The full sorted list, of which UpdateListBox shows a window starting at SkipItemCount.
        /// It stays null until ReloadSymbols first runs, which the resize and wheel handlers check
        /// for.
        /// </summary>
        private List<VL.Model.IChoice> CurrentChoices;
        protected List<IInteractionRect> StaticInteractionAreas = new List<IInteractionRect>();

        /// <summary>
        /// Holds one entry per clicked choice and one per package install in progress; the top
        /// entry belongs to the last made choice.
        /// </summary>
        protected Stack<BrowserState> BrowserStates = new Stack<BrowserState>();
        private bool installingNuget = false;


        /// <summary>
        /// Throws without a session. The form's mouse and keyboard notifications are routed to the
        /// control manager. The compilation subscription is made last and is undone in Dispose.
        /// </summary>
        public SymbolBrowser(string title)
        {
            Session = VLSession.Instance ?? throw new InvalidOperationException("No VL session found.");

            m = new ActiveControlManager(base.Invalidate, this);

            DragWindow = new DragWindow(this);
            DragWindow.Enabled = true;


            // Mouse & Keyboard
            m.MouseNotifications = this.Mouse.Notifications;
            m.KeyNotifications = this.Keyboard.Notifications;

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            // The minimum size is converted from logical units, so it scales with DPI.
            this.MinimumSize = this.LogicalToDeviceUnits(new Size(260, 320));


            InitializeComponent();

            Name = title; // For debugging

            Session.CompilationUpdated += FSession_CompilationUpdatedAsync;
        }

        /// <summary>
        /// A resize changes the page length, so the visible window is rebuilt and clamped again.
        /// </summary>
        private void SymbolBrowser_Resize(object sender, EventArgs e)
        {
            if (CurrentChoices != null)
            {
                UpdateListBox(CurrentChoices);
            }
            Invalidate();
        }

        /// <summary>
        /// Stores the client size in logical units for DefaultSize to read back, but only when a
        /// window handle exists.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (IsHandleCreated)
            {
                var setting = SettingsManager.Settings.SymbolBrowserSize;
                setting.EnsureValue($"{ClientSizeInDIP.Width} x {ClientSizeInDIP.Height}");
            }
            base.OnFormClosing(e);
        }
        /// <summary>
        /// Adds the text box as a native control and creates the drawn widgets, each with a
        /// layouter in logical units. The back colour drops the style's alpha, which becomes the
        /// initial opacity instead. It also builds the tooltip pipeline: repeated targets are
        /// dropped, the target button's lower-left corner is mapped to screen coordinates, events
        /// are sampled every 10 ms, UpdateInfo turns them into tooltip arguments, and only the last
        /// result after 100 ms of quiet is applied on the captured synchronization context.
        /// </summary>
        protected override void InitializeComponent()
        {
            VL.UI.Core.Viewer.CommonStyles.Refresh();
            var styles = CommonStyles.Instance;

            TextEdit = new TextEditor(this);

            SuspendLayout();
            // SymbolBrowser
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            BackColor = styles.SymbolBrowser.Fill.Color.RGBOnly().ToDrawingColor();
            GetInitialOpacity = () => styles.SymbolBrowser.Fill.Color.Alpha / 255.0;
            ShowIcon = false;
            ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            IStyle styleFont = styles.ControlFont;
            TextEdit.TextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TextEdit.TextBox.Dock = DockStyle.None;
            TextEdit.TextBox.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            TextEdit.TextBox.Location = new System.Drawing.Point(this.LogicalToDeviceUnits(65), this.LogicalToDeviceUnits(19));
            TextEdit.TextBox.Name = "TextBox";
            TextEdit.TextBox.BackColor = BackColor;
            TextEdit.TextBox.ForeColor = styleFont.Fill.Color.ToDrawingColor();
            Controls.Add(TextEdit.TextBox);

            ResumeLayout(false);
            PerformLayout();

            Rectangle divider = new Rectangle(){
                FillColor = styles.SymbolBrowser_MadeChoices.Fill.Color,
                Fill = true,
                BorderWidth = 0
            };
            divider.Layouter = () => new AnchoredRectangle() {
                Left = BodyRight,
                Top = MadeChoicesTop,
                Right = 10000,
                Bottom = 10000,
            }.ToRectangleF();
            StaticInteractionAreas.Add(divider);

            OKButton = new Button();
            OKButton.Layouter = () => new AnchoredRectangle
            {
                Left = 10,
                Top = ClientBottom - OKButtonSpace,
                Right = BodyRight - 10,
                Bottom = ClientBottom - 10
            }.ToRectangleF();
            OKButton.Label = @"OK";
            OKButton.Clicked += (_, __) => { OK(OKButton); };

            CancelButton = new Button();
            CancelButton.Layouter = () => new AnchoredRectangle
            {
                Left = BodyRight + 10,
                Top = ClientBottom - OKButtonSpace,
                Right = ClientRight - 10,
                Bottom = ClientBottom - 10
            }.ToRectangleF();
            CancelButton.Label = @"Cancel";
            CancelButton.Clicked += (_, __) => { DoCancel(); };

            TextEdit.Layouter = () => new AnchoredRectangle
            {
                Left = BodyLeft,
                Top = TextTop,
                Right = BodyRight - 10,
                Bottom = 40
            }.ToRectangleF();

            TextEdit.TextChanged += TextEdit_TextChanged;
            TextEdit.TextEntered += TextEdit_TextEntered;
            TextEdit.IsCustomFocused = () => m.focusedArea == ListBoxOfChoices.Items.FirstOrDefault();
            TextEdit.InvalidDrawing += TextEdit_InvalidDrawing;
            TextEdit.TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            TextEdit.TextBox.KeyDown += TextBox_KeyDown;
            TextEdit.TextBox.KeyUp += TextBox_KeyUp;

            ListBoxOfChoices = new ChoiceListBox();
            ListBoxOfChoices.Layouter = () => new AnchoredRectangle
            {
                Left = BodyLeft,
                Top = BodyTop,
                Right = BodyRight - 10,
                Bottom = BodyBottom
            }.ToRectangleF();

            ListBoxOfMadeChoices = new ChoiceListBox();
            ListBoxOfMadeChoices.Layouter = () => new AnchoredRectangle
            {
                Left = BodyRight + 10,
                Top = MadeChoicesTop + 10,
                Right = ClientRight - 10,
                Bottom = BodyBottom
            }.ToRectangleF();

            var synchronizationContextScheduler = new SynchronizationContextScheduler(SynchronizationContext.Current);

            InfoSubscription = InteractionRectStream
                .DistinctUntilChanged()
                .Select(args =>
                {
                    if (args is Button b)
                    {
                        var dop = ContentAlignment.TopLeft;
                        Point positionToScreen = new Point(this.Right, this.Top);

                        var relevantButton = (b ?? (ListBoxOfChoices.InteractionAreas.FirstOrDefault(a => a.Selected) as Button));

                        // if no Button found in ChoiceListBox we use the last used position
                        // instead of the default values
                        if (relevantButton != null)
                        {
                            positionToScreen = new Point(
                                (int)relevantButton.InteractionRect.Left,
                                (int)relevantButton.InteractionRect.Bottom
                                );
                            dop = ContentAlignment.MiddleRight;

                            positionToScreen = PointToScreen(new Point(this.LogicalToDeviceUnits(positionToScreen.X), this.LogicalToDeviceUnits(positionToScreen.Y)));
                        }

                        return new InteractionArgs(positionToScreen, relevantButton, b != null, 300, dop);
                    }
                    else
                    {
                        return default(InteractionArgs);
                    }
                })
                .Sample(TimeSpan.FromMilliseconds(10), synchronizationContextScheduler)
                .Select(UpdateInfo)
                .Throttle(TimeSpan.FromMilliseconds(100), synchronizationContextScheduler)
                .Subscribe(args =>
                {
                    if (args.show)
                    {
                        Tooltip.PrepareTooltip(this, args.screenPoint, args.alignment, args.showBorder, args.maxWidth);
                        if (args.view != null)
                        {
                            Tooltip.Subscription = ViewHelpers.ShowTooltip(new TooltipWrapper(args.view), GetScope(SymbolSourceFallback.DocsAndAssemblies), fallbackString: args.text);
                        }
                        else
                        {
                            Tooltip.Text = args.text;
                        }
                    }
                    else
                        Tooltip.Hide();
                });

            Resize += SymbolBrowser_Resize;
        }

        /// <summary>
        /// Marking Tab and Shift+Tab as input keys makes them arrive at KeyDown instead of moving
        /// focus between controls.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                e.IsInputKey = true;
            }

            if (e.KeyData == (Keys.Shift | Keys.Tab))
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Forwards keys from the native text box to the form. While the text edit is selected,
        /// left and right return before forwarding, so the caret moves normally. Otherwise, left
        /// and right are marked handled after forwarding, as are up and down always.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
            {
            if (TextEdit.Selected)
            {
                // Cursor left and right
                if (e.KeyCode == (Keys.Left) || e.KeyCode == (Keys.Right))
                    return;
            }

            this.OnKeyDown(e);

            // cursor up and down
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.Handled = true; // no ding and no move
            }

            // Cursor left and right
            if (!TextEdit.Selected)
            {
                if (e.KeyCode == (Keys.Left) || e.KeyCode == (Keys.Right))
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Forwards key releases to the form's own handling.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
            {
                this.OnKeyUp(e);
            }



        #endregion



        /// <summary>
        /// Packs tooltip data with show set; the pipeline subscriber either renders the view or
        /// falls back to the text.
        /// </summary>
        protected TooltipArgs ShowTooltip(Point screenPoint, string text, ContentAlignment alignment = ContentAlignment.TopLeft, bool showBorder = false, int maxWidth = 0, object view = null)
        {
            return new TooltipArgs { screenPoint = screenPoint, text = text, alignment = alignment, showBorder = showBorder, maxWidth = maxWidth, show = true, view = view };
        }

        protected TooltipArgs HideTooltip()
        {
            return new TooltipArgs { show = false };
        }

        /// <summary>
        /// Each time the form appears, it starts with an empty filter and the text box focused.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            TextEdit.Text = "";
            m.Focus(TextEdit);
        }
        
        /// <summary>
        /// Drawing order follows this sequence: static areas first and the text edit last. OK and
        /// Cancel are included only while ShowOKAndCancelButtons is set, which also removes them
        /// from interaction.
        /// </summary>
        public virtual IEnumerable<IDrawing> EnumerateAllDrawings
        {
            get
            {
                foreach (var rect in this.StaticInteractionAreas)
                    yield return rect;

                if (ShowOKAndCancelButtons)
                {
                    yield return CancelButton;
                    yield return OKButton;
                }

                yield return ListBoxOfChoices;
                yield return ListBoxOfMadeChoices;
                yield return TextEdit;
            }
        }

        /// <summary>
        /// Flattens composite widgets such as the list boxes into their inner areas, and yields a
        /// widget with none as itself. Because it is lazy, it reflects the current buttons each
        /// time the manager enumerates it.
        /// </summary>
        public IEnumerable<IInteractionRect> EnumerateAllInteractionAreas
        {
            get
            {
                foreach (var area in EnumerateAllDrawings.OfType<IInteractionRect>())
                {
                    if (area.InteractionAreas.Any())
                    {
                        foreach (var a in area.InteractionAreas)
                        {
                            yield return a;
                        }
                    }
                    else
                    {
                        yield return area;
                    }
                }
            }
        }

        /// <summary>
        /// Wires the drawing and interaction areas into the manager, stores the cancel callback,
        /// and resets the text, focus, made choices and scrolling before showing. The modal variant
        /// blocks until the dialog ends.
        /// </summary>
        protected void Show(bool modal, EventHandler canceled)
        {
            Opacity = 0;
            m.InteractionAreas = EnumerateAllInteractionAreas;
            Drawing = new GroupDrawing(EnumerateAllDrawings);
            Canceled = canceled;

            TextEdit.Text = "";
            m.Focus(TextEdit);

            UpdateMadeChoices();

            this.SkipItemCount = 0;

            Invalidate();
            Activate();
            if (modal)
                ShowDialog();
            else
                Show();
        }

        private void TextEdit_InvalidDrawing(object sender, System.EventArgs e)
        {
            Invalidate();
        }

        private void TextEdit_TextEntered(string text, TextEditor sender)
        {
            OK(sender);
        }

        /// <summary>
        /// Handles compilation updates synchronously and reports completion immediately.
        /// </summary>
        private Task FSession_CompilationUpdatedAsync(object sender, VL.Model.CompilationUpdateEventArgs e)
        {
            var solution = e.Solution;
            OnNewSolution(solution);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Snapshot restored when the made choice pushed with it is cancelled, or when a package
        /// install completes.
        /// </summary>
        protected struct BrowserState
        {
            public string Text { get; set; }
            public int SkipItemCount { get; set; }
            public int CurrentSelectedItem { get; set; }
        }

        /// <summary>
        /// Number of leading choices hidden; a negative value adds that many empty lines above the
        /// first choice.
        /// </summary>
        protected int SkipItemCount;


        /// <summary>
        /// Orders choices by descending weight, so higher bits dominate lower ones. Example with
        /// the filter add: the label Add starts with the match and gets bit 30, while VectorAdd
        /// matches at an uppercase A and gets only bit 28. Namespaces get bit 29 and so rank
        /// between these two. Kind flags fill the lower bits.
        /// </summary>
        private class EntryComparer : IComparer<IChoice>
        {
            public string subString { get; set; }

            int GetWeight(IChoice x, string subString)
            {
                var retVal = 0;

                var xStr = x.Label.AsOne;
                var substringIndex = xStr.IndexOf(subString, StringComparison.OrdinalIgnoreCase);
                // With an empty filter, IndexOf returns 0, so every choice gets the prefix bit and
                // the other bits decide the order.
                if (substringIndex == 0)
                {
                    retVal |= 1 << 30;
                }
                else if (substringIndex > 0 && Char.IsUpper(xStr[substringIndex]))
                {
                    retVal |= 1 << 28;
                }

                if (x.Kind == ElementKind.Namespace)
                    retVal |= 1 << 29;
                if (x.Kind.HasFlag(ElementKind.Type))
                    retVal |= 1 << 26;
                if (x.Kind == ElementKind.ContentProject)
                    retVal |= 1 << 25;
                if (x.Kind == ElementKind.TypeDefinition)
                    retVal |= 1 << 24;
                if (x.Kind.HasFlag(NewProcessApplicationKind))
                    retVal |= 1 << 23;

                if (x.Favor)
                    retVal |= 1 << 22;
                // A choice's own weight is ORed in directly, and a missing weight sets bit 21
                // instead.
                if (x.Weight != null)
                {
                    retVal |= x.Weight.Value;
                }
                else
                {
                    retVal |= 1 << 21;
                }

                if (x is IContainerReference && !x.Kind.HasFlag(ElementKind.Project))
                    retVal |= 1 << 7;
                if (x is IContainerReference && x.Kind.HasFlag(ElementKind.Project))
                    retVal |= 1 << 6;
                if (x.Kind.HasFlag(ElementKind.VariableSpecification))
                    retVal |= 1 << 5;
                if (x.Kind.HasFlag(ElementKind.SpecAndImpl))
                    retVal |= 1 << 3;
                if (x.Kind.HasFlag(ElementKind.Function))
                    retVal |= 1 << 2;

                return retVal;
            }

            /// <summary>
            /// Subtracts x's weight from y's, so a heavier x sorts first. Ties fall back to the
            /// ordinal SortKey comparison (doubled), then to favourites first, then to the kind
            /// name, and finally to hash codes.
            /// </summary>
            public int Compare(IChoice x, IChoice y)
            {
                int retVal = 0;

                //sorting according to symbol kind
                retVal -= GetWeight(x, subString);
                retVal += GetWeight(y, subString);

                if (retVal == 0)
                {
                    retVal += String.Compare(x.SortKey, y.SortKey, StringComparison.Ordinal) << 1;
                }
                if (retVal == 0)
                {
                    //put favs first
                    retVal += (y.Favor ? 1 : 0) - (x.Favor ? 1 : 0);
                }
                if (retVal == 0)
                {
                    //sort otherwise by kind
                    retVal += String.Compare(x.Kind.ToString(), y.Kind.ToString(), StringComparison.Ordinal);
                }
                if (retVal == 0)
                    retVal = y.GetHashCode() - x.GetHashCode();

                return retVal;
            }
        }
    }
}
