// Stand-in for Stride.Core.Serialization.AssemblySerializers, AssemblySerializersPerProfile and
// AssemblySerializerEntry (Stride.Core): the serializers one assembly registers, per profile.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Stride.Core.Storage;

namespace Stride.Core.Serialization
{
    public class AssemblySerializers
    {
        public AssemblySerializers(Assembly assembly)
        {
            Assembly = assembly;
        }

        public Assembly Assembly { get; }

        /// <summary>Modules whose serializers are also needed when serializing from this assembly.</summary>
        public List<Module> Modules { get; } = new List<Module>();

        public Dictionary<string, AssemblySerializersPerProfile> Profiles { get; } = new Dictionary<string, AssemblySerializersPerProfile>();
    }

    public class AssemblySerializersPerProfile : Collection<AssemblySerializerEntry>
    {
    }

    public readonly struct AssemblySerializerEntry
    {
        public AssemblySerializerEntry(ObjectId id, Type objectType, Type serializerType)
        {
            Id = id;
            ObjectType = objectType;
            SerializerType = serializerType;
        }

        public ObjectId Id { get; }
        public Type ObjectType { get; }
        public Type SerializerType { get; }
    }
}
