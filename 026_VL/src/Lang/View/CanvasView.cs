/*
 * Implements the interactive canvas view for one model canvas: a static registry and static
 * streams track the active canvas and broadcast selection notifications, and helper predicates
 * decide whether pin names and comments are standard. A rubber-band mouse handler selects elements
 * incrementally while dragging and can instead create an overlay or a snapshot when it ends.
 * Alignment targets are collected as offsets from the mouse and discarded whenever snapping is
 * disabled. Setting a new model flags every existing view, lets the base class and the
 * master-patch restore run, then disposes and unregisters views still flagged, and finally may
 * start a symbol check and publish the canvas as active.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ImmutableObjectGraph;
using Microsoft.VisualStudio.Threading;
using SkiaSharp;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Commands;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.ExplorerTree;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.IO.Notifications;
using VL.Lib.Reactive;
using VL.Model;
using VL.UI.Core;
using VL.UI.Forms;
using VL.Lib.IO;
using System.Xml.Linq;
using System.Reactive.Threading.Tasks;
using VL.Lib.IO.Net;
using VL.Lang.Platforms;
using VL.Core.PublicAPI;
using Microsoft.CodeAnalysis;

namespace VL.Lang.View
{
    internal partial class CanvasView : CompoundView, ISelectionProvider
    {
        /// <summary>
        /// Exact names treated as standard by both IsStandardHubName and AvoidStandardComments.
        /// </summary>
        private static readonly string[] SStandardNames = new[] { "Input", "Output", "Result", "Value" };

        /// <summary>
        /// Anchored to the whole string, so only a complete numeral such as "XIV" or "MMXX"
        /// matches; "XIVa" does not.
        /// </summary>
        private static readonly Regex SRegexRomans = new Regex("^M{0,4}(CM|CD|D?C{0,3})(XC|XL|L?X{0,3})(IX|IV|V?I{0,3})$", RegexOptions.Compiled);
        /// <summary>
        /// Not anchored, so any name that merely contains "Input" matches, e.g. "MyInput2"; the
        /// Output pattern below behaves the same way.
        /// </summary>
        private static readonly Regex SRegexInput = new Regex(@"Input\s*\d*", RegexOptions.Compiled);
        private static readonly Regex SRegexOutput = new Regex(@"Output\s*\d*", RegexOptions.Compiled);
        /// <summary>
        /// Assigned when a marquee handler is created and queried on every drag step and at release
        /// for the L, S and Space modifiers.
        /// </summary>
        private VL.Core.Viewer.IKeyEventHandler FKeyboardHandler;

        /// <summary>
        /// Canvas views keyed by canvas identity; the static constructor looks up the view for each
        /// identity published on ActiveCanvasStream.
        /// </summary>
        public static readonly Dictionary<uint, CanvasView> ViewForId = new Dictionary<uint, CanvasView>();

        public static readonly IChannel<uint> ActiveCanvasStream = new Channel<uint>();
        public static readonly IChannel<ILiveCanvas> ActiveLiveCanvasStream = new Channel<ILiveCanvas>();

        /// <summary>
        /// Being a BehaviorSubject, late subscribers immediately receive the latest notification,
        /// or the StartingUp one with an empty spread if nothing was sent yet.
        /// </summary>
        public static readonly BehaviorSubject<SelectionNotification> Selection_ForUI = new BehaviorSubject<SelectionNotification>(new SelectionNotification(SelectionNotificationType.StartingUp, Spread<object>.Empty));

        /// <summary>
        /// Assigning a new disposable to a SerialDisposable disposes the previous one, so only one
        /// subscription is held at a time.
        /// </summary>
        private readonly SerialDisposable LatestMessagesSubscription = new SerialDisposable();

        /// <summary>
        /// Runs once per process, so every identity published on ActiveCanvasStream triggers a
        /// CanvasChanged notification from that canvas's view, if one is registered.
        /// </summary>
        static CanvasView()
        {
            ActiveCanvasStream.Subscribe(canvas =>
            {
                if (ViewForId.TryGetValue(canvas, out var cv))
                    cv.SendSelectionNotification(SelectionNotificationType.CanvasChanged);
            });
        }

        /// <summary>
        /// Returns true for blank names, exact standard names, names containing "Input" or
        /// "Output", and complete Roman numerals; e.g. "Output 3" and "IV" yield true, "Gain"
        /// yields false.
        /// </summary>
        private static bool IsStandardHubName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return true;
            if (SStandardNames.Contains(name))
                return true;
            if (SRegexInput.Match(name).Success)
                return true;
            if (SRegexOutput.Match(name).Success)
                return true;
            if (SRegexRomans.Match(name).Success)
                return true;

            return false;
        }
        /// <summary>
        /// Returns "" when the comment is blank, a standard name, or becomes blank after removing
        /// every Input or Output match or a whole-string numeral; e.g. "Input 1 Input 2" leaves
        /// only spaces and is dropped, while "Gain Input" keeps "Gain " and is returned unchanged.
        /// </summary>
        private static string AvoidStandardComments(string comment)
        {
            if (string.IsNullOrWhiteSpace(comment) || SStandardNames.Contains(comment) || string.IsNullOrWhiteSpace(SRegexInput.Replace(comment, "")) || string.IsNullOrWhiteSpace(SRegexOutput.Replace(comment, "")) || string.IsNullOrWhiteSpace(SRegexRomans.Replace(comment, "")))
                return "";
            return comment;
        }

        private VL.Core.Viewer.GraphicalEditor.IPolygon FInputIndicator, FOutputIndicator;
        private VL.Core.Viewer.GraphicalEditor.IPolyLineDrawing FCrossHair;
        private VL.Core.Viewer.GraphicalEditor.IPolyLineDrawing FCursor;
        private PointF FCursorPos;

        /// <summary>
        /// Set by DisableSnapping and cleared by ReenableSnapping.
        /// </summary>
        private bool FDisableSnapping;
        /// <summary>
        /// SnapToThose receives the start view of each assigned connection handler; it and
        /// dontSnapTowards are emptied when the handler is set to null.
        /// </summary>
        private List<IConnectable> SnapToThoseOnly = new List<IConnectable>();
        private List<IConnectable> SnapToThose = new List<IConnectable>();
        private HashSet<ElementId> dontSnapTowards = new HashSet<ElementId>();
        /// <summary>
        /// Alignment targets stored as offsets from the mouse, so they follow the dragged elements;
        /// cleared by DisableSnapping and SetNothingToBeAligned.
        /// </summary>
        private List<SnapToBeAligned> toBeAligned = new List<SnapToBeAligned>();

        public PointF LastMouseLocation { get; private set; }
        public PointF FutureCursorLocation { get; private set; }


        /// <summary>
        /// Builds the marquee mouse handler: snapping is off for the whole drag, and the selection
        /// is cleared first unless Ctrl is held, which lets Ctrl extend an existing selection.
        /// </summary>
        private VL.Core.Viewer.IMouseEventHandler CreateSelectionHandler(VMouseEventArgs initial, VL.Core.Viewer.IKeyEventHandler keyboardHandler)
        {
            DisableSnapping();
            if (!initial.CtrlKey)
                ClearSelection();

            FKeyboardHandler = keyboardHandler;

            // The rectangle is drawn in the solid root during the drag and removed again when the
            // drag ends.
            var selectionRect = CanvasEditor.CreateRectangle();
            selectionRect.Style = Styles.Instance.Catalog(".node.selection");
            CanvasEditor.SolidRoot.Add(selectionRect);

            // Views picked on the previous drag step; diffing against it adds only newly covered
            // views and deselects only views that left the marquee.
            var lastPickedViews = ImmutableArray<ElementView>.Empty;
            return Handler.EndWith(Handler.Select(initial, (arg, marquee) =>
            {
                selectionRect.Position = marquee.Location;
                selectionRect.Size = marquee.Size;

                // With Shift, Alt or S held the selection is left untouched, since the marquee is
                // then used at release for an overlay or a snapshot.
                if (!arg.ShiftKey && !arg.AltKey && !FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.S))
                {
                    var modelSpaceMarquee = ToViewSpace(marquee);
                    var pickPath = GetPickPath<ElementView>(modelSpaceMarquee, PickyReason.Select);
                    var links = pickPath.OfType<LinkView>();
                    var overlays = pickPath.OfType<OverlayView>();
                    // Boxes are every picked view that is neither a link nor an overlay.
                    var boxes = pickPath.Except(links).Except(overlays);

                    var pickedViews = boxes.ToImmutableArray();

                    // Holding L selects links only.
                    if (FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.L))
                        pickedViews = links.Cast<ElementView>().ToImmutableArray();

                    // If nothing qualified, or Space is held, all picked kinds are taken; e.g. a
                    // marquee covering only a link yields no boxes, so the link is selected.
                    if (pickedViews.IsEmpty() || FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.Space))
                        pickedViews = boxes.Concat(links).Concat(overlays).ToImmutableArray();

                    // Views that were already selected before the drag, for instance under Ctrl,
                    // are never in lastPickedViews and so are never deselected by shrinking the
                    // marquee.
                    foreach (var pickedView in pickedViews.Except(lastPickedViews))
                    {
                        if (!pickedView.Selected)
                            AddToSelection(pickedView);
                    }
                    foreach (var lastView in lastPickedViews.Except(pickedViews))
                    {
                        if (lastView.Selected)
                            RemoveFromSelection(lastView);
                    }
                    lastPickedViews = pickedViews;
                }

                RequestUpdateSceneAndDraw();
            }), last =>
            {
                CanvasEditor.SolidRoot.Remove(selectionRect);

                // Stored in global bounds; only the Alt+Shift branch below converts it to view
                // space.
                Marquee = selectionRect.GlobalBounds;

                // The flag is true when the drag ended above its starting point, as the start's
                // snapped world Y is larger than the end's.
                FireSelectionChanged(initial.WorldLocationSnapped.Y > last.WorldLocationSnapped.Y);

                if (last.ShiftKey || last.AltKey || FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.S))
                {
                    Overlay overlay = null;

                    var marquee = Marquee;
                    // Alt+Shift passes the view-space marquee with true, Alt alone passes the
                    // global marquee with false, and S alone draws the canvas before taking a
                    // snapshot of the marquee area.
                    if (last.AltKey && last.ShiftKey)
                    {
                        marquee = ToViewSpace(marquee);
                        overlay = Canvas.SelfOrDefinitionOrDocumentPatch.AddOverlay(marquee, Canvas, true);
                    }
                    else if (last.AltKey)
                    {
                        overlay = Canvas.SelfOrDefinitionOrDocumentPatch.AddOverlay(marquee, Canvas, false);
                    }
                    else if (FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.S))
                    {
                        CanvasEditor.Draw(true);
                        CanvasWindow.Snapshot(false, (System.Drawing.Rectangle)(VL.Model.Rectangle2)marquee);
                    }

                    // The solution is made current and synced first so the new overlay's view
                    // exists in ModelToViewMap before its label is edited.
                    if (overlay != null)
                    {
                        overlay.Solution.MakeCurrent();
                        SyncViewAndModel(overlay.Solution, true);

                        // Start editing the label of the overlay
                        ((OverlayView)ModelToViewMap[overlay.Identity]).EditLabel();
                    }
                }

                // Restores only the flag; alignment targets cleared at the start of the drag are
                // not restored.
                ReenableSnapping();
            });
        }

        /// <summary>
        /// Ctrl on an already selected view removes it; every other case adds the view, then one
        /// change notification is fired.
        /// </summary>
        private void ToggleSelection(VMouseEventArgs arg, ElementView pickedView)
        {
            if (arg.CtrlKey && pickedView.Selected)
            {
                RemoveFromSelection(pickedView);
            }
            else
            {
                AddToSelection(pickedView);
            }
            FireSelectionChanged();
        }

        /// <summary>
        /// Besides setting the flag, hides the crosshair and drops all alignment targets.
        /// </summary>
        public void DisableSnapping()
        {
            FDisableSnapping = true;
            FCrossHair.Visible = false;
            toBeAligned.Clear();
        }
        public void ReenableSnapping()
        {
            FDisableSnapping = false;
        }


        /// <summary>
        /// Replaces all alignment targets with this single one.
        /// </summary>
        public void SetToBeAligned(PointF toBeAlignedPosition, HorizontalAlignment horizontalAlignment, bool doVerticalAlignment, PointF mouseP, object toBeAlignedElement = null)
        {
            toBeAligned.Clear();
            AddToBeAligned(toBeAlignedPosition, horizontalAlignment, doVerticalAlignment, mouseP, toBeAlignedElement);
        }
        /// <summary>
        /// Stores the position relative to the mouse; e.g. position (100,50) with mouse (110,60)
        /// gives offset (-10,-10).
        /// </summary>
        public void AddToBeAligned(PointF toBeAlignedPosition, HorizontalAlignment horizontalAlignment, bool doVerticalAlignment, PointF mouseP, object toBeAlignedElement = null)
        {
            var toBeAlignedStruct = new SnapToBeAligned()
            {
                ToBeAlignedElement = toBeAlignedElement,
                OffsetToMouse = toBeAlignedPosition.Minus(mouseP),
                HorizontalAlignment = horizontalAlignment,
                DoVerticalAlignment = doVerticalAlignment,
            };
            toBeAligned.Add(toBeAlignedStruct);
        }
        /// <summary>
        /// Adds the top-left corner with vertical alignment and the bottom-left corner without;
        /// e.g. position (10,20) and height 30 give (10,20) and (10,50).
        /// </summary>
        private void AddToBeAlignedLeftBorder(VL.Model.IPositionAndSizeable v, PointF mouse)
        {
            var p = v.Position;
            AddToBeAligned(p, HorizontalAlignment.Left, true, mouse, v);
            AddToBeAligned(new PointF((float)p.X, (float)(p.Y + v.Size.Height)), HorizontalAlignment.Left, false, mouse, v);
        }
        /// <summary>
        /// Same two corners as the overload above, taken from an explicit rectangle.
        /// </summary>
        private void AddToBeAlignedLeftBorder(object v, RectangleF r, PointF mouse)
        {
            AddToBeAligned(new PointF(r.Left, r.Top), HorizontalAlignment.Left, true, mouse, v);
            AddToBeAligned(new PointF(r.Left, r.Bottom), HorizontalAlignment.Left, false, mouse, v);
        }
        /// <summary>
        /// Right-hand counterpart: top-right with vertical alignment, bottom-right without, both at
        /// X plus width.
        /// </summary>
        private void AddToBeAlignedRightBorder(VL.Model.IPositionAndSizeable v, PointF mouse)
        {
            var p = v.Position;
            AddToBeAligned(new PointF((float)(p.X + v.Size.Width), (float)p.Y), HorizontalAlignment.Right, true, mouse, v);
            AddToBeAligned(new PointF((float)(p.X + v.Size.Width), (float)(p.Y + v.Size.Height)), HorizontalAlignment.Right, false, mouse, v);
        }
        private void AddToBeAlignedRightBorder(object v, RectangleF r, PointF mouse)
        {
            AddToBeAligned(new PointF(r.Right, r.Top), HorizontalAlignment.Right, true, mouse, v);
            AddToBeAligned(new PointF(r.Right, r.Bottom), HorizontalAlignment.Right, false, mouse, v);
        }
        public void SetNothingToBeAligned()
        {
            toBeAligned.Clear();
        }

        /// <summary>
        /// The cursor drawing is moved on every set, but shown and invalidated only when the
        /// ShowCursor setting is on.
        /// </summary>
        public PointF CursorPos
        {
            get { return FCursorPos; }
            set
            {
                FCursorPos = value;
                FCursor.Position = value;
                FCursor.Visible = SettingsManager.Settings.ShowCursor.Value;
                if (FCursor.Visible)
                    FCursor.Invalidate();
            }
        }
        public BehaviorSubject<VL.Lang.PatchHandle> PatchHandleStream { get; }
        /// <summary>
        /// The setter normalizes the value against the canvas through SelectHandle before storing
        /// and publishing it, so the field and the stream hold the same handle.
        /// </summary>
        public VL.Lang.PatchHandle PatchHandle
        {
            get => FPatchHandle;
            set
            {
                value = ElementHelpers.SelectHandle(Canvas, value);
                FPatchHandle = value;
                PatchHandleStream.OnNext(value);
            }
        }

        public Platforms.NodePathAndCanvasHandle LastVisitedProcessNodeInHere { get; set; }
        public VL.Model.Canvas LastVisitedChildCanvas { get; set; }

        /// <summary>
        /// FPatchTypeButton is added unconditionally, while the other chrome views are added only
        /// when they exist.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddRange(PatchViews);
            views.Add(FPatchTypeButton);
            views.AddIfNotNull(FNameAndCategory);
            views.AddIfNotNull(FHelpFlagToggle);
            views.AddIfNotNull(FPatchExplorer);
            views.AddIfNotNull(FBubble);
            views.AddIfNotNull(Inspektor);
            views.AddIfNotNull(FWarningBanner);
        }

        private ConnectionMouseHandler activeConnectionHandler;
        /// <summary>
        /// Assigning a handler adds its start view to the snap targets; assigning null clears both
        /// snap collections.
        /// </summary>
        internal ConnectionMouseHandler ActiveConnectionHandler
        {
            get
            {
                return activeConnectionHandler;
            }
            set
            {
                activeConnectionHandler = value;
                if (value != null)
                {
                    SnapToThose.Add(value.StartView);
                }
                else
                {
                    SnapToThose.Clear();
                    dontSnapTowards.Clear();
                }
            }
        }

        /// <summary>
        /// False when the view or its model is null or no connection handler is active.
        /// </summary>
        public bool IsTempControlPointView(ElementView codeView) =>
            codeView?.Model is { } elem && IsTempControlPoint(elem);

        public bool IsTempLinkView(ElementView codeView) =>
            codeView?.Model is { } elem && IsTempLink(elem);

        public bool IsTempControlPoint(VL.Model.Element elem)
        {
            return ActiveConnectionHandler is { } handler && handler.IsTempControlPoint(elem);
        }

        public bool IsTempLink(VL.Model.Element elem)
        {
            return ActiveConnectionHandler is { } handler && handler.IsTempLink(elem);
        }

        private readonly ToolTipMouseHandler ToolTipHandler;
        private readonly CanvasDecisionMouseHandler DefaultHandler;
        public readonly DragDropMouseHandler DragDropHandler;

        public CoordinateSystem CoordinateSystem;
        public LinesAndGaps LinesAndGaps;

        private ElementId FActiveSubPatchId;
        /// <summary>
        /// Reads as Invalid while there is no master patch; the setter ignores an unchanged value,
        /// a missing master patch, or an id that is not one of its subpatches.
        /// </summary>
        public ElementId ActiveSubPatchId
        {
            get { return ActiveMasterPatch == null ? ElementId.Invalid : FActiveSubPatchId; }
            set
            {
                if (value != FActiveSubPatchId && ActiveMasterPatch != null && ActiveMasterPatch.SubPatches.FirstOrDefault(p => p.Identity == value) is not null)
                {
                    FActiveSubPatchId = value;
                    OnActiveSubPatchIdChanged(value);
                }
            }
        }
        public event EventHandler<ElementId> ActiveSubPatchIdChanged;
        /// <summary>
        /// Marks the explorer entry whose model matches the id as active and all others inactive,
        /// retints, then raises the event.
        /// </summary>
        protected virtual void OnActiveSubPatchIdChanged(ElementId patchId)
        {
            foreach (var explorerView in FPatchExplorer.MomentEntries)
            {
                explorerView.IsActive = explorerView.Model.Identity == patchId;
            }
            TintPatch();
            ActiveSubPatchIdChanged?.Invoke(this, patchId);
        }
        public VL.Model.Patch ActiveMasterPatch => Canvas.ParentDefinition?.SinglePatch;
        /// <summary>
        /// Falls back to the definition's default patch when no subpatch has the active id.
        /// </summary>
        public VL.Model.Patch ActiveSubPatch => Canvas.ParentDefinition?.SinglePatch?.GetChild(ActiveSubPatchId) as VL.Model.Patch ?? Canvas.ParentDefinition?.DefaultPatch;

        public EditorControl EditorControl { get; }
        public CanvasWindow CanvasWindow { get; }
        /// <summary>
        /// Prefers the editor control's context and otherwise uses the calling thread's current
        /// one.
        /// </summary>
        public SynchronizationContext SynchronizationContext => EditorControl?.SynchronizationContext ?? SynchronizationContext.Current;
        public bool IsActive => EditorControl != null && EditorControl.SelectedCanvasView == this;

        public VL.Model.Canvas Canvas => Model as VL.Model.Canvas;

        public override VL.Core.Viewer.GraphicalEditor.ICanvas CanvasEditor => GraphEditor;

        public VL.GraphicalEditor.Skia.GraphEditor GraphEditor { get; }

        public VLSession Session { get; }

        public bool MouseHandlerIsIdle => DefaultHandler.IsIdle;
        public bool MouseHandlerIsIdleOrExplorerOrCollection => DefaultHandler.IsIdleOrExplorerOrSignatureOrCollection;

        public PatchContextMenu ContextMenu { get; }

        /// <summary>
        /// Stored as an identifier relative to the parent patch and resolved on each read, so it
        /// follows later versions of the model; null when unset.
        /// </summary>
        public Element FocusedElement
        {
            get { return focusedElementIdentifier != null ? Canvas.ParentPatch.GetDescendent(focusedElementIdentifier) : null; }
            private set { focusedElementIdentifier = value.GetElementIdentifier(Canvas.ParentPatch); }
        }

        public VL.HDE.Tooltip Tooltip => EditorControl?.Tooltip;

        public VL.HDE.SymbolBrowsers.NodeBrowser NodeBrowser
        {
            get { return EditorControl.NodeBrowser; }
            set { EditorControl.NodeBrowser = value; }
        }

        public JoinableTaskFactory TaskFactory => Session.TaskFactory;
        /// <summary>
        /// True only when the canvas belongs to a definition and its direct parent is a patch.
        /// </summary>
        public bool ParentPatchIsTypeDef => Canvas.ParentDefinition != null && Canvas.Parent is Patch;


        public bool ShowHelpFlags { get => FHelpFlagToggle.State; set => FHelpFlagToggle.State = value; }
        private JoinableTask symbolsCheckTask;
        private NameAndCategoryView FNameAndCategory;
        private bool renderingRuntimeMessages;
        private StringButton FPatchTypeButton;
        private StringButton FHelpFlagToggle;
        public bool DoLayoutRegions;

        /// <summary>
        /// Every existing view is flagged for disposal first; views still flagged after the base
        /// update and the restore below are disposed in the finally block.
        /// </summary>
        protected override void SetModel(VL.Model.Element oldValue, VL.Model.Element value)
        {
            foreach (var modelView in ModelToViewMap.Values)
            {
                modelView.ToBeDisposed = true;
            }
            try
            {
                base.SetModel(oldValue, value);

                // Subpatch views are restored before link views because a link is restored only
                // when both its source and sink already have views in the map.
                if (Canvas.Parent is Patch parent && parent.PatchTopo == PatchTopology.Master)
                {
                    RestoreViewHelpers.RestoreViews(parent.SubPatches, PatchSync, m => AddViewToMapAndRecording(new PatchView(this, this, m)), (v, m) => v.Model = m);
                    RestoreViewHelpers.RestoreViews(parent.Children.OfType<VL.Model.Link>().Where(l => ModelToViewMap.ContainsKey(l.SourceId) && ModelToViewMap.ContainsKey(l.SinkId)), LinkSync, m => AddViewToMapAndRecording(new LinkView(this, this, m)), (v, m) => v.Model = m);
                }

                if (ParentPatchIsTypeDef)
                {
                    // App definitions get an empty type caption and enable the help flag toggle
                    // only if some visible node has a help focus.
                    if (Canvas.ParentDefinition.IsApp == true)
                    {
                        FPatchTypeButton.Caption = "";
                        // test if any of the nodes has a help focus
                        // to have the help flag toggle button enabled
                        FHasHelpFlags = Canvas.GetVisibleDescendents().OfType<Node>().Any(n => n.HelpFocus != null);
                    }
                    else
                    {
                        FNameAndCategory.Name = new NameVersionAndTypeParameters(Canvas.ParentDefinition);
                        FNameAndCategory.CategoryName = Canvas.ParentDefinition.Category.FullName;
                        FPatchTypeButton.Caption = VL.Model.NodeKindHelper.GetShortName(Canvas.ParentDefinition.Kind);
                        FNameAndCategory.RenderStyle = RenderStyle.NameCategory;
                    }
                    FPatchExplorer.Model = Canvas.ParentDefinition;
                }
                else
                {
                    // Non-definition canvases are styled by canvas type: Category, FullCategory,
                    // or Group otherwise.
                    var renderStyle = RenderStyle.Group;
                    if (Canvas.CanvasType == CanvasType.Category)
                        renderStyle = RenderStyle.Category;
                    else if (Canvas.CanvasType == CanvasType.FullCategory)
                        renderStyle = RenderStyle.FullCategory;
                    FNameAndCategory.RenderStyle = renderStyle;
                    FNameAndCategory.Name = new NameVersionAndTypeParameters(Canvas.Name);
                    if (Canvas.CanvasType == CanvasType.FullCategory)
                        FNameAndCategory.CategoryName = Canvas.ManualCategory?.FullName;
                    else
                        FNameAndCategory.CategoryName = Canvas.Category?.FullName;

                    var icon = " ";
                    switch (Canvas.CanvasType)
                    {
                        case CanvasType.Category:
                            icon = VL.Core.Viewer.Icons.Category;
                            break;
                        case CanvasType.FullCategory:
                            // The document's root canvas gets the Definitions icon; any other
                            // full-category canvas gets the FullCategory icon.
                            icon = Canvas.Document.Canvas == Canvas ? VL.Core.Viewer.Icons.Definitions : VL.Core.Viewer.Icons.FullCategory;
                            break;
                    }
                    FPatchTypeButton.Caption = icon;
                    FPatchExplorer.Model = Canvas;
                }
                FNameAndCategory?.Invalidate();
            }
            finally
            {
                // Runs even if updating failed; flagged views are collected first and removed
                // afterwards because the map cannot change while its values are enumerated.
                using (var toBeRemoved = Pooled.GetList<ModelView>())
                {
                    foreach (var modelView in ModelToViewMap.Values)
                    {
                        if (modelView.ToBeDisposed)
                        {
                            modelView.Dispose();
                            toBeRemoved.Add(modelView);
                        }
                    }

                    foreach (var modelView in toBeRemoved.Value)
                    {
                        // Removed views are also dropped from the selection lists so no disposed
                        // view stays selected.
                        FSelectedNodes.Remove(modelView);
                        if (modelView is LinkView link)
                            FSelectedLinks.Remove(link);
                        ModelToViewMap.Remove(modelView.Model.Identity);
                    }
                }
            }

            // Symbol checking starts only for the canvas selected in the editor and only when the
            // compilation differs; a null old model always counts as different.
            if (EditorControl?.SelectedCanvasView == this)
            {
                if (oldValue?.Solution.Compilation != value.Solution.Compilation)
                {
                    symbolsCheckTask = EditorControl.TaskFactory.RunAsync(() => CheckSymbolsAsync(value.Solution.Compilation));
                }
            }

            // A canvas holding focus publishes its identity only when the model instance actually
            // changed.
            if (CanvasWindow.ContainsFocus)
            {
                if (!ReferenceEquals(oldValue, value))
                {
                    SendSelectionNotification(SelectionNotificationType.SelectionChanged);
                    ActiveCanvasStream.Value = (uint)value.Identity;
                }
            }

            UpdateContextMenu(null);
        }

        public DefaultKeyEventHandler KeyEventHandler;

        private bool FHasHelpFlags;
        private ExplorerView FPatchExplorer;
        private StringEditor FWarningBanner;
        private VL.Model.ElementIdentifier focusedElementIdentifier;
        private CompositeDisposable FCompositeDisposable = new CompositeDisposable();

        /// <summary>
        /// These mouse fields are static, so click timing and the first press are shared by all
        /// canvas views.
        /// </summary>
        private static DateTime FLastDownTime;
        private static PointF FFirstDownLocation;
        private static VL.Lib.IO.MouseButtons FFirstMouseButton;
        private TimeSpan FLastMouseMoveTime;
        /// <summary>
        /// About 16.67 ms, one frame at 60 Hz.
        /// </summary>
        private static TimeSpan FMaxInterval = TimeSpan.FromMilliseconds(1000.0 / 60);
        private bool FDrawRequested;
        private bool FUpdateSceneRequested;
        private bool FForceUpdateScene;
        private static Stopwatch FMouseMoveStopWatch = Stopwatch.StartNew();
        private readonly Subject<Element> focusedElementChanged = new();
        private readonly List<ElementView> FSelectedNodes = new List<ElementView>();
        private readonly List<LinkView> FSelectedLinks = new List<LinkView>();
        private List<ElementView> FViewRecording = new List<ElementView>();
        private bool FRecording;
        private BubbleView FBubble;
        private readonly System.Reactive.Disposables.CompositeDisposable FSubscriptions = new();
        private VL.Lang.PatchHandle FPatchHandle;
        private PointF FPanTarget;
        private PointF FCurrentPanPos;
        private System.Windows.Forms.Timer FPanTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Keyed by data hub id.
        /// </summary>
        internal readonly Dictionary<DataHubId, object> TempIOBoxValue = new Dictionary<DataHubId, object>();

        /// <summary>
        /// Views keyed by their model element's identity; SetModel disposes and removes stale
        /// entries, and the marquee handler looks overlays up here.
        /// </summary>
        public Dictionary<ElementId, ModelView> ModelToViewMap = new Dictionary<ElementId, ModelView>();
    }
}
