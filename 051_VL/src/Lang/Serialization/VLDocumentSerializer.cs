/*
 * Writes a whole document as a VLDOCUMENT element. The element carries the version of the assembly
 * that contains this serializer, followed by the DEPENDENCIES and PATCHES lists and, when set, the
 * document info. Reading a document back through this class throws NotSupportedException.
 */
using System;
using System.Xml.Linq;
using VL.Core.Serialization;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Model;
using System.Reflection;
using VL.Core;

namespace VL.Lang.Serialization
{
    public class VLDocumentSerializer : ISerializer<VLDocument>
    {
        public XElement Serialize(VLDocument value, Serializer serializer)
        {
            var x = new XElement("VLDOCUMENT");
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            x.Add(new XAttribute("Version", version));

            var deps = new XElement("DEPENDENCIES");
            deps.SerializeAndAddList(value.Dependencies, serializer);
            x.Add(deps);

            var patches = new XElement("PATCHES");
            patches.SerializeAndAddList(value.Patches, serializer);
            x.Add(patches);

            // The info child is left out when it equals VLDocumentInfo.Empty.
            if (value.Info.Value != VLDocumentInfo.Empty)
            {
                var info = serializer.Serialize(value.Info.Value);
                x.Add(info);
            }

            return x;
        }

        public VLDocument Deserialize(XElement data, Type type, Serializer serializer)
        {
           throw new NotSupportedException();
        }
    }
}
