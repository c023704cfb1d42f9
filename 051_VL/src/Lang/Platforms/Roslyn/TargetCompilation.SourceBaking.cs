/*
 * Turns VL document symbols into C# source text for a Roslyn compilation: one annotated source per
 * document to build, plus one project-wide initializer source. SourceBakeContext carries the state
 * shared by every bake of one project, and each bake writes its body into one pooled builder and
 * then copies it into a second builder placed after a header of annotation, aliases and usings.
 * BakeInitializerSource walks the project's documents, definitions and references and emits
 * assembly attributes that describe them. It then calls BakeProjectInitializer, which through
 * BakeInitializerMembers writes the sealed initializer class that those attributes point to.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.CodeAnalysis.Editing;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    partial class TargetCompilation : ITargetCompilation
    {
        private sealed partial class SourceBakeContext
        {
            /// <summary>
            /// Indexed by BakeDocumentSource; entry i produces the source stored at sources[i + 1].
            /// </summary>
            public ImmutableArray<DocumentBuildRequest> documentsToBuild;
            /// <summary>
            /// Output slots shared across bakes; it must hold at least documentsToBuild.Length + 1
            /// entries, because BakeDocumentSource writes one slot past its index and never touches
            /// slot 0.
            /// </summary>
            public List<AnnotatedText> sources;
            /// <summary>
            /// Gives per-document generators; BakeInitializerSource takes its own generator as a
            /// parameter, which shadows this field inside that method.
            /// </summary>
            public ProjectNameSyntaxGenerator projectNameGenerator;
            /// <summary>
            /// Only its IsExport result is used, as the flag passed whenever a document generator
            /// is requested.
            /// </summary>
            public VLObjectFlavour vlObjectFlavour;
            public CancellationToken token;
            public Platform platform;
            public CompilationOptions options;
            public PreCompilation compilation;
            /// <summary>
            /// When null, BakeInitializerSource emits no SourcesAttribute, so the file-name and
            /// file-id arrays are left out of the initializer.
            /// </summary>
            public string? hash;
            public IProjectSymbol project;
            /// <summary>
            /// Supplies the initializer type and the DocumentsToBuild list that drives the
            /// OperationsAttribute pass.
            /// </summary>
            public ProjectBuildRequest projectBuildRequest;

            /// <summary>
            /// Bakes the document at index i into sources[i + 1]; calls for different indices write
            /// different slots, so they never overwrite each other's results.
            /// </summary>
            internal void BakeDocumentSource(int i)
            {
                var stopWatch = Stopwatch.StartNew();
                var buildRequest = documentsToBuild[i];
                sources[i + 1] = BakeSourceAndAddImports(buildRequest);
            }

            /// <summary>
            /// Produces the complete source for one document build request: definitions first, then
            /// an optional witness and adaptive node lookup, all wrapped with the document's header
            /// lines.
            /// </summary>
            internal AnnotatedText BakeSourceAndAddImports(DocumentBuildRequest buildRequest)
            {
                var documentSymbol = buildRequest.Document;
                var platformTypes = documentSymbol.PlatformTypes;
                var documentDefinitions = buildRequest.BuildRequests;
                // One generator per document, created with the export flag; the same generator
                // later supplies the aliases and usings that go into this document's header.
                var documentNameGenerator = projectNameGenerator.GetGenerator(documentSymbol, vlObjectFlavour.IsExport());

                // Bundles the inputs for baking the definitions; context points back to this
                // object so the document baking can reach the shared project state.
                var document = new DocumentSourceState
                {
                    context = this,
                    buildRequest = buildRequest,
                    documentSymbol = documentSymbol,
                    platformTypes = platformTypes,
                    documentDefinitions = documentDefinitions,
                    documentNameGenerator = documentNameGenerator,
                };

                // The pooled builder goes back to its pool when the method exits, so its contents
                // must be copied into projectBuilder and turned into source text before the
                // return.
                using var builderArray = IndentingStringBuilderPool.RentLarge();
                var builder = builderArray.Value;

                document.BakeDocumentDefinitions(builder);

                // The namespace is opened only when at least one of the two extras is requested,
                // so a document without them gets no empty namespace block.
                if (buildRequest.EmitWitness || buildRequest.EmitAdaptiveNodeLookup)
                {
                    // Add the witness declaration and adaptive lookup class
                    using (var nameGenerator = documentNameGenerator.GetGenerator())
                    using (var namespaceBlock = SyntaxFactoryUtils.BeginNamespaceDeclaration(
                        builder,
                        nameGenerator.GetNamespaceSyntax(documentSymbol.MetadataCategory)))
                    {
                        // The witness declaration is built from the document's adaptive pairs; the
                        // assertion below checks they are present, but only in debug builds.
                        if (buildRequest.EmitWitness)
                        {
                            Debug.Assert(documentSymbol.AdaptivePairs != null);
                            nameGenerator.AppendWitnessDeclaration(builder, documentSymbol.AdaptivePairs);
                        }

                        if (buildRequest.EmitAdaptiveNodeLookup)
                        {
                            // The null-forgiving operator relies on AdaptiveNodeLookup being set
                            // whenever EmitAdaptiveNodeLookup is true; this method does not check
                            // it.
                            nameGenerator.AppendAdaptiveNodeLookupClass(builder, documentSymbol.AdaptiveNodeLookup!);
                        }
                    }
                }

                // The body is baked first into a separate builder, and only afterwards are aliases
                // and usings read from the generator, so this second builder can place them above
                // the body text.
                using var projectBuilderArray = IndentingStringBuilderPool.RentLarge();
                var projectBuilder = projectBuilderArray.Value;

                // Handle imports for the document
                projectBuilder.AppendAnnotation(documentSymbol);

                foreach (var line in documentNameGenerator.Aliases())
                    projectBuilder.AppendLine(line, false);

                foreach (var use in documentNameGenerator.GetUsings())
                    projectBuilder.AppendLine(use, false);

                // append core content
                projectBuilder.AppendContent(builder, false);

                // The file name combines the document path and the batch, e.g. a document at
                // Proj/Foo.vl with batch 2 becomes Proj/Foo.vl.2.cs, which keeps multiple batches
                // of one document apart.
                return new(projectBuilder.ToSourceText(), $"{buildRequest.Document.FilePath}.{buildRequest.Batch}.cs", projectBuilder.GetAnnotations());
            }

            /// <summary>
            /// Builds the project's initializer source: assembly attributes listing version,
            /// sources, external references, imported definitions, operation categories and
            /// adaptive types, followed by the initializer class itself.
            /// </summary>
            internal AnnotatedText BakeInitializerSource(ProjectNameSyntaxGenerator projectNameGenerator)
            {
                using var builderArray = IndentingStringBuilderPool.RentLarge();
                var builder = builderArray.Value;

                // extra attributes to post
                using var attribs = Pooled.GetList<string>();
                // The project document is used as the anchor document for the generator, the
                // namespace and the output file name.
                var documentSymbol = projectNameGenerator.Project.ProjectDocument;
                var platformTypes = documentSymbol.PlatformTypes;
                var documentNameGenerator = projectNameGenerator.GetGenerator(documentSymbol, vlObjectFlavour.IsExport());
                // Every attribute and the initializer class are produced while this generator is
                // alive; it is disposed at the end of the block, before the header is assembled.
                using (var nameGenerator = documentNameGenerator.GetGenerator())
                {
                    // Add a version number
                    {
                        // A fixed compiler version literal is written into a
                        // CompilerVersionAttribute so the compiled assembly records which compiler
                        // produced it.
                        var arg = SyntaxFactoryUtils.AttributeArgument("2025.7.0");
                        var a = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.CompilerVersionAttribute), new[] { SyntaxFactoryUtils.LiteralExpression(arg) }, "assembly");
                        attribs.Add(a);
                    }

                    // Add the source file names in an ordered manner, needed for serialization between assemblies
                    if (hash is not null)
                    {
                        // File paths are stored relative to the project document's directory, e.g.
                        // a project at /a/Proj.vl and a document at /a/sub/X.vl give a path like
                        // sub/X.vl.
                        var basePath = Path.GetDirectoryName(project.ProjectDocument.FilePath);

                        var arg = SyntaxFactoryUtils.AttributeArgument(
                            // Effectively functions as an ID, used to verify down-level serializers
                            SyntaxFactoryUtils.LiteralExpression(hash));

                        // Both arrays are built by enumerating project.Documents in the same
                        // order, so position k in the path array and position k in the id array
                        // describe the same document.
                        var arg2 = SyntaxFactoryUtils.AttributeArgument(
                            // Give each file a physical index so the other side can work with indices
                            SyntaxFactoryUtils.ImplicitArrayCreationExpression(
                                project
                                    .Documents
                                    .Select(d => SyntaxFactoryUtils.LiteralExpression(PathUtils.GetRelativePath(basePath!, d.FilePath)))
                            ));

                        var arg3 = SyntaxFactoryUtils.AttributeArgument(
                            // Gives us a GUID per file, used to project diagnostics coming out of Roslyn to the right files
                            SyntaxFactoryUtils.ImplicitArrayCreationExpression(
                                project
                                    .Documents
                                    .Select(d => SyntaxFactoryUtils.LiteralExpression(d.UniqueId.ElementId))
                            ));

                        var a = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.SourcesAttribute), new[] { arg, arg2, arg3 }, "assembly");
                        attribs.Add(a);
                    }

                    // Add the assembly references in an ordered manner, needed for serialization between assemblies
                    {
                        // Explore the import tree in a breadth first manner
                        var queue = new Queue<SymbolSourceReference>();
                        foreach (var reference in project.ProjectDocument.References)
                            queue.Enqueue(reference);

                        var discovered = new List<SymbolSourceReference>();
                        // Visited set: a reference already seen is not expanded or recorded again,
                        // which also stops cycles between documents that reference each other.
                        var moveDict = new HashSet<SymbolSourceReference>();
                        while (queue.Count > 0)
                        {
                            var reference = queue.Dequeue();
                            if (moveDict.Add(reference))
                            {
                                var referencedSymbolSource = reference.ReferencedSymbolSource;
                                // References whose source kind is None or FSharp are dropped and
                                // neither expanded nor emitted.
                                if (referencedSymbolSource.Kind != SymbolSourceKind.None && referencedSymbolSource.Kind != SymbolSourceKind.FSharp)
                                {
                                    // Find referenced project
                                    if (referencedSymbolSource is DocSymbols document && project.Documents.Contains(document))
                                    {
                                        // A forward reference passes its children on unchanged; a
                                        // non-forward one re-enqueues them with IsForward set to
                                        // false, so once a step in the chain is not forwarding,
                                        // every reference reached through it is not forwarding
                                        // either.
                                        if (reference.IsForward)
                                        {
                                            foreach (var importedDocumentReference in document.References)
                                                queue.Enqueue(importedDocumentReference);
                                        }
                                        else
                                        {
                                            foreach (var importedDocumentReference in document.References)
                                                queue.Enqueue(importedDocumentReference with { IsForward = false });
                                        }
                                    }
                                    else
                                    {
                                        // References to sources outside the project become
                                        // candidates for SymbolSourceReferenceAttribute.
                                        discovered.Add(reference);
                                    }
                                }
                            }
                        }

                        // Dedupes by referenced source so each external source gets exactly one
                        // attribute even when several references lead to it.
                        var knownReferences = new HashSet<ISymbolSource>();
                        // Emit importer attributes so that VL knows from which assemblies to import the VL documents
                        foreach (var reference in discovered.OrderByDescending(r => r.Level))
                        {
                            var referencedSymbolSource = reference.ReferencedSymbolSource;

                            // Emit only one attribute per referenced assembly
                            if (!knownReferences.Add(referencedSymbolSource))
                                continue;

                            // Each attribute records the source identifier, its kind, and the
                            // forward and friend flags of the chosen reference.
                            var a = nameGenerator.GetAttribute(
                                typeof(VL.Core.CompilerServices.SymbolSourceReferenceAttribute),
                                new[]
                                {
                                    SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(referencedSymbolSource.Identifier)),
                                    SyntaxFactoryUtils.AttributeArgument(nameGenerator.GetEnumExpression(referencedSymbolSource.Kind, false)),
                                    SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(reference.IsForward)),
                                    SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(reference.IsFriend))
                                },
                                "assembly");
                            attribs.Add(a);
                        }
                    }

                    // Point to the assembly initializer
                    attribs.Add(BakeAssemblyInitializerDeclaration(nameGenerator));

                    // Emits one import attribute per usable definition across all project
                    // documents, not only the documents being built in this run.
                    foreach (var doc in project.Documents)
                    {
                        // For each definition in the document symbol add an attribute describing it
                        var documentSmell = project.ProjectDocument.DocumentsOnlyScope.IsVisibleFromOutside(doc) ? SymbolSmell.None : SymbolSmell.IsLocal;
                        foreach (var import in doc.Definitions)
                        {
                            // Skip unused symbols
                            if (import.IsUnused)
                                continue;

                            var nameExpr = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(import.Name.ToString()));
                            var categoryExpr = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(import.ParentCategory.Category.ToString()));

                            var smellExpr = SyntaxFactoryUtils.AttributeArgument(nameGenerator.GetEnumExpression(import.Smell | documentSmell, true));

                            string attribute;

                            // Concrete types become a TypeImportAttribute whose arguments are, in
                            // order: document id, element id, name, category, smell, structure,
                            // type, support type, immutability and patched flag.
                            if (import is IConcreteTypeSymbol typeDefinition)
                            {
                                using var typeArgsArray = Pooled.GetList<string>();
                                var typeArgs = typeArgsArray.Value;

                                // Type definition and version
                                {
                                    typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeDefinition.UniqueId.DocumentId)));
                                    typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeDefinition.UniqueId.ElementId)));

                                    typeArgs.Add(nameExpr);
                                    typeArgs.Add(categoryExpr);
                                    typeArgs.Add(smellExpr);
                                }

                                // Concrete types always use KnownTypeStructure.None here, while
                                // type forwards below pass their own structure.
                                typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(nameGenerator.GetEnumExpression(KnownTypeStructure.None, false)));

                                IConcreteTypeSymbol instantiationType = typeDefinition;
                                // Array definitions are emitted as their instance over the
                                // platform object type rather than as the definition itself.
                                if (typeDefinition.IsArray())
                                {
                                    instantiationType = typeDefinition.CreateInstance(platformTypes.Object);
                                }

                                var typeExpr = SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.TypeOfExpression(
                                        nameGenerator.GetTypeExpression(instantiationType)));
                                typeArgs.Add(typeExpr);

                                // When no support type exists, a null literal fills its position
                                // so the later arguments keep their places.
                                var hasSupportExpr = TryGetSupportTypeExpr(nameGenerator, typeDefinition, out var supportTypeSyntax);
                                var supportTypeExpr = hasSupportExpr
                                    ? SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.TypeOfExpression(supportTypeSyntax))
                                    : SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.NullLiteralExpression());
                                typeArgs.Add(supportTypeExpr);

                                var immutableExpr = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeDefinition.IsImmutableDefinition));
                                typeArgs.Add(immutableExpr);

                                var isPatchedArg = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeDefinition.IsPatched));
                                typeArgs.Add(isPatchedArg);

                                attribute = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.TypeImportAttribute), typeArgs, "assembly");
                            }
                            else if (import is IProcessDefinitionSymbol nodeDefinition)
                            {
                                // Skip placeholder symbols
                                var containingType = nodeDefinition.ContainingType;
                                // A process whose containing type is a dummy gets no
                                // ProcessAttribute.
                                if (containingType.IsDummy())
                                    continue;

                                var processDefinition = nodeDefinition.Element as IProcessDefinition;

                                // Type
                                var typeExpr = SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.TypeOfExpression(
                                        nameGenerator.GetTypeExpression(containingType)));

                                // operations list
                                using var operationsArray = Pooled.GetList<string>();
                                var operations = operationsArray.Value;
                                {
                                    operations.Add(nameExpr);
                                    operations.Add(categoryExpr);

                                    // definition smell
                                    operations.Add(smellExpr);
                                    // The process attribute arguments are: name, category, smell,
                                    // containing type, state-out flag, all operation names, and
                                    // default-fragment operation names.
                                    operations.Add(typeExpr);

                                    operations.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(processDefinition.HasStateOut)));

                                    // Operation names are written as a collection literal, e.g.
                                    // operations Create and Update give ["Create", "Update"] with
                                    // each name quoted by LiteralExpression.
                                    var operationNamesExpression = $"[{string.Join(", ", nodeDefinition.Operations.Select(o => SyntaxFactoryUtils.LiteralExpression((string)o.Name)))}]";
                                    operations.Add(operationNamesExpression);

                                    // Same literal form, limited to operations flagged as default
                                    // fragments; it is [] when none are.
                                    var fragmentNamesExpression = $"[{string.Join(", ", nodeDefinition.Operations.Where(o => o.IsDefaultFragment).Select(o => SyntaxFactoryUtils.LiteralExpression((string)o.Name)))}]";
                                    operations.Add(fragmentNamesExpression);
                                }
                                attribute = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.ProcessAttribute), operations, "assembly");
                            }
                            else if (import is PatchedTypeForwardSymbol typeForward)
                            {
                                // Forwards to a dummy type are skipped; otherwise the arguments
                                // follow the concrete-type layout with the forward's own values.
                                if (typeForward.OriginalType.IsNotDummy())
                                {
                                    using var typeArgsArray = Pooled.GetList<string>();
                                    var typeArgs = typeArgsArray.Value;

                                    // Type definition and version
                                    {
                                        typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeForward.UniqueId.DocumentId)));
                                        typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeForward.UniqueId.ElementId)));

                                        typeArgs.Add(nameExpr);
                                        typeArgs.Add(categoryExpr);
                                        typeArgs.Add(smellExpr);
                                    }

                                    // Import kind
                                    typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(nameGenerator.GetEnumExpression(typeForward.KnownTypeStructure, false)));

                                    IConcreteTypeSymbol typeToUse = typeForward.OriginalType;
                                    if (typeToUse.IsArray())
                                    {
                                        typeToUse = typeToUse.CreateInstance(platformTypes.Object);
                                    }

                                    // Type
                                    var typeExpr = SyntaxFactoryUtils.AttributeArgument(
                                        SyntaxFactoryUtils.TypeOfExpression(
                                            nameGenerator.GetTypeExpression(typeToUse)));
                                    typeArgs.Add(typeExpr);

                                    var hasSupportExpr = TryGetSupportTypeExpr(nameGenerator, typeForward, out var supportTypeSyntax);
                                    var supportTypeExpr = hasSupportExpr
                                        ? SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.TypeOfExpression(supportTypeSyntax))
                                        : SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.NullLiteralExpression());
                                    typeArgs.Add(supportTypeExpr);

                                    // Is Immutable
                                    var immutableExpr = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeForward.IsImmutable));
                                    typeArgs.Add(immutableExpr);

                                    // Forward all nodes
                                    var forwardExpr = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(typeForward.ForwardAllNodes));
                                    // The forward-all-nodes flag takes the position the patched
                                    // flag has for concrete types.
                                    typeArgs.Add(forwardExpr);

                                    // Operations to hide
                                    foreach (var hiddenOperation in typeForward.GetOperationsToHide(nameGenerator.Compilation))
                                        typeArgs.Add(SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.LiteralExpression(hiddenOperation)));

                                    attribute = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.TypeImportAttribute), typeArgs, "assembly");
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Definitions of any other kind produce no attribute.
                                continue;
                            }

                            attribs.Add(attribute);
                        }
                    }

                    // Tracks which parent categories already have an OperationsAttribute for the
                    // current document.
                    var categorizableCategories = new HashSet<CategoryAndSmell>();

                    // Only the documents in this build request are scanned for ad hoc classes,
                    // unlike the definition pass above, which covers every project document.
                    foreach (var ctx in projectBuildRequest.DocumentsToBuild)
                    {
                        // Same visibility rule as for definitions: hidden documents add IsLocal to
                        // each category's smell.
                        var globalSmell = project.ProjectDocument.DocumentsOnlyScope.IsVisibleFromOutside(ctx.Document) ? SymbolSmell.None : SymbolSmell.IsLocal;

                        // Cleared per document, so the same category can get one attribute in each
                        // document that uses it.
                        categorizableCategories.Clear();
                        foreach (var op in ctx.AdHocClasses)
                        {
                            // Only the first ad hoc class in each category supplies the type, e.g.
                            // three classes where two share category A yield two attributes, and
                            // A's comes from the first of its two.
                            if (categorizableCategories.Add(op.ParentCategory))
                            {
                                var typeExpr = SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.TypeOfExpression(
                                        nameGenerator.GetTypeExpression(op)));

                                var categoryExpr = SyntaxFactoryUtils.AttributeArgument(
                                    SyntaxFactoryUtils.LiteralExpression(op.ParentCategory.Category.ToString()));

                                var smellExpr = SyntaxFactoryUtils.AttributeArgument(nameGenerator.GetEnumExpression(op.ParentCategory.Smell | globalSmell, true));

                                using var operationsArray = Pooled.GetList<string>();
                                {
                                    var operations = operationsArray.Value;
                                    operations.Add(categoryExpr);
                                    operations.Add(smellExpr);
                                    operations.Add(typeExpr);

                                    var attribOperations = nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.OperationsAttribute), operations, "assembly");
                                    attribs.Add(attribOperations);
                                }
                            }
                        }
                    }

                    // Add import attributes for all nodes on the adaptive pairs
                    foreach (var doc in project.Documents)
                    {
                        {
                            var import = nameGenerator.GetAttribute(
                                typeof(VL.AppServices.CompilerServices.AdaptiveImplementationsAttribute),
                                new[]
                                {
                                    SyntaxFactoryUtils.AttributeArgument(
                                        SyntaxFactoryUtils.TypeOfExpression(nameGenerator.GetTypeExpression(doc.AdaptivePairs.TargetType)))
                                },
                                "assembly");

                            attribs.Add(import);
                        }

                        {
                            var adaptiveNodeLookup = doc.AdaptiveNodeLookup;
                            if (adaptiveNodeLookup is not null)
                            {
                                var import = nameGenerator.GetAttribute(
                                    typeof(VL.AppServices.CompilerServices.AdaptiveNodeLookupAttribute),
                                    new[]
                                    {
                                        SyntaxFactoryUtils.AttributeArgument(
                                            SyntaxFactoryUtils.TypeOfExpression(nameGenerator.GetTypeExpression(adaptiveNodeLookup.TargetType)))
                                    },
                                    "assembly");

                                attribs.Add(import);
                            }
                        }
                    }

                    // Add assembly initializer class
                    {
                        // The initializer class is written into the builder that, up to here,
                        // holds nothing, so the body of this source is that class alone.
                        var state = new InitializerSourceState
                        {
                            builder = builder,
                            documentSymbol = documentSymbol,
                            platformTypes = platformTypes,
                        };
                        // Passed by ref so the state struct is shared with the nested baking calls
                        // instead of copied.
                        BakeProjectInitializer(nameGenerator, ref state);
                    }
                }

                // Handle imports for the document
                using var projectBuilderArray = IndentingStringBuilderPool.RentLarge();
                var projectBuilder = projectBuilderArray.Value;

                projectBuilder.AppendAnnotation(documentSymbol);

                foreach (var line in documentNameGenerator.Aliases())
                    projectBuilder.AppendLine(line, false);

                foreach (var use in documentNameGenerator.GetUsings())
                    projectBuilder.AppendLine(use, false);

                foreach (var line in attribs.Value)
                {
                    projectBuilder.AppendLine(line, false);
                }

                // append extra section
                projectBuilder.AppendContent(builder, false);

                // The name appends __Initializer__.cs to the project document path, e.g.
                // /a/Proj.vl becomes /a/Proj.vl__Initializer__.cs.
                return new(projectBuilder.ToSourceText(), $"{documentSymbol.Document.FilePath}__Initializer__.cs", projectBuilder.GetAnnotations());
            }

            /// <summary>
            /// Returns the AssemblyInitializerAttribute line that points to the project's
            /// initializer type via typeof.
            /// </summary>
            internal string BakeAssemblyInitializerDeclaration(ThreadNameSyntaxGenerator nameGenerator)
            {
                var initType = projectBuildRequest.Project.Initializer;
                var arg = SyntaxFactoryUtils.AttributeArgument(SyntaxFactoryUtils.TypeOfExpression(nameGenerator.GetTypeExpression(initType)));
                return nameGenerator.GetAttribute(typeof(VL.Core.CompilerServices.AssemblyInitializerAttribute), new[] { arg }, "assembly");
            }

            /// <summary>
            /// Bakes the assembly initializer class
            /// </summary>
            internal void BakeProjectInitializer(ThreadNameSyntaxGenerator nameGenerator, ref InitializerSourceState state)
            {
                // Carries the generator through the member-baking calls by ref.
                var data = new ProjectInitializerData { nameGenerator = nameGenerator };

                // Append the Initializer class
                var initType = projectBuildRequest.Project.Initializer;
                // The base class is PatchedAssemblyInitializer closed over the initializer type
                // itself, so the generated class names itself as its base type's type argument.
                var baseType = ((IConcreteTypeSymbol)state.platformTypes.GetTypeSymbol(typeof(VL.Core.CompilerServices.PatchedAssemblyInitializer<>))).CreateInstance(initType);

                using (var _ = SyntaxFactoryUtils.BeginNamespaceDeclaration(
                    state.builder,
                    data.nameGenerator.GetNamespaceSyntax(state.documentSymbol.MetadataCategory)))
                {
                    // The class is public and sealed and is named by the initializer's metadata
                    // name, so the typeof in AssemblyInitializerAttribute resolves to it.
                    state.builder.AppendClassDeclaration(
                        initType.MetadataName,
                        accessibility: Microsoft.CodeAnalysis.Accessibility.Public,
                        modifiers: DeclarationModifiers.Sealed,
                        baseTypes: [data.nameGenerator.GetTypeExpression(baseType)]);

                    // The class body stays open until this scope ends, so every member that
                    // BakeInitializerMembers writes lands inside the class.
                    using var __ = SyntaxFactoryUtils.BeginCodeBlock(state.builder);

                    BakeInitializerMembers(ref state, ref data);
                }
            }

            /// <summary>
            /// Writes the overrides CollectDependencies and Configure every time, and GetStartups
            /// only when startup patches exist; each method body closes when its using block ends.
            /// </summary>
            internal void BakeInitializerMembers(ref InitializerSourceState state, ref ProjectInitializerData data)
            {
                // Now add a method to collect all dependent type exprs
                {
                    state.builder.AppendMethodDeclaration(
                        name: "CollectDependencies",
                        parameters: [SyntaxFactoryUtils.Parameter(
                            "collector",
                            data.nameGenerator.GetTypeExpression(typeof(VL.Core.CompilerServices.DependencyCollector)))],
                        accessibility: Microsoft.CodeAnalysis.Accessibility.Public,
                        modifiers: DeclarationModifiers.Override | DeclarationModifiers.Sealed);

                    using var collectBlock = SyntaxFactoryUtils.BeginCodeBlock(state.builder);

                    // The collector parameter name has to match the name declared above, since the
                    // generated body refers to it.
                    CollectDependencies(state.builder, data.nameGenerator);
                }

                // Add a configure method to initalize all non-static processes
                {
                    state.builder.AppendMethodDeclaration(
                        name: "Configure",
                        parameters: [SyntaxFactoryUtils.Parameter(
                            "appHost",
                            data.nameGenerator.GetTypeExpression(typeof(VL.Core.AppHost)))],
                        accessibility: Microsoft.CodeAnalysis.Accessibility.Public,
                        modifiers: DeclarationModifiers.Override | DeclarationModifiers.Sealed);

                    // The appHost parameter declared above is what the generated Configure body
                    // works with.
                    using var configureBlock = SyntaxFactoryUtils.BeginCodeBlock(state.builder);

                    // Now do the actual work once for each document
                    Configure(state.builder, data.nameGenerator);
                }

                // When this yields nothing, no GetStartups override is written and the base class
                // implementation is left in place.
                var visibleAndUsedStartup = GetStartupPatches();

                // Add a method to initialize all the global startups
                if (visibleAndUsedStartup.Any())
                {
                    state.builder.AppendMethodDeclaration(
                        name: "GetStartups",
                        parameters: null,
                        returnType: data.nameGenerator.GetTypeExpression(typeof(IEnumerable<VL.Core.IStartup>)),
                        accessibility: Microsoft.CodeAnalysis.Accessibility.Protected,
                        modifiers: DeclarationModifiers.Override | DeclarationModifiers.Sealed);

                    using var startupsBlock = SyntaxFactoryUtils.BeginCodeBlock(state.builder);

                    // The startup list found above is passed in, so the generated method covers
                    // the same patches that the check just tested.
                    GenerateStartupInvocation(visibleAndUsedStartup, ref state.builder, ref data.nameGenerator);
                }
            }
        }
    }
}
