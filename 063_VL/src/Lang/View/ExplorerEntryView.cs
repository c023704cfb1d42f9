/*
 * Shows one row of an explorer section: an editable label, optional buttons to its left and, for
 * operations and process fragments, a signature view to its right. The model can be a patch, node,
 * fragment or slot. The patch it resolves to supplies the label text, the signature model and the
 * label tint. Editing the label renames the model in a new solution, syncs the canvas and records
 * history when requested. Clicking an operation's label opens its node's canvas and pans to the
 * node. Layout places the buttons from x = 0, then the label after them, then the signature after
 * the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using VL.Model;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;

using IRectangle = VL.Core.Viewer.GraphicalEditor.IRectangle;
using VL.Lib.Collections;
using System.Linq;

namespace VL.Lang.View
{
    public class ExplorerEntryView : ElementView, IExplorerEntryView
    {
        /// <summary>
        /// A zero gap makes the buttons and the label sit flush against each other.
        /// </summary>
        private const int CXGap = 0;

        #region fields and properties
        protected StringEditor FLabel;
        private SignatureView FSignature;
        /// <summary>
        /// Buttons are keyed by instance, and the ButtonStyle chooses each button's caption during
        /// layout. Dictionary.Add throws if the same button is added twice.
        /// </summary>
        private Dictionary<StringButton, ButtonStyle> FButtons = new Dictionary<StringButton, ButtonStyle>();

        private IRectangle RectBody => Body as IRectangle;

        public override IEnumerable<View> Views
        {
            get
            {
                return FLabel.YieldReturn()
                            .Concat(FButtons.Keys)
                            .Concat(FSignature.YieldReturnIfNotNull().Cast<View>());
            }
        }
        public override bool IsInViewSpace
        {
            get
            {
                return true;
            }
        }

        public override bool Selectable
        {
            get { return false; }
        }

        private bool FIsActive;
        public bool IsActive
        {
            get { return FIsActive; }
            set
            {
                // Only a real change invalidates the view. The flag affects styling, because an
                // inactive entry gets the ".light" variant.
                if (value != FIsActive)
                {
                    FIsActive = value;
                    Invalidate(false);
                }
            }
        }

        /// <summary>
        /// Resolved in order: the model itself as a Patch, else a node's single patch, else the
        /// patch of the fragment's operation definition. It is null when none of these applies.
        /// </summary>
        private Patch FPatch => Model as Patch ?? (Model as Node)?.SinglePatch ?? (Model as Fragment)?.Operation?.PatchOfDefinition;
        private Slot FSlot => Model as Slot;
        private Fragment FFragment => Model as Fragment;

        ExplorerEntryType FEntryType;

        public override Element Model
        {
            set
            {
                // The base model is set first so that FPatch and FSlot read the new value.
                base.Model = value;
                if (FPatch != null)
                {
                    FLabel.Value = (Model as INamed).Name;
                    // if process entry -> update signature
                    if (FSignature != null) FSignature.Model = FPatch;
                }
                else if (FSlot != null)
                    FLabel.Value = FSlot.Name;
            }
        }

        public string Label { get => FLabel.Value; set => FLabel.Value = value; }

        /// <summary>
        /// Only the label's size is reported, so buttons and the signature do not count toward the
        /// size the container uses for stacking and width.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                return FLabel.Size;
            }
        }

        public View View
        {
            get { return this; }
        }

        public object EntryModel
        {
            get { return this.Model; }
            set { this.Model = (Element)value; }
        }

        #endregion fields and properties

        /// <summary>
        /// Only Operation entries open their node when the label is clicked. Every type except
        /// Custom renames its model on label edits. The signature is created before the model is
        /// assigned, so the final Model assignment is what gives it the resolved patch.
        /// </summary>
        public ExplorerEntryView(CanvasView canvasView, Model.Element model, ExplorerContainerView container, UserInputPurpose purpose, ExplorerEntryType entryType)
            : base(canvasView, container)
        {
            this.FEntryType = entryType;

            FLabel = new StringEditor(this.CanvasView, this, "", purpose, false, true);
            FLabel.HorizontalValuePadding = 2;
            FLabel.VerticalValuePadding = 2;
            FLabel.VerticalValueAlignment = VerticalAlignment.Middle;
            FLabel.Style = Styles.Catalog(".explorer");
            FLabel.FontStyle = Styles.Catalog(".explorer-font");
            if (entryType == ExplorerEntryType.Operation)
            {
                FLabel.Clicked += LabelClicked;
            }
            if (entryType != ExplorerEntryType.Custom)
            {
                FLabel.ValueChanged += LabelChanged;
            }

            Body = CanvasEditor.CreateRectangle();
            Body.Add(FLabel.Body);

            if (entryType == ExplorerEntryType.Operation || entryType == ExplorerEntryType.ProcessFragment)
            {
                FSignature = new SignatureView(this.CanvasView, container, FPatch, true);
                Body.Add(FSignature.Body);
            }

            LayoutChildrenFirst = false;
            
            this.Model = model;
        }

        public override void Dispose()
        {
            if (FLabel != null)
            {
                FLabel.ValueChanged -= LabelChanged;
                FLabel.Dispose();
            }

            foreach (var button in FButtons)
            {
                button.Key.Clicked -= ButtonClicked;
                button.Key.Dispose();
            }

            if (FSignature != null)
            {
                FSignature.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// The caller supplies the button's behaviour through its Tag as an Action&lt;Element&gt;,
        /// which ButtonClicked invokes with this entry's model.
        /// </summary>
        public void AddButton(StringButton button, ButtonStyle buttonStyle)
        {
            button.Clicked += ButtonClicked;
            Body.Add(button.Body);
            FButtons.Add(button, buttonStyle);
        }

        private void ButtonClicked(object sender, VMouseEventArgs e)
        {
            ((sender as StringButton).Tag as Action<Element>)?.Invoke(this.Model);
            Invalidate(false);
        }

        private void LabelClicked(object sender, VMouseEventArgs e)
        {
            // Only node models open a canvas; other models ignore the click.
            if (this.Model is Node node)
            {
                this.CanvasView.EditorControl.OpenCanvasOfNode(node, true);
                this.CanvasView.PanToNode(node, true);
            }
        }

        private void LabelChanged(object sender, ValueChangedEventArgs args)
        {
            var name = (string)args.Value;
            // WithName returns a new solution, and the canvas is synced to it. The solution
            // becomes current only when the edit is meant to go into history.
            var solution = (this.Model as IRenameable<Element>).WithName(name, args.AddToHistory).Solution;
            this.CanvasView.SyncViewAndModel(solution, true);
            if (args.AddToHistory)
            {
                solution.MakeCurrent();
            }
            this.CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            return base.IntersectsWith(worldRect, reason) || FLabel.IntersectsWith(worldRect, reason);
        }

        public void EditLabel()
        {
            FLabel.GoIntoEditMode();
        }

        /// <summary>
        /// The slot font marks unused slots. The style starts as "Update" and is replaced by the
        /// tint of the patch view whose identity matches, then gets ".light" when inactive and
        /// ".error" on error. For example, tint "T" on an inactive entry with an error gives
        /// "T.light.error".
        /// </summary>
        protected override void DoUpdateStyle()
        {
            if (FSlot != null)
            {
                var symbol = FSlot.GetSymbol() as ISlotSymbol;
                if (symbol != null && symbol.IsUnused)
                {
                    FLabel.FontStyle = Styles.Catalog(".explorer-font.unused");
                }
                else
                {
                    FLabel.FontStyle = Styles.Catalog(".explorer-font");
                }
            }

            string style = "Update";
            if (FPatch != null)
            {
                var tintedView = this.CanvasView.PatchViews.Where(pv => pv.Patch.Identity == FPatch.Identity).FirstOrDefault();
                if (tintedView != null)
                {
                    style = tintedView.Tint;
                }
            }
            if (!FIsActive) style = style + ".light";
            if (this.Error) style = style + ".error";
            FLabel.Style = Styles.Catalog(style);
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // show hide signature
            if (FSignature != null)
            {
                if (FSignature.Showing)
                {
                    FLabel.ManualSize = new SizeF(FLabel.Size.Width, 30);
                }
                else
                {
                    FLabel.ManualSize = new SizeF(0, 0);
                }
                FSignature.Position = new PointF(FLabel.Position.X + FLabel.Width, 0);
                FSignature.LabelSize = new SizeF(FLabel.Position.X + FLabel.Width, FLabel.Size.Height);
            }

            // layout buttons if any
            var pos = 0f;
            // Buttons are laid out left to right in dictionary order. For Toggle buttons, a
            // process fragment shows its Enabled flag, and a custom entry shows its parent process
            // definition's HasStateOut. Button heights match the label's 30 while the signature
            // shows.
            foreach (var kvp in FButtons)
            {
                var button = kvp.Key;
                switch (kvp.Value)
                {
                    case ButtonStyle.Remove:
                        button.Caption = Icons.Remove;
                        break;
                    case ButtonStyle.Toggle:
                        if (FEntryType == ExplorerEntryType.ProcessFragment)
                        {
                            button.Caption = FFragment.Enabled ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                        }
                        else if (FEntryType == ExplorerEntryType.Custom)
                        {
                            button.Caption = (this.ParentAsElementView.Model as ProcessDefinition).HasStateOut ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                        }
                        break;
                    default:
                        break;
                }
                
                if (FSignature != null && FSignature.Showing)
                {
                    button.ManualSize = new SizeF(button.Width, 30);
                }
                else
                {
                    button.ManualSize = new SizeF(0, 0);
                }
                button.Position = new PointF(pos, 0);
                pos += button.Width + CXGap;
            }
            // The label starts after the last button; two buttons 12 wide put it at x = 24.
            FLabel.Position = new PointF(pos + CXGap, FLabel.Position.Y);

        }
    }
}
