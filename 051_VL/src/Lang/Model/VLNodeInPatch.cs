/*
 * Base for nodes placed in a patch. It owns the input and output pin lists and a lifting setting,
 * and exposes all its pins together with the links attached to them. Pin classification and layer
 * lookup are left to subclasses.
 */
using NuGet;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using VL.Core.Collections;
using VL.Core.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public abstract class VLNodeInPatch : VLPatchCast
    {
        public VLPinList Outputs { get; private set; }
        public VLPinList Inputs { get; private set; }

        public EditableProperty<VLLiftingType> Lifting;

        public VLNodeInPatch(string name, PointF pos)
            : base(name, pos)
        {
            Inputs = new VLPinList("Inputs");
            Outputs = new VLPinList("Outputs");
            Add(Inputs);
            Add(Outputs);
            // Nodes start unlifted, and IsLifted is true for any other lifting value.
            Lifting = new EditableProperty<VLLiftingType>("Lifting", VLLiftingType.No);
            Add(Lifting);
        }

        public IEnumerable<VLPin> InAndOutputs
        {
            get
            {
                return Inputs.Concat(Outputs);
            }
        }

        public bool IsLifted
        {
            get { return Lifting.Value != VLLiftingType.No; }
        }

        public IEnumerable<VLLink> Links
        {
            get
            {
                return InAndOutputs.SelectMany(p => p.Links);
            }
        }

        /// <summary>
        /// Implemented for each node kind; VLRegion, for example, matches pin names against its
        /// region kind.
        /// </summary>
        internal abstract bool IsIntrinsicPin(VLPin vLPin);

        internal abstract IVLLayerable GetLayeredElement(VLPin pin);
     }
}
