/*
 * Runs the explorer panel that sits on a canvas. The panel is a rectangle body that holds a kind
 * chooser, editors and toggles for the current kind, and collapsible containers. The containers
 * list the interfaces, properties, operations, process fragments and nested elements of the
 * current patch or canvas. Showing the view creates the containers and editors for the current
 * model and fills them. Hiding it, or changing the node kind or the process public flag, disposes
 * them again. Every edit derives a new immutable element, syncs the canvas view with that
 * element's solution and, when the change is meant for history, makes that solution current.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Drawing;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;
using VL.UI.Forms;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.SymbolBrowsers;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using System.Collections.Immutable;
using WeifenLuo.WinFormsUI.Docking;

namespace VL.Lang.View
{
    class ExplorerView : ElementView
    {
        /// <summary>
        /// Holds either an enum editor over the private PatchType (when the model is a node) or one
        /// over CanvasType (when it is a plain canvas). The change handler and the layout pass tell
        /// the two apart by the runtime type of the editor's value. It is created on the first
        /// restore and set back to null on dispose.
        /// </summary>
        IValueEditor FPatchTypeChooser;
        /// <summary>
        /// Generic toggle and its caption, used for non-forward nodes. The caption body is nested
        /// inside the button body, so the caption's position is relative to the button.
        /// </summary>
        IconButton FGenericButton;
        StringEditor FGenericLabel;

        /// <summary>
        /// Only created for forward patches, together with the forward-all toggle, the mutable
        /// toggle and the structure chooser below.
        /// </summary>
        TypeReferenceEditor FTypeAnnotation;

        IconButton FForwardAllButton;
        StringEditor FForwardAllLabel;

        /// <summary>
        /// When this toggle is on, the node kind is ForwardMutable; when it is off, the kind is
        /// plain Forward.
        /// </summary>
        IconButton FMutableButton;
        StringEditor FMutableLabel;

        /// <summary>
        /// Text editors for space-separated aspect names. The type one is used for non-process
        /// kinds. The process one is used when a public process definition exists, and it sits
        /// inside the process container instead of on the body.
        /// </summary>
        StringEditor FTypeAspectsEditor;
        StringEditor FProcessAspectsEditor;

        EnumStaticEditor<KnownTypeStructure> FKnownTypeStructureChooser;

        /// <summary>
        /// Every container made through AddContainer, in creation order. Layout stacks the visible
        /// ones in this order, and DisposeContainers empties the list, which tells
        /// RestoreContainerViews to rebuild.
        /// </summary>
        List<ExplorerContainerView> FContainers = new List<ExplorerContainerView>();

        /// <summary>
        /// Direct handles to particular containers. Each stays null when the current kind gets no
        /// such container, so every use checks for null first.
        /// </summary>
        ExplorerContainerView InterfaceContainer;
        ExplorerContainerView SlotContainer;
        ExplorerContainerView MemberContainer;
        ExplorerContainerView NestedElementsContainer;
        ExplorerContainerView ProcessContainer;

        /// <summary>
        /// Extra entry in the process container carrying the state-output toggle. It is only
        /// created for non-process kinds that have a process definition.
        /// </summary>
        CustomExplorerEntryView ShowStateOutEntry;

        /// <summary>
        /// Counts the operations added through AddUtility, to place each new one on a four-column
        /// grid. It is not reset when the containers are disposed.
        /// </summary>
        int FOperationCounter;

        /// <summary>
        /// The body cast to a rectangle. The constructor creates the body as a rectangle, and
        /// layout and styling size and style it through this property.
        /// </summary>
        public IRectangle RectBody => Body as IRectangle;

        /// <summary>
        /// The child views are the base views, then the containers, then each existing editor, then
        /// every container's own children. Bounds and the error scan both read from this list.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddRange(FContainers);

            // The chooser is typed as IValueEditor, so it is added only when it is also a View.
            if (FPatchTypeChooser is View v)
                views.Add(v);

            views.AddIfNotNull(FTypeAspectsEditor);
            views.AddIfNotNull(FGenericButton);
            views.AddIfNotNull(FGenericLabel);
            views.AddIfNotNull(FTypeAnnotation);

            views.AddIfNotNull(FForwardAllButton);
            views.AddIfNotNull(FForwardAllLabel);

            views.AddIfNotNull(FMutableButton);
            views.AddIfNotNull(FMutableLabel);

            views.AddIfNotNull(FKnownTypeStructureChooser);

            // Container children are listed here flat as well as reachable through their
            // containers. This is why the error scan has to de-duplicate.
            views.AddRange(FContainers.SelectMany(c => c.Views));
        }

        public override bool IsInViewSpace => true;
        
        private Patch ParentPatch => CanvasView.Canvas.ParentPatch;

        public override RectangleF Bounds
        {
            // Derived from the children rather than from the body rectangle, so the bounds follow
            // whatever editors and containers exist at the moment.
            get { return Views.Select(v => v.Bounds).GetBounds(); }
        }

        public override bool Selectable { get => false; }

        /// <summary>
        /// Showing the view creates and fills the containers, then recomputes the message
        /// severities. Hiding it unsubscribes and disposes every editor and container, so a hidden
        /// explorer holds no child views.
        /// </summary>
        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;

                // Reads back the base value rather than using the argument, so the branch follows
                // whatever the base setter stored.
                if (Visible)
                {
                    RestoreContainerViews();
                    CheckCompileTimeErrors(); // Reset all errors and issues
                }
                else
                {
                    DisposeContainers();
                }
            }
        }

        /// <summary>
        /// Both Forward and ForwardMutable map to PatchType.Forward, so this is true for either
        /// forward kind.
        /// </summary>
        private bool PatchIsForward => ToPatchType(Model.Kind.ToNodeDefinitionKind()) == PatchType.Forward;

        private Node Node => Model as Node;

        private Canvas Canvas => Model as Canvas;

        /// <summary>
        /// The canvas view is passed as both constructor arguments to the base.
        /// </summary>
        public ExplorerView(CanvasView canvasView)
            : base(canvasView, canvasView)
        {
#pragma warning disable CA2214
            Body = CanvasEditor.CreateRectangle();
#pragma warning restore CA2214
            // Going through the setter starts the view hidden, so no containers or editors exist
            // until the first time Visible is set to true.
            Visible = false;
        }

        public override void Dispose()
        {
            DisposeContainers();
            base.Dispose();
        }

        /// <summary>
        /// For each nested element view that has a model, sets its severity to the highest severity
        /// among the element's symbol messages, or the enum default when there are none. It then
        /// asks the canvas to redraw so the markers update.
        /// </summary>
        public void CheckCompileTimeErrors()
        {
            // Expand reaches container entries both through their container and through the flat
            // copies added in CollectViews. Distinct keeps each element view to one pass.
            foreach (var element in Views.Expand(v => v.Views).OfType<ElementView>().Where(v => v.Model != null).Distinct())
            {
                // Detect if there are errors or warnings for this element and determine highest level of severity
                var elementMessages = element.Model.GetSymbolMessages();
                element.CompileMessageSeverity = elementMessages.MaxOrDefault(m => m.Severity, default(MessageSeverity));
            }
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Builds the containers only when none exist, then brings each container's entry list in
        /// line with the current model, and lastly refreshes every container.
        /// </summary>
        private void RestoreContainerViews()
        {
            if (FContainers.Count == 0)
                AdaptContainers();

            // A node model fills the definition part. Any other model is treated as a canvas, and
            // only the canvas-type chooser is made for it.
            if (this.Node is var node && node != null)
            {
                // The explorer is only filled for a definition patch with master topology. For any
                // other topology the kind chooser and all type-specific editors are never created.
                if (node.SelfOrDefinitionPatch is var patch && patch != null && patch.PatchTopo == PatchTopology.Master)
                {
                    {
                        if (FTypeAspectsEditor != null)
                        {
                            // The aspects are joined with single spaces, the same form that
                            // TypeAspectsChanged parses back.
                            FTypeAspectsEditor.Value = string.Join(" ", node.Aspects.ToStringSequence());
                        }

                        if (InterfaceContainer != null)
                        {
                            // Interfaces are matched to existing entries by EntryModel equality
                            // and the list is rebuilt as a new spread. The other containers use
                            // the ref overload, which can also retarget an entry to an updated
                            // model through the setter.
                            InterfaceContainer.Entries = node.Interfaces.CustomRestoreViews(InterfaceContainer.Entries, (m, v) => v.EntryModel == m, m => GetInterfaceEntry(m)).ToSpread();
                        }

                        if (SlotContainer != null)
                        {
                            // Arguments: a factory for new entries, a getter for an entry's
                            // current model, and a setter that points a reused entry at the
                            // updated model.
                            patch.Slots.RestoreViews(ref SlotContainer.Entries, m => GetSlotEntry(m), v => v.EntryModel as Slot, (v, m) => v.EntryModel = m);
                        }

                        if (MemberContainer != null)
                        {
                            patch.SubPatches.RestoreViews(ref MemberContainer.Entries, m => GetMemberEntry(m), v => v.EntryModel as Patch, (v, m) => v.EntryModel = m);
                        }

                        if (ProcessContainer != null)
                        {
                            // Fragments are only synced when a process definition exists. The
                            // container's model is still set even when the definition is null.
                            if (patch.ProcessDefinition is var definition && definition != null)
                            {
                                definition.Fragments.RestoreViews(ref ProcessContainer.Entries, m => GetFragmentEntry(m), v => v.EntryModel as Fragment, (v, m) => v.EntryModel = m);
                            }
                            ProcessContainer.Model = patch.ProcessDefinition;

                            if (FProcessAspectsEditor != null)
                            {
                                // The aspects editor exists only when AdaptContainers saw a public
                                // process definition. This is what the null-forgiving access
                                // relies on.
                                FProcessAspectsEditor.Value = string.Join(" ", patch.ProcessDefinition!.Aspects.ToStringSequence());
                            }
                        }

                        // Creates the kind chooser once. Later kind changes reach it through the
                        // layout pass, which re-reads the value from the model.
                        UpdatePatchType(node.Kind.ToNodeDefinitionKind());
                    }
                }
            }
            else
            {
                UpdateCanvasType(Canvas.CanvasType);
            }

            if (NestedElementsContainer != null)
            {
                // For a canvas model, its direct children are listed. For a node model, the actual
                // children of the node's master patch canvas are listed.
                var elements = this.Canvas is { } canvas
                    ? canvas.Children.OfType<Element>()
                    : Node.MasterPatchCanvas().ActualChildren.OfType<Element>();

                // Only definitions and groups become nested entries. Other children are skipped.
                elements
                    .Where(e => e.Kind.IsAnyDefinition() || ((e as Canvas)?.IsGroup ?? false))
                   .RestoreViews(ref NestedElementsContainer.Entries, m => GetUtilityEntry(m), v => v.EntryModel as Element, (v, m) => v.EntryModel = m);
            }

            // Runs after all the lists are restored, so each container refreshes against its final
            // entries.
            foreach (var container in FContainers)
                container.UpdateEntries();
        }

        /// <summary>
        /// Each editor's handler is removed before the editor is disposed, so a disposed editor can
        /// no longer write to the model. The fields are then set to null so the next restore
        /// rebuilds them. The forward and generic captions are disposed together with their
        /// buttons.
        /// </summary>
        private void DisposeContainers()
        {
            if (FPatchTypeChooser != null)
            {
                FPatchTypeChooser.ValueChanged -= FPatchTypeChooser_ValueChanged;
                FPatchTypeChooser.Dispose();
                FPatchTypeChooser = null;
            }
            if (FTypeAspectsEditor is StringEditor typeaspect)
            {
                typeaspect.ValueChanged -= TypeAspectsChanged;
                typeaspect.Dispose();
                FTypeAspectsEditor = null;
            }
            if (FProcessAspectsEditor is StringEditor processaspect)
            {
                processaspect.ValueChanged -= ProcessAspectsChanged;
                processaspect.Dispose();
                FProcessAspectsEditor = null;
            }
            if (FTypeAnnotation != null)
            {
                FTypeAnnotation.ValueChanged -= TypeAnnotationChanged;
                FTypeAnnotation.Dispose();
                FTypeAnnotation = null;
            }
            if (FForwardAllButton != null)
            {
                FForwardAllButton.Clicked -= ForwardAllButtonClicked;
                FForwardAllButton.Dispose();
                FForwardAllButton = null;

                FForwardAllLabel.Dispose();
                FForwardAllLabel = null;
            }
            if (FMutableButton != null)
            {
                FMutableButton.Clicked -= MutableButtonClicked;
                FMutableButton.Dispose();
                FMutableButton = null;

                FMutableLabel.Dispose();
                FMutableLabel = null;
            }
            if (FGenericButton != null)
            {
                FGenericButton.Clicked -= GenericButtonClicked;
                FGenericButton.Dispose();
                FGenericLabel.Dispose();

                FGenericButton = null;
                FGenericLabel = null;
            }
			if (FKnownTypeStructureChooser != null)
            {
                FKnownTypeStructureChooser.ValueChanged -= KnownTypeStructure_ValueChanged;
                FKnownTypeStructureChooser.Dispose();
                FKnownTypeStructureChooser = null;
            }

            // The named container handles are cleared together with the list, so the null checks
            // in RestoreContainerViews and MomentEntries see no containers until AdaptContainers
            // runs again.
            InterfaceContainer = null;
            SlotContainer = null;
            MemberContainer = null;
            ProcessContainer = null;
            NestedElementsContainer = null;
            foreach (var item in FContainers)
            {
                item.Dispose();
            }
            FContainers.Clear();
        }

        /// <summary>
        /// Picks the editors and containers for the current kind. Non-process nodes get a
        /// type-aspects editor. Forward nodes get the annotation, forward-all, mutable and
        /// structure editors; other nodes get the generic toggle. Every node kind except operations
        /// gets the listing containers, each created only where the kind supports it. A plain
        /// canvas gets only the nested-elements container.
        /// </summary>
        private void AdaptContainers()
        {
            if (Node is var node && node != null)
            {
                if ((NodeDefinitionKind)node.Kind != NodeDefinitionKind.Process)
                {
                    FTypeAspectsEditor = new StringEditor(CanvasView, this)
                    {
                        ManualSize = new SizeF(100, 0),
                        Style = Styles.Instance.Catalog(".node"),
                        FontStyle = Styles.Instance.Catalog(".control-font"),
                        FetchPopupItems = (subString) => GetAspectList(subString),
                        Tooltip = () => Tooltips.TypeAspects,
                        HorizontalValuePadding = VC.ExplorerHPadding,
                        VerticalValuePadding = VC.ExplorerVPadding,
                    };

                    FTypeAspectsEditor.ValueChanged += TypeAspectsChanged;
                    // Adding an editor's body to the explorer body is what makes it draw, and take
                    // part in layout, inside the panel.
                    Body.Add(FTypeAspectsEditor.Body);
                }

                if (PatchIsForward)
                {
                    FTypeAnnotation = (TypeReferenceEditor)EditorFactory.GetEditor(CanvasView, this, node.TypeAnnotation, typeof(TypeReference));
                    FTypeAnnotation.ManualSize = new SizeF(100, 0);
                    FTypeAnnotation.ValueChanged += TypeAnnotationChanged;
                    FTypeAnnotation.Tooltip = () => Tooltips.ForwardTypeAnnotation;
                    Body.Add(FTypeAnnotation.Body);

                    // The two icons passed in are the button's checkbox graphics.
                    FForwardAllButton = new IconButton(CanvasView, this, Icons.GetSvg("Check1"), Icons.GetSvg("Check2"));
                    FForwardAllButton.Value = node.ForwardAllNodesOfTypeDefinition;
                    FForwardAllButton.Clicked += ForwardAllButtonClicked;
                    FForwardAllButton.Tooltip = () => FForwardAllButton.Value ? Tooltips.ForwardAllNodesOn : Tooltips.ForwardAllNodesOff;
                    Body.Add(FForwardAllButton.Body);

                    FForwardAllLabel = new StringEditor(CanvasView, this, "Forward All Nodes", false);
                    FForwardAllLabel.HorizontalValuePadding = VC.ExplorerHPadding;
                    FForwardAllLabel.VerticalValuePadding = VC.ExplorerVPadding;
                    FForwardAllButton.Body.Add(FForwardAllLabel.Body);

                    FMutableButton = new IconButton(CanvasView, this, Icons.GetSvg("Check1"), Icons.GetSvg("Check2"));
                    // The pattern variable only feeds the comparison: the toggle starts on only
                    // for ForwardMutable.
                    FMutableButton.Value = node.Kind.ToNodeDefinitionKind() is var nodeDefinitionKind && nodeDefinitionKind == NodeDefinitionKind.ForwardMutable;
                    FMutableButton.Clicked += MutableButtonClicked;
                    FMutableButton.Tooltip = () => FMutableButton.Value ? Tooltips.MutableToggleIsOn : Tooltips.MutableToggleIsOff;
                    Body.Add(FMutableButton.Body);

                    FMutableLabel = new StringEditor(CanvasView, this, "Mutable", false);
                    FMutableLabel.HorizontalValuePadding = VC.ExplorerHPadding;
                    FMutableLabel.VerticalValuePadding = VC.ExplorerVPadding;
                    FMutableButton.Body.Add(FMutableLabel.Body);

                    FKnownTypeStructureChooser = new EnumStaticEditor<KnownTypeStructure>(CanvasView, this, node.StructureOfTypeDefinition);
                    FKnownTypeStructureChooser.ValueChanged += KnownTypeStructure_ValueChanged;
                    FKnownTypeStructureChooser.LabelPosition = Anchor.BottomLeft;
                    FKnownTypeStructureChooser.HorizontalValuePadding = VC.ExplorerHPadding;
                    FKnownTypeStructureChooser.VerticalValuePadding = VC.ExplorerVPadding;
                    FKnownTypeStructureChooser.Tooltip = () => Tooltips.KnownTypeStructureChooser;
                    Body.Add(FKnownTypeStructureChooser.Body);
                }
                else
                {
                    FGenericButton = new IconButton(CanvasView, this, Icons.GetSvg("Check1"), Icons.GetSvg("Check2"));
                    FGenericLabel = new StringEditor(CanvasView, this, "Generic", false);

                    // For apps, the generic button and its caption are still created but hidden.
                    // They are never wired or added to the body. The layout pass checks the
                    // button's visibility, and DisposeContainers still disposes both.
                    if (!node.IsApp)
                    {
                        FGenericButton.Value = node.IsGeneric;
                        FGenericButton.Clicked += GenericButtonClicked;
                        FGenericButton.Tooltip = () => FGenericButton.Value ? Tooltips.GenericToggleIsOn : Tooltips.GenericToggleIsOff;
                        Body.Add(FGenericButton.Body);

                        FGenericLabel.HorizontalValuePadding = VC.ExplorerHPadding;
                        FGenericLabel.VerticalValuePadding = VC.ExplorerVPadding;
                        FGenericLabel.Tooltip = () => Tooltips.GenericLabel;
                        FGenericButton.Body.Add(FGenericLabel.Body);
                    }
                    else
                    {
                        FGenericButton.Visible = false;
                        FGenericLabel.Visible = false;
                    }
                }

                // Operations get none of the containers, so all container handles stay null for
                // them.
                if (node.Kind.ToNodeDefinitionKind() != NodeDefinitionKind.Operation)
                {
                    var isProcess = node.Kind.ToNodeDefinitionKind() == NodeDefinitionKind.Process;

                    if (!node.IsApp)
                    {
                        if (node.Kind.IsRecordOrClassDefinition() || node.IsInterfaceDefinition)
                        {
                            InterfaceContainer = AddContainer(ExplorerContainerType.Interface, "Interfaces", AddInterface);
                            InterfaceContainer.Tooltip = () => Tooltips.InterfaceContainer;
                        }
                    }

                    // Forward definitions get no properties container, and apps and forwards get
                    // no operations container.
                    if (!node.IsAForward)
                    {
                        SlotContainer = AddContainer(ExplorerContainerType.Slot, "Properties", AddSlot);
                        SlotContainer.Tooltip = () => Tooltips.SlotContainer;
                    }

                    if (!node.IsApp && !node.IsAForward)
                    {
                        MemberContainer = AddContainer(ExplorerContainerType.Member, "Operations", AddMember);
                        MemberContainer.Tooltip = () => Tooltips.MemberContainer;
                    }

                    // The definition patch or its process definition may be missing, and then no
                    // process container is made.
                    var process = node.SelfOrDefinitionPatch?.ProcessDefinition;
                    if (!node.IsApp && process != null)
                    {
                        ProcessContainer = AddContainer(ExplorerContainerType.Process, "Process Node", ToggleProcessVisibility);
                        ProcessContainer.Tooltip = () => Tooltips.ProcessContainer;
                        // The process aspects editor goes into the process container as an extra
                        // entry, and only while the process is public. SetModel rebuilds the
                        // containers when that flag changes, so the editor appears and disappears
                        // with it.
                        if (process.IsPublic)
                        {
                            FProcessAspectsEditor = new StringEditor(CanvasView, this)
                            {
                                ManualSize = new SizeF(100, 0),
                                Style = Styles.Instance.Catalog(".node"),
                                FontStyle = Styles.Instance.Catalog(".control-font"),
                                FetchPopupItems = (subString) => GetAspectList(subString),
                                Tooltip = () => Tooltips.ProcessAspects,
                                HorizontalValuePadding = VC.ExplorerHPadding,
                                VerticalValuePadding = VC.ExplorerVPadding,
                            };

                            FProcessAspectsEditor.ValueChanged += ProcessAspectsChanged;

                            var customEntry = new CustomExplorerEntryView(CanvasView, process, ProcessContainer, "");
                            customEntry.SetEditor(FProcessAspectsEditor);
                            ProcessContainer.AddExtraEntry(customEntry);
                        }
                    }

                    // Only non-process kinds that have a process definition get the state-output
                    // toggle.
                    if (!isProcess && process is not null)
                    {
                        ShowStateOutEntry = new CustomExplorerEntryView(CanvasView, process, ProcessContainer, "State Output");

                        // The tooltip resolves the process in the current solution each time it is
                        // read, because the captured process can belong to an older solution.
                        var button = GetButton(() => Model.Solution.GetNewElement(process).HasStateOut ? Tooltips.ProcessStateOutToggleIsOn : Tooltips.ProcessStateOutToggleIsOff);
                        // The button's Tag carries the action for the entry. The remove buttons in
                        // the entry factories below use the same pattern.
                        button.Tag = (Action<Element>)ToggleProcessStateOutput;
                        ShowStateOutEntry.AddButton(button, ButtonStyle.Toggle);

                        ProcessContainer.AddExtraEntry(ShowStateOutEntry);

                        // The process container starts collapsed when the process definition is
                        // not public.
                        ProcessContainer.SetCollapseState(!node.SelfOrDefinitionPatch.ProcessDefinition.IsPublic);
                    }

                    NestedElementsContainer = AddContainer(ExplorerContainerType.Utility, "Nested Elements", AddUtility);
                    NestedElementsContainer.Tooltip = () => Tooltips.UtilityContainer;
                }
            }
            else
            {
                // A plain canvas gets only the nested-elements listing, and it has no tooltip.
                NestedElementsContainer = AddContainer(ExplorerContainerType.Utility, "Nested Elements", AddUtility);
            }
        }

        /// <summary>
        /// A PatchType value changes the node kind; any other value is taken as a CanvasType.
        /// </summary>
        void FPatchTypeChooser_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (e.Value is PatchType k)
            {
                var newNode = Node.WithNodeDefinitionKind(ToNodeDefinitionKind(k));
                if (e.AddToHistory)
                {
                    // The new node's solution is only made current when the change is meant for
                    // history.
                    newNode.Solution.MakeCurrent();
                }
            }
            else
            {
                var newCanvasType = (CanvasType)e.Value;
                var newCanvas = Canvas.WithCanvasType(newCanvasType);
                // When switching away from Definition, the name is derived from the manual
                // category minus the current category prefix. For example, a manual category
                // "A.B.C" under category "A.B" gives "C". If nothing is left, the name stays as it
                // is.
                if (Canvas.CanvasType is CanvasType.Definition)
                {
                    var newName = Canvas.ManualCategory.FullName ?? "";
                    var currentCategory = Canvas.Category.FullName ?? "";
                    // An empty current category is a prefix of every name, so in that case the
                    // whole manual category, trimmed of dots, becomes the name.
                    if (newName.StartsWith(currentCategory))
                        newName = newName.Substring(currentCategory.Length).Trim('.');

                    if (newName != "")
                        newCanvas = newCanvas.WithName(newName);
                }
                else if (newCanvasType is CanvasType.Definition)
                {
                    // When switching to Definition, the category absorbs the canvas name. For
                    // example, category "A" with name "Foo" gives "A.Foo". An empty category gives
                    // ".Foo", which the trim turns into "Foo".
                    var newFullName = Canvas.Category.FullName + '.' + Canvas.Name;
                    newCanvas = newCanvas.WithCategory(Category.GetCategoryForFullName(newFullName.Trim('.')));
                }
                if (e.AddToHistory)
                {
                    newCanvas.Solution.MakeCurrent();
                }
            }
            // The redraw is requested on every change, whether or not it went into history.
            var canvasView = CanvasView;
            canvasView.RequestUpdateSceneAndDraw();
        }

        void KnownTypeStructure_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The view is synced even for changes that are not meant for history. Only history
            // changes make the synced solution current.
            var newNode = Node.WithStructureOfTypeDefinition((KnownTypeStructure)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
            {
                newSolution.MakeCurrent();
            }
        }

        /// <summary>
        /// Both forward kinds collapse into PatchType.Forward. Every unlisted kind, operations
        /// included, shows as Process.
        /// </summary>
        PatchType ToPatchType(NodeDefinitionKind kind) => kind switch
        {
            NodeDefinitionKind.Process => PatchType.Process,
            NodeDefinitionKind.Record => PatchType.Record,
            NodeDefinitionKind.Class => PatchType.Class,
            NodeDefinitionKind.Interface => PatchType.Interface,
            NodeDefinitionKind.Forward => PatchType.Forward,
            NodeDefinitionKind.ForwardMutable => PatchType.Forward,
            _ => PatchType.Process
        };

        /// <summary>
        /// Forward is expanded by the node's current immutability. This way, picking Forward again
        /// keeps the existing mutable or immutable setting; for example, a non-immutable node maps
        /// to ForwardMutable.
        /// </summary>
        NodeDefinitionKind ToNodeDefinitionKind(PatchType kind) => kind switch
        {
            PatchType.Process => NodeDefinitionKind.Process,
            PatchType.Record => NodeDefinitionKind.Record,
            PatchType.Class => NodeDefinitionKind.Class,
            PatchType.Interface => NodeDefinitionKind.Interface,
            PatchType.Forward => Node.IsImmutableTypeDefinition ? NodeDefinitionKind.Forward : NodeDefinitionKind.ForwardMutable,
            _ => NodeDefinitionKind.Process,
        };

        /// <summary>
        /// Uses the button's current value as the new generic flag, syncs without the two optional
        /// steps, and always makes the result current.
        /// </summary>
        void GenericButtonClicked(object sender, VMouseEventArgs e)
        {
            var result = Node.WithIsGeneric(FGenericButton.Value);
            CanvasView.SyncViewAndModel(result.Solution, false, false).MakeCurrent();
        }

        void MutableButtonClicked(object sender, VMouseEventArgs e)
        {
            // The toggle value picks between the two forward kinds.
            var result = Node.WithNodeDefinitionKind(FMutableButton.Value ? NodeDefinitionKind.ForwardMutable : NodeDefinitionKind.Forward);
            CanvasView.SyncViewAndModel(result.Solution, false, false).MakeCurrent();
        }

        void ForwardAllButtonClicked(object sender, VMouseEventArgs e)
        {
            var result = Node.WithForwardAllNodesOfTypeDefinition(FForwardAllButton.Value);
            CanvasView.SyncViewAndModel(result.Solution, false, false).MakeCurrent();
        }

        /// <summary>
        /// The new annotation is synced at once and made current only when the change is meant for
        /// history.
        /// </summary>
        void TypeAnnotationChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Node.WithTypeAnnotation((TypeReference)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
            {
                newSolution.MakeCurrent();
            }
        }

        /// <summary>
        /// Aspects are only applied when an edit is committed to history. The text is parsed by
        /// ParseSmell, the inverse of the space-joined form shown in the editor.
        /// </summary>
        void TypeAspectsChanged (object sender, ValueChangedEventArgs e)
        {
            if (e.AddToHistory)
            {
                if (e.Value is string text)
                {
                    var aspects = NameVersionAndSmell.ParseSmell(text);
                    var newNode = Node.WithAspects(aspects);
                    CanvasView.SyncViewAndModel(newNode.Solution).MakeCurrent();
                }
            }
        }

        void ProcessAspectsChanged (object sender, ValueChangedEventArgs e)
        {
            if (e.AddToHistory)
            {
              if (e.Value is string text)
              {
                var aspects = NameVersionAndSmell.ParseSmell(text);
                // Applies the aspects to the process definition of the node's definition patch,
                // not to the node itself.
                var newProcessDefinition = Node.SelfOrDefinitionPatch.ProcessDefinition.WithAspects(aspects);
                CanvasView.SyncViewAndModel(newProcessDefinition.Solution).MakeCurrent();
              }
            }
        }

        /// <summary>
        /// Returns early when a chooser already exists, so only the first call's kind sets the
        /// initial value.
        /// </summary>
        private void UpdatePatchType(NodeDefinitionKind patchType)
        {
            if (FPatchTypeChooser != null) return;
            FPatchTypeChooser = new EnumStaticEditor<PatchType>(CanvasView, this, ToPatchType(patchType))
            {
                LabelPosition = Anchor.BottomLeft,
                HorizontalValuePadding = VC.ExplorerHPadding,
                VerticalValuePadding = VC.ExplorerVPadding,
                Tooltip = () => Tooltips.PatchTypeChooser,
                HelpUrl = HelpUrls.Patch
            };

            FPatchTypeChooser.ValueChanged += FPatchTypeChooser_ValueChanged;
            Body.Add(FPatchTypeChooser.Body);
        }

        /// <summary>
        /// Same as UpdatePatchType, but for the canvas type. Both share the chooser field, and
        /// whichever runs first wins.
        /// </summary>
        private void UpdateCanvasType(CanvasType canvasType)
        {
            if (FPatchTypeChooser != null) return;
            FPatchTypeChooser = new EnumStaticEditor<CanvasType>(CanvasView, this, canvasType)
            {
                LabelPosition = Anchor.BottomLeft,
                HorizontalValuePadding = VC.ExplorerHPadding,
                VerticalValuePadding = VC.ExplorerVPadding,
                Tooltip = () => Tooltips.PatchTypeChooser,
                HelpUrl = HelpUrls.Patch
            };

            FPatchTypeChooser.ValueChanged += FPatchTypeChooser_ValueChanged;
            Body.Add(FPatchTypeChooser.Body);
        }

        /// <summary>
        /// The new container's click runs addAction. The container is also registered in
        /// FContainers, which fixes its place in layout order.
        /// </summary>
        private ExplorerContainerView AddContainer(ExplorerContainerType containerType, string label, Action<Element> addAction)
        {
            var container = new ExplorerContainerView(CanvasView, this, containerType, label)
            {
                ActionClick = addAction
            };
            Body.Add(container.Body);
            FContainers.Add(container);
            return container;
        }

        /// <summary>
        /// Builds an unlabeled button with explorer styling. The tooltip function is kept rather
        /// than evaluated, so the text can follow the live state.
        /// </summary>
        StringButton GetButton(Func<string> tooltipFunc)
        {
            var styleCatalog = Styles.Instance.Catalog;
            var button = new StringButton(CanvasView, this, "")
            {
                LabelPosition = Anchor.RightCenter,
                HorizontalValuePadding = VC.ExplorerHPadding,
                VerticalValuePadding = VC.ExplorerVPadding,
                Style = styleCatalog(".patch.explorer"),
                FontStyle = styleCatalog(".large-font.explorer-font"),
                Tooltip = tooltipFunc
            };
            return button;
        }

        StringEditor GetStringEditor(Func<string> tooltipFunc)
        {
#pragma warning disable CA2000
            return new StringEditor(CanvasView, this, "", false)
            {
                LabelPosition = Anchor.RightCenter,
                HorizontalValuePadding = VC.ExplorerHPadding,
                VerticalValuePadding = VC.ExplorerVPadding,
                Style = Styles.Instance.Catalog(".patch.explorer"),
                FontStyle = Styles.Instance.Catalog(".large-font.explorer-font"),
                Tooltip = tooltipFunc
            };
#pragma warning restore CA2000
        }

        /// <summary>
        /// Property entry with a remove button whose tagged action deletes the slot through
        /// RemoveModel.
        /// </summary>
        IExplorerEntryView GetSlotEntry(Slot slot)
        {
            var entryView = new ExplorerEntryView(CanvasView, slot, SlotContainer, UserInputPurpose.RenameProperty, ExplorerEntryType.Slot);
            // Add button to entry view
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = (Action<Element>)RemoveModel;
            entryView.AddButton(button, ButtonStyle.Remove);
            return entryView;
        }

        /// <summary>
        /// Interfaces are type references, not elements, so the remove action is typed over
        /// TypeReference and goes to RemoveInterface.
        /// </summary>
        IExplorerEntryView GetInterfaceEntry(TypeReference _interface)
        {
            var entryView = new InterfaceExplorerEntryView(CanvasView, _interface, InterfaceContainer, UserInputPurpose.RenameInterface, ExplorerEntryType.Interface);
            
            // Add button to entry view
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = (Action<TypeReference>)RemoveInterface;
            entryView.AddButton(button, ButtonStyle.Remove);
            return entryView;
        }

        IExplorerEntryView GetMemberEntry(Patch patch)
        {
            var entryView = new ExplorerEntryView(CanvasView, patch, MemberContainer, UserInputPurpose.RenameOperation, ExplorerEntryType.Operation);
            // Add button to entry view
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = (Action<Element>)RemoveModel;
            entryView.AddButton(button, ButtonStyle.Remove);

            return entryView;
        }

        /// <summary>
        /// A plain click toggles Enabled and a Ctrl-click toggles IsDefault. Disabling always
        /// clears IsDefault. So Enabled true with IsDefault true becomes false with false after a
        /// plain click, and a Ctrl-click on a disabled fragment leaves IsDefault false.
        /// </summary>
        IExplorerEntryView GetFragmentEntry(Fragment fragment)
        {
            var entryView = new ExplorerEntryView(CanvasView, fragment, ProcessContainer, UserInputPurpose.RenameOperation, ExplorerEntryType.ProcessFragment);
            // Add button to entry view
            
            var button = GetButton(() =>
            {
                // The fragment is re-resolved in the current solution so the tooltip reflects the
                // latest flags, not the captured ones.
                var frag = Model.Solution.GetNewElement(fragment);
                var activeString = frag.IsDefault
                    ? Tooltips.FragmentIsDefaultToggleIsOn
                    : Tooltips.FragmentIsDefaultToggleIsOff;

                return (frag.Enabled
                    ? Tooltips.ProcessParticipationToggleIsOn
                    : Tooltips.ProcessParticipationToggleIsOff) + ". " + activeString;

            });
            button.Clicked += (s, e) =>
            {
                var result = Model.Solution.GetNewElement(fragment);
                if (e.CtrlKey)
                    result = result.WithIsDefault(!result.IsDefault);
                else
                    result = result.WithEnabled(!result.Enabled);
                if (!result.Enabled)
                {
                    result = result.WithIsDefault(false);
                }
                var solution = result.Solution;
                CanvasView.SyncViewAndModel(solution).MakeCurrent();
                CanvasView.RequestUpdateSceneAndDraw();
            };
            // The click handler is attached directly above, so the entry view is told not to
            // subscribe one of its own.
            entryView.AddButton(button, ButtonStyle.Toggle, subscribe: false);

            return entryView;
        }

        /// <summary>
        /// Type definitions show as Type and groups as Group. Everything else shows as Operation.
        /// </summary>
        IExplorerEntryView GetUtilityEntry(Element element)
        {
            var type = ExplorerEntryType.Operation;
            if (element.Kind.IsAnyTypeDefinition())
            {
                type = ExplorerEntryType.Type;
            }
            else if ((element as Canvas)?.IsGroup ?? false)
            {
                type = ExplorerEntryType.Group;
            }

            var entryView = new ExplorerEntryView(CanvasView, element, NestedElementsContainer, UserInputPurpose.RenameOperation, type);
            // Add button to entry view
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = (Action<Element>)RemoveModel;
            entryView.AddButton(button, ButtonStyle.Remove);

            return entryView;
        }

        /// <summary>
        /// Snapshots the entries, adds a slot named "Property" and syncs. It then takes the first
        /// entry missing from the snapshot as the new one and starts renaming it.
        /// </summary>
        void AddSlot(Element model)
        {
            var prevEntries = SlotContainer.Entries;
            var result = ParentPatch.AddSlot("Property");
            var newSolution = result.Solution;
            CanvasView.SyncViewAndModel(newSolution).MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
            SlotContainer.Entries.Except(prevEntries).FirstOrDefault().EditLabel();
        }

        void AddInterface(Element model)
        {
            // The browser opens at the screen point just right of the interfaces container's top
            // edge.
            var spawn = CanvasView.ToScreenSpace(InterfaceContainer.Bounds.Location.Plus(new PointF(InterfaceContainer.Width, 0)));

            var typeBrowser = new TypeBrowser(SymbolSourceFallback.Docs, t => t.Kind.HasFlagFast(NodeKindHelper.TypeBitmask | NodeKindHelper.Patch));

            typeBrowser.Location = typeBrowser.ComputeStartPosition(this.CanvasView.CanvasWindow, spawn);
            typeBrowser.SymbolReference = new TypeReference();
            typeBrowser.FDocument = this.ParentPatch.Document;

            // On accept with a type, that type is appended to the node's interfaces and the result
            // is made current. Cancelling, or accepting without a type, only hides the browser.
            typeBrowser.Show(true,
                (_, rArgs) =>
                {
                    typeBrowser.Hide();
                    if (rArgs.TypeReference != null)
                    {
                        var newNode = Node.WithInterfaces(Node.Interfaces.Concat(rArgs.TypeReference.YieldReturn()));
                        var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
                        newSolution.MakeCurrent();

                        CanvasView.RequestUpdateSceneAndDraw();
                    }
                },
                (_, cArgs) =>
                {
                    typeBrowser.Hide();
                });
        }

        /// <summary>
        /// Same flow as AddSlot, adding a sub-patch named after the operation-definition reference.
        /// </summary>
        void AddMember(Element model)
        {
            var prevEntries = MemberContainer.Entries;
            var result = ParentPatch.AddSubPatch(ChoiceBasedNodeReference.OperationDefinitionRef.Name);
            var newSolution = result.Solution;
            CanvasView.SyncViewAndModel(newSolution).MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
            // Set focus and select all text
            MemberContainer.Entries.Except(prevEntries).FirstOrDefault().EditLabel();
        }

        /// <summary>
        /// Flips the process's public flag and collapses the container when the process becomes
        /// non-public. Because SetModel compares this flag, the change also rebuilds the
        /// containers.
        /// </summary>
        private void ToggleProcessVisibility(Element model)
        {
            if (model is ProcessDefinition process)
            {
                var newProcessDefinition = process.WithIsPublic(!process.IsPublic);
                ProcessContainer.SetCollapseState(!newProcessDefinition.IsPublic);
                var newSolution = CanvasView.SyncViewAndModel(newProcessDefinition.Solution, false, false);
                newSolution.MakeCurrent();
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        /// <summary>
        /// Places each added operation on a four-column grid with a 150 step from origin (200,
        /// 200). The counter is read for x before the postfix increment in y. For example, count 5
        /// gives (200 + 1·150, 200 + 1·150) = (350, 350), and count 4 gives (200, 350).
        /// </summary>
        void AddUtility(Element model)
        {
            var prevEntries = NestedElementsContainer.Entries;
            var spacing = 150;
            var offset = 200;
            var location = new Point(offset + FOperationCounter % 4 * spacing, offset + FOperationCounter++ / 4 * spacing);
            var result = ParentPatch.AddNode(location, ChoiceBasedNodeReference.OperationDefinitionRef, null, CanvasView.Canvas, ChoiceBasedNodeReference.OperationDefinitionRef.Name);
            var newSolution = result.Solution;
            CanvasView.SyncViewAndModel(newSolution).MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
            // Set focus and select all text
            NestedElementsContainer.Entries.Except(prevEntries).FirstOrDefault().EditLabel();
        }

        /// <summary>
        /// Removes the element from its document. When the element is a patch, the process
        /// definition of the removed patch's parent is synced in the new document before the
        /// solution is taken. Otherwise the document's solution is used as is.
        /// </summary>
        void RemoveModel(Element model)
        {
            var document = model.Document.RemoveDescendentEager(model);
            var newSolution = model is Patch ?
                document.GetNewElement(model.ParentPatch).ProcessDefinition.Sync().Solution
                : document.Solution;
            CanvasView.SyncViewAndModel(newSolution).MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Except also drops duplicates from the remaining sequence, so a list that contained the
        /// same interface twice keeps at most one of any other entry.
        /// </summary>
        void RemoveInterface(TypeReference _interface)
        {
            var newNode = Node.WithInterfaces(Node.Interfaces.Except(_interface.YieldReturn()));
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            newSolution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Ignores its argument and toggles the state output of the canvas's master-patch process
        /// definition.
        /// </summary>
        void ToggleProcessStateOutput(Element model)
        {
            var process = CanvasView.Canvas.SelfOrMasterPatch.ProcessDefinition;
            var newNode = process.WithHasStateOut(!process.HasStateOut);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            newSolution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Skipped while hidden, because the editors only exist while the view is shown. Forward
        /// nodes style their four controls; other nodes style the generic toggle.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            if (!Visible) return;
            var patchStyle = Styles.Instance.Catalog(".patch");
            RectBody.Style = patchStyle;

            FPatchTypeChooser.Style = patchStyle;
            var controlFontStyle = Styles.Instance.Catalog(".control-font");
            FPatchTypeChooser.FontStyle = controlFontStyle;

            if (Node is Node)
            {
                if (PatchIsForward)
                {
                    FTypeAnnotation.FontStyle = controlFontStyle;
                    FTypeAnnotation.Style = Styles.Instance.Catalog(".node");

                    FForwardAllButton.FontStyle = controlFontStyle;
                    FForwardAllButton.Style = patchStyle;

                    FForwardAllLabel.Style = patchStyle;
                    FForwardAllLabel.FontStyle = controlFontStyle;

                    FMutableButton.FontStyle = controlFontStyle;
                    FMutableButton.Style = patchStyle;

                    FMutableLabel.Style = patchStyle;
                    FMutableLabel.FontStyle = controlFontStyle;

                    FKnownTypeStructureChooser.FontStyle = controlFontStyle;
                    FKnownTypeStructureChooser.Style = patchStyle;
                }
                else
                {
                    FGenericButton.FontStyle = controlFontStyle;
                    FGenericLabel.Style = patchStyle;
                    FGenericLabel.FontStyle = controlFontStyle;
                    FGenericButton.Style = patchStyle;
                }
            }
        }

        /// <summary>
        /// Stacks the children top-down with a running y cursor and a fixed gap. The chooser and
        /// the editors are indented by the chooser's height, and the toggles start at x = 0. For
        /// example, a chooser 20 high with a gap of 4 moves the cursor to 24.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            if (!Visible) return;

            var containerGap = VC.ExplorerContainerGap;
            var y = 0f;

            // The chooser is hidden for app nodes and for the document's root canvas.
            FPatchTypeChooser.Visible = Node is not { IsApp: true } && (Canvas is null || Canvas != Canvas.Document.Canvas);
            if (FPatchTypeChooser.Visible)
            {
                // The chooser's flavor is known from its value's type. Its value is reloaded from
                // the model on each pass, so kind changes made elsewhere are shown.
                if (FPatchTypeChooser.Value is PatchType)
                {
                    FPatchTypeChooser.Value = ToPatchType(Node.Kind.ToNodeDefinitionKind());
                }
                else
                {
                    FPatchTypeChooser.Value = Canvas.CanvasType;
                }

                FPatchTypeChooser.Position = new PointF(FPatchTypeChooser.Size.Height, y);
                y += FPatchTypeChooser.Size.Height + containerGap;
            }

            if (Node is var node && node != null)
            {
                if (FTypeAspectsEditor != null)
                {
                    FTypeAspectsEditor.Position = new PointF(FPatchTypeChooser.Size.Height, y);
                    FTypeAspectsEditor.ManualSize = new SizeF(100, 0);
                    y += FTypeAspectsEditor.Height + containerGap;
                }

                if (PatchIsForward)
                {
                    FTypeAnnotation.Value = node.TypeAnnotation;
                    FTypeAnnotation.Position = new PointF(FPatchTypeChooser.Position.X, y);
                    y += FTypeAnnotation.Height + containerGap;

                    FForwardAllButton.Value = node.ForwardAllNodesOfTypeDefinition;
                    FForwardAllButton.Position = new PointF(0, y);
                    // Each toggle is sized as a square whose side is its caption's height, and the
                    // caption sits just right of the button.
                    FForwardAllButton.ManualSize = new SizeF(FForwardAllLabel.Height, FForwardAllLabel.Height);
                    FForwardAllLabel.Position = new PointF(FForwardAllButton.Width, 0);
                    y += FForwardAllButton.Height + containerGap;

                    FMutableButton.Value = node.Kind.ToNodeDefinitionKind() == NodeDefinitionKind.ForwardMutable;
                    FMutableButton.Position = new PointF(0, y);
                    FMutableButton.ManualSize = new SizeF(FMutableLabel.Height, FMutableLabel.Height);
                    FMutableLabel.Position = new PointF(FMutableButton.Width, 0);
                    y += FMutableButton.Height + containerGap;

                    FKnownTypeStructureChooser.Value = node.StructureOfTypeDefinition;
                    FKnownTypeStructureChooser.Position = new PointF(FPatchTypeChooser.Position.X, y);
                    y += FKnownTypeStructureChooser.Height + containerGap;
                }
                else if (FGenericButton.Visible)
                {
                    FGenericButton.Value = node.IsGeneric;
                    FGenericButton.Position = new PointF(0, y);
                    FGenericButton.ManualSize = new SizeF(FGenericLabel.Height, FGenericLabel.Height);
                    FGenericLabel.Position = new PointF(FGenericButton.Width, 0);
                    y += FGenericButton.Height + containerGap;
                }
            }

            // Only visible containers take space. The width is the widest container plus 8, but at
            // least 120; for example, widths 90 and 100 give 120. The height includes the trailing
            // gap.
            var w2 = 0f;
            foreach (var child in FContainers.Where(c => c.Visible))
            {
                child.Position = new PointF(0, y);
                y += child.Height + containerGap;
                w2 = Math.Max(w2, child.Width);
            }
            RectBody.Size = new SizeF(Math.Max(w2 + 8, 120), y);
        }

        /// <summary>
        /// Offers the fixed aspect names that start with the typed text. An empty string matches
        /// all four, and "Ex" yields only "Experimental".
        /// </summary>
        IEnumerable<string> GetAspectList(string subString)
        {
            var aspects = new[]
            {
                "Advanced",
                "Experimental",
                "Internal",
                "Obsolete"
            };

            return aspects.Where(a => a.StartsWith(subString));
        }

        /// <summary>
        /// Yields the operation entries first and then the nested-element entries. A container that
        /// does not exist contributes nothing.
        /// </summary>
        public IEnumerable<IExplorerEntryView> MomentEntries
        {
            get
            {
                if (MemberContainer is {})
                {
                    foreach (var entry in MemberContainer.Entries)
                    {
                        yield return entry;
                    }
                }
                
                if (NestedElementsContainer is {})
                {
                    foreach (var entry in NestedElementsContainer.Entries)
                    {
                        yield return entry;
                    }
                }
            }
        }

        protected override void SetModel(Element oldValue, Element value)
        {
            // Rebuilds the containers when the node kind or the public flag of the process
            // definition differs. This lets AdaptContainers choose the matching set of editors.
            if ((oldValue as Node)?.Kind != Node?.Kind || (oldValue as Node)?.SelfOrDefinitionPatch?.ProcessDefinition?.IsPublic != Node?.SelfOrDefinitionPatch?.ProcessDefinition?.IsPublic)
            {
                // Reset container
                DisposeContainers();
            }

            base.SetModel(oldValue, value);

            // Refills the entries only while shown. A hidden explorer rebuilds when it is next
            // made visible.
            if (this.Visible)
            {
                RestoreContainerViews();
            }

            Invalidate();
        }

        /// <summary>
        /// UI-side kind list, in which ForwardMutable is folded into Forward. ToNodeDefinitionKind
        /// splits it again using the node's immutability.
        /// </summary>
        private enum PatchType
        {
            Process,
            Record,
            Class,
            Interface,
            Forward,
        }
    }
}
