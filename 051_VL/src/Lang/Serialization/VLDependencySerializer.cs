/*
 * Converts a dependency to and from XML. NuGet dependencies become PACKAGE elements with a
 * Version, and all others become FILE elements with a Location. An optional IsForward flag is
 * carried across in both directions.
 */
using System;
using System.Xml.Linq;

using NuGet;
using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;

namespace VL.Lang.Serialization
{
    public class VLDependencySerializer : ISerializer //it has to be called as the appropiate type VLDependencies
    {
        public XElement Serialize(object value, Serializer serializer)
        {
            // The value must be a VLDependency, because the as-cast yields null for anything else
            // and the member accesses below then throw.
            var   v = value as VLDependency;

            XElement x;
            if (v is VLNugetDependency)
            {
                x = v.GetXML("PACKAGE");
                x.Add(new XAttribute("Version", ((VLNugetDependency)v).Version));

            }
            else
            {
                x = v.GetXML("FILE");
                x.Add(new XAttribute("Location", v.Location));
            }

            // IsForward is written only when true, so a missing attribute reads back as false.
            if (v.IsForward.Value)
            {
                x.Add(new XAttribute("IsForward", v.IsForward.Value));
            }

            return x;
        }

        public object Deserialize(XElement data, Type type, Serializer serializer)
        {
            var forwardAttribute = data.Attribute("IsForward");
            // XAttribute writes a bool as lowercase "true", and that exact text is the only value
            // read as forward.
            var isForward = (forwardAttribute != null) && forwardAttribute.Value == "true";

            VLDependency dep;
            if (data.Name == "PACKAGE")
            {
                var name = data.Attribute("Name").Value;
                var version = data.Attribute("Version").Value;

                // SemanticVersion.Parse throws on a malformed Version string.
                dep = VLDependency.FromIdAndVersion(name, SemanticVersion.Parse(version));
            }
            else if (data.Name == "FILE")
            {
                dep = VLDependency.FromLocation(data.Attribute("Location").Value);
            }
            else
            {
                //i can support the very first version of .vl files which use name and version
                if (data.Attribute("Version") != null)
                {
                    // An element named neither PACKAGE nor FILE is classified by its attributes: a
                    // Version attribute makes it a package with a Name, and otherwise a Location
                    // attribute is required.
                    var name = data.Attribute("Name").Value;
                    var version = data.Attribute("Version").Value;

                    dep = VLDependency.FromIdAndVersion(name, SemanticVersion.Parse(version));

                }
                else
                {
                    dep = VLDependency.FromLocation(data.Attribute("Location").Value);
                }
            }

            if (isForward)
            {
                dep.IsForward.SetValueNoHistory(true);
            }

            return dep;
        }
    }
}
