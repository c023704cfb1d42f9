/*
 * Represents a project built ad hoc around one project document. It holds that document and the
 * others in a fixed list, and derives the project's name, alias, output path and library flag from
 * the project document. It lazily collects the assembly sources that every document's dependencies
 * reference. Age and Alias follow the compilation's age, so a newer compilation gives a new alias.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Core.Diagnostics;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang.Symbols
{
    class AdHocProjectSymbol : IProjectSymbol
    {
        public AdHocProjectSymbol(Packages.PackageProvider packageProvider, PreCompilation compilation, DocSymbols projectDocument, IEnumerable<DocSymbols> documents)
        {
            this.Compilation = compilation;
            this.ProjectDocument = projectDocument;
            // Drops the project document from the incoming list and puts it first, so Documents[0]
            // is the project document and it appears only once.
            this.Documents = documents.Where(d => d != projectDocument).StartWith(projectDocument).ToImmutableArray();
            this.Initializer = new Mutable.ConcreteTypeSymbol(VL.Model.ElementKind.ClassType, projectDocument, Id + "Initializer", projectDocument.MetadataCategory)
            {
                SymbolSource = projectDocument
            };

            // True only when a package owns the project file and reports that file as part of its
            // compiled assembly.
            IsLibrary = packageProvider.TryGetPackageWithFile(projectDocument.FilePath, out var package) && package.IsPartOfCompiledAssembly(projectDocument.FilePath);
        }

        public PreCompilation Compilation { get; }

        public ImmutableArray<IProjectSymbol> ProjectDependencies { get; internal set; }

        public ImmutableArray<DocSymbols> Documents { get; }

        public IConcreteTypeSymbol Initializer { get; }

        public string Id => ProjectDocument.UniqueId.DocumentId;

        public int Age => Compilation.Age;

        public DocSymbols ProjectDocument { get; }

        /// <summary>
        /// Computed once and cached: spaces, apostrophes and commas become underscores, e.g. "My
        /// Lib, v2" becomes "My_Lib__v2".
        /// </summary>
        public string Name => FName ??= s_specialChars.Replace(ProjectDocument.Name, "_");
        string FName;
        static readonly Regex s_specialChars = new Regex("[ ',]");

        public string OutputPath
        {
            get
            {
                var filePath = this.ProjectDocument.Document.FilePath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    // For example, C:\p\Foo.vl maps to C:\p\.vl\Foo.vl.dll; a document without a
                    // file path gives null.
                    return Path.Combine(Path.GetDirectoryName(filePath), ".vl", Path.GetFileName(filePath) + ".dll");
                }
                return null;
            }
        }

        /// <summary>
        /// For example, Id "abc" at age 3 gives "pabc_3".
        /// </summary>
        public string Alias => $"p{Id}_{Age}";

        public bool IsLibrary { get; }

        public bool IsDebug => Documents.Any(doc => doc.IsDebug);

        ImmutableArray<ISymbolSource> FReferencedAssemblies;
        public ImmutableArray<ISymbolSource> ReferencedAssemblies
        {
            get
            {
                // The default array marks "not yet computed"; after the first read the cached
                // result is returned without looking at the documents again.
                if (FReferencedAssemblies.IsDefault)
                    return FReferencedAssemblies = Compute();
                return FReferencedAssemblies;

                ImmutableArray<ISymbolSource> Compute()
                {
                    // A hash set, so a source referenced by several documents or dependencies is
                    // added once.
                    var tempResult = Pooled.GetHashSet<ISymbolSource>();
                    foreach (var doc in Documents)
                    {
                        foreach (var dependency in doc.Dependencies)
                        {
                            foreach (var reference in dependency.References)
                            {
                                if (reference is AssemblySymbolSource)
                                {
                                    tempResult.Add(reference);
                                    continue;
                                }
                                if (reference is CompiledSymbols compiledSymbols)
                                {
                                    tempResult.Add(compiledSymbols.AssemblySymbolSource);
                                    continue;
                                }
                                if (reference is ProjectSymbolSource projectSymbolSource)
                                {
                                    // Project references count only when they currently yield an
                                    // assembly source; references of any other kind are skipped.
                                    var assemblySymbolSource = projectSymbolSource.GetAssemblySymbolSource();
                                    if (assemblySymbolSource != null)
                                        tempResult.Add(assemblySymbolSource);
                                    continue;
                                }
                            }
                        }
                    }
                    return tempResult.ToImmutableArrayAndFree();
                }
            }
        }

        public override string ToString() => $"{ProjectDocument.Name} (AdHoc project, age {Age})";
    }
}
