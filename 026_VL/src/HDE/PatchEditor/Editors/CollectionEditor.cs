/*
 * Edits a collection value inside a patch as a scrollable window of per-element editors, with a
 * count editor and, in configure mode, buttons that insert or remove slices. Every edit builds a
 * new collection: the pieces are combined as sequences, turned into TCollection by
 * CollectionCloner.ToCollection, and then go through SetValue and OnValueChanged. OnMouseMove
 * records the hovered slice in FMouseSlice. InsertEntries and MinusButton_Clicked add
 * ActualVisibleEditorOffset to it to reach the collection index. DoUpdateStyle creates the
 * optional index labels, and DoUpdateShapeAndStructure lays out editors, scroll bar and buttons
 * along the horizontal or vertical axis. A scroll bar drag or the mouse wheel moves
 * VisibleEditorOffset, which sets the window that GetComponents hands to the base editor.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using SkiaSharp;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.View;
using VMouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// The base editor shows one component editor per element returned by GetComponents. Edits
    /// never change Value in place; they replace the whole collection.
    /// </summary>
    internal abstract class CollectionEditor<TCollection, TElement> : MultiComponentEditor<TCollection, TElement>
        where TCollection : IEnumerable<TElement>
    {
        /// <summary>
        /// When true, DoUpdateStyle adds one text label per visible editor. The layout then
        /// reserves EntryIndexExtent width (vertical) or height (horizontal) for the labels.
        /// </summary>
        [PropertyAttribute(Label = "Show Entry Index")]
        public bool ShowEntryIndex { get; set; } = false;

        /// <summary>
        /// Requested index of the first visible element. The stored value can fall outside the
        /// valid range, for example after the collection shrinks, so readers use
        /// ActualVisibleEditorOffset.
        /// </summary>
        int FVisibleEditorOffset;

        [PropertyAttribute(Label = "Maximum Visible Entries", Default = 5)]
        public int MaxVisibleEntries
        {
            get { return FMaxVisibleEntries; }
            // Negative input becomes 0. A maximum of 0 makes GetComponents take no elements, so no
            // entry editors are shown. ValueUpdated refreshes the components and Invalidate
            // schedules a redraw.
            set
            {
                FMaxVisibleEntries = Math.Max(0, value);
                ValueUpdated();
                Invalidate();
            }
        }
        private int FMaxVisibleEntries = 5;

        private int VisibleEditorOffset
        {
            get { return FVisibleEditorOffset; }
            set
            {
                // Raises the value to at least 0, then caps it at Count - max. Example: 12
                // elements, max 5, requested 10 gives min(10, 7) = 7, which shows elements 7 to
                // 11. With 3 elements and max 5 the cap is -2, and ActualVisibleEditorOffset turns
                // that back into 0.
                FVisibleEditorOffset = Math.Min(Math.Max(0, value), Value.Count() - FMaxVisibleEntries);
                ValueUpdated();
                Invalidate();
            }
        }

        /// <summary>
        /// Clamps against the current count, so a stale offset still gives a valid window, and a
        /// null Value gives 0. Example: stored offset 7, count now 6, max 5 gives max(0, min(7, 1))
        /// = 1.
        /// </summary>
        protected int ActualVisibleEditorOffset => Math.Max(0, Math.Min(VisibleEditorOffset, (Value?.Count() ?? 0) - MaxVisibleEntries));

        private StringButton FPlusAboveButton;
        private StringButton FPlusBelowButton;
        private StringButton FMinusButton;
        private List<IText> FEntryIndices = new List<IText>();
        private IRectangle FScrollBar;
        /// <summary>
        /// Index of the hovered slice among the visible editors, not within the collection; add
        /// ActualVisibleEditorOffset to get the element index.
        /// </summary>
        private int FMouseSlice;
        /// <summary>
        /// Offset and pointer coordinate captured when a scroll bar drag starts; each drag step is
        /// computed relative to them.
        /// </summary>
        private int FInitialScrollOffset;
        /// <summary>
        /// Pixel length the slider can travel, stored by the layout so the drag handler can turn
        /// pointer distance into entries.
        /// </summary>
        private float FScrollRange;
        private float FInitialDown;

        private IntEditor FCountEditor;
        /// <summary>
        /// Number of copies a plus button inserts; reset to 1 whenever Configure is set.
        /// </summary>
        private IntEditor FAddCountEditor;
        /// <summary>
        /// Shown in place of the count editor while Value is null.
        /// </summary>
        StringEditor FNullLabel;

        /// <summary>
        /// Registers the owned count, button and null-label views in the view list next to the base
        /// editor's views.
        /// </summary>
        protected override void CollectViews(ImmutableArray<VL.Lang.View.View>.Builder views)
        {
            views.Add(FPlusAboveButton);
            views.Add(FPlusBelowButton);
            views.Add(FAddCountEditor);
            views.Add(FMinusButton);
            views.Add(FCountEditor);
            views.Add(FNullLabel);

            base.CollectViews(views);
        }

        public CollectionEditor(CanvasView canvasView, VL.Lang.View.View parentView, Type type, Type elementType, TCollection value)
            : base(canvasView, parentView, type, elementType, value, default)
        {
            GapBetweenEntries = true;

            // Computes a nesting depth starting at -1: one level for an array, one per array
            // element type that is itself an array, then one per first generic argument. Example:
            // int[][] gives 1, List<List<float>> gives 1, and List<float> gives 0.
            var t = typeof(TCollection);
            FLevel = -1;
            if (t.IsArray)
            {
                FLevel++;
                while (t.GetElementType().IsArray)
                {
                    FLevel++;
                    t = t.GetElementType();
                }
            }
            while (t.IsGenericType)
            {
                FLevel++;
                t = t.GetGenericArguments()[0];
            }

            // One shadow instance shared by all configure widgets.
            var shadow = new Shadow()
            {
                Offset = new PointF(2f, 2f),
                Sigma = new PointF(2, 2),
                Color = Styles.Instance.Catalog(".shadow").Fill.Color,
            };

            FMinusButton = new StringButton(canvasView, parentView, Icons.Remove);
            FMinusButton.LabelPosition = Anchor.Center;
            FMinusButton.HorizontalValuePadding = VC.LabelHPadding;
            FMinusButton.Clicked += MinusButton_Clicked;
            FMinusButton.Tooltip = () => "Remove Slice";
            FMinusButton.Body.Shadow = shadow;
            FMinusButton.Visible = false;
            // The widgets form a chain of parents: minus in the background, add-count and
            // plus-above inside minus, and plus-below inside plus-above. Their layout positions
            // are relative to these parents, so placing the minus button moves the whole cluster.
            FEditorsBG.Add(FMinusButton.Body);

            FAddCountEditor = new IntEditor(canvasView, parentView, 1);
            FAddCountEditor.LabelPosition = Anchor.Center;
            FAddCountEditor.ValueChanged += FAddCountEditor_ValueChanged;
            FAddCountEditor.HorizontalValuePadding = VC.LabelHPadding;
            FAddCountEditor.Enabled = true;
            FAddCountEditor.Minimum = 1;
            FAddCountEditor.Body.Shadow = shadow;
            FAddCountEditor.Visible = false;
            FMinusButton.Body.Add(FAddCountEditor.Body);

            FPlusAboveButton = new StringButton(canvasView, parentView, Icons.Add);
            FPlusAboveButton.LabelPosition = Anchor.Center;
            FPlusAboveButton.HorizontalValuePadding = VC.LabelHPadding;
            FPlusAboveButton.Clicked += PlusButton_Clicked;
            FPlusAboveButton.Tooltip = () => "Duplicate slice and insert above";
            FPlusAboveButton.Body.Shadow = shadow;
            FPlusAboveButton.Visible = false;
            FMinusButton.Body.Add(FPlusAboveButton.Body);

            FPlusBelowButton = new StringButton(canvasView, parentView, Icons.Add);
            FPlusBelowButton.LabelPosition = Anchor.Center;
            FPlusBelowButton.HorizontalValuePadding = VC.LabelHPadding;
            FPlusBelowButton.Clicked += PlusButton_Clicked;
            FPlusBelowButton.Body.Shadow = shadow;
            FPlusBelowButton.Tooltip = () => "Duplicate slice and insert below";
            FPlusBelowButton.Visible = false;
            FPlusAboveButton.Body.Add(FPlusBelowButton.Body);

            // Starts from the current element count; Minimum 0 allows emptying the collection from
            // this editor.
            FCountEditor = new IntEditor(canvasView, parentView, Value.Count());
            FCountEditor.LabelPosition = Anchor.BottomLeft;
            FCountEditor.HorizontalValuePadding = VC.LabelHPadding;
            FCountEditor.ValueChanged += CountEditor_ValueChanged;
            FCountEditor.Enabled = true;
            FCountEditor.Minimum = 0;
            FCountEditor.Tooltip = () => "Slice Count";
            FEditorsBG.Add(FCountEditor.Body);

            FNullLabel = new StringEditor(canvasView, parentView, Icons.NULL, false);
            FNullLabel.LabelPosition = Anchor.BottomLeft;
            FNullLabel.HorizontalValuePadding = VC.LabelHPadding;
            FEditorsBG.Add(FNullLabel.Body);

            FScrollBar = CanvasEditor.CreateRectangle();
            FEditorsBG.Add(FScrollBar);

            // Runs once every widget exists, so the count editor and the index labels start in
            // sync with Value.
            ValueUpdated();
        }

        protected override bool ValueEquals(TCollection a, TCollection b)
        {
            // Element-wise comparison, so two distinct collection instances holding equal elements
            // in the same order count as equal.
            return a.SequenceEqual(b);
        }

        protected override void CreateOneForAllEditor()
        {
        }

        void FAddCountEditor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// Child multi-component editors get the opposite orientation, so nested collections
        /// alternate, for example a vertical list of horizontal rows.
        /// </summary>
        [PropertyAttribute(Default = false)]
        public override bool Horizontal
        {
            get { return FHorizontal; }
            set
            {
                FHorizontal = value;
                foreach (var item in FEditors.OfType<IMulticomponentEditor>())
                    item.Horizontal = !FHorizontal;
            }
        }

        protected override IMouseEventHandler GetConfigEditorsHandler(VMouseEventArgs args)
        {
            // Only the count editor receives input through this config path.
            if (FCountEditor.Body.IntersectsWith(args.WorldLocation))
                return FCountEditor.GetInputHandler(args);
            return null;
        }

        public override void Dispose()
        {
            // Each handler is detached before its widget is disposed, so a late event cannot reach
            // this editor.
            FPlusAboveButton.Clicked -= PlusButton_Clicked;
            FPlusAboveButton.Dispose();
            FPlusBelowButton.Clicked -= PlusButton_Clicked;
            FPlusBelowButton.Dispose();
            FMinusButton.Clicked -= MinusButton_Clicked;
            FMinusButton.Dispose();
            FCountEditor.ValueChanged -= CountEditor_ValueChanged;
            FCountEditor.Dispose();
            FAddCountEditor.ValueChanged -= FAddCountEditor_ValueChanged;
            FAddCountEditor.Dispose();
            FNullLabel.Dispose();
            base.Dispose();
        }

        public override bool Configure
        {
            set
            {
                // Configure mode is refused while Value is null. The four configure widgets are
                // shown or hidden together.
                base.Configure = value && Value != null;
                FMinusButton.Visible = FPlusBelowButton.Visible = FPlusAboveButton.Visible = FAddCountEditor.Visible = Configure;
                FAddCountEditor.Value = 1;
            }
        }


        protected override IEnumerable<TElement> GetComponents()
        {
            // The visible window: skip the clamped offset, then take at most MaxVisibleEntries
            // elements. A null Value yields an empty sequence.
            return Value?.Skip(ActualVisibleEditorOffset).Take(MaxVisibleEntries) ?? Enumerable.Empty<TElement>();
        }

        /// <summary>
        /// Casts the cloner registered for TCollection. Every rebuild of a collection in this
        /// editor goes through its ToCollection.
        /// </summary>
        static CollectionCloner<TCollection, TElement> CollectionCloner => (CollectionCloner<TCollection, TElement>)ValueEditor<TCollection>.Cloner;

        protected sealed override TCollection CreateValueFromComponents(IEnumerable<TElement> components)
        {
            // Puts the edited window back in place: the prefix before the offset, the edited
            // components, then the rest after offset + component count. Example: 10 elements,
            // offset 3, 5 components gives Take(3) + 5 + Skip(8), which is 10 elements again.
            return CollectionCloner.ToCollection(Value.Take(ActualVisibleEditorOffset).Concat(components).Concat(Value.Skip(ActualVisibleEditorOffset + components.Count())));
        }

        protected override bool TryConvert(object unkown, out TCollection value)
        {
            if (base.TryConvert(unkown, out value))
                return true;
            // Fallback conversion: any sequence of the element type is rebuilt into the collection
            // type.
            if (unkown is IEnumerable<TElement> enumerable)
            {
                value = CollectionCloner.ToCollection(enumerable);
                return true;
            }
            return false;
        }

        public override void OnMouseMove(VMouseEventArgs arg)
        {
            // The plus buttons sit at the hovered slice. Returning here keeps FMouseSlice from
            // changing while the pointer is over them.
            if (FPlusAboveButton.IntersectsWith(arg) || FPlusBelowButton.IntersectsWith(arg))
                return;

            if (IntersectsWith(arg))
            {
                var pos = arg.WorldLocation;

                if (Horizontal)
                {
                    // The count editor plus a gap come before the slices along the main axis and
                    // are subtracted before dividing.
                    var ConfigSize = FCountEditor.Width + Gap;

                    var sliceWidth = (Body.Size.Width - ConfigSize) / Math.Max(FEditors.Count, 1);

                    float cellPos = pos.X - (Body.GlobalBounds.Left + ConfigSize);

                    // Example: body width 250, count editor 40, gap 10 gives config 50. With 5
                    // editors each slice is 40 wide, and a pointer 135 from the left gives cellPos
                    // 85 and slice 2. The result is capped at the last editor; negative values are
                    // clamped during layout.
                    FMouseSlice = Math.Min(FEditors.Count - 1, (int)(cellPos / sliceWidth));
                }
                else
                {
                    var ConfigSize = FCountEditor.Height + Gap;

                    var sliceHeight = (Body.Size.Height - ConfigSize) / Math.Max(FEditors.Count, 1);

                    float cellPos = pos.Y - (Body.GlobalBounds.Top + ConfigSize);

                    FMouseSlice = Math.Min(FEditors.Count - 1, (int)(cellPos / sliceHeight));
                }

                // Redraws right away so the minus button follows the hovered slice.
                Invalidate();
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        public override void OnMouseWheel(VMouseEventArgs arg)
        {
            // Scrolling up (positive delta) moves toward the start of the collection; holding Ctrl
            // moves three entries per notch.
            var step = arg.WheelDelta > 0 ? -1 : 1;
            if (arg.CtrlKey)
                step *= 3;
            VisibleEditorOffset += step;
        }

        void PlusButton_Clicked(object sender, VMouseEventArgs e)
        {
            // Both plus buttons share this handler; the sender decides the insert direction.
            if (e.Button == VMouseButtons.Left)
            {
                if (sender == FPlusAboveButton)
                    InsertEntries(FAddCountEditor.Value, true);
                else
                    InsertEntries(FAddCountEditor.Value, false);
            }
        }

        void InsertEntries(int count, bool insertAbove)
        {
            // Above inserts at the hovered slice, below inserts one after it. Adding the window
            // offset gives the collection index, which is clamped to [0, Count].
            var offset = insertAbove ? FMouseSlice : (FMouseSlice + 1);
            var i = Math.Max(0, Math.Min(Value.Count(), offset + ActualVisibleEditorOffset));

            // With no elements to copy, the new collection holds count default values.
            if (Value == null || Value.IsEmpty())
            {
                var templates = EnumerableEx.Repeat(GetDefaultValue(), count);
                var v = CollectionCloner.ToCollection(templates);
                if (SetValue(v))
                    OnValueChanged(true);
            }
            else
            {
                var vals = Value.ToArray();
                // Both directions copy the hovered element: vals[i] when inserting above, vals[i -
                // 1] when inserting below. Example: offset 4, slice 1, below gives i = 6, so count
                // copies of vals[5] go right after it.
                var templates = EnumerableEx.Repeat(insertAbove ? vals[i] : vals[i - 1], count);
                var v = CollectionCloner.ToCollection(Value.Take(i).Concat(templates).Concat(Value.Skip(i)));
                // The change is raised only when SetValue returns true.
                if (SetValue(v))
                    OnValueChanged(true);
            }
        }

        void MinusButton_Clicked(object sender, VMouseEventArgs e)
        {
            if (e.Button == VMouseButtons.Left)
            {
                // Element index of the hovered slice; the check below ignores it when it lies past
                // the end.
                var i = FMouseSlice + ActualVisibleEditorOffset;
                if (Value.Count() > i)
                {
                    var value = CollectionCloner.ToCollection(Value.Take(i).Concat(Value.Skip(i + 1)));
                    if (SetValue(value))
                        OnValueChanged(true);
                }
            }
        }

        void CountEditor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var count = (int)e.Value;
            // Shrinking keeps the first count elements. Growing repeats the last element, or the
            // default value when the collection is empty. Example: [a, b] set to 4 gives [a, b, b,
            // b]. An unchanged count takes the growing branch with zero repeats.
            if (count < Value.Count())
            {
                var value = CollectionCloner.ToCollection(Value.Take(count));
                if (SetValue(value))
                    OnValueChanged(e.AddToHistory, sender);
            }
            else
            {
                var lastValue = (Value.Any() ? Value.Last() : GetDefaultValue());
                var value = CollectionCloner.ToCollection(Value.Concat(EnumerableEx.Repeat(lastValue, count - Value.Count())));
                if (SetValue(value))
                    OnValueChanged(e.AddToHistory, sender);
            }
        }

        protected override void ValueUpdated()
        {
            base.ValueUpdated();
            // Shows the base editor's ComponentCount in the count editor; this is skipped while
            // Value is null.
            if (Value != null)
                FCountEditor.Value = ComponentCount;

            // make sure all index lables are in front!
            foreach (var entryIndex in FEntryIndices)
                entryIndex.MoveToFront();
        }

        /// <summary>
        /// Walks the base-type chain up to object and compares each open generic definition with
        /// generic. Example: typeof(List&lt;&gt;) against List&lt;int&gt; returns true. Interfaces
        /// are not checked.
        /// </summary>
        static public bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                    return true;
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            var pinStyle = Styles.Instance.Catalog(".node.iobox");

            FEditorsBG.Style = Styles.Instance.Catalog(".pinbar");
            var fontStyle = Styles.Instance.Catalog(".font");
            FPlusAboveButton.Style = pinStyle;
            FPlusAboveButton.FontStyle = fontStyle;
            FPlusBelowButton.Style = pinStyle;
            FPlusBelowButton.FontStyle = fontStyle;
            FAddCountEditor.Style = pinStyle;
            FAddCountEditor.FontStyle = fontStyle;
            FMinusButton.Style = pinStyle;
            FMinusButton.FontStyle = fontStyle;
            FCountEditor.Style = pinStyle;
            FCountEditor.FontStyle = fontStyle;
            FNullLabel.FontStyle = Styles.Instance.Catalog(".font.null-font");

            if (ShowEntryIndex)
            {
                // Index labels are created only when their number differs from the number of
                // editors. Each label is added to its editor's parent body so it moves with that
                // editor; the captions are set during layout.
                if (FEntryIndices.Count != FEditors.Count)
                {
                    ClearEntryIndices();
                    for (int i = 0; i < FEditors.Count; i++)
                    {
                        var eIndex = CanvasEditor.CreateText(i.ToString());
                        eIndex.Anchor = Anchor.TopLeft;
                        FEditors[i].Body.Parent.Add(eIndex);
                        FEntryIndices.Add(eIndex);
                    }
                }

                foreach (var eIndex in FEntryIndices)
                {
                    eIndex.Style = Styles.Instance.Catalog(".type-font");
                }
            }
            else
            {
                ClearEntryIndices();
            }

            FScrollBar.Style = Styles.Instance.Catalog(".iobox-on.iobox-scroll");
        }

        void ClearEntryIndices()
        {
            // Detaches every label from its parent before clearing the list, so none stays drawn.
            for (int i = 0; i < FEntryIndices.Count; i++)
                FEntryIndices[i].Parent.Remove(FEntryIndices[i]);
            FEntryIndices.Clear();
        }

        /// <summary>
        /// A scroll bar appears only when the collection holds more elements than fit in the
        /// window.
        /// </summary>
        bool ScrollBarVisible => FScrollBar != null && (Value?.Count() ?? 0) > FMaxVisibleEntries;

        /// <summary>
        /// Space taken by the count editor and one gap along the main axis, before the first entry.
        /// </summary>
        float ContentOffset
            => Horizontal ? (FCountEditor.Width + Gap) : (FCountEditor.Height + Gap);

        SizeF EntryIndexExtent
        {
            get
            {
                if (!FEntryIndices.Any())
                    return SizeF.Empty;
                var fontPaint = FEntryIndices[0].Style.Fill;
                // Width comes from the widest index text, which is Count - 1 (for example "119"
                // for 120 elements), plus 2; height comes from the font metrics' XMax.
                return new SizeF(fontPaint.MeasureText((Value?.Count() - 1 ?? 0).ToString()) + 2, FEntryIndices[0].Style.Fill.FontMetrics.XMax);
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            float entryIndexWidth = 0;
            float entryIndexMarginY = 0;
            if (ShowEntryIndex)
            {
                entryIndexWidth = EntryIndexExtent.Width;
                entryIndexMarginY = EntryIndexExtent.Height;
                // update index texts
                for (int i = 0; i < FEntryIndices.Count; i++)
                {
                    var eText = FEntryIndices[i];
                    // Labels show collection indices rather than window positions, so they change
                    // as the window scrolls.
                    var sliceIndex = ActualVisibleEditorOffset + i;
                    eText.Caption = sliceIndex.ToString();
                    FEntryIndices[i].Position = new PointF(1f, 0);
                }
            }

            FEditorsBG.Size = new SizeF(Width, Height);

            if (Horizontal)
            {
                // layout from left to right
                if (FCountEditor.Visible)
                    FCountEditor.Position = new PointF((float)Gap, 0);
                if (FOneForAllEditor?.Visible ?? false)
                    FOneForAllEditor.Position = new PointF(-FOneForAllEditor.Size.Width - VC.LabelOffset, FCountEditor.Position.Y - FOneForAllEditor.Size.Height - VC.LabelOffset);

                var offset = ContentOffset;
                var willWidth = Size.Width - offset;
                // Space left after the count editor, minus one gap per editor plus one, shared
                // equally. Example: width 350 and offset 50 give 300; with 5 editors and gap 10,
                // (300 - 60) / 5 = 48 per entry.
                var entryWidth = (willWidth - Gap * (FEditors.Count + 1)) / Math.Max(FEditors.Count, 1);
                var entryHeight = Size.Height - (ScrollBarVisible ? VC.ScrollbarWidth : 0) - entryIndexMarginY;

                var x = offset + Gap;
                foreach (var editor in FEditors)
                {
                    editor.Body.Parent.Position = new PointF(x, 0);
                    editor.Position = new PointF(0, entryIndexMarginY);
                    // An editor never gets less than its minimum width, and x advances by the
                    // width actually used, so a wide editor pushes the following ones along.
                    var ew = Math.Max(entryWidth, editor.MinimumSize.Width);
                    x += Gap + ew;
                    editor.ManualSize = new SizeF(ew, entryHeight);
                }

                if (ScrollBarVisible)
                {
                    FScrollBar.Visible = true;
                    var count = Value.Count();
                    // Slider length is proportional to the visible share. Example: 300 px, max 5,
                    // 20 elements gives 75 px; the slider never goes below 30 px.
                    var sliderWidth = willWidth * Math.Min(FMaxVisibleEntries, count) / count;
                    sliderWidth = Math.Max(30, sliderWidth);
                    FScrollBar.Size = new SizeF(sliderWidth, VC.ScrollbarWidth);
                    // Fraction of the maximum offset, from 0 to 1. Example: offset 15 with 20
                    // elements and max 5 gives 15 / 15 = 1, which puts the slider at the end.
                    var sliderPos = (float)ActualVisibleEditorOffset / (count - FMaxVisibleEntries);
                    FScrollRange = willWidth + entryWidth - sliderWidth;
                    var valueRange = FScrollRange - entryWidth;
                    FScrollBar.Position = new PointF(offset + (sliderPos * valueRange), Height - VC.ScrollbarWidth);
                    FScrollBar.MoveToFront();
                }
                else
                    FScrollBar.Visible = false;

                if (FConfigure)
                {
                    // Button size is half the entry width, and the width used is capped at 80.
                    var sliceDiameter = Math.Min(entryWidth, 80) / 2;
                    FPlusAboveButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);
                    FPlusBelowButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);
                    FAddCountEditor.ManualSize = new SizeF(FAddCountEditor.MinimumSize.Height, sliceDiameter);
                    // Keeps the hovered slice on an existing editor after elements are removed or
                    // the window changes. With no editors this gives 0, and the minus button is
                    // hidden.
                    FMouseSlice = Math.Max(Math.Min(FMouseSlice, FEditors.Count - 1), 0);
                    FMinusButton.Visible = FEditors.Any();
                    FMinusButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);

                    // Negative y stacks minus button, add-count editor and plus buttons above the
                    // entries.
                    var counterPos = -FMinusButton.Size.Height - VC.LabelOffset - FAddCountEditor.Height - FPlusAboveButton.Height - VC.LabelOffset;
                    if (FMinusButton.Visible)
                        FMinusButton.Position = new PointF(FEditors[FMouseSlice].Body.Parent.Position.X + entryWidth / 2 - FMinusButton.Width / 2, counterPos);
                    else
                        FMinusButton.Position = new PointF(offset + willWidth / 2 - FMinusButton.Height / 2, counterPos);

                    // Positions here are relative to the parent chain set up in the constructor.
                    FAddCountEditor.Position = new PointF(FMinusButton.Size.Width / 2 - FAddCountEditor.Size.Width / 2, FMinusButton.Size.Height + VC.LabelOffset);
                    FPlusAboveButton.Position = new PointF(-FPlusAboveButton.Width / 2, FAddCountEditor.Position.Y + FAddCountEditor.Height);
                    FPlusBelowButton.Position = new PointF(FPlusAboveButton.Width, 0);
                }

            }
            else
            {
                // layout from top to bottom
                if (FCountEditor.Visible)
                    FCountEditor.Position = new PointF(0, (float)Gap);
                if (FOneForAllEditor?.Visible ?? false)
                    FOneForAllEditor.Position = new PointF(FCountEditor.Position.X - FOneForAllEditor.Size.Width - VC.LabelOffset, -FOneForAllEditor.Size.Height - VC.LabelOffset);

                var offset = ContentOffset;
                var willHeigth = Size.Height - offset;
                // Same split as the horizontal layout, applied to the height and one pixel
                // smaller.
                var entryHeight = (willHeigth - Gap * (FEditors.Count + 1)) / Math.Max(FEditors.Count, 1) - 1;
                var entryWidth = Size.Width - (ScrollBarVisible ? VC.ScrollbarWidth : 0) - entryIndexWidth - 1;

                var y = offset + Gap;
                foreach (var editor in FEditors)
                {
                    editor.Body.Parent.Position = new PointF(0, y);
                    editor.Position = new PointF(entryIndexWidth, 0);
                    var eh = Math.Max(entryHeight, editor.MinimumSize.Height);
                    y += Gap + eh;
                    editor.ManualSize = new SizeF(entryWidth, eh);
                }

                if (ScrollBarVisible)
                {
                    FScrollBar.Visible = true;
                    var count = Value.Count();
                    // Vertical slider length follows the same proportion as the horizontal case,
                    // with the same 30 px minimum.
                    var sliderHeight = willHeigth * Math.Min(FMaxVisibleEntries, count) / count;
                    sliderHeight = Math.Max(30, sliderHeight);
                    FScrollBar.Size = new SizeF(VC.ScrollbarWidth, sliderHeight);
                    var sliderPos = (float)ActualVisibleEditorOffset / (count - FMaxVisibleEntries);
                    FScrollRange = willHeigth + entryHeight - sliderHeight;
                    var valueRange = FScrollRange - entryHeight;
                    FScrollBar.Position = new PointF(Width - VC.ScrollbarWidth, offset + sliderPos * valueRange);
                    FScrollBar.MoveToFront();
                }
                else
                    FScrollBar.Visible = false;



                if (FConfigure)
                {
                    // Half the entry height, with the height capped at 80.
                    var sliceDiameter = Math.Min(80, entryHeight) / 2;
                    FPlusAboveButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);
                    FPlusBelowButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);
                    FAddCountEditor.ManualSize = new SizeF(FAddCountEditor.MinimumSize.Width, sliceDiameter);
                    FMouseSlice = Math.Max(Math.Min(FMouseSlice, FEditors.Count - 1), 0);
                    FMinusButton.Visible = FEditors.Any();
                    FMinusButton.ManualSize = new SizeF(sliceDiameter, sliceDiameter);

                    // Negative x stacks the configure cluster to the left of the entries.
                    var counterPos = -FMinusButton.Size.Width - VC.LabelOffset - FAddCountEditor.Width - FPlusAboveButton.Width - VC.LabelOffset;
                    if (FMinusButton.Visible)
                        FMinusButton.Position = new PointF(counterPos, FEditors[FMouseSlice].Body.Parent.Position.Y + entryHeight / 2 - FMinusButton.Height / 2);
                    else
                        FMinusButton.Position = new PointF(counterPos, offset + willHeigth / 2 - FMinusButton.Height / 2);

                    FAddCountEditor.Position = new PointF(FMinusButton.Size.Width + VC.LabelOffset, 0);
                    FPlusAboveButton.Position = new PointF(FAddCountEditor.Position.X + FAddCountEditor.Width, -FPlusAboveButton.Height / 2);
                    FPlusBelowButton.Position = new PointF(0, FPlusAboveButton.Height);
                }
            }

            // Exactly one of the count editor and the null label is visible.
            FCountEditor.Visible = Value != null;
            FNullLabel.Visible = !FCountEditor.Visible;

            // The clipping indicator sits at the bottom-right corner of the bounds.
            FClippingIndicator.Position = new PointF(Bounds.Width, Bounds.Height);
            FClippingIndicator.Visible = HasClippedCaption;
        }

        public override SizeF MinimumSize
        {
            // Adds up minimum sizes along the main axis with gaps for n + 2, and takes the largest
            // across it. Scroll bar, count editor and index labels are then added. Example,
            // horizontal: 3 editors of width 40, gap 10, count editor 40 gives 120 + 50 + 40 + 10
            // = 220.
            get
            {
                SizeF minSize;

                if (Horizontal)
                {
                    if (FEditors.Count > 0)
                    {
                        minSize = new SizeF(FEditors.Sum(e => e.MinimumSize.Width) + Gap * (FEditors.Count + 2), FEditors.Max(e => e.MinimumSize.Height));
                        if (ScrollBarVisible)
                            minSize = new SizeF(minSize.Width, minSize.Height + VC.ScrollbarWidth);
                    }
                    else
                        minSize = new SizeF(FNullLabel.MinimumSize.Width + 2 * Gap, FCountEditor?.Height ?? 0);
                    if (FCountEditor != null)
                        minSize = new SizeF(minSize.Width + FCountEditor.Width + Gap, minSize.Height);
                    if (ShowEntryIndex)
                        minSize = new SizeF(minSize.Width, minSize.Height + EntryIndexExtent.Height);
                }
                else
                {
                    if (FEditors.Count > 0)
                    {
                        minSize = new SizeF(FEditors.Max(e => e.MinimumSize.Width), FEditors.Sum(e => e.MinimumSize.Height) + Gap * (FEditors.Count + 2));
                        if (ScrollBarVisible)
                            minSize = new SizeF(minSize.Width + VC.ScrollbarWidth, minSize.Height);
                    }
                    else
                        minSize = new SizeF(FNullLabel.MinimumSize.Width, (FCountEditor?.Height ?? 0) + 2 * Gap);
                    if (FCountEditor != null)
                        minSize = new SizeF(minSize.Width, minSize.Height + FCountEditor.Height + Gap);
                    if (ShowEntryIndex)
                        minSize = new SizeF(minSize.Width + EntryIndexExtent.Width, minSize.Height);
                }
                return minSize;
            }
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // The configure widgets extend outside the body, so their bounds are merged in. This
            // keeps hovering over them counted as being on the editor.
            var pickArea = pickData.NormalPickAreaW;
            var cBounds = FEditorsBG.GlobalBounds;
            if (FMinusButton.Visible)
                cBounds = RectangleF.Union(cBounds, FMinusButton.GlobalBounds);
            if (FPlusAboveButton.Visible)
                cBounds = RectangleF.Union(cBounds, FPlusAboveButton.GlobalBounds);
            if (FPlusBelowButton.Visible)
                cBounds = RectangleF.Union(cBounds, FPlusBelowButton.GlobalBounds);
            if (FAddCountEditor.Visible)
                cBounds = RectangleF.Union(cBounds, FAddCountEditor.GlobalBounds);
            if (FOneForAllEditor != null)
                cBounds = RectangleF.Union(cBounds, FOneForAllEditor.GlobalBounds);
            cBounds = RectangleF.Union(cBounds, FCountEditor.GlobalBounds);
            return cBounds.IntersectsWith(pickArea);
        }

        bool IntersectsWithScrollBar(PointF worldPos)
        {
            if (ScrollBarVisible)
            {
                RectangleF scrollbarBounds = default;
                // A strip along the bottom (horizontal) or right (vertical) edge, starting after
                // the count editor area.
                if (Horizontal)
                    scrollbarBounds = new RectangleF(GlobalBounds.X + ContentOffset, GlobalBounds.Y + Height - VC.ScrollbarWidth, Width, VC.ScrollbarWidth);
                else
                    scrollbarBounds = new RectangleF(GlobalBounds.X + Width - VC.ScrollbarWidth, GlobalBounds.Y + ContentOffset, VC.ScrollbarWidth, Height);
                return scrollbarBounds.Contains(worldPos);
            }
            return false;
        }

        public override IMouseEventHandler GetHandlerForPosition(VMouseEventArgs args)
        {
            // Outside the scroll bar strip this editor supplies no position handler.
            if (IntersectsWithScrollBar(args.WorldLocation))
                return GetScrollbarHandler();
            return null;
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            IMouseEventHandler handler = base.GetInputHandler(args);
            // When the base editor marks the event handled, no handler is returned.
            if (args.Handled)
                return null;
            return handler;
        }

        IMouseEventHandler GetScrollbarHandler()
        {
            // Captures the start coordinate and offset once per drag. Each move converts pointer
            // travel into entries: distance / FScrollRange / zoom × (count - max). Example: range
            // 200, zoom 1, 25 elements, max 5; dragging 50 px down gives -5, so the offset grows
            // by 5.
            return Handler.OnDragStart((dragStart, move, dx, dy) =>
            {
                FInitialDown = Horizontal ? dragStart.X : dragStart.Y;
                FInitialScrollOffset = VisibleEditorOffset;
                return Handler.Drag((drag, dragDelta) =>
                {
                    // mapping back scrollbar position to scrollbar value
                    var count = Value.Count();
                    int lengthen = (int)((FInitialDown - (Horizontal ? drag.X : drag.Y)) / FScrollRange / CanvasEditor.ZoomFactor * (count - FMaxVisibleEntries));
                    VisibleEditorOffset = FInitialScrollOffset - lengthen;
                    CanvasView.RequestUpdateSceneAndDraw();
                });
            });
        }

        protected override void HandleOneForAllValueChanged(object sender, ValueChangedEventArgs args)
        {
            // The FInUpdate guard stops reentry, since resetting FOneForAllEditor.Value below
            // could raise this handler again.
            if (FInUpdate)
                return;
            FInUpdate = true;
            try
            {
                // Every element takes the single value, and the element count stays the same.
                var values = Enumerable.Repeat((TElement)args.Value, Value.Count());
                var value = CollectionCloner.ToCollection(values);
                // A history commit is raised even when SetValue reports no change.
                if (SetValue(value) || args.AddToHistory)
                    OnValueChanged(args.AddToHistory, sender);
                if (args.AddToHistory)
                    FOneForAllEditor.Value = GetDefaultValue();
            }
            finally
            {
                FInUpdate = false;
            }
        }

        /// <summary>
        /// For char the default element is a space; every other type takes its default from the
        /// session.
        /// </summary>
        private TElement GetDefaultValue() => typeof(TElement) == typeof(char) ? (TElement)Convert.ChangeType(' ', typeof(char)) : CanvasView.Session.GetDefaultValue<TElement>();
    }
}
