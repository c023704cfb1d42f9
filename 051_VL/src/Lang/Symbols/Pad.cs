/*
 * Represents pads: data hubs inside a patch that pass values across its boundary, with the
 * direction fixed at construction. An input pad is a source and an output pad is a sink. Constant
 * reuses the same fields as a source that is neither input nor output. Copy transfers every field
 * by reference, and the main-thread model object lives in the hub's Source property.
 */
using Microsoft.Cci;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lang.Internal;
using VL.Lang.Model;
using VL.Lang.Patching;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols.Backend;
using VL.Lang.Symbols.ListExtensions;
using VL.Utils;

namespace VL.Lang.Symbols
{
    public class Pad : DataHub, ILayerable
    {
        public Pad(Patch owner, bool isInput) :
            this(owner, DataHubType.Pad, isInput)
        {
        }

        protected Pad(Patch owner, DataHubType hubType, bool isInput) : base(hubType)
        {
            // The four flags are derived from one boolean: an input pad is a source feeding data
            // into the patch, and an output pad is a sink.
            IsInput = isInput;
            IsOutput = !isInput;

            IsSource = isInput;
            IsSink = !isInput;

            Owner = owner;
            PadType = VLPadType.Default;
        }
        
        public Patch Owner { get; set; }

        public Pin RelatedPin { get; set; }

        public Pad RelatedPad { get; set; }

        public VLPad VLPadForMainThread
        {
            // The model object shares the hub's Source property, so the getter yields null when
            // Source holds something other than a VLPad.
            get { return Source as VLPad; }
            set { Source = value; }
        }

        public VLPadType PadType { get; set; }

        public string FieldName {get; set;}
       
        public void Copy(Pad pad)
        {
            // References are shared, not cloned: the copy points at the same related pin, pad,
            // layers and type reference as the original.
            base.Copy(pad);
            Owner = pad.Owner;
            RelatedPin = pad.RelatedPin;
            RelatedPad = pad.RelatedPad;
            PadType = pad.PadType;
            FieldName = pad.FieldName;
            Layer = pad.Layer;
            StyleDefiningLayer = pad.StyleDefiningLayer;
            TypeReference = pad.TypeReference;
            Value = pad.Value;
            Position = pad.Position;
        }

        public PointF Position;
        public Layer Layer { get; set; }
        public Layer StyleDefiningLayer { get; set; }

        public ITypeReference<ConcreteType> TypeReference { get; set; }

        public string Value { get; internal set; }

        public override void Dispatch(ISymbolVisitor visitor) => visitor.Visit(this);

        public override T Dispatch<T>(IPatchVisitor<T> visitor) => visitor.Visit(this);

        public override Layer AssociatedLayer => Layer;
        public override Layer AssociatedStyleDefiningLayer => this.StyleDefiningLayer;

        /// <summary>
        /// Direction follows IsSource, so a Constant, which stays a source, reports Inlet.
        /// </summary>
        public VLPadDirection PadDirection => IsSource ? VLPadDirection.Inlet : VLPadDirection.Outlet;

        public override string GetInfoString(SymbolRendering? rendering = default)
        {
            var extstart = string.Empty;
            // Without a resolved type the info string is empty, even if the operation tooltip
            // setting is on.
            if (this.Type != null)
            {
                extstart = this.Type.GetInfoString();
        
                if (Core.Properties.Settings.Default.TooltipShowOperation)
                    extstart += PatchAndDataflowHelpers.GetContainingLayerOrOperationDefinitionInfoString(this, this.AssociatedLayer);
            }
           
            return extstart;
        }
    }

    public class Constant : Pad
    {
        public Constant(Patch owner) : base(owner, DataHubType.Constant, true)
        {
            // The base constructor marked this as an input source. Clearing IsInput leaves it a
            // source that is neither input nor output, since IsOutput was already false.
            IsInput = false;
            PadType = VLPadType.Constant;
        }

        public void Copy(Constant constant)
        {
            base.Copy(constant);
        }

        public override void Dispatch(ISymbolVisitor visitor) => visitor.Visit(this);

        public override T Dispatch<T>(IPatchVisitor<T> visitor) => visitor.Visit(this);
    }
}
