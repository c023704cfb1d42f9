/*
 * Shows a type reference as an explorer entry: a label holding the type's name and an optional
 * remove button, both inside one rectangle body. It derives from View rather than ElementView, so
 * Model always returns null and assigning to it does nothing. The entry's data is the
 * TypeReference, exposed through EntryModel. Clicking the remove button calls the
 * Action<TypeReference> stored in the button's Tag, passing the reference.
 */
using System.Collections.Immutable;
using System.Drawing;
using VL.Model;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.UI.Core.Viewer;

namespace VL.Lang.View
{
    internal class InterfaceExplorerEntryView : View, IExplorerEntryView
    {
        private const int CXGap = 0;

        private StringEditor FLabel;
        private StringButton FRemoveButton;
        private TypeReference FTypeReference;
        private IRectangle RectBody => this.Body as IRectangle;

        protected override void CollectViews(ImmutableArray<VL.Lang.View.View>.Builder views)
        {
            views.Add(FLabel);
            views.Add(FRemoveButton);
        }

        public override bool IsInViewSpace => true;

        public InterfaceExplorerEntryView(CanvasView canvasView, TypeReference model, ExplorerContainerView container, UserInputPurpose purpose, ExplorerEntryType entryType)
            : base(canvasView, container)
        {
            FTypeReference = model;

            // The label text is taken from the reference's name only once, so assigning a new
            // EntryModel later changes Label and the tooltip but not the label shown.
            FLabel = new StringEditor(this.CanvasView, this, (string)FTypeReference.Name, purpose, true, true, false);
            FLabel.HorizontalValuePadding = 2;
            FLabel.VerticalValuePadding = 2;
            FLabel.Style = Styles.Instance.Catalog(".patch.explorer");
            FLabel.FontStyle = Styles.Instance.Catalog(".large-font.explorer-font");
            
            this.Body = CanvasEditor.CreateRectangle();
            this.Body.Add(FLabel.Body);

            Tooltip = () => (string)FTypeReference.Name;
        }

        public override void Dispose()
        {
            if (FLabel != null)
            {
                FLabel.Dispose();
            }

            if (FRemoveButton != null)
            {
                FRemoveButton.Clicked -= ButtonClicked;
                FRemoveButton.Dispose();
            }

            base.Dispose();
        }

        public VL.Lang.View.View View => this;

        public object EntryModel
        {
            get => FTypeReference;
            set => FTypeReference = (TypeReference)value;
        }

        public string Label => (string)FTypeReference.Name;

        public void EditLabel()
        {
            FLabel.GoIntoEditMode();
        }

        /// <summary>
        /// The model is always null and any value assigned is discarded.
        /// </summary>
        public VL.Model.Element Model { get => null; set { } }

        public PointF Position { get => RectBody.Position; set => RectBody.Position = value; }
        public SizeF Size => FLabel.Size;

        /// <summary>
        /// A plain flag that neither invalidates the view nor changes its style.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Only one button is held. buttonStyle is not read, and the caption is always the remove
        /// icon.
        /// </summary>
        public void AddButton(StringButton button, ButtonStyle buttonStyle)
        {
            FRemoveButton = button;
            FRemoveButton.Caption = Icons.Remove;
            FRemoveButton.Clicked += ButtonClicked;
            this.Body.Add(FRemoveButton.Body);
        }

        /// <summary>
        /// Calls the Action&lt;TypeReference&gt; stored in the button's Tag. Any other Tag is
        /// ignored.
        /// </summary>
        void ButtonClicked(object sender, VMouseEventArgs e)
        {
            ((sender as StringButton).Tag as System.Action<TypeReference>)?.Invoke(FTypeReference);
            this.Invalidate();
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // With no remove button, the label starts at the left edge.
            FLabel.Position = new PointF((FRemoveButton?.Width ?? 0) + CXGap, FLabel.Position.Y);
        }
    }
}
