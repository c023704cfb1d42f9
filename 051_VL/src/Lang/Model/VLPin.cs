/*
 * Models a pin on a node. The direction chosen at construction sets fixed input or output flags,
 * and only input pins get a lifting preference. The pin finds its node two owner levels up, asks
 * that node on rooting whether it is region intrinsic, and reaches its layer through the node's
 * GetLayeredElement.
 */
using System.Collections.Generic;
using VL.Core;
using VL.Core.Model;

namespace VL.Lang.Model
{
    public class VLPin : VLNamedCodeElement, IVLDataHub
    {
        public enum VLPinType
        {
            Input, Output
        }

        VLPinType PinType;

        public HashSet<VLLink> Links { get; private set; }

        public VLNodeInPatch Node
        {
            get
            {
                if (Owner == null)
                    return null;

                return Owner.Owner as VLNodeInPatch;
            }
        }

        public bool IsInput { get; private set; }
        public bool IsRegionIntrinsic { get; private set; }

        public bool IsOutput { get; private set; }

        public EditableProperty<bool> LikesToBeLifted { get; private set; }

        public bool IsLifted
        {
            // An output pin never reads LikesToBeLifted, which is null for outputs. For example,
            // an input pin with LikesToBeLifted false is not lifted even when the node lifts.
            get { return Node.Lifting.Value != LiftingMode.InPlace && (IsOutput || LikesToBeLifted.Value); }
        }

        public bool IsSink { get; private set; }
        public bool IsSource { get; private set; }

        public EditableProperty<string> FragmentId { get; set; }
        public bool IsEnabledPin { get; set; }
        public bool IsAccumulator { get; set; }

        public VLPatchCast PatchCast
        {
            get { return Node; }
        }

        public VLPin(string name, VLPinType pintype)
            : base(name)
        {
            Links = new HashSet<VLLink>();

            PinType = pintype;
            // Only input pins create LikesToBeLifted, so it stays null on output pins.
            switch (PinType)
            {
                case VLPinType.Input:
                    LikesToBeLifted = new EditableProperty<bool>("Lifted");
                    Add(LikesToBeLifted);

                    IsInput = true;
                    IsSink = true;
                    break;
                case VLPinType.Output:
                    IsOutput = true;
                    IsSource = true;
                    break;
            }
            FragmentId = new EditableProperty<string>("FragmentId");
            Add(FragmentId);
        }

        protected override void OnRootingChanged(RootingAction rooting)
        {
            base.OnRootingChanged(rooting);
                        
            // ComputeIsIntrinsic reads Node, so the owner's owner must be a VLNodeInPatch, or this
            // throws NullReferenceException.
            if (Owner != null)
            {
                ComputeIsIntrinsic();
            }
        }

        internal void ComputeIsIntrinsic()
        {
            IsRegionIntrinsic = Node.IsIntrinsicPin(this);
        }

        /// <summary>
        /// true maps to Input and false to Output.
        /// </summary>
        public VLPin(string name, bool isInput)
            : this(name, isInput ? VLPinType.Input : VLPinType.Output)
        {
        }

        public override string FullName
        {
            get
            {
                // For example, a pin x on a node with full name A.B gives "A.B.x".
                if (Node != null)
                    return Node.FullName + "." + UniqueName;
                return UniqueName;
            }
        }

        public EditableProperty<LayerReference> LayerProperty
        {
            get
            {
                // Null when the node gives no layered element, such as a process application with
                // no fragment named by FragmentId.
                var result = Node.GetLayeredElement(this);
                if (result != null)
                    return result.LayerProperty;
                return null;
            }
        }
    }
}
