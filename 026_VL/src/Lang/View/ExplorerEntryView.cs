/*
 * Draws one explorer row as a group of views inside a single rectangle body: an editable label,
 * plus optional buttons, an optional text editor and, for operation and process-fragment entries,
 * a signature view. The Model setter reads the label text from whichever kind of model is
 * assigned: a patch, reached directly or through a node or fragment, a slot or a canvas. Editing
 * the label renames the model through WithName and syncs the canvas with the resulting solution,
 * but the solution is made current only when the change is recorded in history. Layout places the
 * editor and then the buttons from left to right, starting at x = 0, with the label after them.
 * The style is built from the patch symbol, the active state and the message severity.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core.Viewer;

namespace VL.Lang.View
{
    internal class ExplorerEntryView : ElementView, IExplorerEntryView
    {
        /// <summary>
        /// Zero gap, so the editor, the buttons and the label sit flush against each other. The
        /// constant is used at every layout step that advances x.
        /// </summary>
        const int CXGap = 0;

        protected StringEditor FLabel;
        SignatureView FSignature;
        StringEditor FEditor;
        /// <summary>
        /// Maps each button to its style, and DoUpdateShapeAndStructure reads that style on every
        /// layout pass to choose the button's caption.
        /// </summary>
        Dictionary<StringButton, ButtonStyle> FButtons = new Dictionary<StringButton, ButtonStyle>();

        bool FIsActive;
        ExplorerEntryType FEntryType;

        /// <summary>
        /// The constructor always assigns a rectangle to Body, so this cast gives a non-null result
        /// once construction has finished.
        /// </summary>
        private IRectangle RectBody => this.Body as IRectangle;
        
        protected override void CollectViews(ImmutableArray<VL.Lang.View.View>.Builder views)
        {
            views.Add(FLabel);
            views.AddRange(FButtons.Keys);
            views.AddIfNotNull(FEditor);
            views.AddIfNotNull(FSignature);
        }

        public override bool IsInViewSpace => true;

        public override bool Selectable => false;

        /// <summary>
        /// The union of the child views' bounds, so it includes the buttons, the editor and the
        /// signature, while Size reports only the label.
        /// </summary>
        public override RectangleF Bounds => Views.Select(v => v.Bounds).GetBounds();

        public bool IsActive {
            get => FIsActive;
            // Invalidates only on a real change. DoUpdateStyle appends ".light" to the style while
            // the entry is inactive.
            set
            {
                if (value != FIsActive)
                {
                    FIsActive = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Resolves to the patch itself, the node's SinglePatch, or the patch that defines the
        /// fragment's operation. It is null for any other model, or when a link in that chain is
        /// missing.
        /// </summary>
        VL.Model.Patch FPatch => this.Model as VL.Model.Patch ?? (this.Model as VL.Model.Node)?.SinglePatch ?? (this.Model as VL.Model.Fragment)?.Operation?.PatchOfDefinition;
        VL.Model.Slot FSlot => this.Model as VL.Model.Slot;
        VL.Model.Canvas FCanvas => this.Model as VL.Model.Canvas;
        VL.Model.Fragment FFragment => this.Model as VL.Model.Fragment;

        public override VL.Model.Element Model
        {
            set
            {
                // The base value is assigned first, because FPatch, FSlot and FCanvas all read
                // this.Model.
                base.Model = value;
                if (FPatch != null)
                {
                    FLabel.Value = (this.Model as VL.Model.INamed).Name;
                    if (FSignature != null)
                        FSignature.Model = FPatch;
                }
                else if (FSlot != null)
                {
                    FLabel.Value = FSlot.Name;
                }
                else if (FCanvas != null)
                {
                    FLabel.Value = FCanvas.Name;
                }
            }
        }

        public string Label
        {
            get => FLabel.Value;
            set => FLabel.Value = value;
        }

        public override SizeF Size => FLabel.Size;

        public VL.Lang.View.View View => this;

        public object EntryModel
        {
            get => this.Model;
            set => this.Model = (VL.Model.Element)value;
        }

        /// <summary>
        /// FLabel is created first because the Model setter at the end writes to it. Click and
        /// value-change handlers depend on the entry type.
        /// </summary>
        public ExplorerEntryView(CanvasView canvasView, VL.Model.Element model, ExplorerContainerView container, UserInputPurpose purpose, ExplorerEntryType entryType)
            : base(canvasView, container)
        {
            FEntryType = entryType;
            FLabel = new StringEditor(this.CanvasView, this, "", purpose, false, true, false);
            FLabel.HorizontalValuePadding = VC.ExplorerHPadding;
            FLabel.VerticalValuePadding = VC.ExplorerVPadding;
            FLabel.Style = Styles.Instance.Catalog(".patch.explorer");
            FLabel.FontStyle = Styles.Instance.Catalog(".large-font.explorer-font");

            switch (entryType)
            {
                case ExplorerEntryType.Operation:
                case ExplorerEntryType.Type:
                case ExplorerEntryType.Group:
                    FLabel.Clicked += LabelClicked;
                    break;
            }

            // Custom entries keep their label as plain text, and editing it never renames the
            // model.
            if (entryType != ExplorerEntryType.Custom)
                FLabel.ValueChanged += LabelChanged;

            this.Body = CanvasEditor.CreateRectangle();
            this.Body.Add(FLabel.Body);

            if (entryType == ExplorerEntryType.Operation || entryType == ExplorerEntryType.ProcessFragment)
            {
                // FPatch is read here before Model is assigned below. The Model setter later
                // passes the resolved patch to FSignature.
                FSignature = new SignatureView(this.CanvasView, container, FPatch, true);
                this.Body.Add(FSignature.Body);
            }

            LayoutChildrenFirst = false;
            // This must run after FLabel and FSignature exist, because the setter writes to both
            // of them.
            this.Model = model;

            // The tooltips are lambdas, so the model's VirtualName is read each time a tooltip is
            // requested.
            if (entryType == ExplorerEntryType.ProcessFragment)
                Tooltip = () => "Drag operations up/down to define their order of execution in this Process";
            else
                Tooltip = () => this.Model.VirtualName;
        }

        public override void Dispose()
        {
            if (FLabel != null)
            {
                FLabel.ValueChanged -= LabelChanged;
                FLabel.Dispose();
            }

            foreach (var b in FButtons)
            {
                b.Key.Clicked -= ButtonClicked;
                b.Key.Dispose();
            }

            if (FEditor != null)
            {
                FEditor.Dispose();
            }

            if (FSignature != null)
            {
                FSignature.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// With subscribe false, the caller handles Clicked itself. A button instance can be added
        /// only once, because Dictionary.Add throws ArgumentException for a duplicate key, and by
        /// then its body has already been added.
        /// </summary>
        public void AddButton(StringButton button, ButtonStyle buttonStyle, bool subscribe = true)
        {
            if (subscribe)
            {
                button.Clicked += ButtonClicked;
            }
            this.Body.Add(button.Body);
            FButtons.Add(button, buttonStyle);
        }

        public void SetEditor(StringEditor editor)
        {
            FEditor = editor;
            this.Body.Add(editor.Body);
        }

        /// <summary>
        /// The action is stored in the button's Tag as Action&lt;Element&gt; and is called with
        /// this entry's model. Any other Tag is ignored. The entry then invalidates so that toggle
        /// captions are recomputed.
        /// </summary>
        void ButtonClicked(object sender, VMouseEventArgs e)
        {
            ((sender as StringButton).Tag as System.Action<VL.Model.Element>)?.Invoke(this.Model);
            this.Invalidate();
        }

        void LabelClicked(object sender, VMouseEventArgs e)
        {
            CanvasView.PanToElement(this.Model);
        }

        void LabelChanged(object sender, ValueChangedEventArgs args)
        {
            var label = (string)args.Value;
            // WithName yields a renamed model, and the canvas is synced with that model's
            // solution.
            var solution = this.Model.WithName(label).Solution;
            CanvasView.SyncViewAndModel(solution);

            // Only change if we're in edit mode (else we're responding to a search string change)
            if (args.AddToHistory)
            {
                solution.MakeCurrent(SolutionUpdateKind.DiagramOnly);
            }

            this.Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // The label is tested separately, so a pick that hits the label counts even when the
            // base test misses.
            return base.IntersectsWith(pickData) || FLabel.IntersectsWith(pickData);
        }

        public void EditLabel()
        {
            FLabel.GoIntoEditMode();
        }

        protected override void DoUpdateStyle()
        {
            // Slot labels switch to an ".unused" font when their symbol reports IsUnused.
            if (FSlot != null)
            {
                var style = ".large-font.explorer-font";
                var symbol = ((VL.Model.Element)FSlot).GetSymbol() as ISlotSymbol;
                if (symbol != null && symbol.IsUnused)
                    FLabel.FontStyle = Styles.Instance.Catalog(style + ".unused");
                else
                    FLabel.FontStyle = Styles.Instance.Catalog(style);
            }

            // Defaults to CommonStyles.SUpdate when there is no patch symbol. For example, a patch
            // style "X" on an inactive entry that has a warning becomes "X.light.warning".
            var styleName = CommonStyles.SUpdate;

            if (((VL.Model.Element)FPatch)?.GetSymbol() is IPatchSymbol s)
                styleName = s.StyleFromPatch();

            if (!FIsActive)
                styleName += ".light";

            if (this.MessageSeverity == MessageSeverity.Warning)
                styleName += ".warning";
            // MessageSeverity holds a single value, so at most one of ".warning" and ".error" is
            // appended.
            if (this.MessageSeverity == MessageSeverity.Error)
                styleName += ".error";
            
            FLabel.Style = Styles.Instance.Catalog(styleName);
        }

        protected override void DoUpdateShapeAndStructure()
        {
            if (FSignature != null)
            {
                // While the signature is showing, the label height is forced to VC.LabelHeight.
                // Otherwise ManualSize is reset to zero.
                if (FSignature.Showing)
                    FLabel.ManualSize = new SizeF(FLabel.Size.Width, VC.LabelHeight);
                else
                    FLabel.ManualSize = new SizeF(0, 0);

                FSignature.Position = new PointF(FLabel.Position.X + FLabel.Width, 0);
                FSignature.LabelSize = new SizeF(FLabel.Position.X + FLabel.Width, FLabel.Size.Height);
            }

            // Worked example: an editor 20 wide and two buttons 16 wide each give the editor x =
            // 0, the buttons x = 20 and x = 36, and the label x = 52.
            var x = 0f;

            if (FEditor != null)
            {
                FEditor.Position = new PointF(x, 0);
                x += FEditor.Width + CXGap;
            }

            foreach (var pair in FButtons)
            {
                var button = pair.Key;
                switch (pair.Value)
                {
                    case ButtonStyle.Remove:
                        button.Caption = Icons.Remove;
                        break;
                    case ButtonStyle.Toggle:
                        if (FEntryType == ExplorerEntryType.ProcessFragment)
                        {
                            // An enabled default fragment shows a full check, an enabled fragment
                            // shows a check, and a disabled one shows an empty box.
                            button.Caption = FFragment.Enabled ? FFragment.IsDefault ? Icons.CheckBoxCheckedFull : Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                        }
                        else if (FEntryType == ExplorerEntryType.Custom)
                        {
                            // Custom toggles reflect HasStateOut on the parent's model, which must
                            // be a ProcessDefinition or this cast throws.
                            button.Caption = ((VL.Model.ProcessDefinition)this.ParentAsElementView.Model).HasStateOut ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                        }
                        break;
                    default:                        
                        break;
                }

                if (FSignature != null && FSignature.Showing)
                    button.ManualSize = new SizeF(button.Width, VC.LabelHeight);
                else
                    button.ManualSize = new SizeF(0, 0);

                button.Position = new PointF(x, 0);
                x += button.Width + CXGap;
            }

            FLabel.Position = new PointF(x + CXGap, FLabel.Position.Y);
            // The body spans from x = 0 to the label's right edge and takes the label's height.
            RectBody.Size = new SizeF(FLabel.Position.X + FLabel.Width, FLabel.Height);
        }
    }
}
