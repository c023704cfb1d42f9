/*
 * Reads a region element into a VLRegion together with its body, pins and kind, while writing
 * throws NotSupportedException. The kind decides the extra steps: a higher-order-function region
 * also reads its node reference. Abstraction and higher-order-function regions clear FSortByXPos
 * on their body's inlet and outlet collections.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using System.Drawing;
using System.Diagnostics;
using VL.Model;

namespace VL.Lang.Serialization
{
    public class VLRegionSerializer : AbstractPatchCastSerializer<VLRegion>, ISerializer<VLRegion>
    {
        public XElement Serialize(VLRegion value, Serializer serializer)
        {
            throw new NotSupportedException();
        }

        public VLRegion Deserialize(XElement data, Type type, Serializer serializer)
        {
            var name = RefSerializaionHelpers.GetName(data);
            var p = GetPosition(data);

            // Regions are expected at position zero, but the assertion runs only in debug builds.
            // POSITION must still be present, because GetPosition requires it.
            Debug.Assert(p == PointF.Empty);

            var moment = GetMoment(data);

            var size = new SizeF();
            var sizeE = data.Element("SIZE");
            // SIZE is required here and uses x and y attributes, unlike the width and height
            // attributes that GetSize reads.
            size.Width = Convert.ToSingle(sizeE.Attribute("x").Value, System.Globalization.CultureInfo.InvariantCulture);
            size.Height = Convert.ToSingle(sizeE.Attribute("y").Value, System.Globalization.CultureInfo.InvariantCulture);

            var bodyElement = data.Element("BODY");
            VLBody body = serializer.Deserialize<VLBody>(bodyElement);
            var ret = new VLRegion(name, p, size, moment, body);

            var kind = data.Attributes().FirstOrDefault(attr => attr.Name == "Kind");
            if (kind != null)
            {
                // Kind is optional, and Enum.Parse throws for a name that is not a VLRegionKind
                // member. Kind must be set before the HigherOrderFunction check below, which
                // depends on it.
                ret.KindProperty.SetValueNoHistory((VLRegionKind)Enum.Parse(typeof(VLRegionKind), kind.Value));
            }

            if (ret.Kind == VLRegionKind.HigherOrderFunction)
            {
                var nodeRef = serializer.Deserialize<NodeReference>(data.Element("NODEREF"));
                // A null node reference leaves HigherOrderNodeReference unchanged.
                if (nodeRef != null)
                    ret.HigherOrderNodeReference.SetValueNoHistory(nodeRef);
            }
            // Parse Inputs
            var inlets = data.Element("INPUTS");

            inlets.DeserializeAndAddToList(ret.Inputs, serializer);

            // Parse Outputs
            var outlets = data.Element("OUTPUTS");
            outlets.DeserializeAndAddToList(ret.Outputs, serializer);

            if (ret.Kind == VLRegionKind.Abstraction || ret.Kind == VLRegionKind.HigherOrderFunction)
            {
                if (body != null)
                {
                    if (body.Inlets != null)
                    {
                        body.Inlets.FSortByXPos = false;
                    }
                    if (body.Outlets != null)
                    {
                        body.Outlets.FSortByXPos = false;
                    }
                }
            }

            return ret;
        }
    }
}
