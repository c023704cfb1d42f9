/*
 * Shows an enum value either as a label that opens a scrolling drop-down of its entries, or as a
 * horizontal or vertical row of clickable entry labels. The abstract base keeps one label per
 * entry in FEntries and lays them out in DoUpdateShapeAndStructure according to SelectionMode. It
 * also routes mouse input: a click opens the drop-down, a click on an entry calls SetEnum and
 * reports the change, and scroll-bar drags or wheel steps move FScrollOffset through Scroll.
 * Subclasses fill FEntries in EnumToLabels and decide which entry is selected. The dynamic-enum
 * subclass rebuilds its labels each time the enum definition reports a change, and keeps extra
 * labels, styled as errors, for values the definition does not accept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.Collections;
using VL.Lib.IO;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Subclasses put a Tag on every label in FEntries, and IsSelectedEntry and SetEnum get that
    /// Tag back, so the Tag is what identifies an entry.
    /// </summary>
    public abstract class EnumBaseEditor<T> : SingleValueEditor<T>
    {
        /// <summary>
        /// At most 15 entries are shown at once in the drop-down; with more, a scroll bar appears
        /// and FScrollOffset picks the first one shown.
        /// </summary>
        private const int CMaxEntryCount = 15;
        /// <summary>
        /// Index of the first entry shown in the drop-down; Scroll clamps it to the range 0 to
        /// Count minus 15.
        /// </summary>
        private int FScrollOffset;
        /// <summary>
        /// Captured at drag start with FInitialDownY, so every drag step computes the offset from
        /// the start position rather than adding up truncated steps.
        /// </summary>
        private int FInitialScrollOffset;
        /// <summary>
        /// Distance the scroll bar can travel, set during layout and used to turn drag distance
        /// into a number of entries.
        /// </summary>
        private float FScrollRange;
        private float FInitialDownY;
        /// <summary>
        /// One label per choice, in display order.
        /// </summary>
        protected List<LabelView> FEntries = new List<LabelView>();

        private SelectionModeEnum FSelectionMode;
        [Property(Default = SelectionModeEnum.DropDown)]
        public SelectionModeEnum SelectionMode 
        {
            get => FSelectionMode;
            set
            {
                // Only a real change re-lays out the editor.
                if (value != FSelectionMode)
                {
                    FSelectionMode = value;
                    Invalidate(false);
                }
            }
        }

        private bool FIsDropDownVisible;
        protected bool IsDropDownVisible 
        {
            get => FIsDropDownVisible;
            set
            {
                if (value != FIsDropDownVisible)
                {
                    FIsDropDownVisible = value;
                    // Hiding the tooltip on every open or close keeps it from overlapping the
                    // list.
                    CanvasView.Tooltip.Hide();
                    Invalidate(false);
                }
            }
        }
        public EnumBaseEditor(CanvasView canvasView, View parentView, Type type, object value)
            : base(canvasView, parentView, type, value, UserInputPurpose.Complex, false)
        {
            // The arrow and the scroll bar are added to Body before EnumToLabels adds the entry
            // labels.
            FArrow = CanvasEditor.CreatePolygon();
            // The arrow's width is the layout unit: entries are indented by twice this width, and
            // the scroll bar is exactly this wide.
            FArrow.AssignTriangle(new RectangleF(3f, 3f, 10f, 10f), TriangleDirection.DOWN);
            FArrow.Style = Styles.Catalog(".constant-fg");
            Body.Add(FArrow);
            FScrollBar = CanvasEditor.CreateRectangle();
            Body.Add(FScrollBar);
            EnumToLabels(canvasView);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            SetEntriesTextStyle();
            foreach (var e in FEntries)
            {
                // The selected entry gets the foreground colour as its background, which inverts
                // it against the other entries.
                if (IsSelectedEntry(e.Tag))
                    e.BackgroundStyle = Styles.Catalog(".constant-fg");
                else
                    e.BackgroundStyle = Styles.Catalog(".constant");
            }
            FScrollBar.Style = Styles.Catalog(".constant-fg");
        }

        private bool ScrollBarVisible()
        {
            // The scroll bar appears only while the drop-down is open and there are more than 15
            // entries.
            return this.IsDropDownVisible && FEntries.Count > CMaxEntryCount;
        }

        private int SelectedIndex()
        {
            for (int i = 0; i < FEntries.Count(); i++)
                if (IsSelectedEntry(FEntries[i].Tag))
                    return i;
            // Returns -1 when no entry matches; when the drop-down opens this becomes the scroll
            // offset, and Scroll clamps it to 0.
            return -1;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();
            var width = this.MinimumSize.Width;
            var entryHeight = this.MinimumSize.Height;
            switch (SelectionMode)
            {
                case SelectionModeEnum.DropDown:
                    ShowValue = true;
                    if (this.IsDropDownVisible)
                    {
                        foreach (var e in FEntries)
                            e.Visible = false;
                        // The list starts one entry height down, so the value label stays visible
                        // above it.
                        var yOffset = entryHeight;
                        // Every entry was hidden just above; only the window of up to 15 entries
                        // that starts at FScrollOffset is made visible again.
                        foreach (var e in FEntries.Skip(FScrollOffset).Take(CMaxEntryCount))
                        {
                            e.Visible = true;
                            var xOffset = FArrow.Size.Width * 2;
                            e.Position = new PointF(xOffset, yOffset);
                            e.ManualSize = new SizeF(width - xOffset, 0);
                            yOffset += e.MinimumSize.Height;
                            e.UpdateScene();
                        }
                        FScrollBar.Visible = ScrollBarVisible();
                        if (FScrollBar.Visible)
                        {
                            // With 30 entries of height 20 and entryHeight 20, yOffset is 20 +
                            // 15·20 = 320, so barSize = 320·15/30 = 160.
                            var barSize = (yOffset * CMaxEntryCount / FEntries.Count());
                            FScrollBar.Size = new SizeF(FArrow.Size.Width, barSize);
                            // This is 0 at the top and 1 when the offset reaches Count minus 15;
                            // for example, offset 15 out of 30 entries gives 1.
                            float scrollPosRelative = (float)FScrollOffset / (float)(FEntries.Count() - CMaxEntryCount);
                            // Continuing the example, FScrollRange = 320 − 160 = 160 and posY =
                            // 140, and the bar sits to the right of the entries.
                            FScrollRange = (yOffset - barSize);
                            float posY = FScrollRange - entryHeight;
                            FScrollBar.Position = new PointF(width, FValueLabel.Size.Height + scrollPosRelative * posY);
                        }
                    }
                    else
                    {
                        // Hide entries
                        foreach (var e in FEntries)
                            e.Visible = false;
                        FScrollBar.Visible = false;
                    }

                    break;
                // The value label is hidden, and each entry follows the previous one left to right
                // at its own minimum width and the common entry height.
                case SelectionModeEnum.HorizontalList:
                    ShowValue = false;
                    float xOffsetHorizontal = 0;
                    foreach (var e in FEntries)
                    {
                        e.Visible = true;
                        e.Position = new PointF(xOffsetHorizontal, 0);
                        e.ManualSize = new SizeF(0, entryHeight);
                        xOffsetHorizontal += e.MinimumSize.Width;
                        e.UpdateScene();
                    }
                    break;
                // Entries are stacked top to bottom, each as wide as the editor.
                case SelectionModeEnum.VerticalList:
                    ShowValue = false;
                    float yOffsetVertical = 0;
                    foreach (var e in FEntries)
                    {
                        e.Visible = true;
                        e.Position = new PointF(0, yOffsetVertical);
                        e.ManualSize = new SizeF(width, 0);
                        yOffsetVertical += e.MinimumSize.Height;
                        e.UpdateScene();
                    }
                    break;
            }
        }

        private IPolygon FArrow;
        private IRectangle FScrollBar;

        public override bool Visible
        {
            // Even when the editor becomes visible, the scroll bar stays hidden unless the
            // drop-down is open with more than 15 entries.
            set
            {
                base.Visible = value;
                FArrow.Visible = value;
                FScrollBar.Visible = ScrollBarVisible();
            }
        }
        /// <summary>
        /// The editor reports itself busy for as long as the drop-down is open.
        /// </summary>
        public override bool IsBusy => this.IsDropDownVisible;

        protected abstract void EnumToLabels(CanvasView canvasView);
        protected abstract bool IsSelectedEntry(object entry);
        protected abstract void SetEnum(object newEnum);
        
        /// <summary>
        /// Hidden labels, such as the entries of a closed drop-down, are left out of Views.
        /// </summary>
        public override IEnumerable<View> Views => base.Views.Concat(FEntries.Where(e => e.Visible).Select(e => (View)e));

        protected abstract void SetNextEnum();

        protected abstract void SetPrevEnum();

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled || !Enabled)
                return null;
            // The right button always opens the list; the left button opens it only when not
            // InPatch. In the list modes, this hands out the default handler so that the click
            // selects an entry.
            bool OpenList = args.Button == System.Windows.Forms.MouseButtons.Right;
            
            if (!InPatch) //Open list if left click and not in preview mode
                OpenList |= args.Button == System.Windows.Forms.MouseButtons.Left;

            if (OpenList)
            {
                if (SelectionMode == SelectionModeEnum.DropDown)
                {
                    // A second opening click on an open drop-down closes it without selecting
                    // anything.
                    if (this.IsDropDownVisible)
                    {
                        HideDropDown();
                    }
                    else
                    {
                        var pointerLocationCanvasView = ToScreenSpace(args.Location);
                        // The drop-down opens when the click completes, and the default handler
                        // then takes the following gestures.
                        return Handler.ContinueWith(Handler.OnClick(click =>
                        {
                            this.IsDropDownVisible = true;
                            // The selected entry is scrolled to the top of the window; Scroll
                            // clamps the offset for small lists or when nothing is selected.
                            FScrollOffset = SelectedIndex();
                            Scroll();
                            // Keeps the value as it was at the moment of opening.
                            FOriginalValue = this.Value;

                            this.Invalidate(false);
                            CanvasView.RequestUpdateSceneAndDraw();
                            return null;
                        }), GetDefaultHandler(args));
                    }
                }
                else
                    return GetDefaultHandler(args);
            }
            return null;
        }

        /// <summary>
        /// A click on an entry selects it, while a click anywhere else discards, and either one
        /// closes the list. A double press closes and discards. A drag that starts on the scroll
        /// bar scrolls, and any other drag discards and closes. Each wheel step moves the window by
        /// one entry.
        /// </summary>
        private IMouseEventHandler GetDefaultHandler(VMouseEventArgs args)
        {
            return Handler.InParallelWith(
               Handler.InParallelWith(
                   Handler.OnClick(click =>
                   {
                       // The hit test uses a 1×1 rectangle at the click point, in view or world
                       // coordinates as IsInViewSpace says; the first entry hit wins.
                       var clickPoint = this.IsInViewSpace ? click.Location : click.WorldLocation;
                       var entry = FEntries.FirstOrDefault(x => x.IntersectsWith(new RectangleF(clickPoint, new SizeF(1f, 1f)), PickyReason.Any));
                       if (entry != null)
                       {
                           SetEnum(entry.Tag);
                           OnValueChanged(takeValueForEditMode: true, hasDiscarted: false);
                       }
                       else
                           this.OnValueDiscarded();
                       HideDropDown();
                       return null;
                   }), Handler.OnDown(down =>
                   {
                       if (down.Clicks == 2)
                       {
                           HideDropDown();
                           OnValueDiscarded();
                       }
                       return null;
                   })
               ), Handler.InSyncWith(
                   Handler.OnDragStart(dragStart =>
                   {
                       FInitialDownY = dragStart.Y;
                       FInitialScrollOffset = this.FScrollOffset;
                       // A drag counts as scrolling only if it starts within the general pick area
                       // around the scroll bar.
                       if (!FScrollBar.IntersectsWith(DrawingExtensions.GetRectangleForCenterAndSize(dragStart.WorldLocation, CanvasView.CGeneralPickAreaForConnectablesAndLinks)))
                       {
                           OnValueDiscarded();
                           HideDropDown();
                           return null;
                       }
                       return Handler.ContinueWith(
                           Handler.Drag((drag, dragDelta) =>
                           {
                               // Moving down makes this negative, so the offset grows. With
                               // FScrollRange 160, zoom 1 and 30 entries, dragging down 80 gives
                               // −80/160·15 = −7.5, truncated to −7, and the offset rises by 7.
                               int scrollOffset = (int)((FInitialDownY - drag.Y) / FScrollRange / CanvasEditor.ZoomFactor * (FEntries.Count() - CMaxEntryCount));
                               FScrollOffset = FInitialScrollOffset - scrollOffset;
                               Scroll();
                           }), arg => GetDefaultHandler(arg));
                   }),
                   Handler.OnWheel((wheel) =>
                   {
                       // A positive wheel delta scrolls one entry toward the start; any other
                       // delta scrolls one entry toward the end.
                       int direction = wheel.WheelDelta > 0 ? -1 : 1;
                       FScrollOffset = FScrollOffset + direction;
                       Scroll();
                       return GetDefaultHandler(args);
                   })
               )
            );
        }

        private void HideDropDown()
        {
            this.IsDropDownVisible = false;
            this.Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        private void Scroll()
        {
            // With 10 entries the upper bound is −5 and the offset becomes 0; with 30 entries the
            // offset stays within 0 to 15.
            FScrollOffset = Math.Max(0, Math.Min(FScrollOffset, FEntries.Count - CMaxEntryCount));
            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        private bool IntersectsWithBox(PointF point)
        {
            return base.IntersectsWith(point.GetOnePixelRectangleForCenter(), PickyReason.Any);
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // While the drop-down is open, hits on its entries and on a visible scroll bar count
            // as hits on this editor, so clicks on the list reach its handler.
            return (base.IntersectsWith(worldRect, reason)
                    || (IsDropDownVisible && (FEntries.Any(e => e.IntersectsWith(worldRect, reason))
                    || (ScrollBarVisible() && FScrollBar.IntersectsWith(worldRect)))));
        }

        protected override bool IntersectsWithChildren(RectangleF worldRect)
        {
            // Entry labels are not picked as children; the override above already tests them.
            return false;
        }

        public override SizeF MinimumSize
        {
            get
            {
                // Styles are applied first, so entry widths are measured with the current font.
                SetEntriesTextStyle();
                float entryHeight = base.MinimumSize.Height;
                switch (SelectionMode)
                {
                    case SelectionModeEnum.DropDown:
                        // Takes the widest entry, with a floor of 40; with no entries, Max over
                        // the nullable values gives null and the width falls back to 40.
                        float maxWidth = Math.Max(40, FEntries.Max(x => (float?)x.MinimumSize.Width) ?? 40);
                        // A null FArrow makes totalWidth null, so the width becomes 0 and then the
                        // base minimum.
                        var totalWidth = maxWidth + FArrow?.Size.Width * 2;
                        var size = new SizeF(totalWidth ?? 0, entryHeight);
                        return new SizeF(Math.Max(size.Width, base.MinimumSize.Width), Math.Max(size.Height, base.MinimumSize.Height));
                    case SelectionModeEnum.HorizontalList:
                        // The row needs the sum of all entry widths, and at least 40.
                        return new SizeF(Math.Max(40, FEntries.Sum(x => x.MinimumSize.Width)), entryHeight);
                    case SelectionModeEnum.VerticalList:
                        // The column needs one row per entry, and at least one row even when there
                        // are no entries.
                        return new SizeF(Math.Max(40, FEntries.Max(x => (float?)x.MinimumSize.Width) ?? 40), Math.Max(FEntries.Count* entryHeight, entryHeight));
                    default:
                        return new SizeF(40, entryHeight);
                }
            }
        }

        /// <summary>
        /// By default, entries take the value label's style; subclasses can override this.
        /// </summary>
        protected virtual void SetEntriesTextStyle()
        {
            foreach (var e in FEntries)
            {
                e.TextStyle = FValueLabel.Style;
            }
        }
    }

    /// <summary>
    /// Entries come from the Definition of the IDynamicEnum value, and the tags are plain strings.
    /// </summary>
    public class EnumDynamicEditor: EnumBaseEditor<IDynamicEnum>
    {
        /// <summary>
        /// ObserveOn moves definition changes to the canvas UI context before the labels are
        /// rebuilt; the subscription is disposed in Dispose.
        /// </summary>
        private readonly IDisposable FEnumChangedSubscription;
        /// <summary>
        /// Values that the definition rejected; each one keeps an extra label until the definition
        /// accepts it again.
        /// </summary>
        private HashSet<string> FErrorEntries = new HashSet<string>();

        public EnumDynamicEditor(CanvasView canvasView, View parentView, Type type, IDynamicEnum value)
            : base(canvasView, parentView, type, value)
        {
            FEnumChangedSubscription = value.Definition.OnChange.ObserveOn(canvasView.UIContext).Subscribe(_ => EnumToLabels(this.CanvasView));
        }

        public override void Dispose()
        {
            this.FEnumChangedSubscription?.Dispose();
            base.Dispose();
        }

        protected override void EnumToLabels(CanvasView canvasView)
        {
            // Old labels are hidden, removed from Body and disposed before new ones are built.
            foreach (var e in FEntries)
            {
                e.Visible = false;
                Body.Remove(e.Body);
                e.Dispose();
            }

            // Reset
            FEntries.Clear();

            // With a null value, no definition entries are built, and only remembered invalid
            // values get labels.
            if (InternalValue != null)
            {
                var definitionEntries = InternalValue.Definition.Entries;
                for (int i = 0; i < definitionEntries.Count(); i++)
                {
                    LabelView item = new LabelView(canvasView, this, definitionEntries[i]) { Tag = definitionEntries[i] };
                    item.Visible = false;
                    Body.Add(item.Body);
                    FEntries.Add(item);
                }

                // An empty fallback value switches to the definition's Default as soon as the
                // definition has entries.
                if (InternalValue.IsEmptyFallback() && definitionEntries.Count > 0)
                {
                    this.Value = InternalValue.Default;
                }

                // The current value is remembered as invalid when the definition rejects it.
                if (!InternalValue.IsEmptyFallback() && !InternalValue.IsValid())
                    FErrorEntries.Add(InternalValue.Value);
            }

            // Keep other entries
            var remove = new List<string>();
            // Values that have become valid are collected first and removed after the loop,
            // because changing a HashSet while enumerating it throws; they already have a label
            // from the definition.
            foreach (var id in FErrorEntries)
                if (InternalValue != null && InternalValue.Definition.IsValid(id))
                    remove.Add(id);
                else
                {
                    var item = new LabelView(canvasView, this, id) { Tag = id };
                    item.Visible = false;
                    Body.Add(item.Body);
                    FEntries.Add(item);
                }
            foreach (var id in remove)
                FErrorEntries.Remove(id);


            // Every rebuild reports the current value, possibly replaced above, with hasDiscarted
            // set.
            this.OnValueChanged(false, hasDiscarted: true);

            // An open drop-down is redrawn at once so it shows the new entries.
            if (this.IsDropDownVisible)
            {
                this.Invalidate(false);
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        public override IDynamicEnum InternalValue => (IDynamicEnum)Value;

        protected override bool SetInternalValue(object externalValue)
        {
            // True only for a non-null IDynamicEnum that differs from the current value.
            if (externalValue == null)
                return false;

            externalValue = externalValue as IDynamicEnum;
            return (externalValue != null && !externalValue.Equals(InternalValue));
        }

        protected override string ValueAsString()
        {
            // A null value shows as fixed placeholder text.
            return InternalValue?.Value ?? "Enum value is NULL";
        }

        /// <summary>
        /// Tags are strings and are compared by value.
        /// </summary>
        protected override bool IsSelectedEntry(object entry) => InternalValue.Value == (string)entry;

        protected override void SetEnum(object newEnum)
        {
            // The new value is created from the current value's definition through CreateValue.
            this.Value = InternalValue.CreateValue((string)newEnum);
        }

        protected override void SetNextEnum()
        {
        }

        protected override void SetPrevEnum()
        {
        }

        protected override void SetEntriesTextStyle()
        {
            foreach (var e in FEntries)
            {
                // Entries whose text the definition rejects get the error font, so remembered
                // invalid values stand out.
                e.TextStyle = InternalValue.Definition.IsValid(e.Text) ? Styles.Catalog(".constant-font") : Styles.Catalog(".constant-font.error");
            }
        }
    }
}
