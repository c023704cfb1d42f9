/*
 * Holds the XML helpers shared by the constant, pad, region and node-application serializers, plus
 * the serializer for pads themselves. Each Set helper appends a child element or attribute to the
 * element being built and skips it when the value is empty or absent. The matching Get helper
 * reads it back and supplies a default when it is missing, so optional parts round-trip as
 * defaults. Pads are written as INLET or OUTLET elements and are rebuilt from the direction, pad
 * type, type reference, value, configuration and info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using System.Drawing;
using VL.Lang;
using VL.Model;

namespace VL.Lang.Serialization
{
    public abstract class AbstractPatchCastSerializer<T> where T : VLPatchCast
    {

        protected static void SetPosition(XElement x, T value)
        {
            var p = new XElement("POSITION");
            // XAttribute formats floats with invariant formatting, which is why GetPosition parses
            // them with CultureInfo.InvariantCulture.
            p.Add(new XAttribute("x", value.Position.Value.X));
            p.Add(new XAttribute("y", value.Position.Value.Y));
            x.Add(p);
        }

        protected static PointF GetPosition(XElement x)
        {
            var p = new PointF();
            var pre = x.Element("POSITION");
            // Values are read with the invariant culture, matching how they are written; a missing
            // POSITION element throws.
            p.X = Convert.ToSingle(pre.Attribute("x").Value, CultureInfo.InvariantCulture);
            p.Y = Convert.ToSingle(pre.Attribute("y").Value, CultureInfo.InvariantCulture);
            return p;
        }

        protected static void SetSize(XElement x, T value)
        {
            // A zero size is not written, and GetSize returns a zero SizeF when SIZE is missing,
            // so (0,0) round-trips without an element.
            if (value.Size.Value != SizeF.Empty)
            {
                var p = new XElement("SIZE");
                p.Add(new XAttribute("width", value.Size.Value.Width));
                p.Add(new XAttribute("height", value.Size.Value.Height));
                x.Add(p);
            }
        }

        protected static SizeF GetSize(XElement x)
        {
            var p = new SizeF();
            var pre = x.Element("SIZE");
            if (pre != null)
            {
                p.Width = Convert.ToSingle(pre.Attribute("width").Value, CultureInfo.InvariantCulture);
                p.Height = Convert.ToSingle(pre.Attribute("height").Value, CultureInfo.InvariantCulture);
            }

            return p;
        }

        protected static void SetLayer(XElement x, LayerReference layerReference, VLLayer layer)
        {
            // The resolved layer's NameAndVersion takes precedence over the reference's name. When
            // both are null, no Layer attribute is written.
            if (layer != null)
                x.Add(new XAttribute("Layer", layer.NameAndVersion));
            else
            {
                if (layerReference != null)
                    x.Add(new XAttribute("Layer", layerReference.Name));
            }
        }

        /// <summary>
        /// Reads back the Layer attribute written by SetLayer through NameAndVersion's explicit
        /// string conversion, or returns NameAndVersion.Empty when it is absent.
        /// </summary>
        protected static NameAndVersion GetMoment(XElement x)
        {
            var layerAttribute = x.Attribute("Layer");
            if (layerAttribute != null)
                return (NameAndVersion)(layerAttribute.Value);
            else
                return NameAndVersion.Empty;
        }

        protected static TypeReference GetTypeReference(XElement x, Serializer serializer)
        {
            var typeAttribute = x.Attribute("Type");
            // Parsed with FromClosedTypeString, the counterpart of the ToClosedTypeString call in
            // SetTypeReference. A result that is not a TypeReference becomes null through the
            // as-cast.
            var type = typeAttribute != null ? TypeReferenceHelpers.FromClosedTypeString(typeAttribute.Value) : null;
            return type as TypeReference;
        }

        protected static void SetTypeReference(XElement x, VLPad pad, Serializer serializer)
        {
            var type = pad.TypeReference.Value;
            if (type != null)
            {
                x.Add(new XAttribute("Type", type.ToClosedTypeString()));
            }
        }

        protected static string GetValue(XElement x)
        {
            var valueElement = x.Element("VALUE");
            if (valueElement != null)
            {
                return valueElement.Value;
            }

            return null;
        }

        /// <summary>
        /// Unlike the other helpers this is an instance method. A missing INFO element yields
        /// VLInfo.Empty, which is the same value SetInfo leaves unwritten.
        /// </summary>
        protected VLInfo GetInfo(XElement x, Serializer serializer)
        {
            var infoElement = x.Element("INFO");
            if (infoElement != null)
            {
                return serializer.Deserialize<VLInfo>(infoElement);
            }

            return VLInfo.Empty;
        }

        protected static void SetValue(XElement x, VL.Lang.Model.VLPad pad)
        {
            var value = pad.Value.Value;
            // Null and empty strings are both skipped, and GetValue returns null when there is no
            // VALUE element, so an empty value reads back as null.
            if (!string.IsNullOrEmpty(value))
            {
                var valueElement = new XElement("VALUE");
                valueElement.Add(new XCData(value));
                x.Add(valueElement);
            }
        }


        protected static void SetConfiguration(XElement x, VL.Lang.Model.VLPad value)
        {
            var config = value.Configuration.Value;
            // An empty dictionary is not written, and a missing CONFIGURATION reads back as null
            // rather than as an empty dictionary.
            if (config == null || config.Count == 0)
            {
                return;
            }

            var configurationElement = new XElement("CONFIGURATION");

            foreach (var item in value.Configuration.Value)
            {
                // Keys become upper-cased element names and GetConfiguration lower-cases them, so
                // a key "Min" comes back as "min". A key that is not a valid XML name makes the
                // XElement constructor throw.
                var child = new XElement(item.Key.ToUpper());
                child.Add(new XCData(item.Value));
                configurationElement.Add(child);
            }

            x.Add(configurationElement);
        }

        protected static void SetInfo(XElement x, VL.Lang.Model.VLPad pad, Serializer serializer)
        {
            var info = pad.Info.Value;

            if (info != VLInfo.Empty)
            {
                x.Add(serializer.Serialize(info));
            }
        }

        protected static Dictionary<string, string> GetConfiguration(XElement x)
        {
            var configurationElement = x.Element("CONFIGURATION");
            if (configurationElement != null)
            {
                var xs = configurationElement.Elements();

                var d = new Dictionary<string, string>();
                foreach (var item in xs)
                {
                    // Dictionary.Add throws on a duplicate name. Two keys that differ only in case
                    // are written as the same upper-case element, so they fail to load.
                    d.Add(item.Name.ToString().ToLower(), item.Value);
                }

                return d;
            }
            return null;
        }
    }

    public class VLPadSerializer : AbstractPatchCastSerializer<VLPad>, ISerializer<VLPad>
    {
        public XElement Serialize(VLPad pad, Serializer serializer)
        {
            // The direction is stored only in the element name, and Deserialize treats anything
            // not named INLET as an outlet.
            var x = pad.GetXML(pad.IsInput ? "INLET" : "OUTLET");

            SetInfo(x, pad, serializer);
            SetPosition(x, pad);
            SetConfiguration(x, pad);
            SetLayer(x, pad.LayerProperty.Value, pad.GetLayer());

            // PadType is written only for non-default pads, as the enum member's name.
            if (pad.PadType != VLPadType.Default)
            {
                x.Add(new XAttribute("PadType", pad.PadType));
            }
            SetTypeReference(x, pad, serializer);

            SetValue(x, pad);

            return x;
        }

        public VLPad Deserialize(XElement x, Type type, Serializer serializer)
        {
            var isInput = x.Name == "INLET";
            var name = RefSerializaionHelpers.GetName(x);
            var pos = GetPosition(x);
            var typeref = GetTypeReference(x, serializer);
            var value = GetValue(x);

            var padType = VLPadType.Default;
            var pt = x.Attributes("PadType").FirstOrDefault();
            if (pt != null)
            {
                // When parsing fails, TryParse sets padType to the enum's zero value, which is not
                // necessarily VLPadType.Default.
                Enum.TryParse(pt.Value, out padType);
            }

            var pad = new VLPad(
                name, 
                pos,
                GetMoment(x),
                isInput ? VLPadDirection.Inlet : VLPadDirection.Outlet, 
                padType,
                typeref, 
                value);

            // Configuration and info are applied after construction. Absent elements give null and
            // VLInfo.Empty respectively.
            pad.Configuration.SetValueNoHistory(GetConfiguration(x));
            pad.Info.SetValueNoHistory(GetInfo(x, serializer));

            return pad;
        }
    }
}
