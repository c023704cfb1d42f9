/*
 * Builds one project into an in-memory assembly with Roslyn. CompileAsync waits for any dependency
 * builds found in buildTasks and reports progress. For an incremental request, it copies the
 * previous store's registrations for each document's adaptive types and top-level definitions into
 * the current assemblyStore. Compile then reuses the previous assembly when no document needs
 * building. Otherwise it generates C# source, parses it in parallel, emits it with embedded
 * sources and PDB, and registers the result.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    internal partial class TargetCompilation : ITargetCompilation
    {
        async Task<ProjectCompilation> CompileAsync(IProjectSymbol project)
        {
            // Only dependencies that have an entry in buildTasks are awaited; others are assumed
            // not to need waiting for.
            foreach (var dependency in project.ProjectDependencies)
                if (buildTasks.TryGetValue(dependency.Id, out var buildTask))
                    await buildTask;

            progress?.Report(new LoadMessage(null, project.Name));
            var projectBuildRequest = ProjectBuildRequest.New(
                Platform.Logger, 
                project, 
                forceDebug: Options.ForceDebug, 
                previousCompilation);

            // If the request is still incremental, it can only be because the project only changed in code and not in the structure
            // Therefore definitions can only be modified and no new ones will be added
            if (projectBuildRequest.IsIncremental)
            {
                foreach (var doc in project.Documents)
                {
                    var adaptivePairs = doc.AdaptivePairs;
                    // Carries the entry for the document's adaptive pair type over from the
                    // previous store, but only if the previous store has one.
                    if (previousAssemblyStore.TryGetEntryWithDefinition(adaptivePairs.TargetType, out var entry))
                        assemblyStore.RegisterDefinition(adaptivePairs.TargetType, entry);

                    var adaptiveNodeLookup = doc.AdaptiveNodeLookup;
                    // AdaptiveNodeLookup may be null, in which case nothing is carried over for
                    // it.
                    if (adaptiveNodeLookup != null && previousAssemblyStore.TryGetEntryWithDefinition(adaptiveNodeLookup.TargetType, out var entry2))
                        assemblyStore.RegisterDefinition(adaptiveNodeLookup.TargetType, entry2);

                    foreach (var definition in doc.TopLevelDefinitions)
                    {
                        // The definition and its latest implementation are registered separately,
                        // each only when the previous store has an entry for it.
                        if (previousAssemblyStore.TryGetEntryWithDefinition(definition, out var entry3))
                            assemblyStore.RegisterDefinition(definition, entry3);
                        if (previousAssemblyStore.TryGetEntryWithLatestImplementation(definition, out var entry4))
                            assemblyStore.RegisterImplementation(definition, entry4);
                    }
                }
            }

            var result = Compile(projectBuildRequest);

            // compiledCount is incremented atomically because several projects can finish at once;
            // for example, the third of eight reports 3 / 8 = 0.375.
            progress?.Report(new LoadMessage(null, null, Interlocked.Increment(ref compiledCount) / (float)totalCount));

            return result;
        }

        ProjectCompilation Compile(ProjectBuildRequest projectBuildRequest)
        {
            var project = projectBuildRequest.Project;

            // A previous compilation of this project exists and no document needs building, so the
            // old metadata reference, assembly, incremental flag and annotations are registered
            // under the new request without compiling.
            if (previousCompilation != null && previousCompilation.Compilations.TryGetValue(project.Id, out var previousProjectCompilation) && projectBuildRequest.DocumentsToBuild.None())
            {
                var oldAssemblyEntry = previousProjectCompilation.Entry;
                var newAssemblyEntry = assemblyStore.RegisterProjectAssembly(
                    projectBuildRequest,
                    oldAssemblyEntry.MetadataReference,
                    oldAssemblyEntry.Assembly,
                    oldAssemblyEntry.IsIncremental,
                    oldAssemblyEntry.Annotations);
                    
                return new ProjectCompilation(project, newAssemblyEntry);
            }

            if (projectBuildRequest.IsIncremental)
            {
                // Incremental builds drop the registrations of the project initializer and of each
                // definition marked new before compiling.
                assemblyStore.ClearRegistration(project.Initializer);
                foreach (var docBuildRequest in projectBuildRequest.DocumentsToBuild)
                {
                    foreach (var defBuildRequest in docBuildRequest.BuildRequests)
                        if (defBuildRequest.IsNew)
                        {
                            assemblyStore.ClearRegistration(defBuildRequest.Definition);
                        }
                }
            }

            // Get a file unique id
            var uniqueId = assemblyStore.GetUniqueId();

            var syntaxGenerator = new ProjectNameSyntaxGenerator(
                Platform, 
                project,
                AssemblyStore.AliasProvider,
                CompilationOptions.Default,
                null);

            var sources = GenerateSource(syntaxGenerator, projectBuildRequest, token);

            // Adjust path to contain the uniqueId
            for (int i = 0; i < sources.Count; i++)
            {
                var source = sources[i];
                // For example, Foo.cs with uniqueId 7 becomes Foo.7.cs, so paths differ between
                // builds.
                sources[i] = source with { Path = Path.ChangeExtension(source.Path, $".{uniqueId}.cs") };
            }

            var syntaxTrees = new SyntaxTree[sources.Count];
            // Each tree goes into the slot matching its source index, so the array keeps source
            // order even though parsing runs in parallel.
            Parallel.ForEach(sources, (s, _, i) =>
            {
                syntaxTrees[i] = CSharpSyntaxTree.ParseText(s.SourceText, path: s.Path, cancellationToken: token);
            });

            var neededReferences = syntaxGenerator.GetNeededMetadataReferences();

            // Starts from the platform's current compilation options, adds this instance's
            // reference resolver, and picks Debug or Release optimization per request.
            var compilationOptions = Platform.CurrentRoslynCompilation.Options
                .WithMetadataReferenceResolver(metadataReferenceResolver)
                .WithOptimizationLevel(projectBuildRequest.IsDebug ? OptimizationLevel.Debug : OptimizationLevel.Release);

            var assemblyName = project.Name + "." + project.Id;
            // A name that was emitted before gets the uniqueId appended after a dot, so a rebuild
            // does not reuse an earlier assembly name.
            if (assemblyStore.WasEmittedBefore(assemblyName))
                assemblyName = $"{assemblyName}.{uniqueId}";

            var compilation = CSharpCompilation.Create(
                assemblyName,
                syntaxTrees,
                neededReferences,
                compilationOptions);

            var (assemblyReference, assembly) = Emit(includeSource: true, token);

            // Annotations are keyed by the adjusted paths, which match the paths given to the
            // syntax trees and embedded texts.
            var annotations = sources.ToImmutableDictionary(s => s.Path, s => s.Annotations);
            var assemblyEntry = assemblyStore.RegisterProjectAssembly(projectBuildRequest, assemblyReference, assembly, projectBuildRequest.IsIncremental, annotations);
            return new ProjectCompilation(project, assemblyEntry);

            (PortableExecutableReference AssemblyReference, RawAssembly Assembly) Emit(bool includeSource, CancellationToken token)
            {
                // When includeSource is false, embeddedTexts stays null and no source texts are
                // embedded.
                var embeddedTexts = includeSource 
                    ? sources.Select(s => EmbeddedText.FromSource(s.Path, s.SourceText)) 
                    : default;

                var outputStream = new MemoryStream();
                var result = compilation.Emit(
                    outputStream,
                    options: new EmitOptions(
                        debugInformationFormat: DebugInformationFormat.Embedded, // Embed *.pdb
                        includePrivateMembers: true),
                    embeddedTexts: embeddedTexts,
                    cancellationToken: token);

                if (result.Success)
                {
                    // Both the RawAssembly and the metadata read from the start of the same
                    // stream, so it is rewound before each.
                    outputStream.Seek(0, SeekOrigin.Begin);
                    var assembly = RawAssembly.New(compilation.AssemblyName, outputStream);

                    outputStream.Seek(0, SeekOrigin.Begin);
                    var metadata = AssemblyMetadata.CreateFromStream(outputStream);
                    var assemblyName = assembly.Name.FullName;

                    // The reference carries the project's alias, so code referring to this
                    // assembly must go through that alias.
                    var reference = metadata.GetReference(
                        aliases: [project.Alias],
                        embedInteropTypes: false,
                        display: assemblyName);

                    return (reference, assembly);
                }
                else
                {
                    // A failure caused by cancellation surfaces as OperationCanceledException, not
                    // as an EmitException.
                    if (token.IsCancellationRequested) // user cancelation
                        throw new OperationCanceledException(token);
                    
                    var diagnostics = result.Diagnostics
                        .Where(d => d.Severity >= DiagnosticSeverity.Error)
                        .ToImmutableArray();

                    throw new EmitException(compilation.SyntaxTrees, result);
                }
            }
        }
    }

    /// <summary>
    /// Wraps a name, which ToString returns unchanged.
    /// </summary>
    class WitnessParameter(string name)
    {
        public readonly string Name = name;
        public override string ToString() => Name;
    }
}
