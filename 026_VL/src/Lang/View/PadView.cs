/*
 * Draws one pad of a patch on the canvas. The pad is a circle with a name label, a comment editor,
 * an optional inline value editor, and a small triangle that flags links from other patches to the
 * same slot. Model changes arrive through SetModel and UpdateEditor. These pick, replace or drop
 * the editor, then either write the pad's constant value into it or stream runtime values into it.
 * Runtime values are cut to one per frame and fed through a short queue on session ticks. Edits
 * flow the other way: value edits are converted, pushed into the runtimes and persisted to the
 * solution. Comment, show-editor and inspector edits build a new pad whose solution is made
 * current. StoreSettings writes position and size back and applies any pad rewrite that
 * UpdateEditor left pending.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Text;

using Microsoft.Extensions.Logging;

using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using VL.Lang.Platforms;
using VL.Core.Viewer;
using VL.Lang;

using VDataType = VL.Lang.Symbols.ITypeSymbol;
using System.Threading.Tasks;
using System.Threading;
using VL.Core.Commands;
using VL.Core;
using VL.Core.View;
using System.Reactive.Linq;
using System.Collections;
using System.Numerics;
using PadBase = VL.Model.Pad;
using VL.Core.Viewer.GraphicalEditor;
using System.Reactive.Disposables;

namespace VL.Lang.View
{
    /// <summary>
    /// A pad accepts links in both roles: IsSink and IsSource are both true, and a link drag may
    /// start in either direction.
    /// </summary>
    class PadView : DataHubView, IConnectable
    {
        /// <summary>
        /// Downward triangle drawn above the circle. DoUpdateStyle decides whether it is visible,
        /// and DoUpdateShapeAndStructure places it.
        /// </summary>
        IPolygon FRemoteLinkIndicator;
        /// <summary>
        /// Null if Body is not a circle. The constructor assigns a circle before anything else
        /// reads it.
        /// </summary>
        private ICircle CircleBody
        {
            get { return Body as ICircle; }
        }

        /// <summary>
        /// Shows the pad's comment beside IOBoxes. Its edits go to the model through
        /// HandleCommentChanged.
        /// </summary>
        protected StringEditor FComment;
        /// <summary>
        /// The inline value editor or read-only viewer. It is null when the pad does not show a
        /// value box. It is swapped only through the Editor setter, which detaches and disposes the
        /// old one.
        /// </summary>
        protected IValueEditor FEditor;
        /// <summary>
        /// Set by OnDeActivated and cleared by OnActivated. While it is true, Subscribe returns
        /// without subscribing.
        /// </summary>
        bool FIsInactive;
        /// <summary>
        /// The resolved type the current editor was built for. UpdateEditor compares against it to
        /// detect type changes, and BakeCurrentRuntimeValueIntoPad uses it for the stored value's
        /// type.
        /// </summary>
        private VDataType FLastPadType;
        /// <summary>
        /// The slot the runtime subscription was created for. A pad whose SlotId differs from it
        /// forces a new subscription.
        /// </summary>
        private SlotId FLastSlotId;

        #region Update Shape & Structure

        /// <summary>
        /// Child views collected here are reached by DoInvalidateShape. The editor is added only
        /// when it is a View; the comment is always added.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);

            // Add editor 
            if (FEditor as View is View view)
                views.Add(view);
            views.Add(FComment);
        }

        bool IsStringAsComment
        {
            get { return Pad.IsComment; }
        }

        bool IsStringAsLink
        {
            get { return Pad.IsHyperLink; }
        }

        /// <summary>
        /// For comment pads the editor bounds replace the base bounds entirely, so resize handles
        /// around the circle are not hit. For other pads the editor area is added to the base
        /// bounds.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                var bounds = base.Bounds;

                // React on click to any part of editor
                if (FEditor != null)
                {
                    // exclude resize handles for comments that are extending contianer size
                    if (Pad.IsComment)
                        bounds = FEditor.GlobalBounds;
                    else
                        bounds = RectangleF.Union(bounds, FEditor.GlobalBounds);
                }
                // The comment counts for hit bounds only while it is shown, which is only for
                // IOBoxes that are neither comments nor links.
                if (FComment.Visible)
                    bounds = RectangleF.Union(bounds, FComment.GlobalBounds);

                return bounds;
            }
        }

        /// <summary>
        /// A vertical strip 2z wide, centred on the editor's right edge. z is VC.ResizeArea divided
        /// by the zoom factor, so the strip keeps the same size on screen. Example: zoom 2 and
        /// ResizeArea 4 give z = 2, a strip from Right-2 to Right+2. The getter reads Editor, so it
        /// needs an editor to exist.
        /// </summary>
        public RectangleF ResizeAreaRight
        {
            get
            {
                float z = 1.0f / this.CanvasView.CanvasEditor.ZoomFactor * VC.ResizeArea;
                var myBounds = this.Editor.GlobalBounds;
                return new RectangleF(myBounds.Right - z, myBounds.Top, 2.0f * z, myBounds.Height);
            }
        }

        /// <summary>
        /// Same construction as ResizeAreaRight, but a horizontal strip centred on the editor's
        /// bottom edge.
        /// </summary>
        public RectangleF ResizeAreaBottom
        {
            get
            {
                float z = 1.0f / this.CanvasView.CanvasEditor.ZoomFactor * VC.ResizeArea;
                var myBounds = this.Editor.GlobalBounds;
                return new RectangleF(myBounds.Left, myBounds.Bottom - z, myBounds.Width, 2.0f * z);
            }
        }

        /// <summary>
        /// The view's own size is always the circle's diameter, whatever the editor's size.
        /// </summary>
        public override SizeF Size => new SizeF(VC.PadRadius * 2, VC.PadRadius * 2);

        // Inline editing for constants in Pad - must dispose StringEditor and subscribe changed
        public IValueEditor Editor
        {
            get { return FEditor; }
            // The old editor's body is removed, its handler detached and the editor disposed
            // before the swap. An editor that is replaced therefore cannot be reused. The new
            // editor's body becomes a child of this view, and its value changes are routed to
            // HandleEditorValueChanged.
            set
            {
                if (value != FEditor)
                {
                    if (FEditor != null)
                    {
                        this.Body.Remove(FEditor.Body);
                        FEditor.ValueChanged -= HandleEditorValueChanged;
                        FEditor.Dispose();
                    }

                    FEditor = value;

                    if (value != null)
                    {
                        this.Body.Add(value.Body);
                        value.ValueChanged += HandleEditorValueChanged;
                    }
                    // The editor size feeds layout and bounds, so the view is invalidated and a
                    // scene update and redraw is requested.
                    Invalidate(false);
                    this.CanvasView.RequestUpdateSceneAndDraw(false);
                }
            }
        }

        public PadBase Pad => Model as PadBase;

        /// <summary>
        /// Copies the comment, with null shown as an empty string. Places the view at VC.PadOffset
        /// plus the model position; StoreSettings subtracts the same offset. Then rebuilds the
        /// editor for the new model and sets the hyperlink tooltip.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);
            FComment.Value = Pad.Comment ?? "";


            Position = VC.PadOffset.Plus(Pad.Position);

            UpdateEditor(Pad);

            if (Pad.IsHyperLink)
            {
                Tooltip = () => "Rightclick to open";
            }
            else
            {
                Tooltip = () => "";
            }
        }

        /// <summary>
        /// Maps each inspector editor to the property of the value editor it controls.
        /// HandleInspektorValueChanged looks up the sender here, and PopulateInspektor clears the
        /// map on each fill.
        /// </summary>
        private readonly Dictionary<IValueEditor, PropertyInfo> FProperties = new Dictionary<IValueEditor, PropertyInfo>();
        /// <summary>
        /// Holds the stream from runtime to editor. Assigning a new disposable disposes the
        /// previous one, so there is never more than one stream.
        /// </summary>
        private readonly SerialDisposable FGetValueSubscription = new SerialDisposable();
        /// <summary>
        /// Holds the current push of an edited value into the runtimes. In Press mode it stays
        /// alive while the button is held and is cleared on release.
        /// </summary>
        private readonly SerialDisposable FSetValueSubscription = new SerialDisposable();

        /// <summary>
        /// Builds the label, comment editor, circle body and remote-link triangle, and adds the
        /// body to the canvas root. Only then does it assign Model, because that triggers SetModel
        /// and UpdateEditor, which use the body and FComment. Finally it hooks mode changes of each
        /// runtime the session has at this moment.
        /// </summary>
        public PadView(CanvasView canvasView, CompoundView parentView, PadBase pad)
        : base(canvasView, parentView, pad)
        {

            FLabel = new StringEditor(this.CanvasView, this, "", UserInputPurpose.SingleLine, singleLine: true, spellcheck: false);
            FLabel.ValueChanged += HandleLabelChanged;
            FLabel.Style = Styles.Instance.Catalog(".datahub-label");
            FLabel.FontStyle = Styles.Instance.Catalog(".font.datahub-font");
            FLabel.HorizontalValuePadding = VC.LabelHPadding;

            FComment = new StringEditor(this.CanvasView, this, "", UserInputPurpose.MultiLine, singleLine: true, spellcheck: false);
            FComment.ValueChanged += HandleCommentChanged;

            FComment.HorizontalValuePadding = VC.ItalicLabelHPadding;

            var circle = this.CanvasEditor.CreateCircle();
            circle.Anchor = VL.Core.Viewer.GraphicalEditor.Anchor.Center;
            circle.Radius = VC.PadRadius;

            FRemoteLinkIndicator = CanvasEditor.CreatePolygon();
            FRemoteLinkIndicator.IsClosed = true;
            // A 6 by 4 triangle pointing down, anchored at its top. DoUpdateShapeAndStructure
            // moves it above the circle.
            FRemoteLinkIndicator.AssignTriangle(new RectangleF(0, 0, 6, 4), TriangleDirection.Down);
            FRemoteLinkIndicator.Anchor = VL.Core.Viewer.GraphicalEditor.Anchor.Top;
            Body = circle;
            Body.Add(FTypeAnnotation);
            Body.Add(FLabel.Body);
            Body.Add(FComment.Body);
            Body.Add(FRemoteLinkIndicator);

            CanvasEditor.SolidRoot.Add(this.Body);

            // Must come after the body and editors exist, because SetModel writes into FComment
            // and may attach an editor body to Body.
            Model = pad;

            // Hooking is skipped when the canvas has no editor control or session.
            var _session = canvasView.EditorControl?.Session;
            if (_session is object) {
                foreach (var runtime in _session.GetRuntimes()) {
                    runtime.ModeChanged += Runtime_ModeChanged;
                }
            }
        }

        /// <summary>
        /// Unhooks the session's current runtimes, then releases the comment editor and both value
        /// subscriptions. Setting Editor to null goes through the setter, which detaches and
        /// disposes the value editor before the base class cleans up.
        /// </summary>
        public override void Dispose()
        {
            var _session = CanvasView.EditorControl?.Session;
            if (_session is object) {
                foreach (var runtime in _session.GetRuntimes()) {
                    runtime.ModeChanged -= Runtime_ModeChanged;
                }
            }

            FComment.ValueChanged -= HandleCommentChanged;
            FComment.Dispose();
            FGetValueSubscription.Dispose();
            FSetValueSubscription.Dispose();

            Editor = null;

            base.Dispose();
        }

        /// <summary>
        /// A runtime that stops drops the value stream, and one leaving Stopped re-creates it.
        /// Subscribe still does nothing while the view is inactive or has no editor.
        /// </summary>
        private void Runtime_ModeChanged(object sender, VL.Lang.Symbols.ModeChangedEventArgs e)
        {
            if (e.New == VL.Lang.Symbols.RunMode.Stopped) {
                Unsubscribe();
            }

            if (e.Old == VL.Lang.Symbols.RunMode.Stopped) {
                Subscribe();
            }
        }

        #endregion

        #region Activation (~enabling of runtime wrt events)
        // called when good channels are probable
        public override void OnActivated()
        {
            // The flag is cleared before UpdateEditor so the Subscribe it may call is not refused.
            base.OnActivated();
            FIsInactive = false;
            UpdateEditor(Pad);
        }

        public override void OnDeActivated()
        {
            // Marks the view inactive and drops the value stream. Subscribe refuses until
            // OnActivated runs again.
            FIsInactive = true;
            Unsubscribe();
            base.OnDeActivated();
        }
        #endregion

        /// <summary>
        /// Connects the editor to runtime values. A viewer only triggers restyle and redraw when
        /// notified. A real editor receives cloned values through a queue drained on session ticks.
        /// </summary>
        private void Subscribe()
        {
            var editor = Editor;
            if (FIsInactive || editor is null)
            {
                // do not subscribe when inactive
                return;
            }

            // Each runtime value is cloned with the cloner for the editor's type before it is
            // queued, so the editor does not hold the runtime's instance.
            var cloner = EditorFactory.GetCloner(editor.Type);

            // When the editor is a viewer we just show the pin value
            if (editor is ValueViewer viewer)
            {
                // Viewers read the value themselves. Here they only ask for a restyle and redraw
                // whenever they report a change.
                FGetValueSubscription.Disposable = viewer.Subscribe(() =>
                {
                    InvalidateStyle(false);
                    CanvasView.RequestUpdateSceneAndDraw(false);
                });
            }
            else
            {
                // Here we stream pin values to the editor
                // We always push the latest value into the queue - checking afterwards to see if 
                // the editor is still busy - otherwise you get a lot of back-pressure for long values 
                var queue = new BlockingCollection<object>();

                var d = new CompositeDisposable();

                // A fresh object equals no runtime value, so the first value is never skipped.
                var latestObj = new object();
                d.Add(

                    // Collect pin values but make sure to only get one value per frame to not create back pressure
                    // This is important for architecture nodes that can spit out values at around 1MHz+
                    RuntimeUtils.GetOneValuePerFrame(Pad, CanvasView.PatchHandleStream)
                    .Subscribe(x =>
                    {
                        try
                        {
                            // Don't update if latest object is the same object we already had before
                            if (object.Equals(x, latestObj) && Editor != null && object.Equals(x, Editor.Value))
                                return;
                            latestObj = x;

                            var clone = cloner.Clone(x, CanvasView.NodeContext);
                            // Keeps at most three values by dropping the oldest first. Example:
                            // with [a, b, c] queued, a new d leaves [b, c, d].
                            if (queue.Count >= 3) queue.Take();
                            queue.TryAdd(clone);
                        }
                        catch
                        {
                            // A failed clone is logged and that value is dropped. The subscription
                            // keeps running.
                            VL.Model.VLSession.Instance.DefaultLogger.LogWarning("Failed to clone value. Can happen while patching and types change.");
                        }
                    })
                );

                // Update the editor with the values in the queue when it is not busy
                d.Add(
                    CanvasView.Session.Ticks.Do(_ =>
                    {
                        // Each tick removes at most one item. When the editor is busy the removed
                        // item is not applied, so it is lost and a later value takes its place.
                        if (queue.TryTake(out var item) && Editor is object)
                        {
                            if (!Editor.IsBusy)
                            {
                                // Re-layout is requested only when SetClonedValue returns true.
                                if (Editor.SetClonedValue(item))
                                    InvalidateShape(false);
                            }
                        }
                    }).Subscribe()
                );

                // Both the value and tick subscriptions live in one composite, so replacing or
                // clearing FGetValueSubscription ends both together.
                FGetValueSubscription.Disposable = d;
            }
        }

        private void Unsubscribe()
        {
            // Disposes the current stream and leaves the holder empty. UpdateEditor reads an empty
            // holder as the sign that it must subscribe again.
            FGetValueSubscription.Disposable = null;
        }

        // Init -> OnActivated
        // PropertyChanged -> UpdateEditor
        // SetModel -> UpdateEditor
        private void UpdateEditor(PadBase pad)
        {
            // Reads the pad value as a CLR value of the symbol's type. Any exception gives null,
            // which callers treat as no value.
            object GetPadValue(IPadSymbol padSymbol)
            {
                // Just use clr value without any conversion - this is automatically
                // unwrapping Spread in Spread for example
                try
                {
                    return pad.GetClrValue(padSymbol.Type);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // We have to update the editor on these 3 occasions -

            ////////////////////////////////////////////////
            // 1 changed pad (due to init, changed type resolution or changed incoming links)
            ////////////////////////////////////////////////
            if (pad.ShowValueBox)
            {
                // Without a pad symbol there is nothing to build against, so the current editor
                // stays as it is.
                if (!(pad.GetSymbol() is IPadSymbol padSymbol))
                    return;

                // Check if there are incoming links
                bool hasIncomingLinks = pad.IncomingLinks.Any();
                // Acts only when the link state differs from the previous call. FHadIncomingLinks
                // starts false, so a pad that already has links counts as newly linked on its
                // first update.
                if (hasIncomingLinks != FHadIncomingLinks)
                {
                    if (HasEditor)
                    {
                        // Only pads without a slot that have a real editor, not a viewer, rewrite
                        // their stored value when links come or go.
                        if (pad.SlotId == default)
                        {
                            if (FHadIncomingLinks && !hasIncomingLinks)
                            {
                                // Links removed: the editor's current value becomes the pad's
                                // stored value, so the pad goes on with the last value it
                                // received.
                                FPadTransformer = BakeCurrentRuntimeValueIntoPad();
                            }
                            else if (hasIncomingLinks && !FHadIncomingLinks)
                            {
                                FPadTransformer = (p) => p.WithValue((CompileTimeValue)null); // Forget local state of editor (the value) so when the incoming links are removed we can continue with the last value
                            }

                            // The rewrite is applied to the local pad for the rest of this update.
                            // It also stays in FPadTransformer until StoreSettings applies it to
                            // the stored element.
                            if (FPadTransformer != null)
                                pad = FPadTransformer(pad);
                        }
                    }

                    FHadIncomingLinks = hasIncomingLinks;
                }

                ////////////////////////////////////////////////
                // 2 changed resolved type (either changed pad type annotation, incoming link from channel or other solution updates)
                ////////////////////////////////////////////////
                if (Editor is null || !FLastPadType.TypeEquals(padSymbol.Type))
                {
                    FLastPadType = padSymbol.Type;
                    Unsubscribe();

                    Type type = padSymbol.GetClrType();
                    // A read-only ValueViewer is used when the type has no CLR type or no editor
                    // for it, given whether the pad has incoming links.
                    if (type is null || !EditorFactory.HasEditor(type, hasIncomingLinks))
                    {
                        Editor = new ValueViewer(CanvasView, this, null);
                    }
                    else
                    {
                        // Always fetch a fresh clone - no reference to type instance (Immutablity)
                        object value = GetPadValue(padSymbol);
                        // A value stashed in TempIOBoxValue under this pad's identity replaces the
                        // model value if it fits the type. The whole stash is cleared after any
                        // editor is built here.
                        if (CanvasView.TempIOBoxValue.TryGetValue(pad.Identity, out object hasValue) && hasValue != null && type.IsAssignableFrom(hasValue.GetType()))
                            value = hasValue;
                        CanvasView.TempIOBoxValue.Clear();
                        Editor = EditorFactory.GetEditor(CanvasView, this, value, type);
                        Editor.LabelDefinesMinimumSize = false;
                        if (Editor is StringEditor stringEditor)
                        {
                            stringEditor.TextMode = VL.Core.Viewer.GraphicalEditor.TextMode.SingleLine;
                        }
                    }
                }

                // Settings are reloaded only when the pad's settings object is a different
                // reference from the editor's.
                if (pad.ValueBoxSettings != Editor.Settings)
                    Editor.LoadConfiguration(pad.ValueBoxSettings);

                ////////////////////////////////////////////////
                // 3 changed solution
                ////////////////////////////////////////////////
                if (pad.IsConstant)
                {
                    // Constant pads take their value from the model, not the runtime. A null value
                    // leaves the editor's current value in place.
                    Unsubscribe();
                    // Always fetch a fresh clone - no reference to type instance (Immutablity)
                    var val = GetPadValue(padSymbol);
                    if (val is object)
                        Editor.Value = val;
                }
                else
                {

                    // Non-constant pads subscribe when no stream exists or the slot changed. If
                    // Subscribe refuses because the view is inactive, the holder stays empty and a
                    // later call tries again.
                    if ((FGetValueSubscription.Disposable is null) || pad.SlotId != FLastSlotId)
                    {
                        FLastSlotId = pad.SlotId;

                        Subscribe();
                    }
                }

            }
            else
            {
                // No value box: the stream is dropped and the setter disposes the editor.
                Unsubscribe();
                Editor = null;
            }
        }

        /// <summary>
        /// True only for real value editors. A ValueViewer does not count.
        /// </summary>
        internal bool HasEditor => Editor != null && !(Editor is VL.HDE.PatchEditor.Editors.ValueViewer);

        /// <summary>
        /// A pending pad rewrite produced by UpdateEditor. StoreSettings takes it atomically and
        /// applies it once.
        /// </summary>
        Func<PadBase, PadBase> FPadTransformer;
        /// <summary>
        /// Whether the pad had incoming links at the last UpdateEditor; it drives the link-change
        /// stage there.
        /// </summary>
        bool FHadIncomingLinks;
        /// <summary>
        /// Captures the editor's current value as a compile-time value, typed by the last resolved
        /// type. The existing type annotation is kept, or one is built from that type. Returns a
        /// function that writes both into a pad. On any exception it logs a warning and returns
        /// null, so no rewrite happens.
        /// </summary>
        internal Func<VL.Model.Pad, VL.Model.Pad> BakeCurrentRuntimeValueIntoPad()
        {
            try
            {
                Type type = FLastPadType?.ToClrType();
                var compileTimeValue = CompileTimeValue.From(Editor.Value, false, Pad.Document.GetUniqueId(), type);
                var typeAnnotation = Pad.TypeAnnotation ?? FLastPadType?.ToTypeReference(Pad.Document.GetResolver());
                return p => p.WithValue(compileTimeValue).WithTypeAnnotation(typeAnnotation);
            }
            catch (Exception e)
            {
                CanvasView.Session.DefaultLogger.LogWarning(e, "Failed to store value in pad");
            }
            return null;
        }

        protected override void DoInvalidateShape(bool excludeChildren)
        {
            // Each collected child view, including the editor and the comment, is asked to
            // re-layout.
            foreach (var v in Views)
                v.InvalidateShape(false);
        }

        public override PointF InspektorPosition()
        {
            var basePos = base.InspektorPosition();
            // With an editor, the inspector opens to the right of it at VC.LabelOffset, keeping
            // the base Y.
            if (FEditor == null) return basePos;
            else return new PointF(FEditor.Position.X + FEditor.Size.Width + VC.LabelOffset, basePos.Y);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // The comment always uses the comment font, and its style switches on hover.
            var fontStyle = ".font.comment-font";

            FComment.FontStyle = Styles.Instance.Catalog(fontStyle);

            if (Hovered)
            {
                FComment.Style = Styles.Instance.Catalog(".patch.comment-hovered");
            }
            else
            {
                FComment.Style = Styles.Instance.Catalog(".patch.comment");
            }


            // The triangle is shown only for pads with a slot inside a stateful patch. It appears
            // when some patch not named "Create" holds links into another accessor pad of the same
            // slot, and that patch neither links into nor out of this pad.
            bool showRemoteLinkIndicator = false;
            if (Pad.GetSymbol() is IPadSymbol padSymbol)
            {
                if (padSymbol.Slot is not null)
                {
                    var ownerPanel = padSymbol.GetContainingPatch();
                    var accessors = padSymbol.Slot.AccessorPads.ToImmutableArray();

                    if (ownerPanel.IsStateful)
                    {
                        var linksFromThisPad = padSymbol.OutgoingLinks;
                        var linksToThisPad = padSymbol.IncomingLinks;
                        // Incoming links of every accessor pad of the slot except this one.
                        var linksToOtherPads = accessors.Except(padSymbol.YieldReturn()).SelectMany(p => p.IncomingLinks).ToImmutableArray();
                        ICompoundSymbol ownerCompound = ownerPanel;
                        // Patches holding links into this pad, leaving out "Create".
                        var accessingPanels = ownerCompound.Patches.Where(m => linksToThisPad.Any(l => m.Contains(l))).Where(o => o.Name != "Create");
                        var providingPanels = ownerCompound.Patches.Where(m => linksFromThisPad.Any(l => m.Contains(l)));
                        showRemoteLinkIndicator = ownerCompound.Patches.Where(m => linksToOtherPads.Any(l => m.Contains(l))).Where(o => o.Name != "Create").Except(accessingPanels).Except(providingPanels).Any();
                    }
                }
            }
            // Comment and hyperlink pads use comment styles; selection takes precedence over
            // hover, and hyperlinks get no hover style. Other pads use the IOBox style, switched
            // when selected, with the view's style options added.
            if (FEditor != null)
            {
                string editorStyle = "";
                if (IsStringAsComment || IsStringAsLink)
                {
                    editorStyle = ".patch.comment";

                    if (Selected)
                        editorStyle = ".node.comment-selected";
                    else
                    if (Hovered && !IsStringAsLink)
                    {
                        editorStyle = ".patch.comment-hovered";
                    }

                }
                else
                {
                    editorStyle = ".node.iobox";
                    if (Selected)
                        editorStyle = ".node-selected.iobox-selected";
                    editorStyle = ApplyStyleOptions(editorStyle, includeFaceOption: false);
                }
                FEditor.Style = Styles.Instance.Catalog(editorStyle);

                var fontStyle2 = ".font.iobox-font";
                fontStyle2 = ApplyStyleOptions(fontStyle2, includeFaceOption: false);

                // Comment pads use the plain font and hyperlinks the link font, overriding the
                // IOBox font chosen above.
                if (IsStringAsComment) fontStyle2 = ".font";
                else if (IsStringAsLink) fontStyle2 = ".font.link-font";

                FEditor.FontStyle = Styles.Instance.Catalog(fontStyle2);
            }
            FRemoteLinkIndicator.Visible = showRemoteLinkIndicator;
            // The triangle copies the circle's style, so it follows selection and hover
            // highlighting.
            FRemoteLinkIndicator.Style = Body.Style;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            // Position the label
            FLabel.Position = new PointF(-FLabel.Size.Width - VC.LabelOffset - Body.Size.Width / 2, -FLabel.Height / 2);
            FLabel.Visible = !Pad.IsIOBox;

            if (FEditor != null)
            {
                // Sync visual size to data size when size is set in data
                var modelSize = ((VL.Model.DataHub)Pad).Size;

                // An empty stored size means the user never sized the editor. The size is then
                // derived from the editor's minimum size, with the label counted.
                if (modelSize == Size2.Empty)
                {
                    // LabelDefinesMinimumSize is switched on only to measure and then restored.
                    // UpdateEditor sets it to false for new editors.
                    var labelDefinesMinimumSize = FEditor.LabelDefinesMinimumSize;
                    FEditor.LabelDefinesMinimumSize = true;
                    modelSize = FEditor.MinimumSize;
                    FEditor.LabelDefinesMinimumSize = labelDefinesMinimumSize;

                    // Check if we need to account for scrollbar if it is shown
                    var multiComponentEditor = FEditor.GetMulticomponentEditor();
                    if (multiComponentEditor != null)
                    {
                        // This is what the editor would want to have
                        var componentCount = multiComponentEditor.ComponentCount;

                        // This is how many it shows once the node is placed
                        var visibleComponentCount = multiComponentEditor.Editors.Count();

                        // Adds a scrollbar's width when the editor has more components than it
                        // shows.
                        if (componentCount > visibleComponentCount)
                        {
                            modelSize = new SizeF(modelSize.Width + VC.ScrollbarWidth, modelSize.Height);
                        }
                    }

                    // Every editor except CharEditor is at least VC.DefaultEditorWidth wide.
                    if (!(FEditor is CharEditor))
                        modelSize = new SizeF(Math.Max(VC.DefaultEditorWidth, modelSize.Width), modelSize.Height);

                    // Path editors and non-comment string editors are capped at four default
                    // widths. For example, a measured width of five default widths becomes four.
                    // Bool editors become a square of the default width. Viewers get the default
                    // editor size.
                    if (FEditor is PathEditor || (FEditor is StringEditor && !Pad.IsComment))
                        modelSize = new SizeF(Math.Min(modelSize.Width, 4 * VC.DefaultEditorWidth), modelSize.Height);
                    else if (FEditor is BoolEditor)
                        modelSize = new SizeF(VC.DefaultEditorWidth, VC.DefaultEditorWidth);
                    else if (FEditor is ValueViewer)
                    {
                        modelSize = new SizeF(VC.DefaultEditorWidth, VC.DefaultEditorHeight);
                        // BoxEditors need fixed size until we have a reasonable default rendering
                        if (Pad.IncomingLinks.Any() && Pad.OutgoingLinks.None())
                        {
                            // A viewer with only incoming links and a closed, non-primitive type
                            // gets the smaller viewer size.
                            if (Pad.GetSymbol() is IPadSymbol pin)
                            {
                                if (pin.Type.IsClosed() && !pin.Type.IsPrimitive())
                                    // Stack and record views are easy to read when in small rect so if type is known keep it small
                                    modelSize = new SizeF(VC.DefaultViewerWidth, VC.DefaultViewerHeight);
                            }
                        }
                    }
                }
                // The applied size never falls below the editor's minimum size, whether the size
                // was stored or derived.
                FEditor.ManualSize = new SizeF(Math.Max(modelSize.Width, FEditor.MinimumSize.Width), Math.Max(modelSize.Height, FEditor.MinimumSize.Height));

                // The editor starts right of the circle, with a fixed vertical offset of -7.
                FEditor.Position = new PointF(Body.Size.Width / 2 + VC.LabelOffset, -7);

                // The circle is hidden for comment and hyperlink pads. The type annotation stays
                // visible only if it already was and the circle is shown.
                CircleBody.Visible = !IsStringAsComment && !IsStringAsLink;
                FTypeAnnotation.Visible = FTypeAnnotation.Visible && CircleBody.Visible;
            }

            FRemoteLinkIndicator.Position = new PointF(0, -Body.Size.Height);
            // The comment goes right of the editor. With no editor, the nullable sum is null and
            // the fallback places it right of the circle. It is centred vertically.
            FComment.Position = new PointF(FEditor?.Position.X + FEditor?.Size.Width + VC.LabelOffset ?? (Body.Size.Width / 2 + VC.LabelOffset), -FComment.Height / 2);
            FComment.Visible = Pad.IsIOBox && !IsStringAsComment && !IsStringAsLink;
        }

        public override void EditLabel()
        {
            // make sure all is layouted before going into edit mode
            DoUpdateShapeAndStructure();
            // IOBoxes hide their label, so their comment is edited instead.
            if (!Pad.IsIOBox)
                FLabel.GoIntoEditMode();
            else
                FComment.GoIntoEditMode();
        }

        /// <summary>
        /// Fills the inspector. Pads with a slot get a "Show Editor" toggle. When an editor exists,
        /// its own [Property] settings are added. Vector and multi-component editors also get the
        /// settings of an editor for their element type.
        /// </summary>
        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            // Only allowed for pure values (not for Disposable's or Function ie.)
            if (Pad.GetSymbol() is IPadSymbol s && s.Slot is not null)
            {
                var currentValue = Pad.ShowValueBox;

                var e = EditorFactory.GetEditor(CanvasView, this, currentValue, typeof(bool));
                e.Style = Styles.Instance.Catalog(".node.iobox");
                e.FontStyle = Styles.Instance.Catalog(".font.iobox-font");
                e.ValueChanged += HandleShowEditorChanged;
                inspektor.AddEntry(e, "Show Editor");
            }

            if (FEditor != null)
            {
                FProperties.Clear();

                AddEditorsForType(inspektor, Editor);
                var editorType = Editor.GetType();

                Type t = null;
                if (editorType.IsGenericType)
                {
                    // The element type comes from the innermost generic argument. Int vectors map
                    // to int and float vectors to float.
                    t = GetInnermostElementType(editorType);
                    // Hack : Vector2 < int > would return int, where in fact we need float.
                    if (t.IsIntVector())
                        t = typeof(int);
                    else if (t.IsFloatVector())
                        t = typeof(float);
                }
                else if (
                    Editor is Int2Editor ||
                    Editor is Int3Editor ||
                    Editor is Int4Editor)
                {
                    t = typeof(int);
                }
                else if (Editor.IsMultiComponentEditor)
                {
                    t = typeof(float);
                }

                // This editor is built only to read its properties and defaults. Names already
                // listed are skipped, and SetValueRecursively later applies the values to matching
                // element editors.
                if (t != null && EditorFactory.HasEditor(t))
                {
                    var ed = EditorFactory.GetEditor(CanvasView, this, null, t);
                    AddEditorsForType(inspektor, ed);
                }
            }
        }

        /// <summary>
        /// Follows the first generic argument until it reaches a non-generic type; for example
        /// A&lt;B&lt;float&gt;&gt; gives float.
        /// </summary>
        private Type GetInnermostElementType(Type type)
        {
            while (type.IsGenericType)
            {
                type = type.GenericTypeArguments[0];
            }

            return type;
        }

        private void AddEditorsForType(InspektorView inspektor, IValueEditor parentEditor)
		{
			// Only properties marked with PropertyAttribute become inspector entries.
			var props =
				from prop in parentEditor.GetType().GetProperties()
				where Attribute.IsDefined(prop, typeof(VL.HDE.PatchEditor.Editors.PropertyAttribute))
				select prop;

            // The query is re-evaluated at each Contains, so it also sees entries added earlier in
            // this same loop.
            var addedTypes = FProperties.Values.Select(p => p.Name);

            foreach (var prop in props)
            {
                if (addedTypes.Contains(prop.Name))
                    continue;

                // Get default or persisted value
                var value = Pad.ValueBoxSettings?.GetValueOrDefault(prop.Name.ToLower()) ?? prop.GetValue(parentEditor);

                // Conversion for int to enum as Type.GetTypeCode(prop.PropertyType) will return Int32
                object convertedValue = prop.PropertyType.IsEnum ? Enum.ToObject(prop.PropertyType, value) : Convert.ChangeType(value, prop.PropertyType);

				var editor = EditorFactory.GetEditor(CanvasView, this, convertedValue, prop.PropertyType);

				if (editor != null)
                {
                    // Styling
					editor.Style = Styles.Instance.Catalog(".node.iobox");
					editor.FontStyle = Styles.Instance.Catalog(".font.iobox-font");

                    // If it's a two-item enum, maybe display as toggle button instead of dropdown
					if(prop.PropertyType.IsEnum && Enum.GetNames(prop.PropertyType).Count() <= 2)
                         editor.GetType().GetProperty("SelectionMode").SetValue(editor, SelectionModeEnum.HorizontalList);
                    
                    // Change event handler
					editor.ValueChanged += HandleInspektorValueChanged;

                    // Precision & StepSize validation
                    if (parentEditor is FloatEditor || parentEditor is DoubleEditor)
                    {
                        // Precision min should be 0
                        if (prop.Name == "Precision")
                            ((editor as IntEditor)).Minimum = 0;
                        
                        // Change default stepsize depending on precision
                        if (prop.Name == "Minimum" || prop.Name == "Maximum" || prop.Name == "StepSize")
                        {
                            // Ensure that we have a stepsize that matches the precision
                            var precision = Pad.ValueBoxSettings?.GetValueOrDefault("precision") ?? 2;
                            var precisionInt = (int)precision; // Necessary to filter as only int should be passed
                            
                            // Simple assignment to see value change in editor
                            editor.GetType().GetProperty("Precision").SetValue(editor, precisionInt);

                            // Necessary to cap in case stepsize was smaller than precision being set
                            var currentStepSize = (float) editor.GetType().GetProperty("StepSize").GetValue(editor);
                            // The step size is rounded to the precision and raised to the smallest
                            // step it allows if rounding gives zero.
                            editor.GetType().GetProperty("StepSize").SetValue(editor, CapStepSizeAtPrecision(currentStepSize, precisionInt));
                        }
                    }

					// Registers the entry so HandleInspektorValueChanged can map the editor back
					// to its property.
					FProperties.Add(editor, prop);

                    // Add to inspektor window
					var propertyAttribute = prop.GetCustomAttribute(typeof(VL.HDE.PatchEditor.Editors.PropertyAttribute)) as VL.HDE.PatchEditor.Editors.PropertyAttribute;
					// The entry is labelled with the attribute's label, or the property name if
					// the attribute has none.
					inspektor.AddEntry(editor, propertyAttribute?.Label ?? prop.Name);
                }
			}
		}

		/// <summary>
		/// Rounds the step to the given number of decimals. If that gives zero, the last digit
		/// becomes 1. Example: 0.001 at precision 2 formats as "0.00", which parses to 0, so "0.0"
		/// plus "1" gives 0.01. At precision 0 a zero result gives 1.
		/// </summary>
		private float CapStepSizeAtPrecision(float stepsize, int precision)
        {
            // Cap stepsize if it is smaller than the precision being set
            string newStepSize = stepsize.ToString($"F{precision}");
            var currentStepSize = float.Parse(newStepSize);
            if (currentStepSize == 0) // equals to 0 then cap at precision
            {
                newStepSize = newStepSize.Substring(0, newStepSize.Length - 1); // get rid of last char
                currentStepSize = float.Parse(newStepSize + "1"); // append '1' at the end and parse
            }
            
            return currentStepSize;
        }

        private void HandleShowEditorChanged(object sender, ValueChangedEventArgs args)
        {
            // No shortcut due to "lazyness"
            var pad = Pad.WithShowValueBox((bool)args.Value);
            var solution = pad.Solution;
            solution = CanvasView.SyncViewAndModel(solution);
            if (args.AddToHistory)
                solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        private void HandleCommentChanged(object sender, ValueChangedEventArgs args)
        {
            // No shortcut due to "lazyness"
            var comment = (string)args.Value;
            // Same flow as the show-editor toggle, with the new comment text.
            var pad = Pad.WithComment(comment);
            var solution = pad.Solution;
            solution = CanvasView.SyncViewAndModel(solution);
            if (args.AddToHistory)
                solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        private void HandleEditorValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Editor edits are handled asynchronously on the canvas's task factory.
            CanvasView.TaskFactory.RunAsync(() => HandleEditorValueChangedAsync(sender, args));
        }

        /// <summary>
        /// Converts the edited value to the pad's CLR type and pushes it into the runtimes.
        /// Non-toggle bool buttons only push and notify. Other values are also written to the model
        /// through a solution update.
        /// </summary>
        async Task HandleEditorValueChangedAsync(object sender, ValueChangedEventArgs args)
        {
            var pad = Pad;
            var session = CanvasView.Session;
            object obVal = null;
            Type type = null;

            // Double check via Create-func - pad converter may have gone wrong otherwise
            try {
                type = pad.GetClrType();
                // If the type or conversion fails, the editor is reverted to its old value and
                // nothing is sent.
                obVal = Values.Convert(args.Value, type);
            }
            catch {
                FEditor.Value = args.OldValue;
                return;
            }

            var runtimes = session.GetRuntimes();

            var runtimeQueue = CanvasView.PatchHandleStream;
            // Non-toggle buttons: Bang pushes once with isBang true on press. Press keeps pushing
            // until release, when clearing the holder disposes the push. Releasing a Bang only
            // notifies.
            if (args.OriginalSender is BoolEditor be && be.ButtonMode != ButtonModeEnum.Toggle)
            {
                if (be.Value) //Becomes true
                {
                    if (be.ButtonMode == ButtonModeEnum.Bang)
                    {
                        FSetValueSubscription.Disposable =
                            RuntimeUtils.ChangeValue(
                                 runtimes,
                                 pad,
                                 runtimeQueue,
                                _ => obVal,
                                 isBang: true);
                    }
                    else // Press
                    {
                        FSetValueSubscription.Disposable =
                           RuntimeUtils.ChangeValue(
                                 runtimes,
                                 pad,
                                 runtimeQueue,
                                _ => obVal,
                                 isBang: false);
                    }
                }
                else if (be.ButtonMode == ButtonModeEnum.Press) // Becomes false
                {
                    FSetValueSubscription.Disposable = null; // Should stop pin changes. We need to stop the value change in current rutime loop to make Press active on fenrolio play, too.
                }

                // Proper design time interaction
                session.NotifyClientsAboutPressOrBang(pad, obVal, be.ButtonMode == ButtonModeEnum.Bang, be.Value);
            }
            else
            {
                // A new push replaces, and so disposes, any previous one.
                FSetValueSubscription.Disposable =
                RuntimeUtils.ChangeValue(
                        runtimes,
                        pad,
                        runtimeQueue,
                    _ => obVal,
                        isBang: false);

                // Remembered so that the finally block clears the holder only if no later edit has
                // replaced it during the await.
                var subscription = FSetValueSubscription.Disposable;
                // Also persist change to model
                try
                {
                    // GetCurrent makes the stored value land on the latest version of the pad, not
                    // the one captured at the start.
                    var pad2 = pad.GetCurrent().WithValue(CompileTimeValue.From(obVal, false, pad.Document.GetUniqueId(), null));

                    // Touch for view hack
                    var currentSolution = pad2.Solution
                                       .Touch();

                    var solution = CanvasView.SyncViewAndModel(currentSolution);

                    // The update kinds are always set. UpdateVersion is added only for edits that
                    // go into history.
                    var kind = SolutionUpdateKind.HotswapCSharp | SolutionUpdateKind.CompileFSharp | SolutionUpdateKind.CompileCSharp | SolutionUpdateKind.DotNet;
                    if (args.AddToHistory)
                        kind |= SolutionUpdateKind.UpdateVersion;
                    await session.UpdateAsync(solution, kind);
                }
                catch (OperationCanceledException)
                {

                }
                finally
                {
                    if (FSetValueSubscription.Disposable == subscription)
                        FSetValueSubscription.Disposable = null;
                }
            }
        }

        /// <summary>
        /// Sets the property on every editor in the flattened tree whose exact type declares it.
        /// This reaches element editors inside composite editors; derived types do not match.
        /// </summary>
        private void SetValueRecursively(PropertyInfo property, IValueEditor editor, object value)
        {
            foreach (var child in editor.Flatten())
            {
                if (property.DeclaringType == child.GetType())
                {
                    property.SetValue(child, value);
                }
            }
        }

        private void HandleInspektorValueChanged(object sender, ValueChangedEventArgs args)
        {
            var editor = sender as IValueEditor;
            // Applies the change to the live editor first, whether or not it is stored.
            SetValueRecursively(FProperties[editor], Editor, args.Value);

            var pad = Pad;

            // Is this constant reset needed?
            if(args.Value is ButtonModeEnum)
            {
                // Switching to Bang or Press replaces "True" with "False" in a string serialized
                // value, so the button starts released.
                if ((ButtonModeEnum)args.Value == ButtonModeEnum.Bang || (ButtonModeEnum)args.Value == ButtonModeEnum.Press)
                {
                    pad = pad.WithValue(CompileTimeValue.From(pad.SerializedValue is string st ? st.Replace("True", "False", StringComparison.OrdinalIgnoreCase) : pad.SerializedValue, false, pad.Document.GetUniqueId(), null));
                }
            }

            var currentSettings = GetCurrentSettings();

            var propertyName = FProperties[editor].Name.ToLower();

            // Special case for C# board precision property, corresponding StepSize and default values needs to be updated too
            if (propertyName == "precision")
            {
                // Get current step size editor and see if it has an assigned value in the settings, otherwise append the value and assign it to the editor
                var stepSizeEditor = FProperties.FirstOrDefault(kv => kv.Value.Name == "StepSize").Key;
                if (stepSizeEditor != null) {
                    // Get current stepsize value to be changed in case it is more precise than the precision chosen
                    var currentStepSizeValue = (float) stepSizeEditor.GetType().GetProperty("Value").GetValue(stepSizeEditor);
                    var precision = (int) args.Value;
                    currentSettings = ModifySettings(currentSettings, "stepsize", CapStepSizeAtPrecision(currentStepSizeValue, precision)); // update current step size from settings
                }
            }
            
            // Base case for all settings changes
            currentSettings = ModifySettings(currentSettings, propertyName, args.Value);
            if (args.AddToHistory)
            {
                pad.WithValueBoxSettings(currentSettings.ToImmutable()).Solution.MakeCurrent();
            }

            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        private ImmutableDictionary<string, object>.Builder GetCurrentSettings()
        {
            // Starts from the pad's settings, or an empty builder when it has none.
            var currentSettings = Pad.ValueBoxSettings?.ToBuilder();
            if (currentSettings == null)
                currentSettings = ImmutableDictionary.CreateBuilder<string, object>();
            return currentSettings;
        }

        /// <summary>
        /// Inserts or overwrites the key in the given builder and returns that same builder.
        /// </summary>
        private ImmutableDictionary<string, object>.Builder ModifySettings(ImmutableDictionary<string, object>.Builder settings, string key, object value)
        {
            if (settings.ContainsKey(key)) {
                settings[key] = value;
            }
            else {
                settings.Add(key, value);
            }
            return settings;
        }

        protected override bool IntersectsWithResizeArea(RectangleF rect)
        {
            // Without an editor there is no resize area.
            if (Editor == null) return false;
            
            return ResizeAreaRight.IntersectsWith(rect) || ResizeAreaBottom.IntersectsWith(rect);
        }

        public override VL.Core.Viewer.IMouseEventHandler GetHandlerForPosition(VMouseEventArgs args)
        {
            // Mouse handling goes to the editor when it is a View; otherwise no handler is
            // returned.
            return (Editor as View)?.GetHandlerForPosition(args);
        }

        internal override void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v, out PointF anchorPoint)
        {
            // The anchor is the editor's bottom-right corner. A hit in either resize strip resizes
            // from right and bottom; elsewhere the size stretches from the current size.
            var rect = location.GetOnePixelRectangleForCenter();

            // Create picky if you hit the resize area of the pin
            anchorPoint = new PointF(Editor.GlobalBounds.Right, Editor.GlobalBounds.Bottom);
            if (ResizeAreaRight.IntersectsWith(rect) || ResizeAreaBottom.IntersectsWith(rect))
            {
                h = ResizeHorizontal.Right;
                v = ResizeVertical.Bottom;
            }
            else
            {
                h = ResizeHorizontal.StretchFromSize;
                v = ResizeVertical.StretchFromSize;
            }
        }

        /// <summary>
        /// The global bound of the pin including indicators to connect to other pins
        /// </summary>
        public RectangleF ExtraInteractionBounds
        {
            // Extends the circle up and down to cover the connection indicators. A side without
            // links gains the indicator height plus 4, and a linked side gains the height minus 1.
            // Example: height 6 moves the top up 10 with no incoming links, or 5 with some.
            get
            {
                var bounds = Body.GlobalBounds;
                var top = bounds.Top;
                var bottom = bounds.Bottom;

                var connectionIndicatorExtraHeight = VC.DirectionIndicatorSize.Height + 4; // +4 from PatchCommentsNode.cs
                var deltaConnectionIndicatorExtraHeight = VC.DirectionIndicatorSize.Height - 1;
                top -= Pad.IncomingLinks.None()
                    ? connectionIndicatorExtraHeight
                    : deltaConnectionIndicatorExtraHeight;
                bottom += Pad.OutgoingLinks.None()
                    ? connectionIndicatorExtraHeight
                    : deltaConnectionIndicatorExtraHeight;

                return new RectangleF(
                    bounds.Left,
                    top,
                    bounds.Width,
                    bottom - top);
            }
        }

        public override bool IntersectsWith(PickData pickData)
        {
            if (Body is null)
                return false;

            // A resize pick hits only the resize strips.
            if (pickData.Reason == PickyReason.Resize)
                return IntersectsWithResizeArea(pickData.NormalPickAreaW);

            // Comment and hyperlink pads never take part in connections.
            if (pickData.Reason.HasFlag(PickyReason.Connection) &&
                (IsStringAsComment || IsStringAsLink))
            {
                return false;
            }

            // The circle's pick area always counts. The extended indicator bounds count unless the
            // pick is directly over a forced connection.
            bool intersectsAny =
                Body.IntersectsWith(pickData.DataHubPickAreaW)
                || (!pickData.Reason.HasFlag(PickyReason.DirectlyOverForcedConnection) && ExtraInteractionBounds.IntersectsWith(pickData.NormalPickAreaW));

            // Special case for connections
            if (pickData.Reason.HasFlag(PickyReason.Connection))
            {
                // return false if we only intersect when pointing to the editor part
                return intersectsAny;
            }

            // When picking a select rectangle intersection has to happen in DataHubPickAreaW
            if (pickData.Reason == PickyReason.Select)
                intersectsAny = Body.IntersectsWith(pickData.DataHubPickAreaW);

            // For alignment (snapping) we should only intersect if the real node size touches the pick rect
            if (pickData.Reason == PickyReason.Alignment)
                return Body.IntersectsWith(pickData.NormalPickAreaW); 

            // Is overlaping with state of node?
            if (!intersectsAny && !FLabel.IntersectsWith(pickData) && !FComment.IntersectsWith(pickData))
            {
                var editor = FEditor;
                if (editor is null)
                    return false;

                // This is a hacky solution to fix picking for e.g. editing a text.
                return editor.Body.IntersectsWith(pickData.NormalPickAreaW);
            }
            return true;
        }


        TempLinkDirection IConnectable.GetStartingLinkDirection(PointF worldLocation)
        {
            return TempLinkDirection.Both;
        }

        public bool IsSink => true;

        public bool IsSource => true;

        internal override Element StoreSettings(Element e)
        {
            var elem = e as Pad;
            // Undoes the offset added in SetModel. The editor size, or an empty size with no
            // editor, becomes the stored size, which DoUpdateShapeAndStructure reads back.
            var loc = this.Position.Minus(VC.PadOffset);
            elem = elem.WithBounds(new Rectangle2(loc, FEditor?.Size ?? Size2.Empty), false);

            // Taking the pending rewrite atomically ensures it is applied at most once.
            var xf = Interlocked.Exchange(ref FPadTransformer, null);
            if (xf != null)
                elem = xf(elem);
            return elem;
        }
    }
}
