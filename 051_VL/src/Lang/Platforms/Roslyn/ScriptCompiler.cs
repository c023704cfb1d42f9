/*
 * Compiles a C# script file into an in-memory assembly, registers it with the platform, and
 * recompiles when the file changes. The constructor attaches a FileSystemWatcher only if the file
 * exists. Change events go to Watcher_Changed, which drops overlapping events, waits briefly and
 * retries Compile on IOException. After a successful compile it posts a solution update to the
 * session's main context that touches every dependency whose script symbol points at this file.
 * Compile stores the resulting symbol source in LatestCompilation.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    class ScriptCompiler
    {
        readonly Platform platform;
        readonly FileSystemWatcher watcher;
        /// <summary>
        /// Suffix appended to each compiled assembly name; incremented on every Compile that gets
        /// past the empty-text check, even if emit then fails.
        /// </summary>
        int submission;
        /// <summary>
        /// Set while a change is being handled, so events raised during the delay and retries are
        /// ignored.
        /// </summary>
        bool tryingToRead;

        public ScriptCompiler(Platform platform, string scriptFile)
        {
            this.platform = platform;
            ScriptFile = scriptFile;

            // When the file is missing at construction no watcher exists, so later edits to it
            // trigger no recompile.
            if (File.Exists(ScriptFile))
            {
                watcher = new FileSystemWatcher(Path.GetDirectoryName(scriptFile), Path.GetFileName(scriptFile));
                watcher.Changed += Watcher_Changed;
                watcher.Created += Watcher_Changed;
                watcher.Deleted += Watcher_Changed;
                watcher.Renamed += Watcher_Changed;
                watcher.EnableRaisingEvents = true;
            }
        }

        public string ScriptFile { get; }

        public AssemblySymbolSource LatestCompilation { get; private set; }

        public bool Compile()
        {
            // Throws IOException while another process holds the file; Watcher_Changed catches
            // that and retries.
            var text = File.ReadAllText(ScriptFile);

            // Returns before the counter is incremented, so empty text consumes no submission
            // number.
            if (string.IsNullOrEmpty(text))
                return false;

            // For "Foo.csx" the first two compiles are named "Foo.csx.0" and "Foo.csx.1", giving
            // each emitted assembly a distinct identity.
            var fileName = $"{Path.GetFileName(ScriptFile)}.{submission++}";
            // Interactive kind lets the text use script-style top-level statements; ScriptFile is
            // recorded as the tree's path for diagnostics.
            var syntaxTree = CSharpSyntaxTree.ParseText(
                text, 
                CSharpParseOptions.Default.WithKind(SourceCodeKind.Interactive), 
                ScriptFile,
                Encoding.UTF8);

            // Reuses the platform's current compilation options, wraps its reference resolver to
            // strip aliases, and names the script class after the file without extension.
            var options = platform
                .CurrentRoslynCompilation
                .Options
                .WithMetadataReferenceResolver(new ScriptMetadataReferenceResolver(((CSharpCompilationOptions)platform.CurrentRoslynCompilation.Options).MetadataReferenceResolver))
                .WithScriptClassName(Path.GetFileNameWithoutExtension(ScriptFile).GetNameForTextualCode());

            // Only mscorlib is passed explicitly; any further references must come through the
            // resolver set in the options.
            var compilation = CSharpCompilation.CreateScriptCompilation(
                fileName, syntaxTree,
                new[] { platform.MSCoreLibSymbolSource.MetadataReference },
                options);

            var stream = new MemoryStream();
            var pdb = new MemoryStream();
            var result = compilation.Emit(stream, pdb);
            if (result.Success)
            {
                var assemblyIdentity = new AssemblyIdentity(fileName);
                // Emit leaves the stream at its end, and CreateFromStream reads from the current
                // position, so it must be rewound first.
                stream.Position = 0;
                var metadataReference = MetadataReference.CreateFromStream(stream, filePath: ScriptFile);
                // Registered under the numbered name so later compilations can resolve this
                // submission.
                platform.RegisterMetadataReference(assemblyIdentity, metadataReference);
                // ToArray copies only the written data, unlike GetBuffer.
                var assembly = Assembly.Load(stream.ToArray(), pdb.ToArray());
                platform.InteractiveAssemblyLoader.RegisterDependency(assembly);

                LatestCompilation = platform.GetAssemblySymbolSource(assemblyIdentity, assembly, ScriptFile);

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Forwards every request to the wrapped resolver and returns each resolved reference with
        /// its aliases removed.
        /// </summary>
        class ScriptMetadataReferenceResolver : MetadataReferenceResolver
        {
            private readonly MetadataReferenceResolver resolver;

            public ScriptMetadataReferenceResolver(MetadataReferenceResolver resolver)
            {
                this.resolver = resolver;
            }

            /// <summary>
            /// Equality is by reference only; the constant hash code from GetHashCode stays
            /// consistent with that.
            /// </summary>
            public bool Equals(ScriptMetadataReferenceResolver other)
            {
                return ReferenceEquals(other, this);
            }

            public override bool Equals(object other)
            {
                return Equals(other as ScriptMetadataReferenceResolver);
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public override bool ResolveMissingAssemblies => resolver.ResolveMissingAssemblies;

            public override PortableExecutableReference ResolveMissingAssembly(MetadataReference definition, AssemblyIdentity referenceIdentity)
            {
                var metadataReference = resolver.ResolveMissingAssembly(definition, referenceIdentity);
                if (metadataReference != null)
                    return metadataReference.WithAliases(ImmutableArray<string>.Empty);
                else
                    return null;
            }

            public override ImmutableArray<PortableExecutableReference> ResolveReference(string reference, string baseFilePath, MetadataReferenceProperties properties)
            {
                var t = resolver.ResolveReference(reference, baseFilePath, properties);
                // ImmutableArray.SetItem returns a new array, so t is reassigned on each pass.
                for (var i = 0; i < t.Length; i++)
                {
                    t = t.SetItem(i, t[i].WithAliases(ImmutableArray<string>.Empty));
                }
                return t;
            }
        }

        async void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (tryingToRead)
                return;
            tryingToRead = true;
            try
            {
                // Delay a little bit, some operations raise multiple events, we need to wait
                await Task.Delay(50);

                // Up to three attempts with 500 ms between them; after the third IOException the
                // change is dropped.
                const int MaxReadAttempts = 3;
                for (var readCounter = 0; readCounter < MaxReadAttempts; readCounter++)
                {
                    try
                    {
                        // A false result from Compile also ends the loop without retrying.
                        if (Compile())
                        {
                            var session = platform.Session;
                            session.MainContext.Send(async _ =>
                            {
                                // Rebuilds the solution by passing every document through
                                // UpdateDocument.
                                var solution = session.CurrentSolution.UpdateChildren<VL.Model.Solution, VL.Model.Document>(UpdateDocument);
                                await session.UpdateAsync(solution, SolutionUpdateKind.TweakLast, null, null);
                            }, null);
                        }
                        return;
                    }
                    catch (IOException)
                    {
                        // Most of the time the script writes to such a code file because of a version update it did - so it's safe to read later on
                        await Task.Delay(500);
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception cannot leave later change events ignored.
                tryingToRead = false;
            }
        }

        VL.Model.Document UpdateDocument(VL.Model.Document doc)
        {
            return doc.UpdateChildren<VL.Model.Document, Dependency>(UpdateDependency);
        }

        Dependency UpdateDependency(Dependency dep)
        {
            // Matches by exact string comparison of paths; non-matching dependencies are returned
            // unchanged.
            if (dep.GetSymbol() is IScriptDependencySymbol symbol && symbol.FilePath == ScriptFile)
            {
                return dep.Touch();
            }
            return dep;
        }
    }
}
