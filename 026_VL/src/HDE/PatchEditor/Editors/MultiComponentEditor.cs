/*
 * Edits a compound value by splitting it into components, each shown by its own child editor in a
 * row or column, and rebuilding the whole value when a child reports a change. Subclasses supply
 * the split (GetComponents) and the rebuild (CreateValueFromComponents). Every SetValue runs
 * ValueUpdated, which re-syncs the children by index so that there is one per component. If the
 * element type has its own editor, a one-for-all editor floats above the row and writes one value
 * into every component. Both change handlers share the FInUpdate guard, and mouse presses go to
 * whichever child lies under the cursor.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.CompilerServices;
using VL.Lang;
using VL.Lang.View;
using VL.Lang.Symbols;
using System.Collections.Generic;

namespace VL.HDE.PatchEditor.Editors
{
    abstract class MultiComponentEditor<TValue, TElement> : ValueEditor<TValue>, IMulticomponentEditor
    {
        /// <summary>
        /// When true, Gap puts FLevel + 1 units between neighbouring child editors; otherwise the
        /// children touch.
        /// </summary>
        protected bool GapBetweenEntries = false;

        /// <summary>
        /// Re-entrancy guard shared by HandleComponentValueChanged and HandleOneForAllValueChanged;
        /// it is set only while one rebuild runs, so a change event arriving during that time is
        /// dropped.
        /// </summary>
        protected bool FInUpdate;
        /// <summary>
        /// Null when EditorFactory has no editor for ElementType, and every use checks for that.
        /// </summary>
        protected IValueEditor FOneForAllEditor;
        /// <summary>
        /// Background rectangle that parents each child's container and the one-for-all editor's
        /// body, so all of them move with it.
        /// </summary>
        protected IRectangle FEditorsBG;
        /// <summary>
        /// After each sync this list matches, one to one, the sequence from GetComponents: index i
        /// edits component i.
        /// </summary>
        protected ImmutableList<IValueEditor> FEditors = ImmutableList.Create<IValueEditor>();
        protected bool FHorizontal;
        /// <summary>
        /// Only Gap reads this. Nothing here assigns it, so unless a subclass does, it stays 0 and
        /// an enabled gap is 1 unit.
        /// </summary>
        protected int FLevel;
        IStyle _fontStyle;

        public MultiComponentEditor(
            CanvasView canvasView, 
            View parentView, 
            Type type, 
            Type elementType, 
            TValue value, 
            UserInputPurpose purpose)
            : base(canvasView, parentView, type, value, purpose)
        {
            ElementType = elementType;

            FEditorsBG = CanvasEditor.CreateRectangle();
            Body.Add(FEditorsBG);

            //clipping indicator: triangle in the bottom right corner
            FClippingIndicator = CanvasEditor.CreatePolygon();
            // The three points form a right-angled triangle with its corner at the origin,
            // reaching 4 units left and 4 up; DoUpdateShapeAndStructure moves that corner to the
            // bottom-right of Bounds.
            FClippingIndicator.AddPoint(new Point(-4, 0));
            FClippingIndicator.AddPoint(new Point(0, 0));
            FClippingIndicator.AddPoint(new Point(0, -4));
            FClippingIndicator.Visible = false;
            FClippingIndicator.Style = Styles.Instance.Catalog(".hint").WithFill(null);
            Body.Add(FClippingIndicator);

            // CreateOneForAllEditor is virtual and runs here during base construction, so an
            // override executes before any subclass constructor body has run.
            CreateOneForAllEditor();
        }

        protected abstract IEnumerable<TElement> GetComponents();
        protected abstract TValue CreateValueFromComponents(IEnumerable<TElement> components);

        public IEnumerable<IValueEditor> Editors => FEditors;
        
        /// <summary>
        /// Gives the one-for-all editor when one exists, else the first component editor, or null
        /// when there are no components.
        /// </summary>
        public override IValueEditor InnerEditor => FOneForAllEditor ?? FEditors.FirstOrDefault();

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            // Child editors are added first, in component order, and the one-for-all editor last.
            foreach (var editor in FEditors)
            {
                // Not all editors are visual
                if (editor is View editorView)
                {
                    views.Add(editorView);
                }
            }

            if (FOneForAllEditor is View oneForAllView)
            {
                views.Add(oneForAllView);
            }
        }

        public virtual bool Horizontal
        {
            get { return FHorizontal; }
            set { FHorizontal = value; }
        }

        protected virtual void CreateOneForAllEditor()
        {
            if (EditorFactory.HasEditor(ElementType, false))
            {
                //create one editor for all child editors
                FOneForAllEditor = EditorFactory.GetEditor(CanvasView, this, ElementType);
                FOneForAllEditor.Body.Shadow = new Shadow()
                {
                    Offset = new PointF(2, 2),
                    Sigma = new PointF(2, 2),
                    Color = Styles.Instance.Catalog(".shadow").Fill.Color
                };
                // Hidden until ShowMore is set to true.
                FOneForAllEditor.Visible = false;
                (FOneForAllEditor as View).Tooltip = () =>
                {
                    return "Change all components at once";
                };
                // Parented to the background rectangle rather than to Body;
                // DoUpdateShapeAndStructure centres it above the background.
                FEditorsBG.Add(FOneForAllEditor.Body);
                FOneForAllEditor.LabelDefinesMinimumSize = true;
                // Unsubscribed again in Dispose.
                FOneForAllEditor.ValueChanged += HandleOneForAllValueChanged;
            }
        }

        public override bool ShowMore
        {
            set
            {
                FShowMore = value;

                // Without components there is no value to seed it from, so the one-for-all editor
                // then keeps its current value and visibility.
                if (FOneForAllEditor != null && FEditors.Count > 0)
                {
                    // Make sure we have the latest data available
                    FOneForAllEditor.Value = FEditors[0].Value;

                    // The current Settings are reloaded into it before it is shown or hidden.
                    FOneForAllEditor.LoadConfiguration(Settings, false);
                    FOneForAllEditor.Visible = FShowMore;
                }
            }
        }

        public override bool LabelDefinesMinimumSize
        {
            set
            {
                base.LabelDefinesMinimumSize = value;
                // Existing children follow the flag; children created later take it from
                // base.LabelDefinesMinimumSize in AddEditor.
                foreach (var editor in FEditors)
                {
                    editor.LabelDefinesMinimumSize = value;
                }
            }
        }

        public override void Dispose()
        {
            if (FOneForAllEditor != null)
            {
                // The handler is detached before Dispose so the child no longer refers back to
                // this editor.
                FOneForAllEditor.ValueChanged -= HandleOneForAllValueChanged;
                FOneForAllEditor.Dispose();
            }

            foreach (var editor in FEditors)
            {
                editor.Dispose();
            }

            base.Dispose();

        }

        public Type ElementType { get; }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // The background gets the ".iobox-on" style and copies the body's shadow, so each
            // style update also restyles the strip behind the children.
            FEditorsBG.Style = Styles.Instance.Catalog(".iobox-on");
            FEditorsBG.Shadow = Body.Shadow;
        }

        public override IStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                // Propagates only on a real change; ComputeSize then re-derives this editor's size
                // from the children's minimum sizes before the style is invalidated.
                if (value != _fontStyle)
                {
                    _fontStyle = value;
                    foreach (var editor in FEditors)
                    {
                        editor.FontStyle = value;
                    }
                    if (FOneForAllEditor != null)
                        FOneForAllEditor.FontStyle = value;
                    ComputeSize();
                    InvalidateStyle();
                }
            }
        }

        public override IStyle Style
        {
            get
            {
                return Body.Style;
            }
            set
            {
                // Compared against Body.Style, which base.Style also writes, so the children and
                // the one-for-all editor are only restyled when the style actually changes.
                if (value != Body.Style)
                {
                    base.Style = value;
                    foreach (var editor in FEditors)
                    {
                        editor.Style = value;
                    }
                    if (FOneForAllEditor != null)
                        FOneForAllEditor.Style = value;
                    InvalidateStyle();
                }
            }
        }

        /// <summary>
        /// Busy while any child is busy; the one-for-all editor is not consulted.
        /// </summary>
        public override bool IsBusy => FEditors.Any(e => e.IsBusy);

        public override bool IsMultiComponentEditor => true;

        protected int Gap
        {
            get
            {
                // Example: with GapBetweenEntries set and FLevel 0 the gap is 1 unit; FLevel 2
                // gives 3.
                return GapBetweenEntries ? (FLevel + 1) : 0;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // Splits the length equally after taking off one gap per pair of neighbours. Example:
            // Width 100, three editors and Gap 1 give (100 - 2) / 3 = 32.67 each, placed at x 0,
            // 33.67 and 67.33. Only the axis that matches Horizontal is split; each child takes
            // the full size on the other axis.
            float height = (Height - Gap * (FEditors.Count - 1)) / FEditors.Count;
            float width = (Width - Gap * (FEditors.Count - 1)) / FEditors.Count;

            FEditorsBG.Size = new SizeF(Width, Height);

            int index = 0;
            foreach (var editor in FEditors)
            {
                if (Horizontal)
                {
                    // Each editor starts after index editors and index gaps.
                    editor.Position = new PointF(index * Gap + index * width, 0);
                    editor.ManualSize = new SizeF(width, Height);
                }
                else
                {
                    editor.Position = new PointF(0, index * Gap + index * height);
                    editor.ManualSize = new SizeF(Width, height);
                }
                index++;
            }

            if (FOneForAllEditor != null)
            {
                // Centred horizontally over the background and lifted above it by its own height
                // plus LabelHPadding, so it sits outside Body; IntersectsWith widens the pick area
                // to cover it.
                FOneForAllEditor.Position = new PointF(FEditorsBG.Size.Width / 2 - FOneForAllEditor.Size.Width / 2, -FOneForAllEditor.Size.Height - VC.LabelHPadding);
            }

            // The triangle's corner is at its origin, so placing it at the bottom-right of Bounds
            // draws it inside that corner.
            FClippingIndicator.Position = new PointF(Bounds.Width, Bounds.Height);
            // Shown when any child caption is clipped, because the children are told during sync
            // to omit their own indicator.
            FClippingIndicator.Visible = HasClippedCaption;
        }

        public override bool OmitClippingIndicator => true;

        public override bool HasClippedCaption => FEditors.Any(e => e.HasClippedCaption);

        public override SizeF MinimumSize
        {
            get
            {
                // Example, horizontal: three children with a minimum width of 20 and Gap 1 give 60
                // + 3 - 1 = 62 wide, as tall as the tallest child. The vertical branch swaps the
                // roles of width and height.
                if (FEditors.Count > 0)
                {
                    if (Horizontal)
                        return new SizeF(
                            FEditors.Sum(e => e.MinimumSize.Width) + (Gap * FEditors.Count) - 1,
                            FEditors.Max(e => e.MinimumSize.Height));
                    else
                        return new SizeF(
                            FEditors.Max(e => e.MinimumSize.Width),
                            FEditors.Sum(e => e.MinimumSize.Height) + (Gap * FEditors.Count) - 1);
                }

                // With no components yet, falls back to the shared minimum editor width and a
                // height of 12.
                return new SizeF(VL.Core.Viewer.VC.MinEditorWidth, 12);
            }
        }

        public override ImmutableDictionary<string, object> Settings
        {
            get { return base.Settings; }
            set
            {
                // The one-for-all editor and each child first load the configuration and then
                // receive the same dictionary, the same order AddEditor uses for new children.
                base.Settings = value;
                if (FOneForAllEditor != null)
                {
                    FOneForAllEditor.LoadConfiguration(value, true);
                    FOneForAllEditor.Settings = value;
                }

                foreach (var editor in this.Editors)
                {
                    editor.LoadConfiguration(value, true);
                    editor.Settings = value;
                }
            }
        }

        public virtual int ComponentCount
        {
            get
            {
                // The base reports 0 however many child editors exist; subclasses may override it.
                return 0;
            }
        }

        IMouseEventHandler GetSliceHandlerOrFinish(VMouseEventArgs args)
        {
            if (GetSliceHandler(args) is IMouseEventHandler handler)
            {
                // Inside a pin view, once the child's handler finishes, the chain continues with a
                // fresh GetInputHandler on this editor, so later presses are still routed to the
                // components.
                if (ParentView is PinView)
                    return handler.ContinueWith(GetInputHandler(args)).MouseDown(args);
                else
                    return handler.MouseDown(args);
            }
            // No child took the press but it landed on this editor, so wait for the next mouse
            // down and try again through this same method.
            if (Body.IntersectsWith(args.WorldLocation))
                return Handler.OnDown(GetSliceHandlerOrFinish); // continue to handle this by one of the owner views that are below

            return null; // finish
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // Ignores presses already handled, a disabled editor, any right-button press and a
            // single left click; every other press, such as a double click, waits for mouse down
            // before it is routed.
            if (args.Handled || !Enabled || args.Button == VL.Lib.IO.MouseButtons.Right || ((args.Button == VL.Lib.IO.MouseButtons.Left) && (args.Clicks == 1)))
                return null;

            return Handler.OnDown(GetSliceHandlerOrFinish);
        }

        IMouseEventHandler GetSliceHandler(VMouseEventArgs args)
        {

            IMouseEventHandler handler;
            IValueEditor editor;
            // Priority: the first child whose body contains the point, then the one-for-all editor
            // if it is visible and hit, then whatever GetConfigEditorsHandler supplies.
            if (IntersectsWithAnyEditor(FEditors, args, out editor))
            {
                handler = editor.GetInputHandler(args);
            }
            else if (FOneForAllEditor?.Visible == true && FOneForAllEditor.Body.IntersectsWith(args.WorldLocation))
            {
                handler = FOneForAllEditor.GetInputHandler(args);
            }
            else
            {
                handler = GetConfigEditorsHandler(args);
            }
            return handler;
        }

        protected virtual IMouseEventHandler GetConfigEditorsHandler(VMouseEventArgs args)
        {
            // Subclass hook for extra hit areas; the base supplies no handler.
            return null;
        }

        public override bool IntersectsWith(PickData pickData)
        {
            var bound = Body.GlobalBounds;

            // The one-for-all editor sits above Body, so its bounds are unioned in, whether or not
            // it is visible.
            if (FOneForAllEditor != null)
                bound = RectangleF.Union(bound, FOneForAllEditor.GlobalBounds);

            return bound.IntersectsWith(pickData.NormalPickAreaW);
        }

        static bool IntersectsWithAnyEditor(IEnumerable<IValueEditor> editors, VMouseEventArgs args, out IValueEditor editor)
        {
            editor = null;

            // Returns the first hit in list order.
            foreach (var e in editors)
            {
                if (IntersectsWithEditor(args, e))
                {
                    editor = e;
                    return true;
                }
            }

            return false;
        }

        static bool IntersectsWithEditor(VMouseEventArgs args, IValueEditor editor)
        {
            // An editor that is not a View can never be hit.
            return editor is View view && view.Body.IntersectsWith(args.WorldLocation);
        }

        void HandleComponentValueChanged(object sender, ValueChangedEventArgs args)
        {
            if (!FInUpdate)
            {
                FInUpdate = true;
                try
                {

                    // A null value committed to history clears the whole value instead of
                    // rebuilding it from components.
                    if (args.Value == null && args.AddToHistory)
                    {
                        OnValueCleared();
                        return;
                    }
                    // Rebuilds from the current values of all children, including the one that
                    // just changed, each cast to TElement.
                    TValue value = CreateValueFromComponents(FEditors.Select(e => (TElement)e.Value));
                    // Raises the event even for an unchanged value when the child asked for a
                    // history entry, and passes the child as the original sender. SetValue itself
                    // triggers a sync that writes the components back into the children.
                    if (SetValue(value) || args.AddToHistory)
                    {
                        OnValueChanged(args.AddToHistory, sender);
                    }
                }
                finally
                {
                    FInUpdate = false;
                }
            }
        }

        protected override void ValueUpdated()
        {
            // Children are synced before base.ValueUpdated recomputes the size, so MinimumSize
            // already covers the new set of children.
            SyncEditorsWithComponents();
            base.ValueUpdated();
        }

        private void SyncEditorsWithComponents()
        {
            // Creates a child set up like this editor (style, font, label flag, settings), wires
            // its change event and inserts it at the given index.
            IValueEditor AddEditor(int index, TElement entry)
            {
                var childEditor = EditorFactory.GetEditor(CanvasView, this, entry, ElementType);
                childEditor.ValueChanged += HandleComponentValueChanged;
                childEditor.Style = Style;
                childEditor.FontStyle = FontStyle;
                childEditor.LabelDefinesMinimumSize = base.LabelDefinesMinimumSize;
                childEditor.LoadConfiguration(Settings, false);
                childEditor.Settings = Settings;

                var multiComponentEditor = childEditor.GetMulticomponentEditor();
                if (multiComponentEditor != null)
                {
                    // A nested multi-component child takes the opposite orientation, such as a
                    // column inside a row.
                    multiComponentEditor.Horizontal = !Horizontal;
                }

                // Each child body gets its own container inside the background rectangle.
                var container = CanvasEditor.CreateGeneralPurposeElement();
                container.Add(childEditor.Body);

                FEditorsBG.Add(container);

                // Insert into editor list
                FEditors = FEditors.Insert(index, childEditor);

                return childEditor;
            }

            void RemoveEditor(int index)
            {
                var childEditor = FEditors[index];
                // Unsubscribed before disposal so the child can no longer call back into this
                // editor.
                childEditor.ValueChanged -= HandleComponentValueChanged;
                FEditors = FEditors.Remove(childEditor);
                childEditor.Dispose();
            }

            int index = 0;
            foreach (var component in GetComponents())
            {
                // Existing editors are reused by position, and only missing positions get a new
                // one; either way its value is set below.
                var editor = FEditors.ElementAtOrDefault(index) 
                          ?? AddEditor(index, component);

                editor.OmitClippingIndicator = true;

                if (editor is StringEditor stringEditor)
                {
                    // Force single line text editing for components. The parent editor e.g. the MD editor for
                    // Vector2 should control text modes. Otherwise which makes assigning the layer of a layanim meta really challenging
                    // for instance.
                    stringEditor.TextMode = TextMode.SingleLine;
                }

                // The base SetValue raises no ValueChanged, so syncing does not loop back into
                // HandleComponentValueChanged.
                editor.SetValue(component);

                index++;
            }

            // Important, normal for loop would fail since we are missing a removal of elements

            // Dispose all remaining layers
            for (var i = FEditors.Count - 1; i >= index; i--)
            {
                // Removing from the end keeps the lower indexes valid while Count shrinks.
                // Example: five editors and three components leave index 3, so i runs 4, then 3.
                RemoveEditor(i);
            }
        }

        protected virtual void HandleOneForAllValueChanged(object sender, ValueChangedEventArgs args)
        {
            if (!FInUpdate)
            {
                FInUpdate = true;
                try
                {
                    // One value fans out to every component. Example: three components and a
                    // one-for-all value of 5 give CreateValueFromComponents over 5, 5, 5.
                    TValue value = CreateValueFromComponents(Enumerable.Repeat((TElement)args.Value, FEditors.Count));
                    if (SetValue(value) || args.AddToHistory)
                    {
                        OnValueChanged(args.AddToHistory, sender);
                    }
                }
                finally
                {
                    FInUpdate = false;
                }
            }
        }
    }
}
