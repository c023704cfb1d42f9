/*
 * Records which emitted assembly holds each project, each symbol definition and each symbol
 * implementation, and answers lookups by project id, assembly name or symbol.
 * RegisterProjectAssembly is the entry point: it wraps the emitted bytes and metadata reference in
 * an entry and files it under the project id. It then files the entry under the definitions and
 * implementations the build request produced, and each of those registrations also files it under
 * its assembly name. A unique-id counter and a set of emitted names are static, so every store in
 * the process shares them. MetadataAliasProvider reads the definition map to resolve a symbol to
 * the reference and alias that define it.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Threading;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    class EmittedAssemblyStore
    {
        /// <summary>
        /// Shared by all stores; GetUniqueId increments it atomically, so the first id handed out
        /// is 1.
        /// </summary>
        static int uniqueEmittedAssemblyId;

        /// <summary>
        /// Names of every assembly registered by any store in the process; the whole set is swapped
        /// atomically, so WasEmittedBefore reads it without locking.
        /// </summary>
        static ImmutableHashSet<string> emittedAssemblyNames = ImmutableHashSet<string>.Empty;

        public EmittedAssemblyStore()
        {
            // The provider keeps a reference to this store, so its lookups also see registrations
            // made after construction.
            AliasProvider = new MetadataAliasProvider(this);
        }

        public AliasProvider AliasProvider { get; }

        public EmittedAssemblyStoreEntry RegisterProjectAssembly(ProjectBuildRequest buildRequest, PortableExecutableReference metadataReference, RawAssembly assembly, bool isIncremental, ImmutableDictionary<string, ImmutableArray<TextAnnotation>> annotations)
        {
            var project = buildRequest.Project;
            var x = new EmittedAssemblyStoreEntry(project.Id, project.Age, metadataReference, assembly, isIncremental, annotations);

            // Overwrites any earlier entry for the same project id, so this map holds only the
            // latest registered build of each project, incremental or not.
            entriesByProjectName[project.Id] = x;
            // The project initializer is registered on every call, so the assembly can be found by
            // name even when no definition in the request is new.
            RegisterDefinition(project.Initializer, x);

            foreach (var documentBuildRequest in buildRequest.DocumentsToBuild)
            {
                if (documentBuildRequest.EmitWitness)
                {
                    // These generated types move to this assembly only when this build emitted
                    // them; otherwise an earlier assembly keeps them.
                    RegisterDefinition(documentBuildRequest.Document.AdaptivePairs.TargetType, x);
                }
                if (documentBuildRequest.EmitAdaptiveNodeLookup)
                {
                    RegisterDefinition(documentBuildRequest.Document.AdaptiveNodeLookup.TargetType, x);
                }

                foreach (var definitionBuildRequest in documentBuildRequest.BuildRequests)
                {
                    // Only new definitions are moved to this assembly, while the implementation is
                    // moved on every pass, so an unchanged definition can stay in an older
                    // assembly while its body lives in this one.
                    if (definitionBuildRequest.IsNew)
                    {
                        RegisterDefinition(definitionBuildRequest.Definition, x);
                    }
                    RegisterImplementation(definitionBuildRequest.Definition, x);
                }
            }

            // Update information about what assemblies we have emitted so far
            ImmutableInterlocked.Update(ref emittedAssemblyNames, (n) => emittedAssemblyNames.Add(assembly.Name.Name));

            return x;
        }

        public bool WasEmittedBefore(string assemblyName)
        {
            // Reads the process-wide set, so a name registered through another store instance also
            // counts.
            return emittedAssemblyNames.Contains(assemblyName);
        }

        public int GetUniqueId()
        {
            return Interlocked.Increment(ref uniqueEmittedAssemblyId);
        }

        public bool IsInitial(string projectId)
        {
            // False both when the project is unknown and when its latest entry came from an
            // incremental build.
            return entriesByProjectName.TryGetValue(projectId, out var x) && !x.IsIncremental;
        }

        public bool IsFromCache(string projectId)
        {
            return entriesByProjectName.TryGetValue(projectId, out var x) && x.IsFromCache;
        }

        public bool TryGetInitial(string projectId, out EmittedAssemblyStoreEntry x)
        {
            if (entriesByProjectName.TryGetValue(projectId, out x) && !x.IsIncremental)
            {
                return true;
            }

            // Clears the incremental entry that TryGetValue may have written, so callers see null
            // on false.
            x = default;
            return false;
        }

        /// <summary>
        /// Tries to find an assembly associated with a symbol definition.
        /// </summary>
        public bool TryGetEntryWithDefinition(ICategorizableSymbol symbol, out EmittedAssemblyStoreEntry x)
        {
            return definitionMap.TryGetValue(symbol, out x);
        }

        /// <summary>
        /// Tries to find any assembly associated with a symbol definition or implementation.
        /// Returns the latest assembly with an implementation. Or the one with a definition in case none of the assemblies has an implementation for the given symbol.
        /// </summary>
        public bool TryGetEntryWithLatestImplementation(ICategorizableSymbol symbol, out EmittedAssemblyStoreEntry x)
        {
            // Each registration overwrites this map, so a hit is the newest assembly that compiled
            // the symbol's body.
            if (implementationMap.TryGetValue(symbol, out x))
                return true;

            return TryGetEntryWithDefinition(symbol, out x);
        }

        public void RegisterDefinition(ICategorizableSymbol symbol, EmittedAssemblyStoreEntry x)
        {
            definitionMap[symbol] = x;
            RegisterAssembly(x);
        }

        public void ClearRegistration(ICategorizableSymbol symbol)
        {
            // Only the definition link is removed; any implementation entry for the symbol stays.
            definitionMap.TryRemove(symbol, out _);
        }

        public void RegisterImplementation(ICategorizableSymbol symbol, EmittedAssemblyStoreEntry x)
        {
            implementationMap[symbol] = x;
            RegisterAssembly(x);
        }

        private void RegisterAssembly(EmittedAssemblyStoreEntry x)
        {
            var assembly = x.Assembly;
            // Keyed by simple assembly name; registering under the same name replaces the previous
            // entry.
            entriesByAssemblyName[assembly.Name.Name] = x;
        }

        public bool TryGetByProjectName(string projectName, out EmittedAssemblyStoreEntry x)
        {
            return entriesByProjectName.TryGetValue(projectName, out x);
        }

        public bool TryGetByAssemblyName(string assemblyName, out EmittedAssemblyStoreEntry x)
        {
            return entriesByAssemblyName.TryGetValue(assemblyName, out x);
        }

        public IEnumerable<RawAssembly> GetAssemblies()
        {
            // Nothing in this class removes from this map, so this also yields assemblies older
            // than each project's latest build.
            return entriesByAssemblyName.Values.Select(e => e.Assembly);
        }

        /// <summary>
        /// Returns the raw assemblies of the most recent build
        /// </summary>
        public IEnumerable<RawAssembly> GetMostRecentAssemblies()
        {
            // One assembly per project: the one registered last for its id.
            return entriesByProjectName.Values.Select(e => e.Assembly);
        }

        private readonly ConcurrentDictionary<string, EmittedAssemblyStoreEntry> entriesByProjectName = new ConcurrentDictionary<string, EmittedAssemblyStoreEntry>();

        private readonly ConcurrentDictionary<string, EmittedAssemblyStoreEntry> entriesByAssemblyName = new ConcurrentDictionary<string, EmittedAssemblyStoreEntry>();

        private readonly ConcurrentDictionary<ICategorizableSymbol, EmittedAssemblyStoreEntry> definitionMap = new ConcurrentDictionary<ICategorizableSymbol, EmittedAssemblyStoreEntry>();

        private readonly ConcurrentDictionary<ICategorizableSymbol, EmittedAssemblyStoreEntry> implementationMap = new ConcurrentDictionary<ICategorizableSymbol, EmittedAssemblyStoreEntry>();

        class MetadataAliasProvider : AliasProvider
        {
            readonly EmittedAssemblyStore assemblyStore;

            public MetadataAliasProvider(EmittedAssemblyStore assemblyStore)
            {
                this.assemblyStore = assemblyStore;
            }

            public override bool TryGetAlias(ICategorizableSymbol symbol, out PortableExecutableReference reference, out string alias)
            {
                // Lookup goes only through the definition map, so an instantiated type is first
                // mapped back to its uninstantiated, unspecialized form.
                if (symbol is IConcreteTypeSymbol t && t.IsTypeInstance)
                {
                    symbol = t.UninstantiateAndUnspecialize();
                }

                if (symbol is INodeDefinitionSymbol d && d.IsInstance())
                {
                    symbol = d.UninstantiateAndUnspecialize();
                }

                if (assemblyStore.TryGetEntryWithDefinition(symbol, out var entry))
                {
                    reference = entry.MetadataReference;
                    // Uses the first alias listed in the reference's properties.
                    alias = reference.Properties.Aliases[0];
                    return true;
                }

                reference = null;
                alias = null;
                return false;
            }
        }
    }

    class EmittedAssemblyStoreEntry
    {
        public readonly string ProjectId;

        /// <summary>
        /// The age of the Compilation that was used to emit this assembly
        /// </summary>
        public readonly int ProjectAge;

        public readonly PortableExecutableReference MetadataReference;

        public readonly RawAssembly Assembly;

        /// <summary>
        /// True for an incremental build; IsInitial and TryGetInitial treat such an entry as
        /// absent.
        /// </summary>
        public readonly bool IsIncremental;

        /// <summary>
        /// Text annotations keyed by source file path, read by GetAnnotations and
        /// GetSourcesAndAnnotations.
        /// </summary>
        public readonly ImmutableDictionary<string, ImmutableArray<TextAnnotation>> Annotations;

        public EmittedAssemblyStoreEntry(
            string projectId,
            int projectAge,
            PortableExecutableReference metadataReference,
            RawAssembly assembly,
            bool isIncremental,
            ImmutableDictionary<string, ImmutableArray<TextAnnotation>> annotations)
        {
            ProjectId = projectId;
            ProjectAge = projectAge;
            MetadataReference = metadataReference;
            Assembly = assembly;
            IsIncremental = isIncremental;
            Annotations = annotations;
        }

        /// <summary>
        /// Decided only by whether the metadata reference carries a file path.
        /// </summary>
        public bool IsFromCache => !string.IsNullOrEmpty(MetadataReference.FilePath);

        public IEnumerable<(string SourceText, ImmutableArray<TextAnnotation> Annotations)> GetSourcesAndAnnotations()
        {
            using (var peReader = new PEReader(Assembly.PeBytes))
            {
                // Only a PDB embedded in the PE image can be found, since the stream provider
                // returns null for the nominal path; without one nothing is yielded.
                if (peReader.TryOpenAssociatedPortablePdb("in-memory", s => null, out var provider, out _))
                {
                    var metadataReader = provider.GetMetadataReader();
                    foreach (var documentHandle in metadataReader.Documents)
                    {
                        var document = metadataReader.GetDocument(documentHandle);
                        var currentFilePath = metadataReader.GetString(document.Name);
                        var text = EmbeddedSourceHelper.GetEmbeddedSource(metadataReader, documentHandle);
                        // Each embedded document's path must be a key in Annotations, because the
                        // indexer throws for a missing key.
                        yield return (text, Annotations[currentFilePath]);
                    }
                }
            }
        }

        public ImmutableArray<TextAnnotation> GetAnnotations(string filePath)
        {
            if (filePath is null)
                throw new ArgumentNullException(nameof(filePath));

            // An unknown path gives an empty array rather than an exception.
            return Annotations.TryGetValue(filePath, out var annotations)
                ? annotations
                : ImmutableArray<TextAnnotation>.Empty;
        }

        public IEnumerable<TextAnnotation> GetAnnotations(string filePath, int line, int column)
        {
            // Filters this file's annotations through TextAnnotation.Find for the given position.
            return TextAnnotation.Find(GetAnnotations(filePath), line, column);
        }
    }
}
