// Stand-in for Stride.Core.Serialization.DataSerializerFactory (Stride.Core): the process-wide
// registry of serialization assemblies, looked up by profile and data type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stride.Core.Serialization
{
    public static class DataSerializerFactory
    {
        private static readonly object gate = new object();
        private static readonly List<AssemblySerializers> assemblies = new List<AssemblySerializers>();

        public static void RegisterSerializationAssembly(AssemblySerializers assemblySerializers)
        {
            lock (gate)
            {
                if (!assemblies.Contains(assemblySerializers))
                    assemblies.Add(assemblySerializers);
            }
        }

        /// <summary>The registered serializer entry for the data type in the profile, or null.</summary>
        public static AssemblySerializerEntry? GetSerializer(string profile, Type dataType)
        {
            lock (gate)
            {
                foreach (var assembly in assemblies)
                {
                    if (assembly.Profiles.TryGetValue(profile, out var entries))
                        foreach (var entry in entries)
                            if (entry.ObjectType == dataType)
                                return entry;
                }
                return null;
            }
        }

        public static IReadOnlyList<AssemblySerializers> RegisteredAssemblies
        {
            get { lock (gate) return assemblies.ToList(); }
        }
    }
}
