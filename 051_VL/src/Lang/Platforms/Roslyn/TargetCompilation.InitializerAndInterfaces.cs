/*
 * Generates C# source text into an IndentingStringBuilder for a project's compiled output.
 * SourceBakeContext writes statement sequences that register assembly and project dependencies and
 * document directories with a collector, and that call every static entry point with an app host
 * factory; each sequence ends by calling the base implementation with the same object.
 * EmitBoundOperations groups a document's definitions by metadata category, opens a namespace
 * block per group and hands each patched type to a CodeGenerator, which routes it to interface,
 * class or indirection emitters. Unbound region operations are then wrapped in one ad-hoc static
 * class per group, which is recorded on the build request.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Editing;

using VL.Core;
using VL.Core.Utils;
using VL.Model;
using VL.Lang.Symbols;

using static VL.Lang.Symbols.TypeExtensions;
using VL.Lang.Packages;
#nullable enable

namespace VL.Lang.Platforms.Roslyn
{
    partial class TargetCompilation : ITargetCompilation
    {
        partial class SourceBakeContext
        {
        /// <summary>
        /// The emitted statements refer to the cached identifier "collector", so the surrounding
        /// generated method must declare a variable under that name. Dependencies come first, then
        /// search paths, and the base call comes last so it receives the filled collector.
        /// </summary>
        void CollectDependencies(IndentingStringBuilder builder, ThreadNameSyntaxGenerator nameGenerator)
        {
            // Add all depenencies of project
            // (and if it is an export projects: All documents reachable from Main.vl or its referenced internal packages)
            var projectDepsName = nameGenerator.CachedIdentifierName("collector");

            // Only AssemblySymbolSource references are considered, and those without an
            // initializer type emit nothing.
            foreach (var assemblyRef in project.ReferencedAssemblies.OfType<AssemblySymbolSource>())
            {
                var initializerTypeSymbol = assemblyRef.AssemblyInitializerType;
                if (initializerTypeSymbol is not null)
                {
                    // Emits a statement of the form collector.AddDependency(<initializer
                    // type>.Default);
                    SyntaxFactoryUtils.AppendInvocation(builder,
                        SyntaxFactoryUtils.MemberAccessExpression(projectDepsName, "AddDependency"),
                        SyntaxFactoryUtils.Argument(nameGenerator.GetMemberAccessExpression(initializerTypeSymbol, "Default")));
                    SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                }
            }

            // Unlike assembly references, project dependencies are not null-checked here; every
            // dependency's Initializer is used as is.
            foreach (var d in project.ProjectDependencies)
            {
                var typeSymbol = d.Initializer;
                SyntaxFactoryUtils.AppendInvocation(builder,
                    SyntaxFactoryUtils.MemberAccessExpression(projectDepsName, "AddDependency"),
                    SyntaxFactoryUtils.Argument(nameGenerator.GetMemberAccessExpression(typeSymbol, "Default")));
                SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
            }

            // Export builds register paths only when a package whose main document reaches the
            // project document is found; if none is found, no AddPath call is emitted at all.
            if (vlObjectFlavour.IsExport())
            {
                if (platform.PackageProvider.TryGetPackageWhoseMainDocReaches(project.ProjectDocument.FilePath, out var packageInfo))
                {
                    var packageIdLiteral = SyntaxFactoryUtils.LiteralExpression(packageInfo.Id);
                    var projectDir = Path.GetDirectoryName(project.ProjectDocument.FilePath);
                    // Distinct collapses documents sharing a folder, so three documents in two
                    // folders produce two AddPath calls.
                    var documentDirs = project.Documents.Select(d => Path.GetDirectoryName(d.FilePath)).Distinct();
                    foreach (var dir in documentDirs)
                    {
                        // Paths are baked relative to the project document's folder and paired
                        // with the package id, rather than as absolute paths.
                        var dirLiteral = SyntaxFactoryUtils.LiteralExpression(PathUtils.GetRelativePath(projectDir, dir));
                        SyntaxFactoryUtils.AppendInvocation(builder,
                            nameGenerator.GetMemberAccessExpression(projectDepsName, "AddPath"),
                            SyntaxFactoryUtils.Argument(dirLiteral),
                            SyntaxFactoryUtils.Argument(packageIdLiteral));
                        SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                    }
                }
            }
            else
            {
                // Non-export builds bake each absolute document directory as a literal, with no
                // package id argument.
                var documentDirs = project.Documents.Select(d => Path.GetDirectoryName(d.FilePath)).Distinct();
                foreach (var dir in documentDirs)
                {
                    var dirLiteral = SyntaxFactoryUtils.LiteralExpression(dir);
                    SyntaxFactoryUtils.AppendInvocation(builder,
                        nameGenerator.GetMemberAccessExpression(projectDepsName, "AddPath"),
                        SyntaxFactoryUtils.Argument(dirLiteral));
                    SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                }
            }

            // Emits base.CollectDependencies(collector); as the final statement.
            var applyProjectDepsExpression = SyntaxFactoryUtils.MemberAccessExpression("base", "CollectDependencies");
            SyntaxFactoryUtils.AppendInvocation(builder, applyProjectDepsExpression, SyntaxFactoryUtils.Argument(projectDepsName));
            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
        }

        /// <summary>
        /// For every static entry point of every document, emits &lt;containing
        /// type&gt;.&lt;metadata name&gt;(appHost.Factory); and then base.Configure(appHost); so
        /// entry points run before the base configuration.
        /// </summary>
        void Configure(IndentingStringBuilder builder, ThreadNameSyntaxGenerator nameGenerator)
        {
            var app = nameGenerator.CachedIdentifierName("appHost");

            foreach (var d in project.Documents)
            {
                foreach (var m in d.GetStaticEntryPoints())
                {
                    SyntaxFactoryUtils.AppendInvocation(builder, nameGenerator.GetMemberAccessExpression(nameGenerator.GetContainingTypeExpression(m), m.MetadataName), SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.MemberAccessExpression(app, "Factory")));
                    SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                }
            }

            var appHostArgument = SyntaxFactoryUtils.Argument(app);
            var baseConfigure = SyntaxFactoryUtils.MemberAccessExpression("base", "Configure");
            SyntaxFactoryUtils.AppendInvocation(builder, baseConfigure, appHostArgument);
            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
        }

        /// <summary>
        /// Lazily yields, for each startup patch, its first CreateNew operation definition; patches
        /// without one are dropped, and unused definitions are skipped. Nothing is computed until
        /// the result is enumerated.
        /// </summary>
        IEnumerable<IOperationDefinitionSymbol> GetStartupPatches()
        {
            var definitions = project.Documents.SelectMany(d => d.GetStartupPatches())
                .Select(p => p.OperationDefinitions.FirstOrDefault(o => o.IsCreateNew()))
                .Where(o => o is not null);

            foreach (var d in definitions)
            {
                if (!d.IsUnused)
                    yield return d;
            }
        }

        void EmitBoundOperations(IndentingStringBuilder builder, ImmutableArray<DefinitionBuildRequest> documentDefinitions, 
            DocumentNameSyntaxGenerator documentNameGenerator, DocSymbols documentSymbol, DocumentBuildRequest buildRequest,
            IPlatformTypes platformTypes)
        {
            // Grouping by MetadataCategory makes each category's definitions share one namespace
            // block.
            var definitionsByCategory = documentDefinitions.GroupBy(d => d.Definition.MetadataCategory);
            using var nameGenerator = documentNameGenerator.GetGenerator();

            foreach (var categoryDefinitions in definitionsByCategory)
            {
                var nameSpace = nameGenerator.GetNamespaceSyntax(categoryDefinitions.Key);
                // A null namespace means the group is emitted at top level without a namespace
                // wrapper or extra indent.
                if (nameSpace is not null)
                {
                    builder.AppendContent("namespace ");
                    builder.AppendLine(nameSpace);
                    builder.AppendLine("{");
                    builder.IncreaseIndent();
                }
                EmitBoundOperationsWithCategory(builder, nameGenerator, categoryDefinitions);
                if (nameSpace is not null)
                {
                    builder.DecreaseIndent();
                    builder.AppendLine("}");
                }
            }

            // Captures platformTypes, documentSymbol, buildRequest and the outer token and
            // flavour, so one CodeGenerator serves every definition of the group.
            void EmitBoundOperationsWithCategory(IndentingStringBuilder builder, ThreadNameSyntaxGenerator nameGenerator, IEnumerable<DefinitionBuildRequest> definitions)
            {
                var codeGenerator = new CodeGenerator()
                {
                    nameGenerator = nameGenerator,
                    builder = builder,
                    platformTypes = platformTypes,
                    documentSymbol = documentSymbol,
                    bakeContext = this
                };

                foreach (var defRequest in definitions)
                {
                    token.ThrowIfCancellationRequested();

                    var definition = defRequest.Definition;
                    // Only patched concrete types are emitted in this loop; region operations are
                    // handled after it.
                    if (definition is IConcreteTypeSymbol concreteType && concreteType.IsPatched)
                    {
                        SyntaxFactoryUtils.AppendAnnotation(codeGenerator.builder, definition);
                        var state = defRequest.Patch;
                        // Debug emission is requested only outside export builds, whatever the
                        // patch state says.
                        var isDebug = state.IsDebug && !vlObjectFlavour.IsExport();
                        // The instance type expression exists only for types with node parameters;
                        // otherwise null goes to EmitClass.
                        var instanceType = concreteType.NodeParameters.Any() ? codeGenerator.HandleType(concreteType.GetInstanceType()) : null;
                        // Indirection is never used in export builds.
                        var emitWithIndirection = !vlObjectFlavour.IsExport() && concreteType.HasIndirectionInTargetCode;

                        // Type declarations are emitted only for new requests; for a request that
                        // is not new, only the program or class part below is emitted, and
                        // EmitProgram is told it is incremental.
                        if (defRequest.IsNew)
                        {
                            if (concreteType.IsInterface)
                            {
                                codeGenerator.EmitInterfaceType(concreteType);
                            }
                            else
                            {
                                // Emit nested _API type
                                if (concreteType.NodeParameters.Any())
                                    codeGenerator.EmitType(concreteType, state, isDebug, emitWithIndirection);

                                // Emit indirection handle
                                if (emitWithIndirection)
                                {
                                    codeGenerator.AppendAdaptiveInterfaceDeclaration(concreteType);
                                    codeGenerator.EmitExportType(concreteType, instanceType!);
                                }
                            }
                        }

                        // Interfaces get only their declaration; no program or class body is
                        // emitted for them.
                        if (!concreteType.IsInterface)
                        {
                            if (emitWithIndirection)
                                codeGenerator.EmitProgram(concreteType, state, isDebug, isIncremental: !defRequest.IsNew);
                            else codeGenerator.EmitClass(concreteType, state, isDebug, instanceType);
                        }
                    }
                }

                // Now those operations which are not bound to a type. 
                // Either project readers or create new operations...
                // Then adaptive
                IEnumerable<IOperationDefinitionSymbol> regionDefinitions = definitions.Select(x => x.Definition).OfType<RegionOperationDefinitionSymbol>();
                // Unbound operations are region operations neither bound to a type nor adaptive
                // leaves; adaptive leaves are handled separately below.
                var unboundOperations = regionDefinitions.Where(o => !o.IsBoundToType && !o.IsAdaptiveLeave).ToImmutableArray();
                if (unboundOperations.Any())
                {
                    token.ThrowIfCancellationRequested();

                    // Category, UniqueId and MetadataCategory of the ad-hoc "_Operations_" class
                    // are all taken from the first unbound operation, and UniqueId falls back to
                    // default when that operation has no containing type.
                    var c = unboundOperations[0].ParentCategory;
                    var adHoc = new Symbols.Mutable.ConcreteTypeSymbol(ElementKind.ClassType, documentSymbol, "_Operations_", c)
                    {
                        OperationDefinitions = unboundOperations,
                        TracingId = documentSymbol.TracingId,
                        UniqueId = unboundOperations[0].ContainingType?.UniqueId ?? default,
                        MetadataCategory = unboundOperations[0].MetadataCategory,
                        IsStatic = true,
                    };

                    // The lock serialises additions to the AdHocClasses list of the shared build
                    // request.
                    lock (buildRequest.AdHocClasses)
                    {
                        buildRequest.AdHocClasses.Add(adHoc);
                    }

                    codeGenerator.AppendPublicVLObjectProgramDeclaration(adHoc);
                }

                // Each adaptive leave gets its own adaptive interface declarations, independently
                // of the ad-hoc class.
                foreach (var leave in regionDefinitions.Where(o => o.IsAdaptiveLeave))
                {
                    token.ThrowIfCancellationRequested();

                    codeGenerator.AppendAdaptiveInterfaceDeclarations(leave);
                }
            }
        }

        }

        private sealed partial class CodeGenerator
        {
            /// <summary>
            /// These fields are public and set through an object initializer; they must be assigned
            /// before any emit method runs.
            /// </summary>
            public ThreadNameSyntaxGenerator nameGenerator;
            public IndentingStringBuilder builder;
            public IPlatformTypes platformTypes;

            public string? HandleType(VL.Lang.Symbols.ITypeSymbol type)
            {
                return nameGenerator.GetTypeExpression(type);
            }

            public string? HandleType(Type type)
            {
                return nameGenerator.GetTypeExpression(type);
            }

            public string? ApplyAttribute(Type attributeType, IEnumerable<string?>? attributeArguments = null)
            {
                return nameGenerator.GetAttribute(attributeType, attributeArguments);
            }

            /// <summary>
            /// The ref kind comes from the pin's modifier, which is asserted non-null; the argument
            /// name is the pin's cached metadata name.
            /// </summary>
            public string HandleArgument(IPinDefinitionSymbol pin)
            {
                return SyntaxFactoryUtils.Argument(Helpers.GetRefKind(pin.Modifier!), nameGenerator.CachedIdentifierName(pin.MetadataName));
            }

            /// <summary>
            /// Collects patched, used operations in declaration order and ensures a non-static type
            /// ends up with a Destroy. The first bound operation named Destroy is kept; if none
            /// exists, a bound Destroy implementing the platform Disposable's first operation is
            /// synthesised and appended. For a non-static type with Create and Update, the result
            /// is Create, Update, and a synthesised Destroy; a static type gets no Destroy. The
            /// list comes from a pool and is owned by the caller.
            /// </summary>
            public Pooled<List<IOperationDefinitionSymbol>> GetOperationsWithDestroy(IConcreteTypeSymbol type)
            {
                var operations = Pooled.GetList<IOperationDefinitionSymbol>();
                IOperationDefinitionSymbol? destroy = null;
                foreach (var operation in type.OperationDefinitions)
                {
                    if (operation.IsPatched && !operation.IsUnused)
                    {
                        if (destroy is null && operation.IsBoundToType && operation.Name == NameAndVersion.Destroy)
                            destroy = operation;
                        Pooled.Add(operations, operation);
                    }
                }

                if (destroy is null && !type.IsStatic)
                {
                    destroy = new Symbols.Mutable.OperationDefinitionSymbol(type, NameAndVersion.Destroy, type.DefaultCategoryForNodes)
                    {
                        ContainingType = type,
                        IsBoundToType = true,
                        ImplementationOf = platformTypes.Disposable.OperationDefinitions[0]
                    };
                    Pooled.Add(operations, destroy);
                }

                return operations;
            }

            /// <summary>
            /// Writes element, naming and custom attributes and the annotation before a public
            /// interface declaration whose base types and constraints come from the name generator.
            /// The body holds only type-bound operations, each as a method signature ending in a
            /// semicolon.
            /// </summary>
            public void EmitInterfaceType(IConcreteTypeSymbol type)
            {
                nameGenerator.AppendElementAttribute(builder, type);
                nameGenerator.AppendNamingAttributes(builder, type);
                nameGenerator.AppendCustomAttributes(builder, type);
                SyntaxFactoryUtils.AppendAnnotation(builder, type);
                SyntaxFactoryUtils.AppendInterfaceDeclaration(builder, type.MetadataName,
                    typeParameters: type.Parameters.Select(p => p.MetadataName),
                    accessibility: Accessibility.Public,
                    baseTypes: nameGenerator.GetInterfaces(type).Select(i => HandleType(i)!),
                    constraintClauses: nameGenerator.GetTypeConstraints(type.Parameters));

                using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                {
                    foreach (var operation in type.OperationDefinitions)
                    {
                        if (operation.IsBoundToType)
                        {
                            nameGenerator.AppendMethodDeclaration(builder, operation, operation.MetadataName, modifiers: default);
                            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                        }
                    }
                }
            }

            public void EmitImplementedInterfaces(IConcreteTypeSymbol type, PatchState state, List<IOperationDefinitionSymbol> operations, bool emitWithIndirection, bool appendPatchState = true)
            {
                // Expand walks the interface hierarchy transitively, so inherited interfaces are
                // reached too; Distinct removes interfaces reached along several paths, and
                // IVLObject and unused interfaces are skipped.
                var interfaces = nameGenerator.GetInterfaces(type).Expand(i => i.Interfaces);
                foreach (var i in interfaces.Where(i => !i.Equals(platformTypes.IVLObject) && !i.IsUnused).Distinct())
                {
                    EmitInterfaceNodePropertyDefinitions(type, state, i, operations, emitWithIndirection);
                }

                // patch state (EmitClass and EmitExportType write it themselves)
                if (appendPatchState)
                    AppendPatchState(type.MetadataName, state, TargetTypeKind.Class, isStatic: true, emitWithIndirection);
            }
        }
        
    }
}
