/*
 * Serializes a PointF as a Point element with x and y attributes and parses it back. The
 * registration maps every PointF to this class.
 */
using System;
using System.Xml.Linq;

using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using System.Drawing;
using VL.Model;
using VL.Lang;
using VL.Lang.Symbols;
using NuGet;

namespace VL.Lang.Serialization
{
    public class VLLinkSegmentSerializer : ISerializer<PointF>
    {

        public XElement Serialize(PointF value, Serializer serializer)
        {
            // These lowercase attribute names must match the ones Deserialize reads.
            var p = new XElement("Point");
            p.Add(new XAttribute("x", value.X));
            p.Add(new XAttribute("y", value.Y));

            return p;
        }

        public PointF Deserialize(XElement data, System.Type type, Serializer serializer)
        {
            // The attributes are written with XAttribute's invariant formatting, so they are
            // parsed with the invariant culture as well.
            var x = float.Parse( data.Attribute("x").Value, System.Globalization.CultureInfo.InvariantCulture );
            // A missing x or y attribute makes Attribute return null, and the Value access then
            // throws.
            var y = float.Parse( data.Attribute("y").Value, System.Globalization.CultureInfo.InvariantCulture );
            return new PointF(x,y);
        }
    }
}
