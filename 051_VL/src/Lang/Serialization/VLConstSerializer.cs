/*
 * Writes a constant as a CONST element and reads it back into a VLConstant. It uses the shared
 * patch-cast helpers, so position, size, configuration, layer, type and value have the same XML
 * layout as they do for pads.
 */
using System;
using System.Xml.Linq;

using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using System.Drawing;
using VL.Lang;
using VL.Model;

namespace VL.Lang.Serialization
{
    public class VLConstSerializer : AbstractPatchCastSerializer<VLConstant>, ISerializer<VLConstant>
    {
        public XElement Serialize(VLConstant constant, Serializer serializer)
        {
            var x = constant.GetXML("CONST");

            SetPosition(x, constant);
            SetSize(x, constant);
            SetConfiguration(x, constant);
            SetLayer(x, constant.LayerProperty.Value, constant.GetLayer());
            SetTypeReference(x, constant, serializer);
            SetValue(x, constant);

            return x;
        }

        public VLConstant Deserialize(XElement x, Type type, Serializer serializer)
        {
            var name = RefSerializaionHelpers.GetName(x);
            var pos = GetPosition(x);
            var typeref = GetTypeReference(x, serializer);
            var value = GetValue(x);

            var c = new VLConstant(name, pos, GetMoment(x), typeref, value);

            // Size and configuration are applied after construction with SetValueNoHistory. An
            // absent SIZE gives a zero SizeF, and an absent CONFIGURATION gives null.
            c.Size.SetValueNoHistory(GetSize(x));
            c.Configuration.SetValueNoHistory(GetConfiguration(x));
            c.Configuration.SetValueNoHistory(GetConfiguration(x));

            return c;
        }
    }
}
