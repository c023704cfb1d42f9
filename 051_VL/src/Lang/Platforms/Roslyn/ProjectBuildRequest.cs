/*
 * Works out what to rebuild for a project by comparing its current symbols with those from a
 * previous compilation. ProjectBuildRequest.New pairs each document with its earlier version and
 * drops the equal ones. It then asks DocumentBuildRequest.New for the rest, which picks out the
 * definitions whose patch changed and splits them into chunks. Incremental flags at both levels
 * record whether parts of the previous compilation stay in use. ProjectCompilation pairs a project
 * symbol with its emitted assembly store entry.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Build plan for one project. PreviousProject and PreviousCompilation are null when no
    /// previous compilation was passed to New.
    /// </summary>
    class ProjectBuildRequest
    {
        public IProjectSymbol Project;
        public IProjectSymbol? PreviousProject;
        public TargetCompilation? PreviousCompilation;
        public ImmutableArray<DocumentBuildRequest> DocumentsToBuild;
        public bool IsIncremental;
        public bool IsDebug;

        /// <summary>
        /// IsIncremental holds when fewer documents produced a first chunk than the project has, or
        /// when any document request is itself incremental. For example, 2 changed documents out of
        /// 5 gives 2 &lt; 5. IsDebug is set when either forceDebug or the project's own flag is
        /// set.
        /// </summary>
        public static ProjectBuildRequest New(ILogger logger, IProjectSymbol current, bool forceDebug = false, TargetCompilation? previousCompilation = null)
        {
            // This is null when no previous compilation is given, which makes every document pair
            // with a null previous.
            var previous = previousCompilation?.Compilations.ValueOrDefault(current.Id).Project;
            var previousDocMap = previous?.Documents.ToDictionary(d => d.TracingId);
            // Documents are matched by tracing id, and a document equal to its previous version
            // yields no requests. ToImmutableArray runs the lazy DocumentBuildRequest.New
            // iterators once here.
            var documentsToBuild = current
                .Documents
                .Select(d => (Current: d, Previous: previousDocMap?.ValueOrDefault(d.Document.TracingId)))
                .Where(x => x.Current != x.Previous)
                .SelectMany(x => DocumentBuildRequest.New(logger, x.Current, x.Previous))
                .ToImmutableArray();

            return new ProjectBuildRequest()
            {
                Project = current,
                PreviousProject = previous,
                PreviousCompilation = previousCompilation,
                DocumentsToBuild = documentsToBuild,
                IsIncremental = 
                    documentsToBuild.Count(d => d.IsFirstInBatch) < current.Documents.Length 
                    || documentsToBuild.Any(d => d.IsIncremental),
                IsDebug = forceDebug || current.IsDebug
            };
        }
    }

    /// <summary>
    /// One chunk of a document's changed definitions. A document can yield several chunks, numbered
    /// from 1 in Batch. AdHocClasses starts empty.
    /// </summary>
    class DocumentBuildRequest
    {
        public DocSymbols Document;
        public int Batch;
        public bool IsIncremental;
        public bool EmitWitness;
        public bool EmitAdaptiveNodeLookup;
        public ImmutableArray<DefinitionBuildRequest> BuildRequests;
        public readonly List<IConcreteTypeSymbol> AdHocClasses = new();

        public bool IsFirstInBatch => Batch == 1;

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and each enumeration
        /// repeats the work and the warnings.
        /// </summary>
        public static IEnumerable<DocumentBuildRequest> New(ILogger logger, DocSymbols current, DocSymbols? previous = null)
        {
            var previousDefinitionMap = previous?.DefinitionMap;

            var buildRequests = new List<DefinitionBuildRequest>();
            int count = 0;
            foreach (var f in current.DefinitionMap.Values)
            {
                var currentDef = f.Definition;
                // Unused definitions are skipped and left out of count, so they never make the
                // document look incremental.
                if (currentDef.IsUnused)
                {
                    logger.LogWarning($"Skipped emitting {currentDef} because it's marked as unused ({current.Compilation.GetMessages(currentDef).FirstOrDefault()})");
                    continue;
                }

                count++;
                var previousDef = previousDefinitionMap?.ValueOrDefault(f.Id);
                // A definition is rebuilt when it has no previous entry with the same id or its
                // patch differs. isNew is true for a missing or replaced definition and false when
                // only the patch changed.
                if (previousDef == null || previousDef.Patch != f.Patch)
                {
                    var isNew = previousDef?.Definition != currentDef;
                    buildRequests.Add(new DefinitionBuildRequest()
                    {
                        Definition = currentDef,
                        Patch = f.Patch,
                        IsNew = isNew
                    });
                }
            }

            // When there is no previous document, the current adaptive pairs are compared against
            // null.
            var emitWitness = current.AdaptivePairs != previous?.AdaptivePairs;
            var batch = 0;
            // Buffer(100) cuts the changed definitions into chunks of at most 100, each becoming
            // its own request; 250 changes give batches 1, 2 and 3 with 100, 100 and 50 entries.
            // When no definition changed, one empty request still carries new adaptive pairs: the
            // assembly names every document's witness class (a package document without
            // definitions, e.g. VL.CoreLib.vl, would otherwise name a class never emitted).
            foreach (var b in buildRequests.Count == 0 && emitWitness ? new[] { buildRequests } : buildRequests.Buffer(100))
            {
                // batchIndex counts from 0 while Batch stores the incremented counter, so the
                // first chunk has Batch 1 and IsFirstInBatch matches isFirstInBatch.
                int batchIndex = batch++;
                bool isFirstInBatch = batchIndex == 0;
                // The witness and adaptive node lookup are flagged only on the first chunk, so
                // each document emits them once. IsIncremental is false without a previous
                // document. Otherwise it is true when some used definitions stay unchanged (for
                // example, 3 requests for 10 definitions), when any request only repatches, or
                // when no witness is emitted.
                yield return new DocumentBuildRequest()
                {
                    Document = current,
                    Batch = batch,
                    IsIncremental = previous != null && (buildRequests.Count < count || buildRequests.Any(r => !r.IsNew) || !emitWitness),
                    EmitWitness = isFirstInBatch && emitWitness,
                    EmitAdaptiveNodeLookup = isFirstInBatch && current.AdaptiveNodeLookup != null && current.AdaptiveNodeLookup != previous?.AdaptiveNodeLookup,
                    BuildRequests = b.ToImmutableArray(),
                };
            }
        }
    }

    class DefinitionBuildRequest
    {
        public IDefinitionSymbol Definition;
        public PatchSymbol Patch;
        public bool IsNew;
    }

    /// <summary>
    /// Pairs a project symbol with the store entry of its emitted assembly. Both fields are
    /// readonly and set only by the constructor.
    /// </summary>
    readonly struct ProjectCompilation
    {
        public readonly IProjectSymbol Project;
        public readonly EmittedAssemblyStoreEntry Entry;

        public ProjectCompilation(IProjectSymbol project, EmittedAssemblyStoreEntry entry)
        {
            Project = project;
            Entry = entry;
        }
    }
}
