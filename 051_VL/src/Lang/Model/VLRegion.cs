/*
 * A node that encloses a body of its own, such as a loop, if/else, abstraction, shader or
 * higher-order function region. Its kind decides which pins are intrinsic and whether its pads and
 * pins are fixed. It belongs to a layer through its layer reference and can list the links that
 * enter its body from outside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Model;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Model
{
    public class VLRegion : VLNodeInPatch, IVLLayerable
    {
        public readonly VLBody Body;

        public EditableProperty<VLRegionKind> KindProperty { get; private set; }
        public VLRegionKind Kind
        {
            get { return this.KindProperty.Value; }
        }

        public override VLPatchCastType PatchCastType
        {
            get { return VLPatchCastType.Region; }
        }

        public EditableProperty<NodeReference> HigherOrderNodeReference { get; internal set; }

        /// <summary>
        /// The Layer this Region is part of.
        /// </summary>
        public EditableProperty<LayerReference> LayerProperty { get; private set; }

        /// <summary>
        /// The size is set through SetValueNoHistory rather than as a regular edit. The body, layer
        /// reference, node reference and kind are then added as children, with the kind created
        /// without an explicit value.
        /// </summary>
        public VLRegion(string name, PointF pos, SizeF size, NameAndVersion moment, VLBody body)
            : base(name, pos)
        {
            this.Size.SetValueNoHistory(size);
            this.Body = body;
            Add(body);

            LayerProperty = new EditableProperty<LayerReference>("Layer", new LayerReference(moment));
            Add(LayerProperty);

            HigherOrderNodeReference = new EditableProperty<NodeReference>("Reference");
            Add(HigherOrderNodeReference);

            KindProperty = new EditableProperty<VLRegionKind>(nameof(Kind));
            Add(KindProperty);
        }

        public override string ToString()
        {
            return Kind.ToString();
        }

        /// <summary>
        /// When a higher-order node reference is set, the text names what is being searched for, on
        /// a new line.
        /// </summary>
        public override string GetFallbackInfoString()
        {
            if (HigherOrderNodeReference.Value != null)
                return ("Searching for:" + Environment.NewLine + HigherOrderNodeReference.Value);

            return "no idea";
        }

        /// <summary>
        /// All data hubs which are not part of the region, but which
        /// are referenced by the content of this region.
        /// </summary>
        public IEnumerable<IVLDataHub> ReferencedDataHubs
        {
            // Distinct drops repeats, for example when one outside hub feeds several sinks in the
            // region.
            get { return IndirectLinks.Select(l => l.Source).Distinct(); }
        }

        /// <summary>
        /// All the links which tie into something contained
        /// in the region, but originate outside.
        /// </summary>
        public IEnumerable<VLLink> IndirectLinks
        {
            get
            {
                // Takes every sink hub that AllDataHubs reports for the body and keeps those of
                // its links whose source is not within the body. Distinct removes links that
                // appear more than once.
                return Body.AllDataHubs.
                            Where(h => h.IsSink).
                            SelectMany(sink => sink.Links.Where(l => !l.Source.WithinPatch(this.Body))).Distinct();
            }
        }

        public IEnumerable<VLPin> RegionIntrinsicInputs
        {
            get { return this.Inputs.Where(p => p.IsRegionIntrinsic); }
        }

        public IEnumerable<VLPin> RegionIntrinsicOutputs
        {
            get { return this.Outputs.Where(p => p.IsRegionIntrinsic); }
        }

        public IEnumerable<VLPin> AccumulatorInputs
        {
            get { return this.Inputs.Where(pin => pin.IsAccumulator); }
        }

        public IEnumerable<VLPin> AccumulatorOutputs
        {
            get { return this.Outputs.Where(p => p.IsAccumulator); }
        }

        /// <summary>
        /// Only shader and higher-order function regions have static pads. Abstraction regions have
        /// static pins but not static pads.
        /// </summary>
        public bool HasStaticPads
        {
            get
            {
                switch (Kind)
                {
                    case VLRegionKind.VertexShader:
                    case VLRegionKind.FragmentShader:
                    case VLRegionKind.HigherOrderFunction:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool HasStaticPins
        {
            get
            {
                switch (Kind)
                {
                    case VLRegionKind.Abstraction:
                    case VLRegionKind.VertexShader:
                    case VLRegionKind.FragmentShader:
                    case VLRegionKind.HigherOrderFunction:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Other kinds, including ForEachLoop, have no intrinsic pin, so every pin on them is
        /// treated as an ordinary pin.
        /// </summary>
        internal override bool IsIntrinsicPin(VLPin vLPin)
        {
            switch (Kind)
            {
                case VLRegionKind.IfElse:
                    return vLPin.Name == "Condition";
                case VLRegionKind.Abstraction:
                    return vLPin.Name == "Functionality";
                case VLRegionKind.ForLoop:
                    return vLPin.Name == "Iteration Count";
            }
            return false;
        }

        /// <summary>
        /// Every pin resolves to the region itself, so pins take the region's layer.
        /// </summary>
        internal override IVLLayerable GetLayeredElement(VLPin pin)
        {
            // In layer modus the whole Region vanishes never to come back again
            return this;
        }
    }
}
