/*
 * Edits an enum value on a canvas by creating one label per enum member and laying the labels out
 * according to SelectionMode. In DropDown mode the labels stack under the value label only while
 * the dropdown flag is set. In the two list modes the labels replace the value label and are
 * always shown. GetInputHandler toggles the dropdown flag on clicks and drag starts, and
 * GetDefaultHandler picks the clicked entry by hit-testing. Changing the mode or the flag
 * invalidates the editor, so layout and MinimumSize are recomputed on the next scene update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using Screen = VL.Lang.View.Screen;

namespace VL.HDE.PatchEditor.Editors
{
    public class EnumEditor : SingleValueEditor<Enum>
    {
        [PropertyAttribute(Default = SelectionModeEnum.DropDown)]
        public SelectionModeEnum SelectionMode
        {
            get { return FSelectionMode; }
            set
            {
                // Only a real change invalidates, so assigning the current mode again causes no
                // relayout.
                if (value != FSelectionMode)
                {
                    FSelectionMode = value;
                    Invalidate();
                }
            }
        }
        SelectionModeEnum FSelectionMode;

        bool FIsDropDownVisible;

        /// <summary>
        /// IsBusy reports this flag, so the editor counts as busy while its entry list is open.
        /// </summary>
        bool IsDropDownVisible
        {
            get { return FIsDropDownVisible; }
            set
            {
                if (value != FIsDropDownVisible)
                {
                    FIsDropDownVisible = value;
                    CanvasView.Tooltip.Hide();
                    Invalidate();
                }
            }
        }

        IPolygon FArrow;

        /// <summary>
        /// The arrow is a separate polygon in Body, so visibility has to be forwarded to it
        /// explicitly.
        /// </summary>
        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FArrow.Visible = value;
            }
        }

        public override bool IsBusy => IsDropDownVisible;

        List<LabelView> Entries = new List<LabelView>();

        public EnumEditor(CanvasView canvasView, View parentView, Type type, Enum value)
            : base(canvasView, parentView, type, value, UserInputPurpose.Edit, false)
        {
            FArrow = CanvasEditor.CreatePolygon();
            // The arrow is a 10x10 right-pointing triangle at offset (3,3). Twice its width is
            // reused as the entry indent in layout and as extra width in MinimumSize.
            FArrow.AssignTriangle(new RectangleF(3, 3, 10, 10), TriangleDirection.Right);
            FArrow.Style = Styles.Catalog(".constant-fg");
            Body.Add(FArrow);

            // GetNames and GetValues list members in the same order, so index i pairs a name with
            // its value. Tag holds that value for comparison with InternalValue. Members sharing a
            // value get equal tags.
            var names = Enum.GetNames(Type);
            var values = Enum.GetValues(Type);
            for (int i = 0; i < names.Length; i++)
            {
                var entry = new LabelView(canvasView, this, names[i])
                {
                    Tag = values.GetValue(i)
                };
                entry.Visible = false;
                Body.Add(entry.Body);
                Entries.Add(entry);
            }
        }

        public override Enum InternalValue => (Enum)Value;

        /// <summary>
        /// Reports a change only for a non-null value that differs from the current one; null
        /// yields false.
        /// </summary>
        protected override bool SetInternalValue(object externalValue)
        {
            return externalValue != null && !((Enum)externalValue).Equals(InternalValue);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            foreach (var entry in Entries)
            {
                // The entry equal to the current value takes the foreground style as its
                // background, marking it as selected; all entries share the value label's text
                // style.
                if (InternalValue.Equals(entry.Tag))
                    entry.BackgroundStyle = Styles.Catalog(".constant-fg");
                else
                    entry.BackgroundStyle = Styles.Catalog(".constant");
                entry.TextStyle = FValueLabel.Style;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // The base update runs before the entries are placed and again after the switch.
            base.DoUpdateShapeAndStructure();

            var width = MinimumSize.Width;
            var height = MinimumSize.Height;

            switch (SelectionMode)
            {
                case SelectionModeEnum.DropDown:
                    FValueLabel.Visible = true;

                    if (IsDropDownVisible)
                    {
                        // Entries stack below the value label, indented by twice the arrow width.
                        // With a label height of 16 and entry heights of 16, entries land at y =
                        // 16, 32, 48.
                        var y = FValueLabel.Size.Height;
                        foreach (var entry in Entries)
                        {
                            entry.Visible = true;
                            var entryMargin = FArrow.Size.Width * 2;
                            entry.Position = new PointF(entryMargin, y);
                            entry.ManualSize = new SizeF(width - entryMargin, 0);
                            y += entry.MinimumSize.Height;
                            entry.UpdateScene();
                        }
                    }
                    else
                    {
                        foreach (var entry in Entries)
                        {
                            entry.Visible = false;
                        }
                    }
                    break;
                case SelectionModeEnum.HorizontalList:
                    FValueLabel.Visible = false;
                    // Each entry starts where the previous one's minimum width ends and is
                    // stretched to the editor height.
                    float x = 0;
                    foreach (var entry in Entries)
                    {
                        entry.Visible = true;
                        entry.Position = new PointF(x, 0);
                        entry.ManualSize = new SizeF(0, height);
                        x += entry.MinimumSize.Width;
                        entry.UpdateScene();
                    }
                    break;
                case SelectionModeEnum.VerticalList:
                    FValueLabel.Visible = false;
                    float y1 = 0;
                    foreach (var entry in Entries)
                    {
                        entry.Visible = true;
                        entry.Position = new PointF(0, y1);
                        entry.ManualSize = new SizeF(width, 0);
                        y1 += entry.MinimumSize.Height;
                        entry.UpdateScene();
                    }
                    break;
                default:
                    break;
            }

            base.DoUpdateShapeAndStructure();
        }

        /// <summary>
        /// Tests a 1x1 rectangle centred on the point against the base bounds only, ignoring the
        /// entries.
        /// </summary>
        bool IntersectsWithBox(PointF point)
        {
            return base.IntersectsWith(DrawingExtensions.GetRectangleForCenterAndSize(point, new SizeF(1, 1)), PickyReason.Any);
        }

		public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
		{
			base.GetInputHandler(args);
            if (args.Handled)
				return null;

            // The right button always counts as interaction; the left button counts only when the
            // editor is not in a patch.
            var isInteractive = args.Button == MouseButtons.Right;
            if (!InPatch)
                isInteractive |= args.Button == MouseButtons.Left;

			if (isInteractive)
			{
                switch (SelectionMode)
                {
                    case SelectionModeEnum.DropDown:
                        // While closed, a click opens the list and a drag start closes it, with
                        // the default click handler running alongside. Once open, this branch
                        // breaks out and null is returned below.
                        if (!IsDropDownVisible)
                        {
                            // Show the dropdown when the user clicks the editor
                            return Handler.ContinueWith(Handler.OnClick(click =>
                            {
                                IsDropDownVisible = true;
                                Invalidate();
                                CanvasView.RequestUpdateSceneAndDraw();
                                return null;
                            }),
                            // Hide the dropdown on drag start
                            Handler.InParallelWith(Handler.OnDragStart(dragStart =>
                            {
                                IsDropDownVisible = false;
                                Invalidate();
                                CanvasView.RequestUpdateSceneAndDraw();
                                return null;
                            }),
                            // Continue with default behavior
                            GetDefaultHandler()));
                        }
                        break;
                    default:
                        return GetDefaultHandler();
                }
			}

			return null;
		}

        IMouseEventHandler GetDefaultHandler()
        {
            return Handler.OnClick(click =>
            {
                // The hit point must be in the same space as the entries. The first entry whose
                // bounds meet a 1x1 rectangle at that point is taken.
                var clickPoint = IsInViewSpace ? click.Location : click.WorldLocation;
                var clickedEntry = Entries.FirstOrDefault(x => x.IntersectsWith(new RectangleF(clickPoint, new SizeF(1, 1)), PickyReason.Any));

                // Only a different value is stored and reported through OnValueChanged. Either
                // branch closes the dropdown and requests a redraw, so clicking the current value
                // or empty space just dismisses it.
                if (clickedEntry != null && !InternalValue.Equals(clickedEntry.Tag))
                {
                    Value = clickedEntry.Tag;
                    OnValueChanged(true);
                    IsDropDownVisible = false;
                    Invalidate();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
                else
                {
                    IsDropDownVisible = false;
                    Invalidate();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
                return null;
            });
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // An open dropdown extends the hit area beyond the editor's own bounds, so clicks on
            // entries below it still reach this editor.
            return base.IntersectsWith(worldRect, reason) || (IsDropDownVisible && Entries.Any(e => e.IntersectsWith(worldRect, reason)));
        }

        /// <summary>
        /// Children are never hit-tested separately; entry hits are handled by IntersectsWith
        /// above.
        /// </summary>
        protected override bool IntersectsWithChildren(RectangleF worldRect)
        {
            return false;
        }

        public override SizeF MinimumSize
        {
            get
            {
                // Entries are given the value label's text style before measuring, so their widths
                // match the font actually drawn.
                foreach (var entry in Entries)
                {
                    entry.TextStyle = FValueLabel.Style;
                }

                var height = base.MinimumSize.Height;

                switch (SelectionMode)
                {
                    case SelectionModeEnum.DropDown:
                        // Width is the widest entry (at least 40) plus twice the arrow width; an
                        // enum with no members counts as 40. With a 30-wide entry and a 10-wide
                        // arrow this gives 40 + 20 = 60. If FArrow is still null, the whole sum
                        // becomes null and falls back to 0, leaving the base width to win.
                        var valueLabelSize = new SizeF(Math.Max(40, Entries.Max(x => (float?)x.MinimumSize.Width) ?? 40) + FArrow?.Size.Width * 2 ?? 0, height);
                        return new SizeF(Math.Max(valueLabelSize.Width, base.MinimumSize.Width), Math.Max(valueLabelSize.Height, base.MinimumSize.Height));
                    case SelectionModeEnum.HorizontalList:
                        // The width is the sum of all entry widths, with a floor of 40.
                        return new SizeF(Math.Max(40, Entries.Sum(x => x.MinimumSize.Width)), height);
                    case SelectionModeEnum.VerticalList:
                        // Height gives one base-height row per member, but never less than one
                        // row, so an empty enum still has a height.
                        return new SizeF(Math.Max(40, Entries.Max(x => (float?)x.MinimumSize.Width) ?? 40), Math.Max(Entries.Count * height, height));
                    default:
                        return new SizeF(40, height);
                }
            }
        }
    }
}
