/*
 * Draws one pin, either as a patch-level data hub with an editable label when the pin belongs to a
 * patch, or as a small rectangle inside a node's body. Setting Model decides which optional
 * decorations exist: a forward indicator polygon for exposed pins, and a thin value bar for
 * unexposed, unconnected pins that carry a custom value. Both are created on demand and removed
 * when switched off, and whether they exist is exactly what the two boolean properties report.
 * Style and shape updates then color and place whatever decorations exist. The view also handles
 * picking and link anchors, and it fills an inspector with editors that write changes back into
 * the model solution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Menu;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core.Viewer;

namespace VL.Lang.View
{
    class PinView : DataHubView, IConnectable
    {
        IValueEditor _Editor;
        public IValueEditor Editor
        {
            get => _Editor;
            set => _Editor = value;
        }

        /// <summary>
        /// The attached editor joins the collected child views only when it is itself a View.
        /// </summary>
        protected override void CollectViews(System.Collections.Immutable.ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            if (Editor is View view)
                views.Add(view);
        }

        public IStyle Style
        {
            get
            {
                return Body.Style;
            }
        }

        /// <summary>
        /// Pixels by which the forward indicator's tip reaches past the pin's top or bottom edge.
        /// </summary>
        public const int InflatePinHeight = 5;
        private IPolygon FForwardIndicator;
        private IRectangle FValueIndicator;

        public VL.Model.Pin Pin => Model as VL.Model.Pin;
        public LiveDataHub LiveElement => base.LiveElement as LiveDataHub;

        public override VL.Model.Element Model
        {
            set
            {
                base.Model = value;

                // Pins owned by a patch get no indicators; their stored position is applied only
                // when the owning node is not a definition.
                if (Pin.Parent is VL.Model.Patch)
                {
                    //No indicators for normal patch pins
                    if (!Pin.ParentNode.IsAnyDefinition)
                        Position = Pin.Position;
                }
                else
                {
                    // The forward indicator follows the symbol's exposition; if the symbol is not
                    // an IPinSymbol, the indicator keeps its current state.
                    var window = (Pin.GetSymbol() as IPinSymbol);
                    if (window != null)
                        AutoConnectIndicatorEnabled = window.Exposition != PinExpositionMode.NotExposed;

                    // For example, an unconnected, unexposed input holding a typed-in constant
                    // shows the bar, while the same pin hides it once it is linked or exposed.
                    if (!AutoConnectIndicatorEnabled && !Pin.IsConnected)
                        HasValueIndicatorEnabled = Pin.HasCustomValue();
                    else
                        HasValueIndicatorEnabled = false;
                }
            }
        }

        /// <summary>
        /// Backed by whether the polygon exists, so setting the current value again does nothing.
        /// </summary>
        private bool AutoConnectIndicatorEnabled
        {
            get { return FForwardIndicator != null; }
            set
            {
                if (value != AutoConnectIndicatorEnabled)
                {
                    if (value)
                    {
                        FForwardIndicator = CanvasEditor.CreatePolygon();
                        RectBody.Add(FForwardIndicator);
                        // With a pin width of 8, the line runs from x=4 at the top edge to x=1,
                        // five pixels above it, for sinks; for sources it starts at the bottom
                        // edge and points five pixels below.
                        var w2 = VC.NodePinSize.Width * 0.5f;
                        var dy = InflatePinHeight;
                        FForwardIndicator.AddPoint(new PointF(w2, Pin.IsSink ? 0 : VC.NodePinSize.Height));
                        FForwardIndicator.AddPoint(new PointF(w2 - 3, Pin.IsSink ? -dy : VC.NodePinSize.Height + dy));
                    }
                    else
                    {
                        RectBody.Remove(FForwardIndicator);
                        FForwardIndicator = null;
                    }
                    // Its visibility depends on the connection state, which is applied in
                    // DoUpdateShapeAndStructure.
                    InvalidateShape();
                }
            }
        }

        /// <summary>
        /// When enabled, this is a bar as wide as the pin and two pixels tall, sitting directly
        /// above the pin's top edge.
        /// </summary>
        public bool HasValueIndicatorEnabled
        {
            get { return FValueIndicator != null; }
            set
            {
                if (value != HasValueIndicatorEnabled)
                {
                    if (value)
                    {
                        FValueIndicator = CanvasEditor.CreateRectangle();
                        RectBody.Add(FValueIndicator);
                        FValueIndicator.Size = new SizeF(VC.NodePinSize.Width, 2);
                        FValueIndicator.Position = new PointF(0, -2);
                    }
                    else
                    {
                        RectBody.Remove(FValueIndicator);
                        FValueIndicator = null;
                    }
                    // Unlike the forward indicator, this change also requests an immediate scene
                    // update and redraw.
                    Invalidate();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        public override SizeF Size
        {
            set
            {
                // RectBody is resized only when the size differs, but the base setter always runs.
                if (RectBody.Size != value)
                    RectBody.Size = value;

                base.Size = value;
            }
        }

        public override Point TooltipLocation
        {
            get
            {
                // Node pins place the tooltip four pixels in from the left at the pin's bottom
                // edge, and outputs move it eight pixels further down.
                if (Pin.Parent is Node)
                {
                    if (Pin.IsInput)
                        return new PointF(Bounds.X + 4, Bounds.Y + Bounds.Height).ToPoint();
                    else
                        return new PointF(Bounds.X + 4, Bounds.Y + Bounds.Height + 8).ToPoint();
                }

                return base.TooltipLocation;
            }
        }

        public PinView(CanvasView canvasView, View parentView, VL.Model.Pin pin, IGraphElement parentBody = null)
            : base(canvasView, parentView, pin)
        {
            Body = CanvasEditor.CreateRectangle();

            // Patch pins anchor at their lower left and get a standalone label whose edits go to
            // HandleLabelChanged. The body is attached to parentBody only if one is given.
            if (pin.Parent is VL.Model.Patch)
            {
                Body.Anchor = Anchor.LowerLeft;
                Size = VC.LegacyPinInLoopSize;
                FLabel = new StringEditor(CanvasView, this, pin.Name, UserInputPurpose.Alias, enableConfigPopup: false, createStandalone: true);
                FLabel.ValueChanged += HandleLabelChanged;
                FLabel.Style = Styles.Instance.Catalog(".datahub-label");
                FLabel.FontStyle = Styles.Instance.Catalog(".font.datahub-font");
                FLabel.HorizontalValuePadding = 2;
                Body.Add(FLabel.Body);
                Body.Add(this.FTypeAnnotation);

                if (parentBody != null)
                    parentBody.Add(Body);
            }
            else
            {
                // Node pins are added to the body passed in as parentBody and sent behind its
                // other shapes.
                Size = VC.NodePinSize;
                parentBody.Add(Body);
                Body.MoveToBack();
            }

            // Assigning Model last runs the setter above after the body and size are in place.
            Model = pin;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// The mouse position is ignored, so the pin counts as a sink purely by its own flag.
        /// </summary>
        public override bool HoveredAsSink(PointF mouseWorldPos)
        {
            return Pin.IsSink;
        }

        public TempLinkDirection GetStartingLinkDirection(PointF worldLocation)
        {
            // A temporary link starts upward from a sink and downward from a source.
            return HoveredAsSink(worldLocation) ? TempLinkDirection.Up : TempLinkDirection.Down;
        }

        public override PointF GetLinkAnchorPosition(bool asSource)
        {
            // Links attach at the top middle of a sink and the bottom middle of a source, whatever
            // asSource says.
            if (Pin.IsSink)
                return Bounds.Location.Plus(new PointF(Bounds.Width / 2, 0));
            else
                return Bounds.Location.Plus(new PointF(Bounds.Width / 2, Bounds.Height));
        }

        public PointF Center
        {
            get
            {
                return Bounds.Location.Plus(new PointF(Bounds.Width / 2, Bounds.Height / 2));
            }
        }

        public bool IsSink => Pin.IsSink;
        public bool IsSource => Pin.IsSource;

        protected override string GetBaseStyle()
        {
            // Synchronous pins use the tint. Other pins use the update style, which also colors
            // the value bar through DoUpdateStyle.
            if (Pin.IsSynchronous)
                return Tint;

            return CommonStyles.SUpdate;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            if (FForwardIndicator != null)
                FForwardIndicator.Style = Styles.Instance.Catalog(Style.Name + "-stroke");

            if (FValueIndicator != null)
                FValueIndicator.Style = Styles.Instance.Catalog(GetBaseStyle());
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            if (FForwardIndicator != null)
                FForwardIndicator.Visible = !Pin.IsConnected;

            if (FLabel != null)
                FLabel.Position = new PointF(Body.Size.Width / 2 + VC.LabelOffset,
                    -FLabel.Size.Height / 2);

            if (Editor != null)
                Editor.Position = new PointF(Body.GlobalPosition.X + VC.NodePinSize.Width, Body.GlobalPosition.Y - Editor.GlobalBounds.Height);
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            PopulateInspektor(inspektor, () => Pin, this);
        }

        /// <summary>
        /// pinGetter is called again inside every change handler, so each edit applies to the pin
        /// as it is at that moment and not to the one captured when the inspector was filled.
        /// </summary>
        internal static void PopulateInspektor(VL.HDE.PatchEditor.Editors.InspektorView inspektor, Func<VL.Model.Pin> pinGetter, View parentView)
        {
            var constant = Styles.Instance.Catalog(".node.iobox");
            var constantFont = Styles.Instance.Catalog(".font.iobox-font");

            var CanvasView = parentView.CanvasView;

            var pin = pinGetter();
            var pinSymbol = pin.GetSymbol() as IPinSymbol;

            // Default editor
            if (pin.IsInput && pinSymbol != null)
            {
                // Unpack monadic types
                var type = pinSymbol.Type;
                // A monadic wrapper is removed so the editor works on the inner type.
                if (type.IsMonadicType(out var t))
                    type = t;

                var clrType = type.ToClrType();
                if (clrType != null && EditorFactory.HasEditor(clrType))
                {
                    var session = inspektor.CanvasView.Session;
                    object value;
                    // If reading the stored value throws or yields null, the type's default value
                    // is shown instead.
                    try
                    {
                        value = pin.GetClrValue(type) ?? type.GetClrDefaultValue();
                    }
                    catch (Exception)
                    {
                        value = type.GetClrDefaultValue();
                    }
                    var defaultEditor = EditorFactory.GetEditor(CanvasView, parentView, value, clrType);
                    defaultEditor.ValueChanged += (s, args) =>
                    {
                        var pin = pinGetter();
                        // The edited value becomes a compile-time value with a fresh unique id
                        // from the document. The resulting solution is synced with the views and
                        // made current only when the event asks for a history entry.
                        var value = CompileTimeValue.From(args.Value, false, CanvasView.Model.Document.GetUniqueId(), null);
                        var solution = pin.WithValue(value).Solution;
                        solution = CanvasView.SyncViewAndModel(solution);
                        if (args.AddToHistory)
                            solution.MakeCurrent();

                        // The inspector is invalidated so the other entries reflect the new pin.
                        CanvasView.Inspektor?.Invalidate();
                        CanvasView.RequestUpdateSceneAndDraw();
                    };
                    defaultEditor.Style = constant;
                    defaultEditor.FontStyle = constantFont;
                    inspektor.AddEntry(defaultEditor, "Default");
                }
            }

            // These four editors are always added, in this order, after the optional default
            // editor.
            AddEditor("Visible", p => p.Visibility, (p, v) => p.WithVisibility(v));
            AddEditor("Pin Group", p => p.IsPinGroup, (p, v) => p.WithIsPinGroup(v));
            AddEditor("Pin Group Count", p => p.PinGroupDefaultCount, (p, v) => p.WithPinGroupDefaultCount(v));
            AddEditor("Pin Group Editing", p => p.PinGroupEditMode, (p, v) => p.WithPinGroupEditMode(v));

            // Modifyable pin for region editing?
            if (isModifyableRegionPin())
            {
                AddEditor("Node Or Region", p => p.NodeOrRegionChoice ?? NodeOrRegionChoice.Indifferent, (p, v) => p.WithNodeOrRegionChoice(v));
                AddEditor("Supported Control Points", p => p.SupportedBorderControlPoints ?? SupportedBorderControlPoints.Indifferent, (p, v) => p.WithSupportedBorderControlPoints(v));

                // The constraint is shown as a closed type string and parsed back on edit. A parse
                // result that is not a TypeReference, or a null string, passes null to the model.
                var value = pin.BorderControlPointConstraint?.ToClosedTypeString();
                var editor = new StringEditor(CanvasView, parentView, value, UserInputPurpose.TypeAnnotation, enableConfigPopup: true, createStandalone: true);
                // We just need the scope - the symbol might not be known yet since the view type isn't known yet
                // But this can also not be right since the scope should also contain type params that are not known yet
                pin.GetScope();
                editor.AutoCompletionCallback = (host, offset) =>
                {
                    string text = host.GetText(0, offset);
                    // Completion takes the text before the caret and asks the pin's current scope
                    // for type names that match it.
                    var scope = pin.GetScope();

                    return new AutoCompletionResult()
                    {
                        Suggestions = scope.GetTypeList(text).ToList()
                    };
                };
                editor.Style = constant;
                editor.FontStyle = constantFont;
                editor.ValueChanged += (s, e) =>
                {
                    var constraint = e.Value as string;

                    var pin = pinGetter();
                    var newPin = pin.WithBorderControlPointConstraint(constraint?.FromClosedTypeString() as TypeReference);
                    var solution = CanvasView.SyncViewAndModel(newPin.Solution);
                    if (e.AddToHistory)
                        solution.MakeCurrent();
                };
                editor.Tag = pin; //flag for tooltipview
                inspektor.AddEntry(editor, "Control Point Type Constraint");
            }

            // Exposition is editable only when the session configuration exposes pins, and an
            // unset value shows as NotExposed.
            if (CanvasView.Session.SessionConfiguration.ExposePins)
            {
                AddEditor("Exposition", p => p.Exposition ?? PinExpositionMode.NotExposed, (p, v) => p.WithExposition(v));
            }

            // Builds an editor from the getter's value on the current pin. On change, it applies
            // the setter to the then-current pin, syncs the solution and makes it current only
            // when history is requested.
            void AddEditor<T>(string name, Func<VL.Model.Pin, T> getter, Func<VL.Model.Pin, T, VL.Model.Pin> setter)
            {
                var pin = pinGetter();

                var editor = EditorFactory.GetEditor(CanvasView, parentView, getter(pin));

                editor.Style = constant;
                editor.FontStyle = constantFont;
                editor.ValueChanged += (s, e) =>
                {
                    var pin = pinGetter();
                    var newPin = setter(pin, (T)e.Value);
                    var solution = CanvasView.SyncViewAndModel(newPin.Solution);
                    if (e.AddToHistory)
                        solution.MakeCurrent();
                };
                inspektor.AddEntry(editor, name);
            }

            // A pin named Region qualifies when its symbol type is a custom region. One named
            // Patch Inlay Factory qualifies when its parent definition's symbol is a concrete type
            // for which ImplementsIRegionT holds. Any other name never qualifies.
            bool isModifyableRegionPin()
            {
                if (pin.Name == "Region")
                    return pinSymbol?.Type?.IsCustomRegion() == true;

                if (pin.Name == "Patch Inlay Factory")
                    return pin.ParentDefinition?.GetSymbol() is IConcreteTypeSymbol type && type.ImplementsIRegionT();

                return false;
            }
        }

        private void Editor_VisibilityChanged(object sender, ValueChangedEventArgs e)
        {
            // Writes the new visibility into the pin, syncs the views with the resulting solution
            // and commits it to history when requested.
            var pin = Pin.WithVisibility((VL.Model.PinVisibility)e.Value);
            var solution = CanvasView.SyncViewAndModel(pin.Solution);
            if (e.AddToHistory)
                solution.MakeCurrent();
        }

        public RectangleF ExtraInteractionBounds
        {
            get
            {
                // Node pins get a band as wide as the pin plus NodePinExtraSize.Width on each
                // side, lying above an input or below an output, and half as tall once connected.
                // For example, with an extra size of 4×6, an unconnected input 8 wide with its top
                // at y=100 gets a band 16 wide from y=94 to y=100; once connected it spans y=97 to
                // y=100.
                if (Pin.Parent is Node)
                {
                    var b = Body.GlobalBounds;
                    var xmargin = VC.NodePinExtraSize.Width;
                    var ymargin = !Pin.IsConnected ? VC.NodePinExtraSize.Height : VC.NodePinExtraSize.Height / 2f;
                    //add extra area for dragging on a link
                    if (Pin.IsInput)
                        return new RectangleF(b.Left - xmargin, b.Top - ymargin, b.Width + 2 * xmargin, ymargin);
                    else
                        return new RectangleF(b.Left - xmargin, b.Bottom, b.Width + 2 * xmargin, ymargin);
                }
                // Pins not on a node use their plain bounds.
                return Bounds;
            }
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // A hidden pin is never picked.
            if (!Body.Visible)
                return false;

            // Alignment picks, and any pick on a patch pin, compare plain bounds with the data-hub
            // pick area.
            if (pickData.Reason == PickyReason.Alignment)
                return Bounds.IntersectsWith(pickData.DataHubPickAreaW);

            if (Pin.Parent is VL.Model.Patch)
                return Bounds.IntersectsWith(pickData.DataHubPickAreaW);

            // Node pins respond only to unspecified or connection picks. They test first against
            // the body grown by 1.8 on each side, then against the extra band using the normal
            // pick area, unless the pick requires being directly over a forced connection.
            if (pickData.Reason == PickyReason.None || pickData.Reason.HasFlag(PickyReason.Connection))
            {
                var datahubBody = Body.GlobalBounds;
                datahubBody.Inflate(1.8f, 1.8f);
                if (!datahubBody.IntersectsWith(pickData.DataHubPickAreaW))
                {
                    //mouse over a node pin not directly, is still can hover over a link that connects over the pin, to that pin in a radius around the pin
                    if (!pickData.Reason.HasFlag(PickyReason.DirectlyOverForcedConnection))
                        return ExtraInteractionBounds.IntersectsWith(pickData.NormalPickAreaW);
                    else
                        return false;
                }
                else
                    return true;
            }
            return false;
        }

        internal override Element StoreSettings(Element e)
        {
            // Returns the given pin carrying this view's position, along with the inverse of the
            // canvas's BordersChecked flag.
            return (e as VL.Model.Pin).WithPosition(Position, !CanvasView.Canvas.Green.BordersChecked);
        }
    }
}
