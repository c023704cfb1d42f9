/*
 * Holds the bytes of an emitted assembly and turns them into a loaded Assembly on demand. New
 * drains the PE stream and an optional PDB stream into immutable byte arrays and takes the name
 * from the PE metadata, falling back to the given name. Load runs under a lock and caches its
 * result, so the first call decides which load context the assembly lives in.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.Loader;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// An assembly emitted in memory (its PE image and optional PDB), loaded into a load context on
    /// first use; later loads hand out the same assembly.
    /// </summary>
    public sealed class RawAssembly
    {
        /// <summary>
        /// Guards the check and set of loaded, so two threads calling Load at once cause a single
        /// LoadFromStream.
        /// </summary>
        private readonly object loadLock = new object();
        /// <summary>
        /// Null until the first Load; afterwards returned for every load context passed in.
        /// </summary>
        private Assembly loaded;

        private RawAssembly(ImmutableArray<byte> peBytes, ImmutableArray<byte> pdbBytes, AssemblyName name)
        {
            PeBytes = peBytes;
            PdbBytes = pdbBytes;
            Name = name;
        }

        /// <summary>
        /// Reads the streams from their current position to the end.
        /// </summary>
        public static RawAssembly New(string assemblyName, Stream peStream, Stream pdbStream = null)
        {
            var peBytes = ReadAll(peStream);
            var pdbBytes = pdbStream != null ? ReadAll(pdbStream) : default;
            // The name read from the image wins; the assemblyName argument is used only when the
            // image has no metadata or holds a module without an assembly definition.
            return new RawAssembly(peBytes, pdbBytes, ReadName(peBytes) ?? new AssemblyName(assemblyName));
        }

        public ImmutableArray<byte> PeBytes { get; }

        public ImmutableArray<byte> PdbBytes { get; }

        public AssemblyName Name { get; }

        public Assembly Load(AssemblyLoadContext loadContext)
        {
            lock (loadLock)
            {
                if (loaded == null)
                {
                    // The immutable bytes are copied into an array for the stream.
                    using (var pe = new MemoryStream(PeBytes.ToArray()))
                        loaded = loadContext.LoadFromStream(pe);
                }
                return loaded;
            }
        }

        /// <summary>
        /// Uses the contextual reflection context when one is set, else the default context.
        /// </summary>
        public Assembly LoadIntoCurrentContext() => Load(AssemblyLoadContext.CurrentContextualReflectionContext ?? AssemblyLoadContext.Default);

        public override string ToString() => Name.FullName;

        static ImmutableArray<byte> ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return ImmutableArray.Create(memory.ToArray());
            }
        }

        static AssemblyName ReadName(ImmutableArray<byte> peBytes)
        {
            using (var peReader = new PEReader(peBytes))
            {
                if (!peReader.HasMetadata)
                    return null;
                var reader = peReader.GetMetadataReader();
                return reader.IsAssembly ? reader.GetAssemblyDefinition().GetAssemblyName() : null;
            }
        }
    }
}
