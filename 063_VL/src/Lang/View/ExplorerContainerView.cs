/*
 * Renders one collapsible section of an explorer panel: a header row with a collapse toggle, a
 * label and an action button, followed by the entry views the section holds. Callers fill Entries
 * and ExtraEntries and then call UpdateEntries. That call orders Entries by container type,
 * rebuilds the body's shape list and measures the width. DoUpdateShapeAndStructure then stacks the
 * entries vertically and records the height. Clicking the toggle refreshes through the same path,
 * and clicking the action button hands the model to ActionClick before refreshing. The collapsed
 * state decides whether entries take part in Views, in the body and in the layout.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System;

using VL.HDE.PatchEditor.Editors;
using VL.Core.Viewer;
using VL.Model;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lib.Collections;

using System.Collections.Immutable;
using VL.Lang;

namespace VL.Lang.View
{
    public class ExplorerContainerView : ElementView
    {
        #region fields and properties

        private StringButton FCollapseButton;
        private StringButton FLabel;
        private StringButton FActionButton;

        private float FHeight;
        private float FWidth;
        private float FEntryOffsetX;

        const int CPadding = 2;

        public override IEnumerable<View> Views
        {
            get
            {
                // The three header buttons are always listed. Entries and extra entries are added
                // only when the toggle's State is false, because !State == true parses as (!State)
                // == true.
                return base.Views
                            .Concat(FCollapseButton.YieldReturn<View>())
                            .Concat(FLabel.YieldReturn<View>())
                            .Concat(FActionButton.YieldReturn<View>())
                            .Concat(!FCollapseButton.State == true ? Entries.Select(e => e.View) : Enumerable.Empty<View>())
                            .Concat(!FCollapseButton.State == true ? ExtraEntries.Select(e => e.View) : Enumerable.Empty<View>());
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

        public Action<Element> ActionClick;

        public float Height
        {
            get { return FHeight; }
        }

        public float Width
        {
            get { return FWidth; }
        }

        /// <summary>
        /// Bounds cover only the label, so the header's label is the reference rectangle for this
        /// section.
        /// </summary>
        public override RectangleF Bounds
        {
            get { return FLabel.Bounds; }
        }

        /// <summary>
        /// Starts empty and is replaced by a newly ordered spread on every UpdateEntries call.
        /// </summary>
        public Spread<IExplorerEntryView> Entries = new SpreadBuilder<IExplorerEntryView>().ToSpread();

        public List<IExplorerEntryView> ExtraEntries = new List<IExplorerEntryView>();

        ExplorerContainerType FContainerType;

        /// <summary>
        /// Null whenever the model is not a ProcessDefinition.
        /// </summary>
        ProcessDefinition FProcessDefinition => Model as ProcessDefinition;

        public override Element Model
        {
            set
            {
                // Only Process containers react to the new model. The action button shows a
                // checked box when the definition is public, and an unchecked box when it is not
                // public or when the model is not a process definition.
                base.Model = value;
                switch (FContainerType)
                {
                    case ExplorerContainerType.Process:
                        if (FProcessDefinition == null)
                        {
                            FActionButton.Caption = Icons.CheckBoxUnchecked;
                        }
                        else
                        {
                            FActionButton.Caption = (FProcessDefinition.IsPublic) ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion fields and properties

        /// <summary>
        /// The header is laid out left to right: collapse button at x = 0, label at the collapse
        /// button's width, and action button at the label's right edge. UpdateScene runs before
        /// each Width is read, so the measurements match the assigned captions and fonts.
        /// </summary>
        public ExplorerContainerView(CanvasView canvasView, View parentView, ExplorerContainerType containerType, string label)
            : base(canvasView, parentView)
        {
            this.FContainerType = containerType;
            Body = canvasView.CanvasEditor.CreateRectangle();

            // add collapse toggle
            FCollapseButton = new StringButton(canvasView, this, Icons.PulldownOpen);
            FCollapseButton.Clicked += ToggleClicked;
            FCollapseButton.VerticalValuePadding = CPadding;
            FCollapseButton.HorizontalValuePadding = CPadding;
            FCollapseButton.Style = Styles.Catalog(".explorer");
            FCollapseButton.FontStyle = Styles.Catalog(".explorer-font");
            FCollapseButton.UpdateScene();
            FCollapseButton.Tooltip = () => FCollapseButton.State ? Tooltips.MenuIsCollapsed : Tooltips.MenuIsUnCollapsed;

            // Entries are indented by half the collapse button's width; a 16-unit-wide button
            // gives an 8-unit indent.
            FEntryOffsetX = FCollapseButton.Width / 2;

            FLabel = new StringButton(canvasView, this, label);
            FLabel.VerticalValuePadding = CPadding;
            FLabel.HorizontalValuePadding = CPadding;
            FLabel.FontStyle = Styles.Catalog(".explorer-font");
            FLabel.UpdateScene();
            FLabel.Position = new PointF(FCollapseButton.Width, 0);

            // Each container type gets its own caption, tooltip and help link. The Process button
            // starts with an empty caption, which the Model setter replaces with a checkbox icon.
            switch (containerType)
            {
                case ExplorerContainerType.Member:
                case ExplorerContainerType.Utility:
                    FActionButton = new StringButton(canvasView, this, "+");
                    FActionButton.Tooltip = () => Tooltips.AddOperation;
                    FActionButton.HelpUrl = HelpUrls.Operation;
                    break;
                case ExplorerContainerType.Process:
                    FActionButton = new StringButton(canvasView, this, "");
                    // The lambda runs each time the tooltip is requested, so it reflects the
                    // current IsPublic value rather than the value at construction.
                    FActionButton.Tooltip = () => FProcessDefinition.IsPublic ? Tooltips.ProcessToggleIsOn : Tooltips.ProcessToggleIsOff;
                    FActionButton.HelpUrl = HelpUrls.Process;
                    break;
                case ExplorerContainerType.Slot:
                    FActionButton = new StringButton(canvasView, this, "+");
                    FActionButton.Tooltip = () => Tooltips.AddProperty;
                    FActionButton.HelpUrl = HelpUrls.Property;
                    break;
                case ExplorerContainerType.Interface:
                    FActionButton = new StringButton(canvasView, this, "+");
                    FActionButton.Tooltip = () => Tooltips.AddInterface;
                    break;
                default:
                    break;
            }
            FActionButton.Clicked += ActionClicked;
            FActionButton.VerticalValuePadding = CPadding;
            FActionButton.HorizontalValuePadding = CPadding;
            FActionButton.Style = Styles.Catalog(".explorer");
            FActionButton.FontStyle = Styles.Catalog(".explorer-font");
            FActionButton.UpdateScene();
            FActionButton.Position = new PointF(FLabel.Position.X + FLabel.Width, 0);
        }

        /// <summary>
        /// Handlers are detached before the entries of both lists are disposed, so the header
        /// buttons stop calling back into this view.
        /// </summary>
        public override void Dispose()
        {
            if (FCollapseButton != null)
            {
                FCollapseButton.Clicked -= ToggleClicked;
            }
            if (FActionButton != null)
            {
                FActionButton.Clicked -= ActionClicked;
            }
            CollectionHelpers.DisposeElements(Entries.Concat(ExtraEntries));
            base.Dispose();
        }

        /// <summary>
        /// The new entry appears only after the next UpdateEntries call.
        /// </summary>
        public void AddExtraEntry(ExplorerEntryView entry)
        {
            ExtraEntries.Add(entry);
        }

        /// <summary>
        /// Sets the state and then runs the same refresh as a click. ToggleClicked never reads its
        /// sender or event arguments, so passing nulls is harmless.
        /// </summary>
        public void SetCollapseState(bool collapsed)
        {
            this.FCollapseButton.State = collapsed;
            ToggleClicked(null, null);
        }

        /// <summary>
        /// Chooses the caption from the current State, rebuilds the body, invalidates the parent so
        /// it can re-layout the sections around this one, and requests a redraw.
        /// </summary>
        private void ToggleClicked(object sender, VMouseEventArgs e)
        {
            FCollapseButton.Caption = FCollapseButton.State == true ? Icons.PulldownCollapsed : Icons.PulldownOpen;
            UpdateEntries();
            ParentView.Invalidate(false);
            this.CanvasView.RequestUpdateSceneAndDraw();
        }

        private void ActionClicked(object sender, VMouseEventArgs e)
        {
            // The callback runs first, so any entries the handler changed are re-ordered and
            // re-added by the following UpdateEntries call.
            OnActionButtonClicked();
            UpdateEntries();
        }

        private void OnActionButtonClicked()
        {
            ActionClick?.Invoke(this.Model);
        }

        protected override void DoUpdateStyle()
        {
            // Produces ".explorer", or ".explorer.error" when the element has an error.
            string style = ".explorer";
            if (this.Error) style = style + ".error";
            FLabel.Style = Styles.Catalog(style);
        }

        /// <summary>
        /// The running Y value starts just below the header at the font height plus 4. Extra
        /// entries are placed first, then Entries in the order UpdateEntries left them, and each
        /// one advances Y by its height plus 4. For example, a font height of 14 starts at 18, and
        /// two entries 20 high end at 18 + 24 + 24 = 66. When the section is collapsed the height
        /// stays at 18.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            // start of entries list
            float CMinYEntries = Styles.Catalog(".explorer-font").Font.GetHeight() + 4;

            // update positions
            if (FCollapseButton.State == false)
            {
                // extra
                foreach (var entry in ExtraEntries)
                {
                    entry.Position = new PointF(FEntryOffsetX, CMinYEntries);
                    CMinYEntries = CMinYEntries + entry.Size.Height + 4;
                }

                // entries
                foreach (var entry in Entries)
                {
                    entry.Position = new PointF(FEntryOffsetX, CMinYEntries);
                    CMinYEntries = CMinYEntries + entry.Size.Height + 4;
                }
            }
            // The parent reads this value through Height to place the next section.
            FHeight = CMinYEntries;
        }

        public void UpdateEntries()
        {
            // The body is cleared and rebuilt on every call, so its children always match the
            // collapse state and the current order.
            this.Body.Clear();
            this.Body.Add(FCollapseButton.Body);
            this.Body.Add(FLabel.Body);
            this.Body.Add(FActionButton.Body);

            // The width starts at the label's right edge, that is, the collapse button width plus
            // the label width.
            FWidth = FLabel.Position.X + FLabel.Width;
            if (FCollapseButton.State == false)
            {
                // extra
                foreach (var entry in ExtraEntries)
                {
                    Body.Add(entry.View.Body);
                    // Each entry copies the container's visibility, so it appears and disappears
                    // with its section.
                    entry.View.Visible = Visible;
                    FWidth = Math.Max(FWidth, entry.Size.Width + FEntryOffsetX);
                }

                var sorted = Enumerable.Empty<IExplorerEntryView>();

                // add element views
                switch (FContainerType)
                {
                    case ExplorerContainerType.Slot:
                        sorted = Entries.OrderBy(e => e.Label); // sort alphabetically
                        break;
                    // Member order is Create, CreateDefault, Update, then the remaining entries
                    // alphabetically, with Dispose last. Names that are missing are skipped
                    // through YieldReturnIfNotNull. For example, the labels Dispose, Foo, Create,
                    // Bar become Create, Bar, Foo, Dispose.
                    case ExplorerContainerType.Member:
                        // guaranteed ordering: Create, CreateDefault, Update, (sorted other fragments...), Dispose
                        var createFragment = Entries.FirstOrDefault(e => e.Label == "Create");
                        var createDefaultFragment = Entries.FirstOrDefault(e => e.Label == "CreateDefault");
                        var updateFragment = Entries.FirstOrDefault(e => e.Label == "Update");
                        var disposeFragment = Entries.FirstOrDefault(e => e.Label == "Dispose");
                        // FirstOrDefault picks only the first entry with each special name, so a
                        // second "Create" falls into the alphabetical middle group. Except also
                        // drops repeated references.
                        var betweenFragments = Entries.Except(createFragment.YieldReturnIfNotNull()).Except(createDefaultFragment.YieldReturnIfNotNull()).Except(updateFragment.YieldReturnIfNotNull()).Except(disposeFragment.YieldReturnIfNotNull());
                        betweenFragments = betweenFragments.OrderBy(e => e.Label);
                        sorted = createFragment.YieldReturnIfNotNull().Concat(createDefaultFragment.YieldReturnIfNotNull()).Concat(updateFragment.YieldReturnIfNotNull()).Concat(betweenFragments).Concat(disposeFragment.YieldReturnIfNotNull());
                        break;
                    case ExplorerContainerType.Utility:
                        sorted = Entries.OrderBy(e => e.Label); // sort alphabetically
                        break;
                    case ExplorerContainerType.Interface:
                        sorted = Entries.OrderBy(e => e.Label); // sort alphabetically
                        break;
                    case ExplorerContainerType.Process:
                        // no need to sort because already in order or process definition
                        sorted = Entries;
                        break;
                    default:
                        break;
                }

                // ToSpread evaluates the lazy query immediately, so the query reads the old
                // Entries before the field is replaced.
                Entries = sorted.ToSpread();
                foreach (var entry in Entries)
                {
                    Body.Add(entry.View.Body);
                    entry.View.Visible = Visible;
                    FWidth = Math.Max(FWidth, entry.Size.Width + FEntryOffsetX);
                }

                // The indent is added once more at the end, so with an 8-unit offset an entry 100
                // wide yields a width of 116, unless the header is wider.
                FWidth += FEntryOffsetX;
            }
            // Marks the shape dirty so that DoUpdateShapeAndStructure places the rebuilt entries.
            this.InvalidateShape(false);
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // A hit on the label also counts as a hit on the section.
            return base.IntersectsWith(worldRect, reason) || FLabel.IntersectsWith(worldRect, reason);
        }
    }
}
