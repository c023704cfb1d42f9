/*
 * Shows one collapsible section of the explorer: a collapse toggle, a label button, an optional
 * action button whose kind depends on the container type, and a list of entry views. UpdateEntries
 * rebuilds the body's children, reorders Entries for the container type and computes the width.
 * DoUpdateShapeAndStructure stacks the entries vertically and computes the height. When collapsed,
 * entries are left out of both the body and the collected views. The action button hands the model
 * to ActionClick, and for Process containers it doubles as a toggle showing whether the process
 * definition is public.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Drawing;
using VL.Lib.Collections;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Model;

namespace VL.Lang.View
{
    class ExplorerContainerView : ElementView
    {
        IconButton FCollapseButton;
        StringButton FLabel;
        IconButton FActionButton;

        /// <summary>
        /// FHeight is computed during layout and FWidth in UpdateEntries; FEntryOffsetX is the
        /// entries' indent, half the collapse button's width.
        /// </summary>
        float FHeight;
        float FWidth;
        float FEntryOffsetX;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);

            views.Add(FCollapseButton);
            views.Add(FLabel);
            views.AddIfNotNull(FActionButton);

            // A false value on the collapse button means expanded, and only then are the entry
            // views collected.
            if (!FCollapseButton.Value)
            {
                views.AddRange(Entries.Select(e => e.View));
                views.AddRange(ExtraEntries.Select(e => e.View));
            }
        }

        public override bool IsInViewSpace => true;
        public override bool Selectable => false;

        public float Height => FHeight;
        public float Width => FWidth;

        public override RectangleF Bounds
        {
            get
            {
                return Views.Select(v=>v.Bounds).GetBounds();
            }
        }

        public event Action ShowAllClicked;
        public event Action ShowLessClicked;

        /// <summary>
        /// Starts empty and is replaced wholesale by the ordered spread in UpdateEntries, so it is
        /// not a stable reference.
        /// </summary>
        public Spread<IExplorerEntryView> Entries = new SpreadBuilder<IExplorerEntryView>().ToSpread();
        public List<IExplorerEntryView> ExtraEntries = new List<IExplorerEntryView>();
        public Action<VL.Model.Element> ActionClick;

        private VL.Model.ProcessDefinition FProcessDefinition => this.Model as VL.Model.ProcessDefinition;

        public override VL.Model.Element Model
        {
            set
            {
                base.Model = value;
                // Only a Process container with a ProcessDefinition model copies IsPublic into the
                // toggle, so the toggle reflects the model after each assignment.
                if (FContainerType == ExplorerContainerType.Process && FProcessDefinition != null)
                {
                    FActionButton.Value = FProcessDefinition.IsPublic; 
                }
            }
        }

        private ExplorerContainerType FContainerType;

        public ExplorerContainerView(CanvasView canvasView, View parentView, ExplorerContainerType containerType, string label)
            : base(canvasView, parentView)
        {
            FContainerType = containerType;
            
            Body = canvasView.CanvasEditor.CreateRectangle();

            FCollapseButton = new IconButton(canvasView, this, Icons.GetSvg("Collaps1"), Icons.GetSvg("Collaps2"));
            FCollapseButton.Clicked += ToggleClicked;
            // The tooltip is a delegate, so it reads the toggle state each time it is shown.
            FCollapseButton.Tooltip = () => FCollapseButton.Value ? Tooltips.MenuIsCollapsed : Tooltips.MenuIsUnCollapsed;

            FLabel = new StringButton(canvasView, this, label);
            FLabel.HorizontalValuePadding = VC.ExplorerHPadding;
            FLabel.VerticalValuePadding = VC.ExplorerVPadding;

            switch (containerType)
            {
                case ExplorerContainerType.Member:
                    FActionButton = new IconButton(canvasView, this, Icons.GetSvg("Plus"));
                    FActionButton.Tooltip = () => Tooltips.AddOperation;
                    FActionButton.HelpUrl = HelpUrls.Operation;
                    break;
                case ExplorerContainerType.Process:
                    FActionButton = new IconButton(canvasView, this, Icons.GetSvg("Check1"), Icons.GetSvg("Check2"));
                    // The tooltip reads IsPublic from the current model each time it is shown, not
                    // from the state when it was built.
                    FActionButton.Tooltip = () => FProcessDefinition.IsPublic ? Tooltips.ProcessToggleIsOn : Tooltips.ProcessToggleIsOff;
                    FActionButton.HelpUrl = HelpUrls.Process;
                    break;
                case ExplorerContainerType.Slot:
                    FActionButton = new IconButton(canvasView, this, Icons.GetSvg("Plus"));
                    FActionButton.Tooltip = () => Tooltips.AddProperty;
                    FActionButton.HelpUrl = HelpUrls.Property;
                    break;
                case ExplorerContainerType.Interface:
                    FActionButton = new IconButton(canvasView, this, Icons.GetSvg("Plus"));
                    FActionButton.Tooltip = () => Tooltips.AddInterface;
                    break;
                // Any other container type, such as Utility, gets no action button, so every later
                // use checks FActionButton for null.
                default:
                    break;
            }
            if (FActionButton != null)
            {
                FActionButton.Clicked += ActionClicked;
            }
        }

        public override void Dispose()
        {
            if (FCollapseButton != null)
            {
                FCollapseButton.Clicked -= ToggleClicked;
                FCollapseButton.Dispose();
            }

            if (FActionButton != null)
            {
                FActionButton.Clicked -= ActionClicked;
                FActionButton.Dispose();
            }

            // Both regular and extra entries are disposed here, along with the buttons, since this
            // view is the one holding them.
            CollectionHelpers.DisposeElements(Entries.Concat(ExtraEntries));
            base.Dispose();
        }

        public void AddExtraEntry(ExplorerEntryView entry)
        {
            // Only the view list is reset here; the entry's body is not attached until
            // UpdateEntries runs.
            ExtraEntries.Add(entry);
            ResetViews();
        }

        public void SetCollapseState(bool collapsed)
        {
            FCollapseButton.Value = collapsed;
            // Sets the state without a click and then runs the same rebuild-and-redraw path as a
            // click, passing nulls for the unused event arguments.
            ToggleClicked(null, null);
        }

        void ToggleClicked(object sender, VMouseEventArgs e)
        {
            UpdateEntries();

            ParentView.Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void ActionClicked(object sender, VMouseEventArgs e)
        {
            // The callback runs before the rebuild, so entries it adds or removes show up straight
            // away.
            OnActionButtonClicked();

            UpdateEntries();
        }

        private void OnActionButtonClicked()
        {
           ActionClick?.Invoke(this.Model);
        }

        protected override void DoUpdateStyle()
        {
            var fontStyle = Styles.Instance.Catalog(".control-font.explorer-font");
            var style =  ".patch.explorer";

            FLabel.FontStyle = fontStyle;
            FCollapseButton.FontStyle = fontStyle;
            if (FActionButton != null)
            {
                FActionButton.FontStyle = fontStyle;
            }

            // The label takes an error style when any entry's model reports errors.
            if (Entries.Any(e => e.Model?.HasErrors() == true))
            {
                style += ".error";
            }

            FLabel.Style = Styles.Instance.Catalog(style);
        }

        protected override void DoUpdateShapeAndStructure()
        {
            var entryGap = VC.ExplorerEntryGap;
            var fontSpacing = Styles.Instance.Catalog(".control-font.explorer-font").Font.Spacing;

            // Layout stacks extra entries first, then regular entries, each indented by
            // FEntryOffsetX and separated by the gap. For example, a label height of 20, a gap of
            // 4 and two entries of height 16 put them at y = 24 and y = 44, giving FHeight = 64.
            var height = FLabel.Height + entryGap;
            FEntryOffsetX = FCollapseButton.Width/2;
            this.FCollapseButton.ManualSize = new SizeF(FLabel.Height, FLabel.Height);
            this.FLabel.Position = new PointF(FCollapseButton.Width, 0);
            if (FActionButton != null)
            {
                FActionButton.Position = new PointF(FLabel.Position.X + FLabel.Width, 0);
                FActionButton.ManualSize = new SizeF(FLabel.Height, FLabel.Height);
            }

            if (!FCollapseButton.Value)
            {    
                foreach (var entry in ExtraEntries)
                {
                    entry.Position = new PointF(FEntryOffsetX, height);
                    height += entry.Size.Height + entryGap;
                }

                foreach (var entry in Entries)
                {
                    entry.Position = new PointF(FEntryOffsetX, height);
                    height += entry.Size.Height + entryGap;
                }
            }

            FHeight = height;
        }

        public void UpdateEntries()
        {
            // The body is cleared and refilled in order: buttons and label first, then entries
            // only when expanded. Each entry copies this view's visibility.
            Body.Clear();
            Body.Add(FCollapseButton.Body);
            Body.Add(FLabel.Body);
            if (FActionButton != null)
            {
                Body.Add(FActionButton.Body);
            }

            // The width starts at the label's right edge and grows to the widest indented entry;
            // once entries are shown, the indent is added once more.
            FWidth = FLabel.Position.X + FLabel.Width;

            if(!FCollapseButton.Value)
            {
                foreach(var entry in ExtraEntries)
                {
                    Body.Add(entry.View.Body);
                    entry.View.Visible = Visible;
                    FWidth = Math.Max(FWidth, entry.Size.Width+FEntryOffsetX);
                }

                // Any container type without a case leaves this sequence empty, so Entries becomes
                // empty.
                IEnumerable<IExplorerEntryView> orderedEntries = Enumerable.Empty<IExplorerEntryView>();
                switch (FContainerType)
                {
                    case ExplorerContainerType.Slot:
                        orderedEntries = Entries.OrderBy(e => e.Label);
                        break;

                    case ExplorerContainerType.Member:
                        // Member entries are ordered as Create, CreateDefault, Update, then the
                        // rest alphabetically, with Dispose last; missing ones are skipped. For
                        // example, {Dispose, B, Create, A} becomes Create, A, B, Dispose.
                        var createAction = Entries.FirstOrDefault(e => e.Label == "Create");
                        var createDefaultAction = Entries.FirstOrDefault(e => e.Label == "CreateDefault");
                        var updateAction = Entries.FirstOrDefault(e => e.Label == "Update");
                        var disposeAction = Entries.FirstOrDefault(e => e.Label == "Dispose");

                        var rest = Entries.Except(createAction.YieldReturnIfNotNull())
                                          .Except(createDefaultAction.YieldReturnIfNotNull())
                                          .Except(updateAction.YieldReturnIfNotNull())
                                          .Except(disposeAction.YieldReturnIfNotNull());
                        rest = rest.OrderBy(e => e.Label);
                        orderedEntries = createAction.YieldReturnIfNotNull()
                                         .Concat(createDefaultAction.YieldReturnIfNotNull())
                                         .Concat(updateAction.YieldReturnIfNotNull())
                                         .Concat(rest)
                                         .Concat(disposeAction.YieldReturnIfNotNull());
                        break;

                    case ExplorerContainerType.Utility:
                        orderedEntries = Entries.OrderBy(e => e.Label);
                        break;
                    case ExplorerContainerType.Interface:
                        orderedEntries = Entries.OrderBy(e => e.Label);
                        break;
                    case ExplorerContainerType.Process:
                        // Process entries keep their existing order.
                        orderedEntries = Entries;
                        break;
                    default:
                        break;
                }
                // Stored back into Entries so that layout and later rebuilds use this order.
                Entries = orderedEntries.ToSpread();

                foreach (var entry in Entries)
                {
                    Body.Add(entry.View.Body);
                    entry.View.Visible = Visible;

                    FWidth = Math.Max(FWidth, entry.Size.Width+FEntryOffsetX);
                }
                FWidth += FEntryOffsetX;
            }

            // Both the shape and the view list are marked stale, so height and positions are
            // recomputed for the new entry set.
            InvalidateShape();
            ResetViews();
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // A pick hits when it lands on the base view or the label button.
            return base.IntersectsWith(pickData) || FLabel.IntersectsWith(pickData);
        }
    }

}
