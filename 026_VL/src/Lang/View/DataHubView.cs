/*
 * Provides the abstract canvas view for a DataHub model element: a body shape from the base view,
 * a small type-annotation circle and an optional editable name label. The style is rebuilt from a
 * base selector plus suffixes for generic source types, style options and the three connection
 * flags, and each flag setter invalidates the style. Editing the label renames the DataHub and
 * syncs the canvas with the resulting solution. The inspector gets a type editor whose committed
 * edits replace the type annotation.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    using Core = VL.Core.Viewer.GraphicalEditor;
    using VLM = VL.Model;
	internal abstract class DataHubView : ModelView, IPatchCastView
	{
        /// <summary>
        /// Created in the constructor; its visibility is recomputed in DoUpdateShapeAndStructure
        /// from the view's visibility and the DataHub's type annotation and value.
        /// </summary>
        protected readonly Core.ICircle FTypeAnnotation;
        protected StringEditor FLabel;

        public Core.IRectangle RectBody => Body as Core.IRectangle;

        public IValueEditor Label => FLabel;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddIfNotNull(FLabel);
        }

        /// <summary>
        /// Grows the base bounds to include the label while it is visible, so anything sized from
        /// Bounds also covers the name text.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                var rect = base.Bounds;
                if (FLabel?.Visible == true)
                    rect = RectangleF.Union(rect, FLabel.GlobalBounds);
                return rect;
            }
        }

        public DataHub DataHub => Model as DataHub;

        /// <summary>
        /// After the base assignment, the label is updated only when its text differs from the new
        /// DataHub's name, so an unchanged name does not trigger a shape update.
        /// </summary>
        public override VL.Model.Element Model
        {
            set
            {
                var oldValue = Model;
                base.Model = value;

                if (FLabel != null && FLabel.Value != DataHub.Name)
                {
                    FLabel.Value = DataHub.Name;
                    // DataHubs are not IVLNodes, so update their height manually
                    InvalidateShape();
                }
            }
        }

        public IStyle BaseStyle { get; internal set; }

        readonly SerialDisposable Subscription = new();

        public DataHubView([AllowNull] CanvasView canvasView, [AllowNull] View parentView, DataHub dataHub) : base(canvasView, parentView)
        {
            FTypeAnnotation = CanvasEditor.CreateCircle();
            FTypeAnnotation.Anchor = VL.Core.Viewer.GraphicalEditor.Anchor.CenterCenter;
            FTypeAnnotation.Radius = VL.Core.Viewer.VC.AnnotationPointRadius;
            FTypeAnnotation.Style = Styles.Instance.Catalog(".indicator.typeannotation");
        }

        public override void Dispose()
        {
            if (FLabel != null)
            {
                FLabel.ValueChanged -= HandleLabelChanged;
                FLabel.Dispose();
            }

            base.Dispose();
        }

        public virtual bool HoveredAsSink(PointF worldLocation)
        {
            // Use the upper half of body as area for making this a sink
            return worldLocation.Y < Body.Position.Y;
        }

        /// <summary>
        /// FLabel must already be set here, since it is used without a null check.
        /// </summary>
        public virtual void EditLabel()
        {
            DoUpdateShapeAndStructure();
            FLabel.GoIntoEditMode();
        }

        /// <summary>
        /// Offsets half the view height from the body's global position. For example, at (100, 50)
        /// with height 20, a source anchor is (100, 60) and a sink anchor is (100, 40).
        /// </summary>
        public virtual PointF GetLinkAnchorPosition(bool asSource)
        {
            var anchor = Body.GlobalPosition;
            if (asSource)
                anchor = anchor.Plus(new PointF(0f, Size.Height / 2f));
            else
                anchor = anchor.Minus(new PointF(0f, Size.Height / 2f));
            return anchor;
        }

        public PointF Center => Body.GlobalPosition;

        protected virtual string GetBaseStyle()
        {
            return ".datahub";
        }

        /// <summary>
        /// BaseStyle is read from the bare selector before any suffix is added. For example,
        /// ".datahub" with an open source type becomes ".datahub-stroke.generic", then gets the
        /// style options, then possibly ".committing".
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            var styleSelector = GetBaseStyle();
            BaseStyle = Styles.Instance.Catalog(styleSelector);
            if (DataHub.GetSymbol() is IDataHubSymbol symbol && symbol.SourceType?.IsOpen() == true)
                styleSelector += "-stroke.generic";
            styleSelector = ApplyStyleOptions(styleSelector, considerBypassed: false);

            // Only one connection suffix is applied: committing wins over accepted, which wins
            // over force-accepted.
            if (CommittingToConnection)
                styleSelector += ".committing";
            else if (AwaitingConnection)
                styleSelector += ".accepted";
            else if (ForceAwaitingConnection)
                styleSelector += ".force-accepted";

            Body.Style = Styles.Instance.Catalog(styleSelector);

            if (FLabel != null)
            {
                // Selected takes precedence over hovered; otherwise the plain patch comment style
                // is used.
                var labelStyle = ".patch.comment";
                if (Selected)
                    labelStyle = ".node.comment-selected";
                else if (Hovered)
                    labelStyle = ".patch.comment-hovered";

                var font = ".font.datahub-font";

                FLabel.Style = Styles.Instance.Catalog(labelStyle);
                FLabel.FontStyle = Styles.Instance.Catalog(font);
            }
        }

        /// <summary>
        /// The annotation circle shows only while the view is visible and the DataHub has a type
        /// annotation or a value.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            if (FTypeAnnotation != null)
                FTypeAnnotation.Visible = Visible && (DataHub.TypeAnnotation != null || DataHub.Value != null);
        }

        /// <summary>
        /// Initial-value notifications are ignored, so only real edits rename the DataHub. The
        /// renamed solution is always synced with the canvas, but it becomes current only when the
        /// edit goes into history.
        /// </summary>
        protected void HandleLabelChanged(object sender, ValueChangedEventArgs args)
        {
            if (args.IsInitialValue)
                return;
            
            var newName = (string)args.Value;
            var solution = DataHub.WithName(newName).Solution;
            
            solution = CanvasView.SyncViewAndModel(solution);
            
            if (args.AddToHistory)
                solution.MakeCurrent();
            
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            // The editor starts with the current type annotation as a closed type string.
            // Autocompletion splits the text at caret position p into prefix and suffix and asks
            // the DataHub's scope for matching types.
            var transformer = new StringEditor(CanvasView, this, DataHub.TypeAnnotation.ToClosedTypeString(), UserInputPurpose.TypeAnnotation) { DoubleClickSelectsWord = true };
            transformer.AutoCompletionCallback = (IAutoCompletionHost h, int p) =>
            {
                var prefix = h.GetText(0, p);
                var suffix = h.GetText(p);
                return new AutoCompletionResult
                {
                    Suggestions = DataHub.GetScope().GetTypeList(prefix, suffix).ToList()
                };
            };
            transformer.HorizontalValuePadding = 4;
			transformer.Style = Styles.Instance.Catalog(".node.iobox");
			transformer.FontStyle = Styles.Instance.Catalog(".font.iobox-font");
			// Only edits marked for history are applied. A parse result that is not a
			// TypeReference becomes null, and clearing the type also clears the value. The
			// solution is made current only if the DataHub actually changed; the shape is then
			// invalidated because the annotation's visibility depends on the type.
			transformer.ValueChanged += (s, args) =>
            {
                if (args.AddToHistory)
                {
                    var typeRef = TypeReferenceHelpers.FromClosedTypeString((string)args.Value) as TypeReference;
                    var updated = DataHub.WithTypeAnnotation(typeRef);
                    if (typeRef == null)
                        updated = updated.WithValue(null);
                    if (updated != DataHub)
                    {
                        updated.Solution.WithTempCompilation().MakeCurrent();
                        inspektor.Refresh();
                        InvalidateShape();
                    }
                }
            };
            transformer.ManualSize = new SizeF(140, 0);
            inspektor.AddEntry(transformer, "Type");
        }

        /// <summary>
        /// Each connection flag invalidates the style only when its value changes; DoUpdateStyle
        /// reads the flags to pick the connection suffix.
        /// </summary>
        private bool FAwaitingConnection;
        public bool AwaitingConnection
        {
            get { return FAwaitingConnection; }
            set
            {
                if (value != FAwaitingConnection)
                {
                    FAwaitingConnection = value;
                    InvalidateStyle();
                }
            }
        }
        
        bool FForceAwaitingConnection;
        public bool ForceAwaitingConnection
        {
            get { return FForceAwaitingConnection; }
            set
            {
                if (value != FForceAwaitingConnection)
                {
                    FForceAwaitingConnection = value;
                    InvalidateStyle();
                }
            }
        }
        
        private bool FCommittingToConnection;
        public bool CommittingToConnection
        {
            get { return FCommittingToConnection; }
            set
            {
                if (value != FCommittingToConnection)
                {
                    FCommittingToConnection = value;
                    InvalidateStyle();
                }
            }
        }
    }
}
