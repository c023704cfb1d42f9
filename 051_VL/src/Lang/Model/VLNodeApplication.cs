/*
 * Builds node applications placed in a patch, and gives each a node reference property. The static
 * Create factory picks the subclass from the reference kind. Process nodes become
 * VLProcessApplication, which holds a list of fragments. Every other kind becomes
 * VLOperationApplication, which gets a layer built from the given moment and pins copied from the
 * optional definition. A pin looks up its layer through GetLayeredElement. An operation answers
 * with itself. A process answers with the fragment whose name equals the pin's FragmentId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public abstract class VLNodeApplication : VLNodeInPatch
    {
        public readonly EditableProperty<NodeReference> Reference;

        /// <summary>
        /// The name is resolved in this order: the explicit name, then the definition's name, then
        /// the reference's name. For process nodes the moment and nodeDef are not used beyond
        /// naming, so no pins or layer are set up.
        /// </summary>
        public static VLNodeApplication Create(NodeReference nodeRef, PointF pos, VL.Model.NameAndVersion moment, INodeDefinitionSymbol nodeDef = null, string name = null)
        {
            if (name == null)
            {
                if (nodeDef != null)
                    name = nodeDef.Name;
                else
                    name = nodeRef.Name;
            }

            VLNodeApplication result;
            // For example, a reference whose Kind is ProcessNode yields a VLProcessApplication
            // with an empty Fragments list; any other kind yields an operation application.
            if (nodeRef.Kind == ChoiceKind.ProcessNode)
                result = new VLProcessApplication(nodeRef, name, pos);
            else
            {
                result = new VLOperationApplication(nodeRef, name, pos, moment);

                // Initialize pins
                if (nodeDef != null)
                {
                    // Pins keep the definition's order, and each one's IsInput decides whether it
                    // becomes an input or an output pin.
                    result.Inputs.AddRange(nodeDef.Inputs.Select(i => new VLPin(i.Name, i.IsInput)));
                    result.Outputs.AddRange(nodeDef.Outputs.Select(o => new VLPin(o.Name, o.IsInput)));
                }
            }
            return result;
        }

        public override VLPatchCastType PatchCastType => VLPatchCastType.NodeApplication;

        protected VLNodeApplication(NodeReference reference, string name, PointF pos)
            : base(name, pos)
        {
            // Adding the property registers it among this element's editable children, so edits to
            // the reference are tracked like the element's other properties.
            Reference = new EditableProperty<NodeReference>(nameof(Reference), reference);
            Add(Reference);
        }

        public override string GetFallbackInfoString()
        {
            if (Reference.Value != null)
                return "Searching for:" + Environment.NewLine + Reference.Value.ToString();

            return "no idea";
        }
    }

    public abstract class VLNodeApplication<TDefinition> : VLNodeApplication where TDefinition : INodeDefinitionSymbol
    {
        public VLNodeApplication(NodeReference reference, string name, PointF pos)
            : base(reference, name, pos)
        {

        }
    }

    public class VLOperationApplication : VLNodeApplication<IOperationDefinitionSymbol>, IVLLayerable
    {
        public EditableProperty<LayerReference> LayerProperty { get; private set; }

        public VLOperationApplication(NodeReference operationReference, string name, PointF pos, VL.Model.NameAndVersion moment)
            : base(operationReference, name, pos)
        {
            // The operation's layer starts from the moment passed to Create.
            LayerProperty = new EditableProperty<LayerReference>("Layer", new LayerReference(moment));

            Add(LayerProperty);
        }

        /// <summary>
        /// Every pin of an operation shares the node's own layer, whatever the pin.
        /// </summary>
        internal override IVLLayerable GetLayeredElement(VLPin pin)
        {
            return this;
        }

        internal override bool IsIntrinsicPin(VLPin vLPin)
        {
            return false;
        }
    }

    public class VLProcessApplication : VLNodeApplication<IProcessDefinitionSymbol>
    {
        public EditableIDList<VLFragment> Fragments { get; private set; }

        public VLProcessApplication(NodeReference processReference, string name, PointF pos)
            : base(processReference, name, pos)
        {
            Fragments = new EditableIDList<VLFragment>("Fragments");

            Add(Fragments);
        }

        internal override IVLLayerable GetLayeredElement(VLPin pin)
        {
            // SingleOrDefault throws if two fragments share the pin's FragmentId, and gives null
            // when none match, leaving the pin's LayerProperty null.
            var f = Fragments.SingleOrDefault(fragment => fragment.Name == pin.FragmentId.Value);
            if (f != null)
                return f;
            return null;
        }

        internal override bool IsIntrinsicPin(VLPin vLPin)
        {
            return false;
        }
    }

    public class VLFragment : VLCodeElement, IVLLayerable
    {
        public EditableProperty<LayerReference> LayerProperty { get; private set; }
        public EditableProperty<string> VersionProperty { get; private set; }

        public VLProcessApplication Process { get; private set; }

        public VLFragment(string name, string version, LayerReference layer)
            : base(name)
        {
            VersionProperty = new EditableProperty<string>("Version", version);
            LayerProperty = new EditableProperty<LayerReference>("Layer", layer);

            Add(LayerProperty);
        }

        protected override void OnRootingChanged(RootingAction rooting)
        {
            switch (rooting)
            {
                case RootingAction.Rooted:
                    // The fragment must sit in the Fragments list of a VLProcessApplication; the
                    // cast throws InvalidCastException under any other owner.
                    Process = (VLProcessApplication)Owner.Owner;
                    break;
                // Every rooting action other than Rooted clears the back reference to the process.
                case RootingAction.ToBeUnrooted:
                default:
                    Process = null;
                    break;
            }
            base.OnRootingChanged(rooting);
        }
    }
}
