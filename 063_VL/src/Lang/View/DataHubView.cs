/*
 * Abstract canvas view for a data hub. It draws a body shape, a small circular type annotation and
 * an optional editable name label, and it restyles itself from three connection-drag flags. Edits
 * flow back to the model. Label renames, type text from the inspector and default-value edits each
 * build a new solution from the hub. That solution is made current only when the edit is meant for
 * history. Subclasses can supply the label, override the base style and add a default-value editor
 * through AddDefaultEditor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.View
{
    public abstract class DataHubView : ModelView, IPatchCastView, VL.Core.View.IConnectable
    {
        /// <summary>
        /// Circle of radius 2, shown only when the hub has a type annotation;
        /// DoUpdateShapeAndStructure centers it in the body.
        /// </summary>
        protected ICircle FTypeAnnotation;
        /// <summary>
        /// Not assigned in this class; most members here skip it when it is null.
        /// </summary>
        protected HDE.PatchEditor.Editors.StringEditor FLabel;

        public IRectangle RectBody
        {
            get { return Body as IRectangle; }
        }

        public HDE.PatchEditor.Editors.IValueEditor Label
        {
            get { return FLabel; }
        }

        public override IEnumerable<View> Views
        {
            // The label joins the child views only when it exists.
            get { return base.Views.Concat(FLabel.YieldReturnIfNotNull()); }
        }

        public override System.Drawing.RectangleF Bounds
        {
            get
            {
                // The bounds grow to include the label only while it is visible, so the reported
                // area covers a label drawn outside the body.
                var res = base.Bounds;
                if (FLabel?.Visible ?? false)
                    res = System.Drawing.RectangleF.Union(res, FLabel.GlobalBounds);
                return res;
            }
        }

        public DataHub DataHub
        {
            get { return Model as DataHub; }
        }

        public override Element Model
        {
            set
            {
                // After the base stores the new model, the label text is resynced with the hub
                // name; the shape is invalidated only when the name actually changed.
                base.Model = value;

                if (FLabel != null && FLabel.Value != DataHub.Name)
                {
                    FLabel.Value = DataHub.Name;
                    InvalidateShape();
                }
            }
        }

        public DataHubView(CanvasView canvasView, View parentView, DataHub dataHub)
            : base(canvasView, parentView)
        {
            FTypeAnnotation = CanvasEditor.CreateCircle();
            FTypeAnnotation.Radius = 2;
            FTypeAnnotation.Style = Styles.Catalog(".typeannotation");
        }

        System.Reactive.Disposables.SerialDisposable Subscription = new System.Reactive.Disposables.SerialDisposable();

        public override void Dispose()
        {
            if (FLabel != null)
            {
                FLabel.ValueChanged -= HandleLabelChanged;
                FLabel.Dispose();
            }

            // The FDisposed check guards the removal from the canvas registry; base disposal runs
            // after it.
            if (!FDisposed)
                CanvasView.RemoveDatahubView(this);

            base.Dispose();
        }

        /// <summary>
        /// Test if the world location is inside our shape
        /// </summary>
        public virtual bool HoveredAsSink(System.Drawing.PointF worldLocation)
        {
            // Only Y is tested: the point counts as a sink when it lies above the body's vertical
            // midpoint, e.g. a body at Y=10 with height 20 gives true for Y below 20.
            return worldLocation.Y < Body.Position.Y + Body.Size.Height / 2;
        }

        /// <summary>
        /// Location to indicate where the input connection would hook in
        /// </summary>
        public virtual System.Drawing.PointF IndicatorLocation(bool isInput)
        {
            // Input hooks in at the top center and output at the bottom center, e.g. GlobalMiddle
            // (50,30) with height 20 gives (50,20) for input and (50,40) for output.
            if (isInput)
                return new System.Drawing.PointF(Body.GlobalMiddle.X, Body.GlobalMiddle.Y - Body.Size.Height / 2);
            else
                return new System.Drawing.PointF(Body.GlobalMiddle.X, Body.GlobalMiddle.Y + Body.Size.Height / 2);
        }

        public virtual void EditLabel()
        {
            DoUpdateShapeAndStructure();

            FLabel.GoIntoEditMode();
        }

        protected virtual string GetBaseStyle()
        {
            return ".datahub";
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // The style is built by appending suffixes: ".datahub" with an open source type
            // becomes ".datahub.generic", then style options are applied, then at most one
            // connection suffix is added, with committing ranked above awaiting, which is ranked
            // above force-awaiting.
            var baseStyle = GetBaseStyle();
            if (DataHub.GetSymbol() is IDataHubSymbol s && s.SourceType?.IsOpen() == true)
                baseStyle += ".generic";
            baseStyle = ApplyStyleOptions(baseStyle);

            if (CommittingToConnection)
                baseStyle += ".committing";
            else if (AwaitingConnection)
                baseStyle += ".accepted";
            else if (ForceAwaitingConnection)
                baseStyle += ".force-accepted";

            Body.Style = Styles.Catalog(baseStyle);

            if (FLabel != null)
            {
                // Selected outranks hovered, giving ".datahub-label-selected" or
                // ".datahub-label-hovered".
                var labelStyle = ".datahub-label";
                if (Selected)
                    labelStyle += "-selected";
                else if (Hovered)
                    labelStyle += "-hovered";

                var fontStyle = ".datahub-font";

                FLabel.Style = Styles.Catalog(labelStyle);
                FLabel.FontStyle = Styles.Catalog(fontStyle);
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            if (FTypeAnnotation != null)
            {
                // Hidden whenever the view is hidden or there is no annotation; the center is half
                // the body size, e.g. a 40x20 body gives (20,10).
                FTypeAnnotation.Visible = Visible && DataHub.TypeAnnotation != null;
                FTypeAnnotation.SetCenter(Body.Size.Scale(0.5f).ToPointF());
            }
        }

        protected void HandleLabelChanged(object sender, HDE.PatchEditor.Editors.ValueChangedEventArgs args)
        {
            // The initial-value event captures the current hub, so later edits in the same session
            // rename that captured element even after each edit has replaced the model.
            if (args.IsInitialValue)
            {
                FCapturedDataHub = DataHub;
                return;
            }

            var name = (string)args.Value;
            var solution2 = FCapturedDataHub.WithName(name, args.AddToHistory).Touch().Solution;

            // The canvas is synced on every edit so the rename shows live.
            var solution3 = CanvasView.SyncViewAndModel(solution2, true);
            // Only a history edit makes the synced solution current and ends the capture.
            if (args.AddToHistory)
            {
                FCapturedDataHub = null;
                solution3.MakeCurrent();
            }

            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        protected IScope Scope => CanvasView.Scope;

        IEnumerable<string> GetTypeList(string subString)
        {
            // Matching types are grouped by name in name order; a unique name is yielded as is,
            // while each duplicate is yielded as "Name [Category.FullName]" so entries can be told
            // apart.
            foreach (var group in Scope.AllSymbolsInScope.GetTypes(subString).SelectSymbols().GroupBy(t => t.Name).OrderBy(g => g.Key))
            {
                if (group.One())
                    yield return (string)@group.Key;
                else
                {
                    foreach (var s in group)
                        yield return $"{@group.Key} [{s.ParentCategory.Category.FullName}]";
                }
            }
        }

        public override void PopulateInspektor(HDE.PatchEditor.Editors.InspektorView inspektor)
        {
            // Shows the annotation as a closed type string, offers suggestions from GetTypeList,
            // and reports changes to HandleTypeEditorValueChanged.
            var typeEditor = new HDE.PatchEditor.Editors.StringEditor(CanvasView, this, DataHub.TypeAnnotation.ToClosedTypeString(), UserInputPurpose.DataHubTypeAnnotation, evaluateNonEmptyStrings: true);
            typeEditor.FetchPopupItems = GetTypeList;
            typeEditor.HorizontalValuePadding = 4;
            typeEditor.VerticalValuePadding = 4;
            typeEditor.Style = Styles.Catalog(".constant");
            typeEditor.FontStyle = Styles.Catalog(".constant-font");
            typeEditor.ValueChanged += HandleTypeEditorValueChanged;
            typeEditor.ManualSize = new System.Drawing.SizeF(140, 0);
            inspektor.AddEntry(typeEditor, "Type");
        }

        protected void AddDefaultEditor(HDE.PatchEditor.Editors.InspektorView inspektor, Pin pin)
        {
            // An editor is added only when the pin symbol resolves to a CLR type for which the
            // factory has an editor; a non-null current value is passed to seed it, otherwise the
            // overload without a value is used.
            var pinType = (pin.GetSymbol() as IPinSymbol)?.Type?.ToClrType(pin.GetScope());
            if (pinType != null && HDE.PatchEditor.Editors.EditorFactory.HasEditor(pinType, Scope, null))
            {
                var value = pin.GetClrValue();
                HDE.PatchEditor.Editors.IValueEditor editor;
                if (value != null)
                    editor = HDE.PatchEditor.Editors.EditorFactory.GetEditor(CanvasView, this, pinType, value);
                else
                    editor = HDE.PatchEditor.Editors.EditorFactory.GetEditor(CanvasView, this, pinType);
                editor.ValueChanged += HandleDefaultEditorValueChanged;
                editor.Style = Styles.Catalog(".constant");
                editor.FontStyle = Styles.Catalog(".constant-font");
                inspektor.AddEntry(editor, "Default");
            }
        }

        void HandleTypeEditorValueChanged(object sender, HDE.PatchEditor.Editors.ValueChangedEventArgs args)
        {
            // Only history
            if (args.AddToHistory)
            {
                // Intermediate edits are ignored; the committed text is parsed into a type
                // reference, applied to the hub, and the result is made current with only a shape
                // invalidation on this view.
                var tr = TypeReferenceHelpers.FromClosedTypeString((string)args.Value) as TypeReference;
                var newType = DataHub.WithTypeAnnotation(tr).Solution;
                newType.MakeCurrent();
                InvalidateShape();
            }
        }

        void HandleDefaultEditorValueChanged(object sender, VL.HDE.PatchEditor.Editors.ValueChangedEventArgs args)
        {
            // Edits target the hub itself when it is a pin, otherwise the pin the control point
            // references.
            var pin = DataHub as Pin ?? (DataHub as ControlPoint).ReferencedHub as Pin;
            // The value becomes a compile-time value in the canvas scope; the canvas is synced on
            // every edit for live preview, but the solution is made current only on history edits.
            var newPin = CompileTimeValue.From(args.Value, CanvasView.Scope, CanvasView.Factory);
            var editedModel = pin.WithValue(newPin).Solution;
            editedModel = CanvasView.SyncViewAndModel(editedModel, true);
            if (args.AddToHistory)
                editedModel.MakeCurrent();
            CanvasView.Inspektor.Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Connection-drag flags: each setter restyles only on an actual change, and DoUpdateStyle
        /// decides which flag wins.
        /// </summary>
        bool FAwaitingConnection = false;
        bool FForceAwaitingConnection = false;
        bool FCommittingToConnection;

        public bool AwaitingConnection
        {
            get
            {
                return FAwaitingConnection;
            }
            set
            {
                if (value != FAwaitingConnection)
                {
                    FAwaitingConnection = value;
                    InvalidateStyle();
                }
            }
        }

        public bool ForceAwaitingConnection
        {
            get
            {
                return FForceAwaitingConnection;
            }
            set
            {
                if (value != FForceAwaitingConnection)
                {
                    FForceAwaitingConnection = value;
                    InvalidateStyle();
                }
            }
        }

        public bool CommittingToConnection
        {
            get
            {
                return FCommittingToConnection;
            }
            set
            {
                if (value != FCommittingToConnection)
                {
                    FCommittingToConnection = value;
                    InvalidateStyle();
                }
            }
        }

        /// <summary>
        /// The hub captured when a label edit starts; cleared when a history edit commits.
        /// </summary>
        DataHub FCapturedDataHub;
    }
}
