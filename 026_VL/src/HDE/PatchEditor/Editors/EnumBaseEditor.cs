/*
 * An abstract editor that lets the user pick one of several entries, shown as labels in a
 * drop-down that hangs below the editor, or as a horizontal or vertical list inside the editor
 * body. Subclasses fill FEntries in EnumToLabels, say which entry is selected and apply a picked
 * entry's Tag through SetEnum. The base class lays the labels out in DoUpdateShapeAndStructure,
 * sizes itself in MinimumSize, and handles the mouse in GetInputHandler and GetDefaultHandler.
 * Layout and input share the scroll state: the wheel and scroll-bar drags change FScrollOffset,
 * Scroll clamps it and invalidates, and the next layout pass shows at most 15 entries starting
 * from that offset. In drop-down mode the background rectangle is moved under the top element
 * below the camera and brought to front, so Dispose has to remove it from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Collections.Immutable;

using VL.GraphicalEditor.Skia;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lib.Basics.Resources;
using VL.Lang.View;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor.Editors
{
    abstract class EnumBaseEditor<T> : SingleValueEditor<T>, IEnumEditor
    {
        /// <summary>
        /// Largest number of entries the drop-down shows at once; with more entries a scroll bar
        /// appears and the window of shown entries can be scrolled.
        /// </summary>
        const int CMaxEntryCount = 15;

        /// <summary>
        /// Each label's Tag holds the value passed to IsSelectedEntry and SetEnum; subclasses
        /// rebuild this list in EnumToLabels.
        /// </summary>
        protected List<LabelView> FEntries = new List<LabelView>();
        
        /// <summary>
        /// Index of the first entry shown in the open drop-down, kept by Scroll between 0 and Count
        /// - 15 (or 0 when there are fewer entries).
        /// </summary>
        int FScrollOffset;
        /// <summary>
        /// Offset and pointer Y captured at the start of a scroll-bar drag, so each drag step is
        /// measured from the start rather than accumulated.
        /// </summary>
        int FInitialScrollOffset;
        /// <summary>
        /// Set during layout to the total list height plus one row minus the bar height; a drag
        /// divides its distance by this to get a fraction of the scrollable entries.
        /// </summary>
        float FScrollRange;
        float FInitialDownY;

        private SelectionModeEnum FSelectionMode;
        bool FIsDropDownVisible;

        /// <summary>
        /// Cached on first use of Root and never recomputed.
        /// </summary>
        IGraphElement FRoot;

        IPolygon FArrow;
        IRectangle FScrollBar;
        protected IRectangle FDropBackground;

        protected abstract void EnumToLabels(CanvasView canvasView);
        protected abstract bool IsSelectedEntry(object entry);
        protected abstract void SetEnum(object newEnum);
        protected abstract void SetNextEnum();
        protected abstract void SetPrevEnum();

        /// <summary>
        /// Only visible labels are reported as child views, so the labels of a closed drop-down or
        /// outside the scroll window are left out.
        /// </summary>
        protected override void CollectViews(ImmutableArray<VL.Lang.View.View>.Builder views)
        {
            base.CollectViews(views);
            foreach (var entry in FEntries)
                if (entry.Visible)
                    views.Add(entry);
        }

        [Property(Default = SelectionModeEnum.DropDown, Label = "Selection Mode")]
        public SelectionModeEnum SelectionMode
        {
            get { return FSelectionMode; }
            set
            {
                if (value != FSelectionMode)
                {
                    FSelectionMode = value;
                    Invalidate();
                }
            }
        }

        protected bool IsDropDownVisible
        {
            get { return FIsDropDownVisible; }
            set
            {
                if (value != FIsDropDownVisible)
                {
                    FIsDropDownVisible = value;
                    // Any open tooltip is hidden whenever the drop-down opens or closes.
                    CanvasView.Tooltip?.Hide();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Walks up from Body's parent until the next parent is null or is the Camera, giving the
        /// element directly below the camera; the drop-down background is attached there in
        /// drop-down mode.
        /// </summary>
        private IGraphElement Root 
        { 
            get 
            {
                if (FRoot == null)
                {
                    FRoot = Body.Parent;
                    while (FRoot.Parent != null && !(FRoot.Parent is VL.GraphicalEditor.Skia.Camera))
                        FRoot = FRoot.Parent;
                }
                return FRoot; 
            } 
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FArrow.Visible = value;
                // The scroll bar does not follow the value; it is shown only while the drop-down
                // is open and has more than 15 entries.
                FScrollBar.Visible = ScrollBarVisible();
            }
        }

        /// <summary>
        /// An open drop-down marks the editor as busy.
        /// </summary>
        public override bool IsBusy => IsDropDownVisible;

        public EnumBaseEditor(CanvasView canvasView, VL.Lang.View.View parentView, Type type, T value)
            : base(canvasView, parentView, type, value, UserInputPurpose.EnumEntry, false, true)
        {
            // The arrow sits in Body, while the drop background and scroll bar are created here
            // but only attached by UpdateDropdownParent during layout.
            FArrow = CanvasEditor.CreatePolygon();
            FArrow.Anchor = Anchor.BottomRight;
            FArrow.IsClosed = true;
            FArrow.Style = Styles.Instance.Catalog(".iobox-on");
            Body.Add(FArrow);

            // One shadow object is shared by the drop background and the scroll bar.
            var shadow = new Shadow
            {
                Offset = new PointF(2, 2),
                Sigma = new PointF(2, 2),
                Color = Styles.Instance.Catalog(".shadow").Fill.Color
            };

            FDropBackground = CanvasEditor.CreateRectangle();
            FDropBackground.Shadow = shadow;

            FScrollBar = CanvasEditor.CreateRectangle();
            FScrollBar.Shadow = shadow;

            // The scroll bar is a child of the background, so it moves and hides together with it.
            FDropBackground.Add(FScrollBar);
        }

        public override void Dispose()
        {
            // Needed because in drop-down mode the background lives under Root, not under Body,
            // and would otherwise stay on the canvas.
            if (Root.Contains(FDropBackground))
                Root.Remove(FDropBackground);
            
            base.Dispose();
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            SetEntriesTextStyle();
            
            var entryStyle = Styles.Instance.Catalog(".node.iobox");
            foreach (var entry in FEntries)
            {
                // The selected entry gets the highlighted ".iobox-on" style, every other entry and
                // the background the plain node style.
                if (IsSelectedEntry(entry.Tag))
                    entry.Style = Styles.Instance.Catalog(".iobox-on");
                else
                    entry.Style = entryStyle;
            }
            FScrollBar.Style = Styles.Instance.Catalog(".iobox-on");
            FDropBackground.Style = entryStyle;
        }

        private bool ScrollBarVisible()
        {
            // For example 20 entries with the drop-down open give a scroll bar; exactly 15 do not.
            return FIsDropDownVisible && FEntries.Count > CMaxEntryCount;
        }

        /// <summary>
        /// Returns -1 when no entry is selected; used as the scroll offset on opening, where Scroll
        /// clamps -1 to 0.
        /// </summary>
        private int SelectedIndex()
        {
            for (int i = 0; i < FEntries.Count(); i++)
            {
                if (IsSelectedEntry(FEntries[i].Tag))
                    return i;
            }
            return -1;
        }
        
        /// <summary>
        /// Reparents the background for the current mode: under Root and brought to front for the
        /// drop-down, under Body at its origin for the list modes, so it is never in both.
        /// </summary>
        void UpdateDropdownParent()
        {
            switch (SelectionMode)
            {
                case SelectionModeEnum.DropDown:
                    if (Body.Contains(FDropBackground))
                        Body.Remove(FDropBackground);
                    if (!Root.Contains(FDropBackground))
                        Root.Add(FDropBackground);
                    FDropBackground.MoveToFront();
                    break;
                case SelectionModeEnum.HorizontalList:
                case SelectionModeEnum.VerticalList:
                    if (Root.Contains(FDropBackground))
                        Root.Remove(FDropBackground);
                    if (!Body.Contains(FDropBackground))
                        Body.Add(FDropBackground);

                    FDropBackground.Position = new PointF(0, 0);
                    break;
                default:
                    break;
            }
        }
        
        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            // Captured before the mode switch; in drop-down mode minWidth is then narrowed to
            // leave room for the arrow.
            var minWidth = MinimumSize.Width;
            var minHeight = MinimumSize.Height;

            UpdateDropdownParent();

            switch (SelectionMode)
            {
                case SelectionModeEnum.DropDown:
                    ShowValue = true;
                    FDropBackground.Visible = false;
                    FArrow.Visible = Visible;
                    // The arrow is a downward triangle in a square half the editor's minimum
                    // height wide, placed at the right edge.
                    FArrow.AssignTriangle(new RectangleF(0, 0, minHeight/2, minHeight/2), TriangleDirection.Down);
                    FArrow.Position = new PointF(Size.Width - FArrow.Size.Width, minHeight/2);
                    
                    // MinimumSize adds two arrow widths to the widest entry, so subtracting them
                    // here gives the entry width.
                    minWidth = MinimumSize.Width - 2 * FArrow.Size.Width;

                    if (IsDropDownVisible)
                    {
                        // All labels are hidden first so only the current scroll window is shown
                        // below.
                        foreach (var entry in FEntries)
                            entry.Visible = false;

                        var y = 0f;

                        var visibleEntries = FEntries.Skip(FScrollOffset).Take(CMaxEntryCount);
                        foreach (var entry in visibleEntries)
                        {
                            entry.Visible = true;
                            entry.Position = new PointF(0, y);
                            entry.ManualSize = new SizeF(minWidth, 0);
                            y += entry.MinimumSize.Height;
                            entry.UpdateScene();
                        }
                        FScrollBar.Visible = ScrollBarVisible();
                        FDropBackground.Visible = true;

                        var first = visibleEntries.FirstOrDefault();
                        if (first != null)
                        {
                            // The background height assumes all entries are as tall as the first;
                            // it is placed at the body's global bottom-left so it hangs under the
                            // editor.
                            FDropBackground.Size = new SizeF(first.Size.Width, visibleEntries.Count() * first.Size.Height);
                            FDropBackground.Position = new PointF(Body.GlobalBounds.Left, Body.GlobalBounds.Bottom);
                        }

                        if (FScrollBar.Visible)
                        {
                            // Example: 30 entries of height 20 give y = 300 and a bar 300 * 15 /
                            // 30 = 150 high; with minHeight 20 FScrollRange is 170 and the bar top
                            // ranges 0..150, so offset 15 of 15 puts it at 150.
                            var scrollHeight = y * CMaxEntryCount/FEntries.Count();
                            FScrollBar.Size = new SizeF(VC.ScrollbarWidth, scrollHeight);
                            var relativeScroll = (float)FScrollOffset / (FEntries.Count() - CMaxEntryCount);
                            FScrollRange = y + minHeight - scrollHeight;
                            var maxScrollBarY = FScrollRange - minHeight;
                            FScrollBar.Position = new PointF(minWidth, relativeScroll * maxScrollBarY);
                        }
                    }
                    else
                    {
                        foreach (var entry in FEntries)
                            entry.Visible = false;
                        FScrollBar.Visible = false;
                        FDropBackground.Visible = false;
                    }
                    break;

                // Entries are laid side by side at the editor's minimum height, each at its
                // natural width.
                case SelectionModeEnum.HorizontalList:
                    ShowValue = false;
                    FDropBackground.Visible = false;
                    FArrow.Visible = false;

                    var entryX = 0f;
                    foreach (var entry in FEntries)
                    {
                        entry.Visible = true;
                        entry.Position = new PointF(entryX, 0);
                        entry.ManualSize = new SizeF(0, minHeight);
                        entryX += entry.MinimumSize.Width;
                        entry.UpdateScene();
                    }
                    break;

                // Entries are stacked at the editor width, each at its natural height.
                case SelectionModeEnum.VerticalList:
                    ShowValue = false;
                    FDropBackground.Visible = false;
                    FArrow.Visible = false;

                    var entryY = 0f;
                    foreach (var entry in FEntries)
                    {
                        entry.Visible = true;
                        entry.Position = new PointF(0, entryY);
                        entry.ManualSize = new SizeF(minWidth, 0);
                        entryY += entry.MinimumSize.Height;
                        entry.UpdateScene();
                    }
                    break;

                default:
                    break;
            }
            // Run after visibility changes so CollectViews picks up the new set of shown labels.
            ResetViews();
        }

        public override PointF Position
        {
            get { return base.Position; }
            set
            {
                // The open background uses global coordinates, so it is repositioned whenever the
                // editor moves.
                base.Position = value;
                if (IsDropDownVisible)
                    FDropBackground.Position = new PointF(Body.GlobalBounds.Left, Body.GlobalBounds.Bottom);
            }
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);

            // Nothing is returned when the event was already handled or the editor is disabled.
            if (args.Handled || !Enabled)
                return null;

            if (InteractFor(args))
            {
                if (SelectionMode == SelectionModeEnum.DropDown)
                {
                    // Clicking the editor while the drop-down is open closes it; otherwise a click
                    // opens it and the default handler takes over for the following input.
                    if (IsDropDownVisible)
                        HideDropDown();
                    else
                    {
                        CanvasView.ToScreenSpace(args.Location);
                        
                        return Handler.ContinueWith(
                            Handler.OnClick((VMouseEventArgs click) =>
                            {
                                IsDropDownVisible = true;
                                // Starts the window at the selected entry so it is the first
                                // shown, clamped by Scroll.
                                FScrollOffset = SelectedIndex();
                                Scroll();
                                // The value at opening time is recorded in FOriginalValue before
                                // any entry is picked.
                                FOriginalValue = Value;
                                Invalidate();
                                CanvasView.RequestUpdateSceneAndDraw();
                                return null;
                            }, false),
                            GetDefaultHandler(args));
                    }
                }
                else
                {
                    return GetDefaultHandler(args);
                }
            }
            return null;
        }

        /// <summary>
        /// The returned handler stays active while isAlive is true; a click or a drag starting off
        /// the scroll bar ends it and closes the drop-down.
        /// </summary>
        IMouseEventHandler GetDefaultHandler(VMouseEventArgs args)
        {
            bool isAlive = true;
            return Handler.AsLongAs(
                Handler.InParallelWith(
                    Handler.InParallelWith(
                        Handler.ForeachClick((VMouseEventArgs click) =>
                        {
                            isAlive = false;

                            // A click on an entry sets and reports the new value; a click
                            // elsewhere discards the change.
                            var entry = FEntries.FirstOrDefault(x => x.IntersectsWith(click, PickyReason.Any));
                            if (entry != null)
                            {
                                SetEnum(entry.Tag);
                                OnValueChanged(true);
                            }
                            else
                                OnValueDiscarded();
                            HideDropDown();
                        }),
                        Handler.ForeachDrag((VMouseEventArgs dragStart) =>
                        {
                            FInitialDownY = dragStart.Y;
                            FInitialScrollOffset = FScrollOffset;
                            // Drags only scroll when they start on the scroll bar; anywhere else
                            // they act like a click outside.
                            if (!FScrollBar.IntersectsWith(dragStart.WorldLocation))
                            {
                                isAlive = false;
                                OnValueDiscarded();
                                HideDropDown();
                                return null;
                            }
                            return (drag, dragDelta) =>
                            {
                                // Example: FScrollRange 170, zoom 1, 30 entries: dragging up by 34
                                // gives 34 / 170 * 15 = 3, so the offset drops by 3 and earlier
                                // entries come into view.
                                var deltaScroll = (int)((FInitialDownY - drag.Y) / FScrollRange / CanvasEditor.ZoomFactor * (FEntries.Count() - CMaxEntryCount));
                                FScrollOffset = FInitialScrollOffset - deltaScroll;
                                Scroll();
                            };
                        })
                    ),
                Handler.ForeachWheel((VMouseEventArgs wheel) =>
                    {
                        // Wheel up moves one entry towards the start, wheel down one towards the
                        // end, three with Ctrl held.
                        var delta = wheel.WheelDelta > 0 ? -1 : 1;
                        if (wheel.CtrlKey)
                            delta *= 3;
                        FScrollOffset += delta;
                        Scroll();
                    })
                ),
                () => isAlive
            );
        }

        void HideDropDown()
        {
            IsDropDownVisible = false;
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void Scroll()
        {
            // Clamps to 0..Count - 15; with 10 entries the upper bound is -5, so Max makes it 0.
            FScrollOffset = Math.Max(0, Math.Min(FScrollOffset, FEntries.Count() - CMaxEntryCount));
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // While open, the entries and a visible scroll bar count as part of the editor for
            // picking.
            return base.IntersectsWith(pickData) ||
                (IsDropDownVisible && 
                    (FEntries.Any(e => e.IntersectsWith(pickData)) || 
                    (ScrollBarVisible() && FScrollBar.IntersectsWith(pickData.NormalPickAreaW)))
                );
        }

        protected override bool IntersectsWithChildren(PickData pickData)
        {
            return false;
        }

        public override SizeF MinimumSize
        {
            get
            {
                // Fonts are applied first so the entries' measured sizes match the current style.
                SetEntriesTextStyle();
                var minHeight = base.MinimumSize.Height;
                switch (SelectionMode)
                {
                    case SelectionModeEnum.DropDown:
                        // Widest entry or MinEditorWidth, whichever is larger; with no entries the
                        // null max falls back to MinEditorWidth.
                        var maxMinWidth = Math.Max(VC.MinEditorWidth, FEntries.Max(x => (float?)x.MinimumSize.Width) ?? VC.MinEditorWidth);
                        // If FArrow is still null the nullable sum is null and the width becomes
                        // 0, leaving base.MinimumSize.Width.
                        var arrowBonusWidth = FArrow?.Size.Width * 2;
                        var dropDownWidth = maxMinWidth + arrowBonusWidth;
                        var minSize = new SizeF(dropDownWidth ?? 0, minHeight);
                        return new SizeF(Math.Max(minSize.Width, base.MinimumSize.Width), Math.Max(minSize.Height, base.MinimumSize.Height));

                    case SelectionModeEnum.HorizontalList:
                        // Wide enough for all entries side by side, at least MinEditorWidth.
                        return new SizeF(
                            Math.Max(VC.MinEditorWidth, FEntries.Sum(x => x.MinimumSize.Width)),
                            minHeight
                        );
                    case SelectionModeEnum.VerticalList:
                        var maxWidth = VC.MinEditorWidth;
                        var allEntriesWidth = FEntries.Max(x => (float?)x.MinimumSize.Width);
                        // One row per entry but at least one row; with no entries the width falls
                        // back to 40 unless MinEditorWidth is larger.
                        return new SizeF(
                            Math.Max(maxWidth, allEntriesWidth ?? 40),
                            Math.Max(FEntries.Count() * minHeight, minHeight)
                        );
                }

                return new SizeF(VC.MinEditorWidth, minHeight);
            }
        }

        /// <summary>
        /// By default every entry takes the value text's font; subclasses can style entries
        /// individually.
        /// </summary>
        protected virtual void SetEntriesTextStyle()
        {
            foreach (var entry in FEntries)
                entry.FontStyle = FValueText.Style;
        }
    }
}
