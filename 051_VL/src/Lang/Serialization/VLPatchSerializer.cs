/*
 * Converts a VLPatch to and from a PATCH element. Optional values are written only when they
 * differ from their default: the version when set, each boolean flag when true, the info when it
 * is not VLTaggedInfo.Empty, and the interfaces when the list is not empty. The category is always
 * written, and the body is always nested as a serialized child. Deserialize mirrors this, so a
 * missing attribute or element leaves the default: flags become false, a missing category becomes
 * 'Main', and a missing BODY leaves Body as constructed.
 */
using System;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Serialization
{
    public class VLPatchSerializer : ISerializer<VLPatch>
    {
        public XElement Serialize(VLPatch value, Serializer serializer)
        {
            var patch = value.GetXML("PATCH");

            patch.Add(new XAttribute("Category", value.Category.Value.FullName));

            // Serialize version
            if (value.Version.Value != null)
                patch.Add(new XAttribute("Version", value.Version.Value));
               
            // Serialize datatype
            if (value.IsDatatype.Value)
                patch.Add(new XAttribute("IsDatatype", value.IsDatatype.Value));

            // Serialize closed
            if (value.IsClosed.Value)
                patch.Add(new XAttribute("IsClosed", value.IsClosed.Value));

            // Serialize mutable
            if (value.IsMutable.Value)
                patch.Add(new XAttribute("IsMutable", value.IsMutable.Value));

            // Serialize info
            if (value.Info.Value != VLTaggedInfo.Empty)
                patch.Add(serializer.Serialize(value.Info.Value));

            // Serialize interfaces
            if (value.Interfaces.Count > 0)
            {

                var interfaces = new XElement("INTERFACES");
                interfaces.SerializeAndAddList(value.Interfaces, serializer);
                patch.Add(interfaces);
            }

            // The body goes through the registered VLBody serializer, which produces the BODY
            // element that Deserialize looks for.
            var body = serializer.Serialize(value.Body);

            patch.Add(body);

            return patch;
        }

        public VLPatch Deserialize(XElement data, Type type, Serializer serializer)
        {
            // The Name attribute must be present, because reading .Value on a missing attribute
            // throws.
            var patch = new VLPatch(data.Attribute("Name").Value);

            // Deserialize category
            var category = data.Attribute("Category");
            patch.Category.SetValueNoHistory(Category.GetCategoryForFullName(category != null ? category.Value : "Main"));

            // Deserialize version
            var version = data.Attribute("Version");
            if (version != null)
                patch.Version.SetValueNoHistory(version.Value);

            // Deserialize datatype
            var isDatatype = data.Attribute("IsDatatype");
            // XAttribute writes a true bool as 'true', and Convert.ToBoolean reads that back
            // without regard to case. Any text other than true or false there makes
            // Convert.ToBoolean throw a FormatException.
            patch.IsDatatype.SetValueNoHistory(isDatatype != null && Convert.ToBoolean(isDatatype.Value));

            // Deserialize closed
            var isClosed = data.Attribute("IsClosed");
            patch.IsClosed.SetValueNoHistory(isClosed != null && Convert.ToBoolean(isClosed.Value));

            // Deserialize mutable
            var isMutable = data.Attribute("IsMutable");
            patch.IsMutable.SetValueNoHistory(isMutable != null && Convert.ToBoolean(isMutable.Value));

            // Deserialize info
            var info = data.Element("INFO");
            if (info != null)
                patch.Info.SetValueNoHistory(serializer.Deserialize<VLTaggedInfo>(info));

            // Deserialize interfaces
            var interfaces = data.Element("INTERFACES");
            if (interfaces != null)
                interfaces.DeserializeAndAddToList(patch.Interfaces, serializer);            
            
            // Deserialize body
            var body = data.Element("BODY");
            if (body != null)
                patch.Body = serializer.Deserialize<VLBody>(body);

            return patch;
        }
    }
}
