/*
 * Draws a pad as a circle with a name label, an optional value editor to its right, a comment
 * editor and a small triangle indicator. Each model update runs through SetModel into
 * UpdateEditor. UpdateEditor picks a value editor from the editor factory by the pad's CLR type.
 * If the factory has no editor for that type, it uses a string editor that only shows rendered
 * text. While the view is active, the runtime feeds one value per frame into the editor on the UI
 * context. User edits flow back through HandleEditorValueChanged to the runtime host and,
 * depending on the event flags, into the solution. Style updates decide from the links of the
 * slot's accessor pads whether editors are enabled and whether the indicator shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.Symbols;
using VL.Model;
using VL.HDE.PatchEditor.Editors;
using VL.Core;
using System.Collections;
using System.Reflection;
using VL.Lang.Symbols.SymbolRendering;

namespace VL.Lang.View
{
    public class PadView : DataHubView
    {
        /// <summary>
        /// Downward triangle above the circle, made visible only when DoUpdateStyle finds
        /// canConnectToParent true.
        /// </summary>
        IPolygon FRemoteLinkIndicator;
        /// <summary>
        /// Maps each inspector editor built in PopulateInspektor to the value-editor property it
        /// edits, so HandleInspektorValueChanged can write the new value back by reflection.
        /// </summary>
        readonly Dictionary<IValueEditor, PropertyInfo> FProperties = new Dictionary<IValueEditor, PropertyInfo>();
        /// <summary>
        /// Holds the per-frame runtime value subscription. Assigning a new Disposable disposes the
        /// previous one, so calling Subscribe after Unsubscribe never leaves two streams writing
        /// into the editor.
        /// </summary>
        private readonly SerialDisposable FGetValueSubscription = new SerialDisposable();
        /// <summary>
        /// Holds the disposable returned by RuntimeHost.ChangeValue for the latest edit. Replacing
        /// it disposes the earlier change, which the Bang/Press bool handling relies on.
        /// </summary>
        private readonly SerialDisposable FSetValueSubscription = new SerialDisposable();
        /// <summary>
        /// Is null unless Body is a circle; the constructor always assigns a circle.
        /// </summary>
        private ICircle CircleBody => Body as ICircle;

        /// <summary>
        /// Adds the value editor when present, and always the comment editor, so DoInvalidateShape
        /// reaches them too.
        /// </summary>
        public override IEnumerable<View> Views => base.Views.Concat((FEditor as View).YieldReturnIfNotNull()).Concat(FComment.YieldReturn());

        /// <summary>
        /// The settings object last passed to Editor.LoadConfiguration. It is compared by
        /// reference, so the configuration reloads only when the pad carries a new settings
        /// instance.
        /// </summary>
        ImmutableDictionary<string, object> FValueBoxSettings;

        bool IsStringAsComment => Pad.IsComment;

        /// <summary>
        /// Grows the base bounds to cover the value editor and the visible comment, which sit
        /// outside the circle.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                var bounds = base.Bounds;
                if (FEditor != null)
                {
                    bounds = RectangleF.Union(bounds, FEditor.GlobalBounds);
                }
                if (FComment.Visible)
                {
                    bounds = RectangleF.Union(bounds, FComment.GlobalBounds);
                }
                return bounds;
            }
        }

        /// <summary>
        /// Always the circle's diameter, whatever size the editor has.
        /// </summary>
        public override SizeF Size => new SizeF(View.CPadRadius * 2, View.CPadRadius * 2);

        protected StringEditor FComment;

        protected IValueEditor FEditor;

        /// <summary>
        /// Swapping editors detaches the old one from Body, unhooks it and disposes it before
        /// attaching the new one. Setting null is how Dispose and a hidden value box remove the
        /// editor.
        /// </summary>
        public IValueEditor Editor
        {
            get { return FEditor; }
            set
            {
                if (value != FEditor)
                {
                    // Remove old editor
                    if (FEditor != null)
                    {
                        // Stops the per-frame stream first so no value is pushed into the editor
                        // being disposed.
                        Unsubscribe();

                        Body.Remove(FEditor.Body);
                        FEditor.ValueChanged -= HandleEditorValueChanged;
                        FEditor.Dispose();
                    }

                    // Set new editor
                    FEditor = value;

                    // Add new editor
                    if (value != null)
                    {
                        Body.Add(value.Body);

                        // A fallback editor only shows rendered text, so its edits are never sent
                        // to the runtime or the model.
                        if (!FFallbackEditor)
                        {
                            value.ValueChanged += HandleEditorValueChanged;
                        }

                        // Subscribe checks ShowValueBox and IsConstant again, so a constant pad
                        // gets an editor but no runtime feed.
                        Subscribe();
                    }

                    Invalidate();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        bool FFallbackEditor;

        public Pad Pad => Model as Pad;

        /// <summary>
        /// Comment and position refresh on every model set. The editor is rebuilt only when the
        /// element changed. On the first set oldValue is null, and UpdateEditor copes because a
        /// null Editor short-circuits its rebuild test before oldPad is read.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);
            FComment.Value = Pad.Comment;
            Center = Pad.Position;

            if (value.ChangedSince(oldValue))
                UpdateEditor(oldValue as Pad);
        }

        /// <summary>
        /// Builds label, comment, circle and indicator, then assigns Model last. SetModel may
        /// create a value editor and add it to Body, so Body must already exist.
        /// </summary>
        public PadView(CanvasView canvasView, CompoundView parentView, Pad pad)
            : base(canvasView, parentView, pad)
        {
            FLabel = new StringEditor(CanvasView, this, "", UserInputPurpose.Name);
            FLabel.ValueChanged += HandleLabelChanged;
            FLabel.Style = Styles.Catalog(".datahub-label");
            FLabel.FontStyle = Styles.Catalog(".datahub-font");
            FLabel.HorizontalValueAlignment = HorizontalAlignment.Right;
            FLabel.VerticalValuePadding = 2;
            FLabel.ManualSize = new SizeF(20, 10); // Minimum size of the editor

            FComment = new StringEditor(CanvasView, this, "", UserInputPurpose.Comment);
            FComment.ValueChanged +=HandleCommentChanged;
            FComment.VerticalValuePadding = 2;
            FComment.ManualSize = new SizeF(20, 10); // Minimum size of the editor

            var circle = CanvasEditor.CreateCircle();
            circle.Radius = View.CPadRadius;

            FRemoteLinkIndicator = CanvasEditor.CreatePolygon();
            FRemoteLinkIndicator.IsClosed = true;
            FRemoteLinkIndicator.AssignTriangle(new RectangleF { X = -3, Y = -2, Width = 6, Height = 4 }, TriangleDirection.Down);

            Body = circle;
            Body.Add(FTypeAnnotation);
            Body.Add(FLabel.Body);
            Body.Add(FComment.Body);
            Body.Add(FRemoteLinkIndicator);
            CanvasEditor.SolidRoot.Add(Body);

            Model = pad;

            canvasView.AddDatahubView(this);
        }

        /// <summary>
        /// Setting Editor to null runs the setter, which unsubscribes, removes and disposes the
        /// value editor.
        /// </summary>
        public override void Dispose()
        {
            FComment.ValueChanged -= HandleCommentChanged;
            FComment.Dispose();
            FGetValueSubscription.Dispose();
            FSetValueSubscription.Dispose();
            Editor = null;

            base.Dispose();
        }

        /// <summary>
        /// Runtime values flow only while the view is active.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            Subscribe();
        }

        /// <summary>
        /// Drops the value stream while inactive. Resubscription happens again in OnActivated.
        /// </summary>
        public override void OnDeActivated()
        {
            Unsubscribe();
            base.OnDeActivated();
        }

        private void Resubscribe()
        {
            Unsubscribe();
            Subscribe();
        }

        /// <summary>
        /// Does nothing for hidden value boxes or constant pads. Otherwise it replaces any earlier
        /// subscription through FGetValueSubscription.
        /// </summary>
        void Subscribe()
        {
            if (!Pad.ShowValueBox || Pad.IsConstant)
            {
                return;
            }

            // The filter skips frames while there is no editor or the editor reports busy, so an
            // edit in progress is not overwritten. A fallback editor gets a rendered text form
            // instead of the raw value.
            var observable = Pad
                .Session
                .RuntimeHost
                .GetOneValuePerFrame(Pad, ElementPart.InputPin) // No need to listen to the output because that's the same as the input for pads
                .Where(_ => Editor is object && !Editor.IsBusy)
                .Select(value => FFallbackEditor ? VL.Lang.Symbols.Values.Render(value, 128, 2) : value);

            // Values are applied on the UI context because the editor is a canvas element. The
            // shape is invalidated only when SetValue reports a change.
            FGetValueSubscription.Disposable = observable
                .ObserveOn(CanvasView.UIContext)
                .Do(value =>
                {
                    if (Editor.SetValue(value))
                        InvalidateShape();
                })
                .Subscribe();
        }

        /// <summary>
        /// Clears only the incoming stream; FSetValueSubscription keeps its last change until
        /// replaced or disposed.
        /// </summary>
        void Unsubscribe()
        {
            FGetValueSubscription.Disposable = Disposable.Empty;
        }

        /// <summary>
        /// Rebuilds the editor when there is none, the CLR type changed, constancy changed, or a
        /// fallback is showing for a string pad. Example: a pad turning from an unsupported type to
        /// string replaces the fallback with a real string editor. An unsupported type with a
        /// fallback already present keeps it.
        /// </summary>
        private void UpdateEditor(Pad oldPad)
        {
            if (Pad.ShowValueBox)
            {
                var clrType = Pad.GetClrType();
                if (Editor == null || Editor.Type != clrType || Pad.IsConstant != oldPad.IsConstant || (FFallbackEditor && clrType == typeof(string)))
                {
                    IsScriptType();

                    var type = clrType;
                    var value = Pad.GetClrValue();
                    var factory = CanvasView.Factory;

                    if (EditorFactory.HasEditor(type, Scope, factory))
                    {
                        FFallbackEditor = false;

                        // Create new editor
                        Editor = EditorFactory.GetEditor(CanvasView, this, type, value, factory);

                        if (clrType == typeof(string))
                        {
                            Editor.Wordwrap = true;
                        }
                    }
                    else if (!FFallbackEditor)
                    {
                        FFallbackEditor = true;
                        Editor = EditorFactory.GetEditor(CanvasView, this, typeof(string), value?.ToString() ?? "    "); // Empty string doesn't work!
                    }
                }

                // Only real editors mirror the model value and value-box settings.
                if (!FFallbackEditor)
                {
                    // Re-set the content only if the value changes in the model. We mustn't invoke it when the model takes over the updates from us
                    if (!ReferenceEquals(Pad.SerializedValue, oldPad?.SerializedValue))
                    {
                        Editor.Value = Pad.GetClrValue();
                    }

                    if (!ReferenceEquals(Pad.ValueBoxSettings, FValueBoxSettings))
                    {
                        FValueBoxSettings = Pad.ValueBoxSettings;
                        Editor.LoadConfiguration(FValueBoxSettings);
                    }
                }

                // The runtime stream is tied to the pad, so a new slot identity or a change in
                // constancy needs a fresh subscription. Subscribe then re-checks IsConstant.
                if (oldPad is object && oldPad != Pad)
                {
                    if (Pad.Slot?.Identity != oldPad.Slot?.Identity)
                    {
                        Resubscribe();
                    }
                    if (Pad.IsConstant != oldPad.IsConstant)
                    {
                        Resubscribe();
                        return;
                    }
                }
            }
            else
                Editor = null;
        }

        /// <summary>
        /// True only when the settings hold "stringtype" set to StringType.Script and the pad's CLR
        /// type is string.
        /// </summary>
        private bool IsScriptType()
        {
            object res;
            return Pad.ValueBoxSettings != null && Pad.ValueBoxSettings.TryGetValue("stringtype", out res)
                && (StringType)res == StringType.Script && Pad.GetClrType() == typeof(string);
        }

        /// <summary>
        /// Regardless of excludeChildren, every view from Views is invalidated, including the value
        /// and comment editors.
        /// </summary>
        protected override void DoInvalidateShape(bool excludeChildren)
        {
            // Invalidate the editors
            foreach (var view in Views)
            {
                view.InvalidateShape();
            }
        }

        /// <summary>
        /// Places the inspector one unit right of the editor's right edge, keeping the base Y.
        /// </summary>
        public override PointF InspektorPosition()
        {
            var position = base.InspektorPosition();

            if (FEditor == null)
            {
                return position;
            }

            return new PointF(FEditor.Position.X + FEditor.Size.Width + 1, position.Y);
        }

        /// <summary>
        /// Also calls UpdateEditor with the current pad as old pad. With the same instance,
        /// SerializedValue is reference-equal, so the value is not reset. Settings reload only if
        /// their object changed, and no resubscribe happens because oldPad equals Pad.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            var options = ".comment-font";
            FComment.FontStyle = Styles.Catalog(options);
            if (Hovered)
                FComment.Style = Styles.Catalog(".comment-hovered");
            else
                FComment.Style = Styles.Catalog(".transparent");

            bool canConnectToParent = false;

            UpdateEditor(Pad); 

            var editorsEnabled = false;

            // Without a pad symbol or slot, editors stay disabled and the indicator hidden.
            var symbol = Pad.GetSymbol() as IPadSymbol;
            if (symbol != null && symbol.Slot != null)
            {
                var containingPatch = symbol.GetContainingPatch();
                var accessorPads = symbol.Slot.AccessorPads.ToImmutableArray();

                // In stateful patches, the subpatches are sorted by link role. Write cases hold a
                // link into this pad. Read cases hold a link out of it. Other cases write sibling
                // accessor pads of the same slot and are neither write nor read cases. Subpatches
                // named "Create" are excluded from write and other cases. Example: Update writes
                // this pad and another case writes a sibling accessor, so the indicator shows.
                if (containingPatch.IsStateful)
                {
                    var linksFromThisPad = symbol.OutgoingLinks;
                    var linksToThisPad = symbol.IncomingLinks;
                    var linksToOtherPads = accessorPads.Except(symbol.YieldReturn()).SelectMany(p => p.IncomingLinks).ToImmutableArray();
                    var subPatches = containingPatch.GetSubPatches().ToImmutableArray();

                    var writeCaseCondition = subPatches
                        .Where(m => linksToThisPad.Any(l => m.Contains(l)))
                        .Where(o => o.Name != "Create");
                    
                    var readCaseCondition = subPatches
                        .Where(m => linksFromThisPad.Any(l => m.Contains(l)));

                    var otherCases = subPatches
                        .Where(m => linksToOtherPads.Any(l => m.Contains(l)))
                        .Where(o => o.Name != "Create")
                        .Except(writeCaseCondition)
                        .Except(readCaseCondition);

                    

                    // we could connect to our parent.
                    canConnectToParent = otherCases.Any() && writeCaseCondition.Any();
                   
                    // Also true when there is no subpatch named "Create" and this pad is both
                    // written and read.
                    var isCreateCaseEmpty = !containingPatch.GetSubPatches().Any(p => p.NameIs("Create"));
                    canConnectToParent = canConnectToParent || (isCreateCaseEmpty && writeCaseCondition.Any() && readCaseCondition.Any());
                }

                var incomingAccessorLinks = accessorPads.SelectMany(p => p.IncomingLinks);
                var outgoingAccessorLinks = accessorPads.SelectMany(p => p.OutgoingLinks);

                // we have incoming links, and they have been resolved, or we have no links
                editorsEnabled = 
                    incomingAccessorLinks.Any() && incomingAccessorLinks.None() ||
                    outgoingAccessorLinks.Any() && incomingAccessorLinks.Any() ||
                    !incomingAccessorLinks.Any();
            }

            if (FEditor != null)
            {
                FEditor.Enabled = editorsEnabled;

                // Comment pads use ".comment" with "-selected" or "-hovered". Other pads use
                // ".constant", or ".constant-selected" when selected, passed through
                // ApplyStyleOptions.
                var options2 = "";
                if (IsStringAsComment)
                {
                    options2 = ".comment";
                    if (Selected)
                        options2 += "-selected";
                    else if (Hovered)
                        options2 += "-hovered";
                }
                else
                {
                    options2 = ".constant";
                    if (Selected)
                        options2 += "-selected";
                    options2 = ApplyStyleOptions(options2);
                }

                FEditor.Style = Styles.Catalog(options2);

                // For comment pads the font is replaced by ".comment-font" after
                // ApplyStyleOptions, discarding its result.
                var options3 = ".constant-font";
                options3 = ApplyStyleOptions(options3);
                if (IsStringAsComment)
                {
                    options3 = ".comment-font";
                }
                FEditor.FontStyle = Styles.Catalog(options3);
            }

            // The indicator takes Body's style so it matches the circle.
            FRemoteLinkIndicator.Visible = canConnectToParent;
            FRemoteLinkIndicator.Style = Body.Style;
        }

        /// <summary>
        /// The label is right-aligned one unit left of the circle and hidden for IO boxes.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            FLabel.Position = new PointF(-FLabel.Size.Width - 1, -FLabel.VerticalValuePadding);
            FLabel.Visible = !Pad.IsIOBox;

            if (FEditor != null)
            {
                // An empty stored size means the unwrapped text size for string editors. The
                // result is clamped to the editor's minimum. Example: stored (10,5) with minimum
                // (20,10) gives (20,10).
                var size = Pad.Size;
                if (size == Size2.Empty && FEditor is StringEditor stringEditor)
                    size = stringEditor.UnwrappedSize;
                FEditor.ManualSize = new SizeF(Math.Max(size.Width, FEditor.MinimumSize.Width), Math.Max(size.Height, FEditor.MinimumSize.Height));
                // The editor sits two units right of the circle and is vertically centred on it.
                FEditor.Position = new PointF(Body.Size.Width + 2, -FEditor.Size.Height / 2 + CircleBody.Size.Height / 2);
                CircleBody.Visible = !IsStringAsComment;
                FTypeAnnotation.Visible = !IsStringAsComment;
            }

            CircleBody.Radius = View.CPadRadius;
            FRemoteLinkIndicator.Position = new PointF(Body.Size.Width / 2, -FRemoteLinkIndicator.Size.Height);
            // The nullable sum is null without an editor, so the comment then starts at circle
            // width plus 2.
            FComment.Position = new PointF(CircleBody.Size.Width + ((FEditor?.Position.X + FEditor?.Size.Width) ?? 0) + 2, -FComment.VerticalValuePadding);
            // Only IO boxes that aren't comment strings show a separate comment.
            FComment.Visible = Pad.IsIOBox && !IsStringAsComment;
            base.DoUpdateShapeAndStructure();
        }

        /// <summary>
        /// Lays out first so edit mode starts at current positions. IO boxes hide the label, so
        /// their comment is edited instead.
        /// </summary>
        public override void EditLabel()
        {
            DoUpdateShapeAndStructure();
            if (Pad.IsIOBox)
            {
                FComment.GoIntoEditMode();
                return;
            }

            FLabel.GoIntoEditMode();
        }

        /// <summary>
        /// Adds a "Show Editor" toggle only for pads with a slot. It then adds one entry per
        /// value-editor property marked with PropertyAttribute.
        /// </summary>
        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            var symbol = Pad.GetSymbol() as IPadSymbol;
            if (symbol != null && symbol.Slot != null)
            {
                var ifEditor = EditorFactory.GetEditor(this.CanvasView, this, typeof(bool), Pad.ShowValueBox);
                ifEditor.Style = Styles.Catalog(".constant");
                ifEditor.FontStyle = Styles.Catalog(".constant-font");
                ifEditor.ValueChanged += HandleShowEditorChanged;
                inspektor.AddEntry(ifEditor, "Show Editor");
            }

            if (FEditor != null)
            {
                // The editor
                foreach (var prop in this.Editor.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(PropertyAttribute))))
                {
                    // Settings keys are lowercase property names, the same form
                    // HandleInspektorValueChanged writes. When no stored value exists, the
                    // editor's live property is used.
                    var val = Pad.ValueBoxSettings?.GetValueOrDefault(prop.Name.ToLower());
                    if (val == null)
                        val = prop.GetValue(this.Editor);
                    var editor = EditorFactory.GetEditor(this.CanvasView, this, prop.PropertyType, val);
                    if (editor != null)
                    {
                        editor.Style = Styles.Catalog(".constant");
                        editor.FontStyle = Styles.Catalog(".constant-font");
                        // Enums with at most two names get single selection mode, set by
                        // reflection.
                        if (prop.PropertyType.IsEnum && Enum.GetNames(prop.PropertyType).Count() <= 2)
                            editor.GetType().GetProperty("SelectionMode").SetValue(editor, VL.HDE.PatchEditor.Editors.SelectionModeEnum.Single);
                        editor.ValueChanged += HandleInspektorValueChanged;
                        FProperties.Add(editor, prop);
                        inspektor.AddEntry(editor, prop.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the toggle to a new solution and syncs views, which may recreate this view. It
        /// commits to history only when the event asks for it.
        /// </summary>
        private void HandleShowEditorChanged(object sender, ValueChangedEventArgs args)
        {
            var solution = Pad.WithShowValueBox((bool)args.Value).Solution;
            solution = CanvasView.SyncViewAndModel(solution, removeViewsIfRecreationIsNeeded: true);
            if (args.AddToHistory)
                solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Same flow as the show-editor toggle, for the comment text.
        /// </summary>
        private void HandleCommentChanged(object sender, ValueChangedEventArgs args)
        {
            var comment = (string)args.Value;
            var solution = Pad.WithComment(comment).Solution;
            solution = CanvasView.SyncViewAndModel(solution, removeViewsIfRecreationIsNeeded: true);
            if (args.AddToHistory)
                solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Converts the edit to the pad's CLR type. If conversion throws, the editor reverts to the
        /// old value and nothing is sent.
        /// </summary>
        private void HandleEditorValueChanged(object sender, ValueChangedEventArgs args)
        {
            object value = null;
            try
            {
                var clrType = Pad.GetClrType();
                value = VL.Lang.Symbols.Values.Convert(args.Value, clrType, Scope);
            }
            catch { FEditor.Value = args.OldValue; return; }

            // We need to treat Bools specially, because they can be un-pressed
            if (FEditor is BoolEditor boolEditor)
            {
                // For Bang and Press buttons, true sends the value and keeps its disposable. False
                // sends nothing and only disposes the held change.
                if (boolEditor.ButtonMode == ButtonModeEnum.Bang || boolEditor.ButtonMode == ButtonModeEnum.Press)
                {
                    if ((bool)value)
                        FSetValueSubscription.Disposable = Pad.Session.RuntimeHost.ChangeValue(Pad, value);
                    else
                        FSetValueSubscription.Disposable = Disposable.Empty;
                }
                else
                {
                    FSetValueSubscription.Disposable = Pad.Session.RuntimeHost.ChangeValue(Pad, value);
                }
            }
            else
            {
                FSetValueSubscription.Disposable = Pad.Session.RuntimeHost.ChangeValue(Pad, value);
            }

            var scope = CanvasView.Scope;
            var factory = CanvasView.Factory;
            // AddToHistory commits the value. Otherwise ForceRecompile touches the pad and
            // recompiles. In all other cases the value reaches only the runtime and the model is
            // left unchanged. GetCurrent applies the change to the pad's latest version.
            if (args.AddToHistory)
            {
                Pad.GetCurrent().WithValue(CompileTimeValue.From(value, scope, factory)).Solution.MakeCurrent();
            }
            else if (args.ForceRecompile)
            {
                Pad.GetCurrent().WithValue(CompileTimeValue.From(value, scope, factory)).Touch().Solution.MakeCurrent(VLSession.SolutionUpdateKind.Recompile);
            }
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Writes the new setting onto the live editor by reflection. FProperties must hold this
        /// sender, which PopulateInspektor guarantees for editors it created.
        /// </summary>
        private void HandleInspektorValueChanged(object sender, ValueChangedEventArgs args)
        {
            var editor = sender as IValueEditor;
            FProperties[editor].SetValue(Editor, args.Value);

            if (args.Value is VL.HDE.PatchEditor.Editors.ButtonModeEnum btMode)
            {
                // Switching to Bang or Press resets the pad value to false in the model and the
                // editor. That commit happens even without AddToHistory.
                if (btMode == VL.HDE.PatchEditor.Editors.ButtonModeEnum.Bang || btMode == VL.HDE.PatchEditor.Editors.ButtonModeEnum.Press)
                {
                    var scope = CanvasView.Scope;
                    var factory = CanvasView.Factory;
                    var pad = this.Pad.WithValue(CompileTimeValue.From(false, scope, factory));
                    pad.Solution.MakeCurrent();
                    FEditor.Value = false;
                }
            }

            // Starts from the existing settings, or an empty builder when they are missing or of
            // another dictionary type. Example: ButtonMode is stored under "buttonmode",
            // overwriting any earlier entry.
            var builder = (Pad.ValueBoxSettings as ImmutableDictionary<string, object>)?.ToBuilder()
                ?? ImmutableDictionary.CreateBuilder<string, object>();
            var propName = FProperties[editor].Name.ToLower();
            if (builder.ContainsKey(propName))
            {
                builder[propName] = args.Value;
            }
            else
            {
                builder.Add(propName, args.Value);
            }

            // The settings reach the model only when the edit is recorded in history.
            if (args.AddToHistory)
                Pad.WithValueBoxSettings(builder.ToImmutable()).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Tests two strips, 3/ZoomFactor units thick, along the editor's right and bottom edges.
        /// Example: at ZoomFactor 2 they are 1.5 units, which stays constant on screen. Pads
        /// without an editor can't be resized.
        /// </summary>
        public override bool IntersectsWithResizeArea(RectangleF rect)
        {
            if (Editor == null)
                return false;

            var zoom = 1 / CanvasView.CanvasEditor.ZoomFactor;
            var rSize = zoom * 3;
            var bounds = Editor.GlobalBounds;

            var rRE = new RectangleF(bounds.Right - rSize, bounds.Top, rSize, bounds.Height);
            var rBs = new RectangleF(bounds.Left, bounds.Bottom - rSize, bounds.Width, rSize);

            return rRE.IntersectsWith(rect) || rBs.IntersectsWith(rect);
        }

        /// <summary>
        /// Both strips report the bottom-right corner, so any hit resizes width and height
        /// together.
        /// </summary>
        internal override void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v)
        {
            if (IntersectsWithResizeArea(location.GetOnePixelRectangleForCenter()))
            {
                h = ResizeHorizontal.Right;
                v = ResizeVertical.Bottom;
            }
            else
            {
                h = ResizeHorizontal.None;
                v = ResizeVertical.None;
            }
        }

        /// <summary>
        /// Connection picking uses only the base shape. Other picking also accepts hits on the
        /// label, the comment or the editor body.
        /// </summary>
        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            if (reason == PickyReason.Connection)
            {
                return base.IntersectsWith(worldRect, reason);
            }
            if (!base.IntersectsWith(worldRect, reason) && !FLabel.IntersectsWith(worldRect, reason)
                && !FComment.IntersectsWith(worldRect, reason))
            {
                return FEditor?.Body.IntersectsWith(worldRect) ?? false;
            }
            return true;
        }

        /// <summary>
        /// Stores the centre and the editor size as bounds. Without an editor the size is
        /// Size2.Empty, which layout treats as "use the unwrapped size".
        /// </summary>
        internal override Element StoreSettings(Element e)
        {
            var pad = (e as Pad).WithBounds(new Rectangle2(Center, FEditor?.Size ?? Size2.Empty));
            return pad;
        }
    }
}
