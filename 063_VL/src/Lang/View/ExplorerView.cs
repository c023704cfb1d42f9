/*
 * Builds and lays out the explorer panel of a canvas view: a column with a chooser for the patch
 * or canvas type, optional toggles, and containers that list interfaces, properties, members,
 * utilities and process fragments. Setting Visible to true does three things in order.
 * AdaptContainers creates the editors and containers, RestoreContainerViews fills them from the
 * model, and CheckCompileTimeErrors flags entries with errors or warnings; hiding disposes all of
 * them. Each handler builds a changed element with a With... call, usually passes it through
 * CanvasView.SyncViewAndModel, makes the resulting solution current and requests a redraw.
 * DoUpdateShapeAndStructure then copies model values into the editors and stacks every child
 * vertically.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.SymbolBrowsers;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Model;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;


namespace VL.Lang.View
{
    /// <summary>
    /// Element view that is never selectable and lives in view space. Its children are the chooser,
    /// toggles and containers held in the fields below, and they exist only while the view is
    /// visible.
    /// </summary>
    public class ExplorerView : ElementView
    {
        /// <summary>
        /// The constructor creates Body as a rectangle, so this cast yields that rectangle;
        /// DoUpdateStyle and DoUpdateShapeAndStructure set its style and size through it.
        /// </summary>
        public IRectangle RectBody => Body as IRectangle;

        /// <summary>
        /// Lists the base views, then each container, then each non-null editor and toggle, then
        /// the entries nested in every container. CheckCompileTimeErrors walks this list to find
        /// the element views to flag. YieldReturnIfNotNull skips null fields, so the list shrinks
        /// to the base views once DisposeContainers has cleared everything.
        /// </summary>
        public override IEnumerable<View> Views => base.Views
            .Concat(FContainers)
            .Concat(FPatchTypeChooser.YieldReturnIfNotNull())
            .Concat(FGenericButton.YieldReturnIfNotNull())
            .Concat(FGenericLabel.YieldReturnIfNotNull())
            .Concat(FTypeAnnotation.YieldReturnIfNotNull())
            .Concat(FForwardAllButton.YieldReturnIfNotNull())
            .Concat(FForwardAllLabel.YieldReturnIfNotNull())
            .Concat(FMutableButton.YieldReturnIfNotNull())
            .Concat(FMutableLabel.YieldReturnIfNotNull())
            .Concat(FKnownTypeStructureChooser.YieldReturnIfNotNull())
            .Concat(FContainers.SelectMany(c => c.Views));

        /// <summary>
        /// Offers patch types when the model is a node and canvas types otherwise. UpdatePatchType
        /// or UpdateCanvasType creates it once, and DisposeContainers releases it.
        /// </summary>
        EnumStaticEditor FPatchTypeChooser;
        /// <summary>
        /// Generic toggle and its label, created only for nodes whose patch type is not Forward.
        /// </summary>
        StringButton FGenericButton;
        StringEditor FGenericLabel;
        /// <summary>
        /// Forward patches only: type annotation editor, Forward All Nodes toggle, Mutable toggle
        /// (each toggle with its label attached to the button body) and the known type structure
        /// chooser.
        /// </summary>
        TypeReferenceEditor FTypeAnnotation;
        StringButton FForwardAllButton;
        StringEditor FForwardAllLabel;
        StringButton FMutableButton;
        StringEditor FMutableLabel;
        EnumStaticEditor FKnownTypeStructureChooser;

        public override bool IsInViewSpace => true;
        /// <summary>
        /// AddSlot, AddMember and AddUtility add new elements to this patch, and the type browser
        /// uses its document.
        /// </summary>
        Patch ParentPatch => CanvasView.Canvas.ParentPatch;
        public override bool Selectable => false;

        /// <summary>
        /// Showing the view creates and fills the containers and then checks errors. Hiding it
        /// disposes every container and editor, so the panel is rebuilt from the current model each
        /// time it opens.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                // The branch tests Visible as stored by the base class, not the value passed in.
                if (Visible)
                {
                    // AdaptContainers runs first because RestoreContainerViews fills the Entries
                    // of the containers it creates. Calling CheckCompileTimeErrors last lets it
                    // see the freshly restored entry views.
                    AdaptContainers();
                    RestoreContainerViews();
                    CheckCompileTimeErrors();
                }
                else
                {
                    DisposeContainers();
                }
            }
        }

        /// <summary>
        /// True when the definition kind maps to PatchType.Forward, which per ToPatchType means
        /// ImmutableTypeDefinition or ForwardDefinition. Every method branches on it when deciding
        /// which editor set to build, style and lay out.
        /// </summary>
        bool PatchIsForward => ToPatchType(Model.Kind.ToNodeDefinitionKind()) == PatchType.Forward;

        /// <summary>
        /// Null when the model is not a node; most methods branch on this and otherwise work
        /// through Canvas.
        /// </summary>
        VL.Model.Node Node => Model as VL.Model.Node;

        /// <summary>
        /// Null when the model is not a canvas; the canvas branches of RestoreContainerViews and
        /// the chooser handler rely on it.
        /// </summary>
        VL.Model.Canvas Canvas => Model as VL.Model.Canvas;

        /// <summary>
        /// Disposes the containers when Node's kind differs from the old model's kind, for example
        /// when a Record becomes a Class, because the editor set and the container set depend on
        /// that kind. If the kinds are equal, including canvas to canvas where both are null, the
        /// existing containers are kept and only their entries are restored.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            if (Node?.Kind != (oldValue as Node)?.Kind)
            {
                DisposeContainers();
            }

            base.SetModel(oldValue, value);

            // RestoreContainerViews rebuilds the containers if the disposal above left the list
            // empty, then refills every entry list from the new model.
            if (Visible)
            {
                RestoreContainerViews();
            }
            Invalidate();
        }

        /// <summary>
        /// Starts hidden, so no container or editor exists until Visible is first set to true.
        /// </summary>
        public ExplorerView(CanvasView canvasView) : base(canvasView, canvasView)
        {
            // Body must exist before AdaptContainers and AddContainer add child bodies to it.
            Body = CanvasEditor.CreateRectangle();
            Visible = false;
        }

        public override void Dispose()
        {
            DisposeContainers();
            base.Dispose();
        }

        /// <summary>
        /// The Visible setter calls this fire-and-forget. The message lookup is read on a
        /// thread-pool thread through Task.Run, and the flags are applied once it completes.
        /// </summary>
        public async void CheckCompileTimeErrors()
        {
            var messageLookup = await Task.Run(() => CanvasView.Canvas.SymbolMessageLookup);
            CheckCompileTimeErrors(messageLookup);
        }

        public void CheckCompileTimeErrors(ILookup<ElementId, Message> messageLookup)
        {
            // Expand walks every nested view, and only element views that have a model are kept.
            // Containers, entries and editors that show an element all get flagged.
            foreach (var vElementView in Views.Expand(v => v.Views).OfType<ElementView>().Where(v => v.Model != null))
            {
                // An ILookup returns an empty sequence for a missing key, so a view with no
                // messages gets both flags reset to false.
                var messages = messageLookup[(ElementId)vElementView.Model];
                vElementView.CompileTimeError = messages.Any(m => m.Severity == MessageSeverity.Error);
                vElementView.Warning = messages.Any(m => m.Severity == MessageSeverity.Warning);
            }

            // One redraw after all flags are set, not one per view.
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Holds the containers in the order AddContainer added them. DoUpdateShapeAndStructure
        /// stacks them in this order, and DisposeContainers disposes them in this order.
        /// </summary>
        List<ExplorerContainerView> FContainers = new List<ExplorerContainerView>();
        /// <summary>
        /// These named references point into FContainers. Each is null while the view is hidden or
        /// when the node kind does not get that container.
        /// </summary>
        ExplorerContainerView InterfaceContainer;
        ExplorerContainerView SlotContainer;
        ExplorerContainerView MemberContainer;
        ExplorerContainerView UtilityContainer;
        // Container for process fragements
        ExplorerContainerView ProcessContainer;
        // Special view for state output visibility
        CustomExplorerEntryView ShowStateOutEntry;
        
        /// <summary>
        /// Brings each container's entries in line with the current model. Existing entry views
        /// whose model still matches are reused, the Get...Entry factories create missing ones, and
        /// the setter lambdas rebind views to the updated model elements. Node entries are filled
        /// only while the node's patch is visible. A canvas model only ensures that the canvas type
        /// chooser exists.
        /// </summary>
        void RestoreContainerViews()
        {
            // Covers SetModel after a kind change has disposed the containers while the view stays
            // visible.
            if (FContainers.Count == 0)
            {
                AdaptContainers();
            }

            if (Node != null)
            {
                // Slots, sub-patches and the process definition come from the node itself or from
                // the patch that defines it.
                var patch = Node.SelfOrDefinitionPatch;
                if (patch != null && patch.PatchTopo.IsVisible())
                {

                    // AdaptContainers creates these two together, and only for non-operation
                    // definitions.
                    if (InterfaceContainer != null && SlotContainer != null)
                    {
                        // InterfaceEntries
                        InterfaceContainer.Entries = Node.Interfaces.CustomRestoreViews(
                            InterfaceContainer.Entries,
                            (m, v) => v.EntryModel == m,
                            m => GetInterfaceEntry(m)).ToSpread();
                        // SlotEntries
                        patch.Slots.RestoreViews(
                            ref SlotContainer.Entries,
                            m => GetSlotEntry(m),
                            v => v.EntryModel as Slot,
                            (v, m) => v.EntryModel = m);
                    }

                    // MemberEntries
                    if (MemberContainer != null)
                    {
                        // Sub-patches of the definition are listed as members. Existing entries
                        // are matched by their Patch model, so renaming a member keeps its entry
                        // view.
                        patch.SubPatches.RestoreViews(
                            ref MemberContainer.Entries,
                            m => GetMemberEntry(m),
                            v => v.EntryModel as Patch,
                            (v, m) => v.EntryModel = m);
                    }
                    
                    // Process Fragments
                    var process = patch.ProcessDefinition;
                    // The Order container exists only for non-operations. A patch without a
                    // process definition leaves it untouched.
                    if (process != null && ProcessContainer != null)
                    {
                        // Fragments are matched by their Fragment model, so a fragment's toggle
                        // button survives changes to other fragments.
                        process.Fragments.RestoreViews(
                            ref ProcessContainer.Entries,
                            m => GetFragmentEntry(m),
                            v => v.EntryModel as Fragment, 
                            (v, m) => v.EntryModel = m);

                        // ToggleProcessVisibility acts only when it receives a ProcessDefinition,
                        // so the container's model is set to the current one here.
                        ProcessContainer.Model = patch.ProcessDefinition;
                    }

                    // Creates the patch type chooser on the first restore only. Later calls return
                    // early, and DoUpdateShapeAndStructure keeps the chooser's value current.
                    UpdatePatchType(Node.Kind.ToNodeDefinitionKind());
                }
            }
            else
            {
                // For a canvas model the chooser offers canvas types instead, under the same
                // create-once rule.
                UpdateCanvasType(Canvas.CanvasType);
            }

            if (UtilityContainer != null)
            {
                // A canvas model supplies its own children; a node model supplies the actual
                // children of its master patch canvas. Only AutoPropertyClass nodes among them
                // become utility entries.
                var nodes = (Canvas?.Children ?? Node.MasterPatchCanvas().ActualChildren).OfType<VL.Model.Node>();
                nodes.Where(n => n.Kind == ElementKind.AutoPropertyClass).RestoreViews(
                    ref UtilityContainer.Entries,
                    m => GetUtilityEntry(m),
                    v => v.EntryModel as VL.Model.Node,
                    (v, m) => v.EntryModel = m);
            }

            // Each container refreshes its entry views after the lists above have been replaced.
            foreach (var containerView in FContainers)
            {
                containerView.UpdateEntries();
            }
        }

        /// <summary>
        /// Unhooks each handler before disposing its editor, so a disposed editor can no longer
        /// write to the model. Every field is set to null so that Views skips it and the next
        /// AdaptContainers starts fresh.
        /// </summary>
        void DisposeContainers()
        {
            if (FPatchTypeChooser != null)
            {
                FPatchTypeChooser.ValueChanged -= FPatchTypeChooser_ValueChanged;
                FPatchTypeChooser.Dispose();
                FPatchTypeChooser = null;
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
                // AdaptContainers creates the label together with the button, so the label is
                // non-null whenever the button is.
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

            // The named references only point into FContainers, which is disposed and cleared just
            // below.
            InterfaceContainer = null;
            SlotContainer = null;
            MemberContainer = null;
            ProcessContainer = null;
            UtilityContainer = null;
            foreach (var container in FContainers)
            {
                container.Dispose();
            }
            FContainers.Clear();
        }

        /// <summary>
        /// Builds the editor set for the current model. Forward patches get type annotation,
        /// Forward All Nodes, Mutable and the structure chooser. Other nodes get the Generic
        /// toggle, and a canvas gets only the Utilities container. Non-operation nodes also get
        /// five containers in the order Interfaces, Properties, Members, Utilities, Order, which is
        /// their layout order.
        /// </summary>
        void AdaptContainers()
        {
            if (Node != null)
            {
                if (PatchIsForward)
                {
                    // The editor factory is asked for an editor of TypeReference seeded with the
                    // node's annotation, and the result is cast to TypeReferenceEditor. Its width
                    // is then fixed at 100.
                    FTypeAnnotation = (TypeReferenceEditor)EditorFactory.GetEditor(CanvasView, this, typeof(TypeReference), Node.TypeAnnotation);
                    FTypeAnnotation.ManualSize = new SizeF(100, 0);
                    FTypeAnnotation.ValueChanged += TypeAnnotationChanged;
                    FTypeAnnotation.Tooltip = () => Tooltips.ForwardTypeAnnotation;
                    Body.Add(FTypeAnnotation.Body);

                    // The caption starts unchecked; on every layout DoUpdateShapeAndStructure sets
                    // the state from the model and swaps in the checked icon when needed.
                    FForwardAllButton = new StringButton(CanvasView, this, Icons.CheckBoxUnchecked);
                    FForwardAllButton.State = Node.ForwardAllNodesOfTypeDefinition;
                    FForwardAllButton.Clicked += ForwardAllButtonClicked;
                    FForwardAllButton.HorizontalValueAlignment = HorizontalAlignment.Center;
                    FForwardAllButton.HorizontalValuePadding = 2;
                    FForwardAllButton.VerticalValuePadding = 2;
                    FForwardAllButton.Tooltip = () => FForwardAllButton.State ? Tooltips.ForwardAllNodesOn : Tooltips.ForwardAllNodesOff;
                    Body.Add(FForwardAllButton.Body);

                    FForwardAllLabel = new StringEditor(CanvasView, this, "Forward All Nodes");
                    FForwardAllLabel.HorizontalValuePadding = 2;
                    FForwardAllLabel.VerticalValuePadding = 2;
                    // The label is a child of the button body, so DoUpdateShapeAndStructure places
                    // it relative to the button, just to its right.
                    FForwardAllButton.Body.Add(FForwardAllLabel.Body);

                    FMutableButton = new StringButton(CanvasView, this, Icons.CheckBoxUnchecked);
                    // Mutable means ForwardDefinition, so ImmutableTypeDefinition shows unchecked;
                    // MutableButtonClicked maps the state back the same way.
                    FMutableButton.State = Node.Kind.ToNodeDefinitionKind() == NodeDefinitionKind.ForwardDefinition;
                    FMutableButton.Clicked += MutableButtonClicked;
                    FMutableButton.HorizontalValueAlignment = HorizontalAlignment.Center;
                    FMutableButton.HorizontalValuePadding = 2;
                    FMutableButton.VerticalValuePadding = 2;
                    FMutableButton.Tooltip = () => FMutableButton.State ? Tooltips.MutableToggleIsOn : Tooltips.MutableToggleIsOff;
                    Body.Add(FMutableButton.Body);

                    FMutableLabel = new StringEditor(CanvasView, this, "Mutable");
                    FMutableLabel.HorizontalValuePadding = 2;
                    FMutableLabel.VerticalValuePadding = 2;
                    FMutableButton.Body.Add(FMutableLabel.Body);

                    // The factory builds an enum editor for KnownTypeStructure seeded with the
                    // node's current structure.
                    FKnownTypeStructureChooser = (EnumStaticEditor)EditorFactory.GetEditor(CanvasView, this, typeof(KnownTypeStructure), Node.StructureOfTypeDefinition);
                    FKnownTypeStructureChooser.ValueChanged += KnownTypeStructure_ValueChanged;
                    FKnownTypeStructureChooser.HorizontalValueAlignment = HorizontalAlignment.Right;
                    FKnownTypeStructureChooser.HorizontalValuePadding = 2;
                    FKnownTypeStructureChooser.VerticalValuePadding = 2;
                    FKnownTypeStructureChooser.Tooltip = () => Tooltips.KnownTypeStructureChooser;
                    
                    Body.Add(FKnownTypeStructureChooser.Body);
                }
                else
                {
                    FGenericButton = new StringButton(CanvasView, this, Icons.CheckBoxUnchecked);
                    FGenericButton.State = Node.IsGeneric;
                    FGenericButton.Clicked += GenericButtonClicked;
                    FGenericButton.HorizontalValueAlignment = HorizontalAlignment.Center;
                    FGenericButton.HorizontalValuePadding = 2;
                    FGenericButton.VerticalValuePadding = 2;
                    FGenericButton.Tooltip = () => FGenericButton.State ? Tooltips.GenericToggleIsOn : Tooltips.GenericToggleIsOff;
                    Body.Add(FGenericButton.Body);
                    FGenericLabel = new StringEditor(CanvasView, this, "Generic");
                    FGenericLabel.HorizontalValuePadding = 2;
                    FGenericLabel.VerticalValuePadding = 2;
                    FGenericButton.Body.Add(FGenericLabel.Body);
                }


                // Add type container for interfaces, slots, members and container for process fragements
                if (Node.Kind.ToNodeDefinitionKind() != NodeDefinitionKind.OperationDefinition)
                {
                    // Function definitions, the Process patch type, get the Order container but no
                    // State Output entry.
                    var isFunction = Node.Kind.ToNodeDefinitionKind() == NodeDefinitionKind.FunctionDefinition;

                    // The add action passed in becomes the container's click handler.
                    InterfaceContainer = AddContainer(ExplorerContainerType.Interface, "Interfaces", AddInterface);

                    SlotContainer = AddContainer(ExplorerContainerType.Slot, "Properties", AddSlot);
                    SlotContainer.Tooltip = () => Tooltips.SlotContainer;

                    MemberContainer = AddContainer(ExplorerContainerType.Member, "Members", AddMember);
                    MemberContainer.Tooltip = () => Tooltips.MemberContainer;

                    UtilityContainer = AddContainer(ExplorerContainerType.Utility, "Utilities", AddUtility);
                    UtilityContainer.Tooltip = () => Tooltips.UtilityContainer;

                    // Unlike the other containers, the Order container's action toggles process
                    // visibility instead of adding an entry.
                    ProcessContainer = AddContainer(ExplorerContainerType.Process, "Order", ToggleProcessVisibility);
                    ProcessContainer.Tooltip = () => Tooltips.ProcessContainer;

                    if (!isFunction && Node.SelfOrDefinitionPatch.ProcessDefinition != null)
                    {
                        ShowStateOutEntry = new CustomExplorerEntryView(CanvasView, Node.SelfOrDefinitionPatch.ProcessDefinition, ProcessContainer, "State Output");

                        // The tooltip looks the process up in the model's solution each time it is
                        // shown, so its text follows later toggles of HasStateOut.
                        var button = GetButton(() => Model.Solution.GetNewElement(Node.SelfOrDefinitionPatch.ProcessDefinition).HasStateOut ? Tooltips.ProcessStateOutToggleIsOn : Tooltips.ProcessStateOutToggleIsOff);
                        // The entry's action is stored in the button's Tag. The Get...Entry
                        // factories below follow the same pattern.
                        button.Tag = new Action<Element>(ToggleProcessStateOutput);
                        ShowStateOutEntry.AddButton(button, ButtonStyle.Toggle);

                        ProcessContainer.AddExtraEntry(ShowStateOutEntry);
                        // A process that is not public starts collapsed. ToggleProcessVisibility
                        // updates this state when the visibility flips.
                        ProcessContainer.SetCollapseState(!Node.SelfOrDefinitionPatch.ProcessDefinition.IsPublic);
                    }
                }
            }
            else
            {
                // A canvas model gets only the Utilities container, with no toggles.
                UtilityContainer = AddContainer(ExplorerContainerType.Utility, "Utilities", AddUtility);
            }
        }

        /// <summary>
        /// Node and canvas share this chooser, and the type of the value tells which one it is:
        /// PatchType for a node, CanvasType otherwise.
        /// </summary>
        void FPatchTypeChooser_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (e.Value is PatchType)
            {
                var newNode = Node.WithNodeDefinitionKind(ToNodeDefinitionKind((PatchType)e.Value));
                // The new solution becomes current only when the change is flagged for history.
                if (e.AddToHistory) newNode.Solution.MakeCurrent();
            }
            else
            {
                var canvasType = (CanvasType)e.Value;
                var newCanvas = Canvas.WithCanvasType(canvasType);

                // Leaving AutoPropertyClass turns the manual category into the canvas name, with
                // the inherited category prefix removed. For example, manual category A.B.C under
                // category A.B gives .C after Substring(3), which trims to C.
                if (Canvas.CanvasType == CanvasType.AutoPropertyClass)
                {
                    // The ?? guards a null FullName, so StartsWith and Substring work on empty
                    // strings.
                    var manualCategory = Canvas.ManualCategory.FullName
                        ?? "";
                    var previousCategory = Canvas.Category.FullName
                        ?? "";

                    // check if the category is already a prefix of ManualCategory
                    if (manualCategory.StartsWith(previousCategory))
                    {
                        // cut off parent from ManualCategory
                        manualCategory = manualCategory.Substring(previousCategory.Length)
                            .Trim(new char[] { '.' });
                    }

                    // An empty result keeps the name that WithCanvasType produced.
                    if (manualCategory != "")
                    {
                        newCanvas = newCanvas.WithName(manualCategory);
                    }
                }
                else if (canvasType == CanvasType.AutoPropertyClass)
                {
                    // Entering AutoPropertyClass sets the category to the old category plus the
                    // canvas name. For example, category A with name B gives A.B. A null category
                    // gives .B, which the trim turns into B.
                    var parentCategory = Canvas.Category.FullName + "." + Canvas.Name;

                    newCanvas = newCanvas.WithCategory(VL.Lang.Symbols.Category.GetCategoryForFullName(
                        parentCategory.Trim(new char[] { '.' }),
                        null));
                }

                
                if (e.AddToHistory) newCanvas.Solution.MakeCurrent();
            }

            // Redraws for both branches, whether or not the change went into history.
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Unlike the chooser handler above, this one first passes the new solution through
        /// SyncViewAndModel and makes that result current.
        /// </summary>
        void KnownTypeStructure_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Node.WithStructureOfTypeDefinition((KnownTypeStructure)e.Value);
            var solution = CanvasView.SyncViewAndModel(newNode.Solution, true);
            if (e.AddToHistory) solution.MakeCurrent();
        }

        /// <summary>
        /// Immutable and Forward definitions both map to Forward. Any kind not listed, such as
        /// OperationDefinition, falls back to Process.
        /// </summary>
        PatchType ToPatchType(NodeDefinitionKind kind)
        {
            switch (kind)
            {
                case NodeDefinitionKind.FunctionDefinition:
                    return PatchType.Process;
                case NodeDefinitionKind.IODefinition:
                    return PatchType.Interface;
                case NodeDefinitionKind.RecordDefinition:
                    return PatchType.Record;
                case NodeDefinitionKind.ClassDefinition:
                    return PatchType.Class;
                case NodeDefinitionKind.ImmutableTypeDefinition:
                case NodeDefinitionKind.ForwardDefinition:
                    return PatchType.Forward;
                default:
                    return PatchType.Process;
            }
        }

        /// <summary>
        /// Inverse of ToPatchType. Forward is split again by IsImmutableTypeDefinition, so a round
        /// trip through the chooser keeps mutability.
        /// </summary>
        NodeDefinitionKind ToNodeDefinitionKind(PatchType kind)
        {
            switch (kind)
            {
                case PatchType.Process:
                    return NodeDefinitionKind.FunctionDefinition;
                case PatchType.Record:
                    return NodeDefinitionKind.RecordDefinition;
                case PatchType.Class:
                    return NodeDefinitionKind.ClassDefinition;
                case PatchType.Interface:
                    return NodeDefinitionKind.IODefinition;
                case PatchType.Forward:
                    return Node.IsImmutableTypeDefinition ? NodeDefinitionKind.ImmutableTypeDefinition : NodeDefinitionKind.ForwardDefinition;
                default:
                    return NodeDefinitionKind.FunctionDefinition;
            }
        }

        /// <summary>
        /// These are the values the chooser offers for nodes; EditorFactory builds the enum editor
        /// from this type.
        /// </summary>
        enum PatchType
        {
            Process,
            Record,
            Class,
            Interface,
            Forward
        }

        /// <summary>
        /// Writes the button's State into the node and makes that solution current directly,
        /// without SyncViewAndModel.
        /// </summary>
        void GenericButtonClicked(object sender, VMouseEventArgs e)
        {
            Node.WithIsGeneric(FGenericButton.State).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void MutableButtonClicked(object sender, VMouseEventArgs e)
        {
            // A checked State selects ForwardDefinition (mutable); an unchecked one selects
            // ImmutableTypeDefinition.
            Node.WithNodeDefinitionKind(FMutableButton.State ? NodeDefinitionKind.ForwardDefinition : NodeDefinitionKind.ImmutableTypeDefinition).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void ForwardAllButtonClicked(object sender, VMouseEventArgs e)
        {
            Node.WithForwardAllNodesOfTypeDefinition(FForwardAllButton.State).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// The new annotation passes through SyncViewAndModel, and history is recorded only when
        /// the editor asks for it.
        /// </summary>
        void TypeAnnotationChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Node.WithTypeAnnotation((TypeReference)e.Value);
            var solution = CanvasView.SyncViewAndModel(newNode.Solution, true);
            if (e.AddToHistory) solution.MakeCurrent();
        }

        /// <summary>
        /// Create-once: it returns at once if a chooser already exists, so the initial value comes
        /// from the first call and later updates come from layout.
        /// </summary>
        void UpdatePatchType(NodeDefinitionKind patchType)
        {
            if (FPatchTypeChooser != null) return;
            FPatchTypeChooser = (EnumStaticEditor)EditorFactory.GetEditor(CanvasView, this, typeof(PatchType), ToPatchType(patchType));
            FPatchTypeChooser.ValueChanged += FPatchTypeChooser_ValueChanged;
            FPatchTypeChooser.HorizontalValueAlignment = HorizontalAlignment.Right;
            FPatchTypeChooser.HorizontalValuePadding = 2;
            FPatchTypeChooser.VerticalValuePadding = 2;
            FPatchTypeChooser.Tooltip = () => Tooltips.PatchTypeChooser;
            FPatchTypeChooser.HelpUrl = HelpUrls.Patch;
            Body.Add(FPatchTypeChooser.Body);
        }

        /// <summary>
        /// Same create-once rule as UpdatePatchType, but seeded with the canvas type and offering
        /// canvas types.
        /// </summary>
        void UpdateCanvasType(CanvasType canvasType)
        {
            if (FPatchTypeChooser != null) return;

            FPatchTypeChooser = (EnumStaticEditor)EditorFactory.GetEditor(CanvasView, this, typeof(CanvasType), canvasType);
            FPatchTypeChooser.ValueChanged += FPatchTypeChooser_ValueChanged;
            FPatchTypeChooser.HorizontalValueAlignment = HorizontalAlignment.Right;
            FPatchTypeChooser.HorizontalValuePadding = 2;
            FPatchTypeChooser.VerticalValuePadding = 2;
            FPatchTypeChooser.Tooltip = () => Tooltips.PatchTypeChooser;
            FPatchTypeChooser.HelpUrl = HelpUrls.Patch;
            Body.Add(FPatchTypeChooser.Body);
        }
        
        /// <summary>
        /// Adds the container both to Body and to FContainers; the list order decides layout and
        /// disposal order.
        /// </summary>
        private ExplorerContainerView AddContainer(ExplorerContainerType containerType, string label, Action<Element> addAction)
        {
            var inputContainer = new ExplorerContainerView(CanvasView, this, containerType, label);
            inputContainer.ActionClick = addAction;
            Body.Add(inputContainer.Body);
            FContainers.Add(inputContainer);
            return inputContainer;
        }

        /// <summary>
        /// Shared factory for entry buttons, with the Remove icon as caption, the explorer styles,
        /// and a tooltip computed on demand.
        /// </summary>
        StringButton GetButton(Func<string> tooltipFunc)
        {
            return new StringButton(CanvasView, this, Icons.Remove)
            {
                HorizontalValueAlignment = HorizontalAlignment.Center,
                HorizontalValuePadding = 2,
                VerticalValuePadding = 2,
                Style = Styles.Catalog(".explorer"),
                FontStyle = Styles.Catalog(".explorer-font"),
                Tooltip = tooltipFunc
            };
        }

        /// <summary>
        /// Slot entries are renamed through RenameSlot and carry a remove button wired to
        /// RemoveModel.
        /// </summary>
        IExplorerEntryView GetSlotEntry(Slot slot)
        {
            var entryView = new ExplorerEntryView(CanvasView, slot, SlotContainer, UserInputPurpose.RenameSlot, ExplorerEntryType.Slot);
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = new Action<Element>(RemoveModel);
            entryView.AddButton(button, ButtonStyle.Remove);
            return entryView;
        }

        IExplorerEntryView GetInterfaceEntry(TypeReference _interface)
        {
            // Interface entries hold a TypeReference, so their remove action takes a TypeReference
            // and goes to RemoveInterface.
            var entryView = new InterfaceExplorerEntryView(CanvasView, _interface, InterfaceContainer, UserInputPurpose.BrowseInterface, ExplorerEntryType.Interface);
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = new Action<TypeReference>(RemoveInterface);
            entryView.AddButton(button, ButtonStyle.Remove);
            return entryView;
        }

        IExplorerEntryView GetMemberEntry(Patch patch)
        {
            // Member entries show sub-patches as operations, rename through RenameMember and are
            // removed through RemoveModel.
            var memberEntryView = new ExplorerEntryView(CanvasView, patch, MemberContainer, UserInputPurpose.RenameMember, ExplorerEntryType.Operation);
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = new Action<Element>(RemoveModel);
            memberEntryView.AddButton(button, ButtonStyle.Remove);
            return memberEntryView;
        }

        IExplorerEntryView GetFragmentEntry(Fragment fragment)
        {
            // Fragment entries get a toggle instead of a remove button. The tooltip looks the
            // fragment up in the current solution, so it reflects Enabled after toggles.
            var fragmentEntry = new ExplorerEntryView(CanvasView, fragment, ProcessContainer,  UserInputPurpose.RenameMember, ExplorerEntryType.ProcessFragment);

            // Fragment participation toggle button
            var button = GetButton(() => Model.Solution.GetNewElement(fragment).Enabled ? Tooltips.ProcessParticipationToggleIsOn : Tooltips.ProcessParticipationToggleIsOff);
            button.Tag = new Action<Element>(ToggleProcessParticipation);
            fragmentEntry.AddButton(button, ButtonStyle.Toggle);
            return fragmentEntry;
        }

        IExplorerEntryView GetUtilityEntry(VL.Model.Node node)
        {
            // Utility entries show AutoPropertyClass nodes and are removed through RemoveModel.
            var entryView = new ExplorerEntryView(CanvasView, node, UtilityContainer, UserInputPurpose.RenameMember, ExplorerEntryType.Operation);
            var button = GetButton(() => Tooltips.RemoveEntry);
            button.Tag = new Action<Element>(RemoveModel);
            entryView.AddButton(button, ButtonStyle.Remove);
            return entryView;
        }

        // Callbacks for adding io elements
        void AddSlot(Element model)
        {
            // The old entry list is kept, and a slot named Property is added, synced and made
            // current. SlotContainer.Entries is then read again, Except leaves the entries added
            // since, and the first of these is put into label editing.
            var previousSlots = SlotContainer.Entries;
            var slot = ParentPatch.AddSlot("Property");
            var solution = CanvasView.SyncViewAndModel(slot.Solution, true);
            solution.MakeCurrent();
            
            CanvasView.RequestUpdateSceneAndDraw();

            var newEntries = SlotContainer.Entries.Except(previousSlots);
            var newEntry = newEntries.FirstOrDefault();
            newEntry.EditLabel();
        }

        void AddInterface(Element model)
        {
            // The browser is filtered to kinds with the RecordDefinition flag. It opens in screen
            // space, just to the right of the Interfaces container.
            var typeBrowser = new TypeBrowser(SymbolSourceFallback.MultiView, symbolKind => symbolKind.HasFlag(ElementKind.RecordDefinition));
            typeBrowser.Location = CanvasView.ToScreenSpace(InterfaceContainer.Bounds.Location.Plus(new PointF(InterfaceContainer.Width, 0)));
            typeBrowser.SymbolReference = new TypeReference();
            typeBrowser.Scope = CanvasView.Scope;
            typeBrowser.FDocument = ParentPatch.Document;
            // Confirm and cancel both hide the browser. Only a confirmed, non-null type reference
            // is appended to the node's interfaces.
            typeBrowser.Show(true, (a, rArgs) =>
            {
                typeBrowser.Hide();
                if (rArgs.TypeReference != null)
                {
                    var newNode = Node.WithInterfaces(Node.Interfaces.Concat(rArgs.TypeReference.YieldReturn()));
                    var solution = CanvasView.SyncViewAndModel(newNode.Solution, true);
                    solution.MakeCurrent();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            },
            (a, cArgs) =>
            {
                typeBrowser.Hide();
            });
        }

        void AddMember(Element model)
        {
            var previousMembers = MemberContainer.Entries;
            // Adds a sub-patch named after the operation definition reference, then puts the new
            // member entry into label editing with the same list diff as AddSlot.
            var member = ParentPatch.AddSubPatch(ChoiceBasedNodeReference.OperationDefinitionRef.Name);
            var solution = CanvasView.SyncViewAndModel(member.Solution, true);
            solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();

            var newEntries = MemberContainer.Entries.Except(previousMembers);
            var newEntry = newEntries.FirstOrDefault();
            newEntry.EditLabel();
        }

        void ToggleProcessVisibility(Element model)
        {
            if (model is ProcessDefinition process)
            {
                // Flips IsPublic, then sets the collapse state from the process passed in, whose
                // IsPublic is the value before the flip. For example, a private process becomes
                // public and SetCollapseState(false) expands it, which matches the !IsPublic rule
                // in AdaptContainers.
                process.WithIsPublic(!process.IsPublic).Solution.MakeCurrent();
                ProcessContainer.SetCollapseState(process.IsPublic);
                
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        /// <summary>
        /// Counts utilities placed by this view and drives a spawn grid four columns wide, 150
        /// units per cell.
        /// </summary>
        int FOperationCounter = 0;

        void AddUtility(Element model)
        {
            var previousUtilities = UtilityContainer.Entries;
            int size = 150;
            int spawnSize = 200;

            // For example, counter 0 gives (200,200), 3 gives (650,200) and 4 gives (200,350). The
            // X term reads the counter before the Y term increments it.
            var position = new Point2(spawnSize + (FOperationCounter % 4) * size, spawnSize + (FOperationCounter++ / 4) * size);
            // The new operation node goes into the parent patch at the grid position, on this
            // view's canvas.
            var node = ParentPatch.AddNode(position, ChoiceBasedNodeReference.OperationDefinitionRef, null, CanvasView.Canvas, ChoiceBasedNodeReference.OperationDefinitionRef.Name);
            var solution = CanvasView.SyncViewAndModel(node.Solution, true);

            solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();

            var newEntries = UtilityContainer.Entries.Except(previousUtilities);
            var newEntry = newEntries.FirstOrDefault();
            newEntry.EditLabel();
        }

        /// <summary>
        /// Removes the element from its document. For a patch, the parent patch's process
        /// definition is fetched from the new solution and synced, and that solution is used
        /// instead; both paths then go through SyncViewAndModel.
        /// </summary>
        void RemoveModel(Element model)
        {
            var removedAnnotation = model.Document.RemoveDescendentEager(model);

            var solution = model is Patch 
                ? removedAnnotation.GetNewElement(model.ParentPatch).ProcessDefinition.Sync().Solution
                : removedAnnotation.Solution;

            CanvasView.SyncViewAndModel(solution, true).MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Drops every interface equal to the one shown; LINQ Except also removes duplicates from
        /// the remaining list. The solution becomes current without SyncViewAndModel.
        /// </summary>
        void RemoveInterface(TypeReference _interface)
        {
            var newNode = Node.WithInterfaces(Node.Interfaces.Except(_interface.YieldReturn()));
            var solution = newNode.Solution;
            solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Flips the fragment's Enabled flag, which decides whether it takes part in the process
        /// order.
        /// </summary>
        void ToggleProcessParticipation(Element model)
        {
            var solution = (model as Fragment).WithEnabled(!(model as Fragment).Enabled).Solution;
            CanvasView.SyncViewAndModel(solution, true).MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        void ToggleProcessStateOutput(Element model)
        {
            // Reads the process from the canvas's own or master patch, not from the model
            // argument.
            var process = CanvasView.Canvas.SelfOrMasterPatch.ProcessDefinition;
            var solution = process.WithHasStateOut(!process.HasStateOut).Solution;
            var solution2 = CanvasView.SyncViewAndModel(solution, true);
            solution2.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Skipped while hidden, when the editors are null. The body gets the patch style, and the
        /// chooser plus whichever toggle set matches PatchIsForward, the same branch
        /// AdaptContainers took, get the explorer styles.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            if (!Visible)
                return;

            RectBody.Style = CanvasView.EditorControl.PatchStyle;

            var style = Styles.Catalog(".explorer");
            var fontStyle = Styles.Catalog(".explorer-font");

            FPatchTypeChooser.Style = style;
            FPatchTypeChooser.FontStyle = fontStyle;

            if (Node != null)
            {
                if (PatchIsForward)
                {
                    FTypeAnnotation.FontStyle = fontStyle;
                    FTypeAnnotation.Style = style;
                    FForwardAllButton.FontStyle = fontStyle;
                    FForwardAllButton.Style = style;
                    FForwardAllLabel.Style = style;
                    FForwardAllLabel.FontStyle = fontStyle;
                    FMutableButton.FontStyle = fontStyle;
                    FMutableButton.Style = style;
                    FMutableLabel.Style = style;
                    FMutableLabel.FontStyle = fontStyle;
                    FKnownTypeStructureChooser.FontStyle = fontStyle;
                    FKnownTypeStructureChooser.Style = style;
                }
                else
                {
                    FGenericButton.FontStyle = fontStyle;
                    FGenericLabel.Style = style;
                    FGenericLabel.FontStyle = fontStyle;
                    FGenericButton.Style = style;
                }
            }
        }

        /// <summary>
        /// Skipped while hidden. Children are stacked top to bottom from y 0 with 10 units between
        /// them, and each pass copies model values into the editors first.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            if (!Visible)
                return;

            var vSpacing = 10.0f;

            float runningY = 0;

            // The chooser is hidden only for a canvas that is its document's root canvas; nodes
            // always show it.
            FPatchTypeChooser.Visible = Canvas == null || Canvas != Canvas.Document.Canvas;
            if (FPatchTypeChooser.Visible)
            {
                // The type of the current value tells the node chooser from the canvas chooser, as
                // in FPatchTypeChooser_ValueChanged.
                if (FPatchTypeChooser.Value is PatchType)
                {
                    FPatchTypeChooser.Value = ToPatchType(Node.Kind.ToNodeDefinitionKind());
                }
                else
                {
                    FPatchTypeChooser.Value = Canvas.CanvasType;
                }

                FPatchTypeChooser.Position = new PointF(0, runningY);
                runningY += FPatchTypeChooser.Height + vSpacing;
            }

            if (Node != null)
            {
                if (PatchIsForward)
                {
                    FTypeAnnotation.Value = Node.TypeAnnotation;
                    FTypeAnnotation.Position = new PointF(0, runningY);
                    runningY += FTypeAnnotation.Height + vSpacing;
                    FForwardAllButton.State = Node.ForwardAllNodesOfTypeDefinition;
                    // The caption icon follows the State just read from the model.
                    FForwardAllButton.Caption = FForwardAllButton.State ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                    FForwardAllButton.Position = new PointF(0, runningY);
                    // The label is positioned relative to the button body it was added to, 2 units
                    // to the right of the button.
                    FForwardAllLabel.Position = new PointF(FForwardAllButton.Width + 2, 0);
                    runningY += FForwardAllButton.Height + vSpacing;
                    FMutableButton.State = Node.Kind.ToNodeDefinitionKind() == NodeDefinitionKind.ForwardDefinition;
                    FMutableButton.Caption = FMutableButton.State ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                    FMutableButton.Position = new PointF(0, runningY);
                    FMutableLabel.Position = new PointF(FMutableButton.Width + 2, 0);
                    runningY += FMutableButton.Height + vSpacing;
                    FKnownTypeStructureChooser.Value = Node.StructureOfTypeDefinition;
                    FKnownTypeStructureChooser.Position = new PointF(0, runningY);
                    runningY += FKnownTypeStructureChooser.Height + vSpacing;
                }
                else
                {
                    FGenericButton.State = Node.IsGeneric;
                    FGenericButton.Caption = FGenericButton.State ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                    FGenericButton.Position = new PointF(0, runningY);
                    FGenericLabel.Position = new PointF(FGenericButton.Width + 2, 0);
                    runningY += FGenericButton.Height + vSpacing;
                }
            }

            // The body width is the widest container; toggles and choosers do not widen it.
            var maxContainerWidth = 0.0f;
            foreach (var container in FContainers)
            {
                container.Position = new PointF(0, runningY);
                runningY += container.Height + vSpacing;
                maxContainerWidth = Math.Max(maxContainerWidth, container.Width);
            }

            // The height is the final running Y, which includes the 10-unit spacing after the last
            // child. For example, a chooser 20 high and one container 50 high give 20+10+50+10 =
            // 90.
            RectBody.Size = new SizeF(maxContainerWidth, runningY);
        }
    }
}
