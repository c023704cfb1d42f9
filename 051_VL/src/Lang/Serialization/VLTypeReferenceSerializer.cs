/*
 * Serializes a VLTypeReference as just the element of the TypeReference it wraps, and rebuilds it
 * by deserializing that TypeReference and wrapping it again.
 */
using System;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using VL.Model;

namespace VL.Lang.Serialization
{
    public class VLTypeReferenceSerializer : ISerializer<VLTypeReference>
    {
        public XElement Serialize(VLTypeReference value, Serializer serializer)
        {
            return serializer.Serialize(value.Reference.Value);
        }

        public VLTypeReference Deserialize(XElement data, Type type, Serializer serializer)
        {
            return new VLTypeReference(serializer.Deserialize<TypeReference>(data));
        }
    }
}
