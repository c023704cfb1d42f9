/*
 * Tracks which metadata references and namespace aliases the C# generated for a VL project needs.
 * A ProjectNameSyntaxGenerator hands out a new DocumentNameSyntaxGenerator on each GetGenerator
 * call and keeps them all in a locked list; document generators in turn hand out thread
 * generators. Document generators record references and qualified-name aliases through lock-free
 * immutable updates, and later emit them as extern alias and using directives.
 * GetNeededMetadataReferences merges the platform's core references, everything reachable from the
 * project's documents and dependencies, and every reference recorded by the document generators
 * created so far.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Holds a base path plus a bag of found asset paths that concurrent writers can add to.
    /// </summary>
    public class AssetManagement
    {
        public string BasePath;
        public System.Collections.Concurrent.ConcurrentBag<VL.Lib.IO.Path> FoundAssets = new ConcurrentBag<VL.Lib.IO.Path>();
    }

    public readonly record struct ValueExpr(string Expression, bool IsConstant);

    class ProjectNameSyntaxGenerator
    {
        public const string OperationsName = "_Operations_";
        public readonly static SyntaxAnnotation EmptyUniqueIdAnnotation = new(UniqueIdAnnotationKind, string.Empty);

        /// <summary>
        /// Prefix of the extern aliases MetadataUtils assigns, so aliased references read as e1, e2
        /// and so on.
        /// </summary>
        public const string ExternAlias = "e";
        public const string UniqueIdAnnotationKind = "UniqueId";

        public readonly static string OperationsNameSyntax = "_Operations_";
        public const string PrivateWithMethodName = "__WITH__";

        public AssetManagement AssetManagement;

        /// <summary>
        /// A missing alias provider falls back to NoAliasProvider and missing options to
        /// CompilationOptions.Default; project and asset management may stay null.
        /// </summary>
        internal ProjectNameSyntaxGenerator(Platform platform, IProjectSymbol project = null, AliasProvider referenceProvider = null, CompilationOptions options = null, AssetManagement assetManagement = null)
        {
            Platform = platform;
            Project = project;
            ReferenceProvider = referenceProvider ?? AliasProvider.NoAliasProvider;
            Options = options ?? CompilationOptions.Default;
            AssetManagement = assetManagement;
        }

        public Platform Platform { get; }

        public IProjectSymbol Project { get; }

        public AliasProvider ReferenceProvider { get; }

        public CompilationOptions Options { get; }

        private readonly List<DocumentNameSyntaxGenerator> generators = new();

        /// <summary>
        /// Always makes a new generator, even for a document already seen; registering it lets its
        /// recorded references flow into GetNeededMetadataReferences.
        /// </summary>
        public DocumentNameSyntaxGenerator GetGenerator(DocSymbols document, bool isExport)
        {
            lock (generators)
            {
                var generator = new DocumentNameSyntaxGenerator(this, document, isExport);
                generators.Add(generator);
                return generator;
            }
        }

        public IEnumerable<PortableExecutableReference> GetNeededMetadataReferences()
        {
            // A set, so a reference reached through several documents, dependencies or generators
            // is returned once.
            var references = new HashSet<PortableExecutableReference>()
            {
                Platform.SystemRuntimeSymbolSource.MetadataReference,
                Platform.VLCoreSymbolSource.MetadataReference,
            };

            void CollectProjectReferences(IProjectSymbol project)
            {
                foreach (var document in project.Documents)
                {
                    foreach (var symbol in document.Definitions)
                    {
                        // Definitions that the alias provider maps to an assembly contribute that
                        // assembly's reference.
                        if (ReferenceProvider.TryGetAlias(symbol, out PortableExecutableReference reference, out _))
                        {
                            references.Add(reference);
                        }
                    }

                    foreach (var symbolSourceReference in document.References)
                    {
                        CollectCompiledSymbolAssemblies(symbolSourceReference.ReferencedSymbolSource);
                    }
                }

                // Crawl through all dependencies
                foreach (var dependency in project.ProjectDependencies)
                {
                    // Dependencies are walked depth first with no visited set; a project reached
                    // twice is walked twice, and the set drops the duplicates.
                    CollectProjectReferences(dependency);
                }
            }

            void CollectCompiledSymbolAssemblies(ISymbolSource symbolSource)
            {
                // Compiled symbols add their own assembly and recurse into what they reference; an
                // assembly source adds its reference; a project source adds its assembly only once
                // it has one; other source kinds add nothing.
                if (symbolSource is CompiledSymbols c)
                {
                    references.Add(c.AssemblySymbolSource.MetadataReference);
                    foreach (var r in c.References)
                        CollectCompiledSymbolAssemblies(r.ReferencedSymbolSource);
                }
                else if (symbolSource is AssemblySymbolSource asmSym)
                {
                    references.Add(asmSym.MetadataReference);
                }
                else if (symbolSource is ProjectSymbolSource projSymSource)
                {
                    var asm = projSymSource.GetAssemblySymbolSource();
                    if (asm != null)
                    {
                        references.Add(asm.MetadataReference);
                    }
                }
            }

            if (Project != null)
            {
                CollectProjectReferences(Project);
            }
            foreach (var generator in generators)
            {
                foreach (var portableReference in generator.referencedMetadata)
                    references.Add(portableReference);
            }

            return references;
        }
    }

    class DocumentNameSyntaxGenerator
    {
        private readonly ProjectNameSyntaxGenerator parent;
        private readonly AliasProvider aliasProvider;

        /// <summary>
        /// Updated through ImmutableInterlocked, so concurrent callers can add references without a
        /// lock and readers always see a whole snapshot.
        /// </summary>
        internal ImmutableHashSet<PortableExecutableReference> referencedMetadata = ImmutableHashSet<PortableExecutableReference>.Empty;
        private ImmutableDictionary<string, (string alias, string qualifiedName)> usings = ImmutableDictionary<string, (string, string)>.Empty;

        public DocumentNameSyntaxGenerator(ProjectNameSyntaxGenerator parent, DocSymbols documentSymbol, bool isExport)
        {
            this.parent = parent;
            Document = documentSymbol;
            aliasProvider = parent.ReferenceProvider;
            IsExport = isExport;
        }

        public DocSymbols Document { get; }

        public bool IsExport { get; }

        public CompilationOptions Options => parent.Options;

        public ThreadNameSyntaxGenerator GetGenerator()
        {
            return new ThreadNameSyntaxGenerator(parent, this);
        }

        public void AddMetadataReference(PortableExecutableReference reference)
        {
            ImmutableInterlocked.Update(ref referencedMetadata, (s, r) => s.Add(r), reference);
        }

        public string GetAliasFor(string qualifiedName)
        {
            var key = qualifiedName;
            // The first request for a qualified name stores the next counter value as its alias,
            // e.g. "n1" for the first name and "n2" for the second; asking again for either
            // returns the stored alias.
            var (alias, _) = ImmutableInterlocked.GetOrAdd(ref usings, key, k => ($"n{Interlocked.Increment(ref n)}", qualifiedName));
            return alias;
        }

        int n = 0;

        public IEnumerable<string> Aliases()
        {
            // References left unaliased by MetadataUtils, such as System.* assemblies, produce no
            // directive; an aliased one yields e.g. "extern alias e3;".
            foreach (var externAlias in referencedMetadata.SelectMany(r => r.Properties.Aliases))
            {
                yield return $"extern alias {externAlias};";
            }
        }

        public IEnumerable<string> GetUsings()
        {
            // Yields e.g. "using n1 = Some.Namespace;" for each recorded name, in the dictionary's
            // enumeration order.
            foreach (var (alias, qualifiedName) in usings.Values)
            {
                yield return $"using {alias} = {qualifiedName};";
            }
        }
    }
}
