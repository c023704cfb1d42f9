/*
 * Models a pad, a patch element that also acts as a data hub: inlets are sources and outlets are
 * sinks, and constant is one of its pad types. Its value, type, pad type, layer, configuration and
 * info are each an EditableProperty registered through Add. Its Links set starts empty and is
 * filled by links themselves when they are rooted.
 */
using Fasterflect;
using System;
using System.Collections.Generic;
using System.Drawing;
using VL.Core;
using VL.Core.Import;
using VL.Core.Model;

namespace VL.Lang.Model
{
    public class VLPad : VLPatchCast, IVLDataHub, IVLLayerable
    {
        public VLPad(string name, PointF pos, VL.Model.NameAndVersion moment, VLPadDirection padDirection, VLPadType padType = VLPadType.Default, TypeReference typeReference = null, string serializedValue = null) : base(name, pos)
        {
            Value = new EditableProperty<string>("Value", serializedValue);
            Add(Value);
            this.Links = new HashSet<VLLink>();
            this.PadDirection = padDirection;
            this.TypeReference = new EditableProperty<TypeReference>("Type", typeReference);
            Add(TypeReference);
            // PadTypeProperty must be set before the switch below, because IsInput reads PadType
            // through it.
            this.PadTypeProperty = new EditableProperty<VLPadType>("Pad Type", padType);
            Add(PadTypeProperty);
            
            // The role flags are computed once here, so changing PadDirection later does not
            // update them. An Inlet of type Constant is a source but not an input; a direction
            // other than Inlet or Outlet leaves all four flags false.
            switch (this.PadDirection)
            {
                case VLPadDirection.Inlet:
                    IsInput = PadType != VLPadType.Constant;
                    IsSource = true;
                    break;
                case VLPadDirection.Outlet:
                    IsOutput = true;
                    IsSink = true;
                    break;
            }

            this.LayerProperty = new EditableProperty<LayerReference>("Layer", new LayerReference(moment));
            Add(LayerProperty);

            Configuration = new EditableProperty<Dictionary<string, string>>("Configuration", new Dictionary<string, string>());
            Add(Configuration);
            
            Add(Info);
        }

        public HashSet<VLLink> Links { get; private set; }
        public VLPadDirection PadDirection;
        public readonly EditableProperty<TypeReference> TypeReference;

        public bool IsInput { get; private set; }
        public bool IsOutput { get; private set; }

        public bool IsSink { get; private set; }
        public bool IsSource { get; private set; }

        public EditableProperty<VLPadType> PadTypeProperty { get; private set; }
        public VLPadType PadType
        {
            get { return this.PadTypeProperty.Value; }
        }
        public EditableProperty<LayerReference> LayerProperty { get; private set; }

        public override VLPatchCastType PatchCastType
        {
            // The pad type and direction values are combined with a bitwise OR into one patch-cast
            // type.
            get { return (VLPatchCastType)((int)PadType | (int)PadDirection); }
        }

        public EditableProperty<string> Value { get; protected set; }

        public VLPatchCast PatchCast
        {
            get { return this; }
        }
        
        public Action OnConfigure;
        /// <summary>
        /// Does nothing unless a handler has been assigned to OnConfigure.
        /// </summary>
        public void Configure()
        {
            if (OnConfigure != null)
                OnConfigure();
        }

        public EditableProperty<Dictionary<string, string>> Configuration { get; private set; }

        public override bool CanRenameTo(string value)
        {
            // A rename needs both the base checks and a valid identifier, which may contain
            // spaces.
            return base.CanRenameTo(value) && UserInputParsing.IsValidIdentifierWithSpaces(value, false);
        }

        protected override EditableProperty<PointF> CreatePositionProperty()
        {
           // Pads create their Position property without an initial value.
           return new EditableProperty<PointF>("Position");
        }

        public EditableProperty<VL.Model.VLInfo> Info { get; } = new EditableProperty<VL.Model.VLInfo>("Info", VL.Model.VLInfo.Empty);

        public override string GetFallbackInfoString()
        {
            // With no type reference the fallback text is a fixed placeholder.
            if (TypeReference.Value != null)
            {
                return "Searching for:" + Environment.NewLine + TypeReference.Value.ToString();
            }
            return  "no idea";
        }
    }
}
