using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using ITypeSymbol = VL.Lang.Symbols.ITypeSymbol;

namespace VL.Lang.Platforms.Roslyn
{
    // The state that the split partials of the code emitter share (written from their callers in
    // TargetCompilation.SourceBaking, .InitializerAndInterfaces, .EmitTypes, .Declarations,
    // .PatchBodies and TargetCompilation_Code.cs).
    partial class TargetCompilation
    {
        /// <summary>
        /// The generated C# source that holds the definition (read back from the emitted assemblies,
        /// which embed their sources); null when this compilation emitted none for it.
        /// </summary>
        public string EmitSource(VL.Model.Node definition)
        {
            foreach (var projectCompilation in Compilations.Values)
            {
                if (projectCompilation.Entry is null)
                    continue;

                foreach (var (sourceText, annotations) in projectCompilation.Entry.GetSourcesAndAnnotations())
                {
                    if (annotations.Any(a => a.Value == definition.SerializedId))
                        return sourceText;
                }
            }
            return null;
        }

        partial class SourceBakeContext
        {
        /// <summary>
        /// One document of a source bake (BakeSourceAndAddImports).
        /// </summary>
        private sealed class DocumentSourceState
        {
            public SourceBakeContext context;
            public DocumentBuildRequest buildRequest;
            public DocSymbols documentSymbol;
            public IPlatformTypes platformTypes;
            public ImmutableArray<DefinitionBuildRequest> documentDefinitions;
            public DocumentNameSyntaxGenerator documentNameGenerator;

            /// <summary>
            /// Emits the document's definitions (types, ad-hoc operations, adaptive leaves) into the builder.
            /// </summary>
            public void BakeDocumentDefinitions(IndentingStringBuilder builder)
            {
                context.EmitBoundOperations(builder, documentDefinitions, documentNameGenerator, documentSymbol, buildRequest, platformTypes);
            }
        }
        }

        /// <summary>
        /// Where the project initializer class is written to (SourceBakeContext.BakeProjectInitializer).
        /// </summary>
        private struct InitializerSourceState
        {
            public IndentingStringBuilder builder;
            public DocSymbols documentSymbol;
            public IPlatformTypes platformTypes;
        }

        private struct ProjectInitializerData
        {
            public ThreadNameSyntaxGenerator nameGenerator;
        }

        /// <summary>
        /// The class whose program is being emitted (CodeGenerator.AppendProgramPatch).
        /// </summary>
        private struct AddedClass
        {
            public IConcreteTypeSymbol Type;
            public PatchState State;
            public bool TracingEnabled;
            public bool IsOverride;
        }

        /// <summary>
        /// The operation whose method body is being emitted (CodeGenerator.AppendProgramOperation).
        /// </summary>
        private struct BoundOperation
        {
            public IOperationDefinitionSymbol Operation;
            public IPatchSymbol Patch;
            public bool CreateSubContexts;
            public string ReturnType;
            public Dictionary<INamedSymbol, string> BoundExpressions;
            public WitnessParameter Witness;
        }

        partial class CodeGenerator
        {
            public SourceBakeContext bakeContext;
            public DocSymbols documentSymbol;

            Platform platform => bakeContext.platform;
            VLObjectFlavour vlObjectFlavour => bakeContext.vlObjectFlavour;
            CompilationOptions options => bakeContext.options;
            PreCompilation compilation => bakeContext.compilation;

            /// <summary>
            /// The argument passed for a parameter the caller has no value for: the type's default.
            /// </summary>
            string GetFormalArgument(ITypeSymbol type, IndentingStringBuilder builder) => nameGenerator.GetDefaultExpression(type, witness: null, builder).Expression;

            /// <summary>
            /// A node that computes data (an atomic node, not a region around sub patches).
            /// </summary>
            static bool IsDataflowNode(INodeSymbol node) => node.IsAtomic;

            /// <summary>
            /// The state of the patch in a class the instances live in: a field per static slot (isStatic)
            /// or per instance slot and the copy constructor (the callers write the constructors from nothing and
            /// from node context and identity before it: AppendPublicAbstractVLObjectBindingPatch, AppendProgramConstructor).
            /// </summary>
            void AppendPatchState(string typeName, PatchState state, TargetTypeKind targetTypeKind, bool isStatic, bool emitWithIndirection)
            {
                foreach (var slot in state.Slots.Values)
                {
                    if (slot.IsStatic == isStatic)
                        slot.AppendAsFieldDeclaration(builder);
                }

                AppendConstructorBody(typeName, state, targetTypeKind, isVLObject: true, emitWithIndirection);
            }
        }
    }
}
