/*
 * Explorer entry that shows a type reference's name in a StringEditor inside a rectangle body. A
 * remove button can be attached afterwards through AddButton. The button's Tag is expected to
 * carry an Action<TypeReference>, which a click invokes with the entry's current reference before
 * invalidating the view. Layout only shifts the label right by the button's width, and Dispose
 * unhooks the click handler before disposing the button and the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using System.Linq;

namespace VL.Lang.View
{
    public class InterfaceExplorerEntryView : View, IExplorerEntryView
    {
        // Attributes

        private const int CXGap = 0;

        // View-Components
        private StringEditor FLabel = null;
        private StringButton FRemoveButton = null;

        // Model
        private TypeReference FTypeReference;

        //extra objects
        private IRectangle RectBody
        {
            get { return this.Body as IRectangle; }
        }

        //consolidated views
        public override IEnumerable<View> Views
        {
            get
            {
                return FLabel.YieldReturn<StringEditor>().Concat(FRemoveButton.YieldReturn<StringButton>());
            }
        }

        public override bool IsInViewSpace
        {
            get { return true; }
        }

        public InterfaceExplorerEntryView(
            CanvasView canvasView,
            TypeReference model,
            ExplorerContainerView container,
            UserInputPurpose purpose,
            ExplorerEntryType entryType)
            : base(canvasView, container)
        {
            FTypeReference = model;
            // The editor receives the reference's name once, at construction, while the Label
            // property reads the name from the current FTypeReference on every call.
            FLabel = new StringEditor(this.CanvasView, this, FTypeReference.Name, purpose, true, true);
            FLabel.HorizontalValuePadding = 2;
            FLabel.VerticalValuePadding = 2;
            FLabel.VerticalValueAlignment = VerticalAlignment.Middle;
            FLabel.Style = Styles.Catalog(".explorer");
            FLabel.FontStyle = Styles.Catalog(".explorer-font");

            //create body
            Body = CanvasEditor.CreateRectangle();
            Body.Add(FLabel.Body);
        }

        public override void Dispose()
        {
            if (FLabel != null) FLabel.Dispose();
            if (FRemoveButton != null)
            {
                FRemoveButton.Clicked -= this.ButtonClicked;
                FRemoveButton.Dispose();
            }
            base.Dispose();
        }

        public View View { get { return this; } }

        public object EntryModel
        {
            get { return FTypeReference; }
            // The cast throws for objects that are not a TypeReference; null is accepted.
            set { FTypeReference = (TypeReference)value; }
        }

        public string Label
        {
            get
            {
                return FTypeReference.Name;
            }
        }

        public void EditLabel()
        {
            FLabel.GoIntoEditMode();
        }

        public Model.Element Model
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public PointF Position
        {
            get
            {
                return this.RectBody.Position;
            }
            set
            {
                this.RectBody.Position = value;
            }
        }

        /// <summary>
        /// Reports only the label's size; the remove button's width is not included.
        /// </summary>
        public SizeF Size
        {
            get
            {
                return FLabel.Size;
            }
        }

        /// <summary>
        /// Replaces FRemoveButton with the given button, sets its caption to the remove icon,
        /// subscribes the click handler and adds the button's body to this entry's body.
        /// </summary>
        public void AddButton(StringButton button, ButtonStyle buttonStyle)
        {
            FRemoveButton = button;
            FRemoveButton.Caption = Icons.Remove;
            FRemoveButton.Clicked += ButtonClicked;
            Body.Add(FRemoveButton.Body);
        }

        /// <summary>
        /// If the sender's Tag is not an Action&lt;TypeReference&gt;, nothing is invoked, but the
        /// view is still invalidated.
        /// </summary>
        private void ButtonClicked(object sender, VMouseEventArgs e)
        {
            ((sender as StringButton).Tag as Action<TypeReference>)?.Invoke(FTypeReference);

            Invalidate(false);
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // Shifts the label right by the remove button's width, so the button sits at the left;
            // with no remove button, the label starts at the left edge.
            FLabel.Position = new PointF((this.FRemoveButton?.Width ?? 0) + 0, FLabel.Position.Y);
        }
    }
}
