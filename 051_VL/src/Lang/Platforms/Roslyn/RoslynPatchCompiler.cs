/*
 * Defines two value-type keys and a patch compiler whose services come from delegates set after
 * construction. SymbolSourceDescription pairs a document with a symbol source and compares both by
 * reference identity. QualifiedNameKey adds a category to that description and compares both
 * parts. RoslynPatchCompiler keeps the syntax generators and shared lookup dictionaries passed to
 * its constructor. Most of its methods forward straight to the matching delegate field, so each
 * delegate must be assigned before its method is called.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Editing;
using System;
using System.Collections.Generic;
using VL.Lang.Symbols;
using SyntaxNode = Microsoft.CodeAnalysis.SyntaxNode;

#nullable enable

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Two keys are equal only when their descriptions match by reference and their categories
    /// compare equal with ==; the hash XORs both parts, so keys that are equal also hash equal.
    /// </summary>
    readonly struct QualifiedNameKey : IEquatable<QualifiedNameKey>
    {
        public readonly SymbolSourceDescription Desc;
        public readonly CategoryAndSmell Cat;

        public QualifiedNameKey(in SymbolSourceDescription desc, CategoryAndSmell cat)
        {
            Desc = desc;
            Cat = cat;
        }

        public bool Equals(QualifiedNameKey other) => this == other;

        public override bool Equals(object? obj) => obj is QualifiedNameKey key && Equals(key);

        public override int GetHashCode() => Desc.GetHashCode() ^ Cat.GetHashCode();

        public static bool operator ==(QualifiedNameKey a, QualifiedNameKey b)
        {
            return a.Desc == b.Desc && a.Cat == b.Cat;
        }

        public static bool operator !=(QualifiedNameKey a, QualifiedNameKey b) => !(a == b);
    }

    /// <summary>
    /// A description with a null Document stands for an assembly source (see IsAssembly).
    /// </summary>
    readonly struct SymbolSourceDescription : IEquatable<SymbolSourceDescription>
    {
        public readonly DocSymbols? Document;
        public readonly ISymbolSource? SymbolSource;

        public SymbolSourceDescription(DocSymbols? document, ISymbolSource? symbolSource)
        {
            Document = document;
            SymbolSource = symbolSource;
        }

        public bool IsAssembly => Document is null;

        public bool Equals(SymbolSourceDescription other) => this == other;

        public override bool Equals(object? obj) => obj is SymbolSourceDescription ss && Equals(ss);

        /// <summary>
        /// A null part adds 0 to the hash, so a description whose two fields are both null hashes
        /// to 0 and equals every other such description.
        /// </summary>
        public override int GetHashCode() => (Document?.GetHashCode() ?? 0) ^ (SymbolSource?.GetHashCode() ?? 0);

        public static bool operator ==(SymbolSourceDescription a, SymbolSourceDescription b)
        {
            // ReferenceEquals is used instead of Equals, so two distinct document objects give
            // different descriptions even if they would compare equal by value.
            return ReferenceEquals(a.Document, b.Document) && ReferenceEquals(a.SymbolSource, b.SymbolSource);
        }

        public static bool operator !=(SymbolSourceDescription a, SymbolSourceDescription b) => !(a == b);
    }

    class RoslynPatchCompiler : IRoslynPatchCompiler
    {
        /// <summary>
        /// In this class the compilation is read only for Options.CollectValuesOnStack.
        /// </summary>
        private readonly TargetCompilation Compilation;

        /// <summary>
        /// These delegates start out null, and the forwarding methods call them through the
        /// null-forgiving operator. Calling a method whose delegate is still unset raises a
        /// NullReferenceException.
        /// </summary>
        public Action<List<SyntaxNode>, IPatchSymbol, SyntaxNode>? CompileFunc;
        public Func<ICompileTimeValueSymbol, SyntaxNode?>? ConstantFunc;
        public Func<ITypeSymbol, SyntaxNode?>? GetDefaultFunc;
        public Func<IDataHubSymbol, string>? GenerateLocalNameFunc;
        public Func<string, string>? GenerateUniqueLocalNameFunc;
        public Func<Type, SyntaxNode?>? GetTypeExpressionFromClrFunc;
        public Func<ITypeSymbol, SyntaxNode?>? GetTypeExpressionFunc;
        public Func<IOperationDefinitionSymbol, SyntaxNode>? GetMemberAccessExpressionFunc;

        /// <summary>
        /// The dictionaries are stored as the same instances and exposed through properties.
        /// Entries added through the compiler are therefore visible to whoever passed them in, and
        /// entries the caller adds are visible to the compiler.
        /// </summary>
        public RoslynPatchCompiler(
            TargetCompilation compilation,
            bool isTracingEnabled,
            SyntaxNode? nodeContext,
            SyntaxNode instance,
            SyntaxGenerator generator,
            ThreadNameSyntaxGenerator nameGenerator,
            Dictionary<INamedSymbol, SyntaxNode> boundExpressions,
            Dictionary<INamedSymbol, Local> locals,
            Dictionary<ISlotSymbol, SyntaxNode> slotAssignments)
        {
            Compilation = compilation;
            IsTracingEnabled = isTracingEnabled;
            NodeContext = nodeContext;
            Instance = instance;
            Generator = generator;
            NameGenerator = nameGenerator;
            BoundExpressions = boundExpressions;
            Locals = locals;
            SlotAssignments = slotAssignments;
        }

        public SyntaxNode? NodeContext { get; }

        public SyntaxNode Instance { get; }

        public SyntaxGenerator Generator { get; }

        public ThreadNameSyntaxGenerator NameGenerator { get; }

        public Dictionary<INamedSymbol, SyntaxNode> BoundExpressions { get; }

        public Dictionary<INamedSymbol, Local> Locals { get; }

        public Dictionary<ISlotSymbol, SyntaxNode> SlotAssignments { get; }

        /// <summary>
        /// Read from the compilation options on every access, not captured at construction.
        /// </summary>
        public bool CollectValuesOnStack => Compilation.Options.CollectValuesOnStack;

        public bool IsTracingEnabled { get; }

        public SyntaxNode Call(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, SyntaxNode?> arguments)
        {
            throw new NotImplementedException();
        }

        public void Compile(List<SyntaxNode> statements, IPatchSymbol patch, SyntaxNode state)
        {
            CompileFunc!(statements, patch, state);
        }

        public SyntaxNode? Constant(ICompileTimeValueSymbol value)
        {
            return ConstantFunc!(value);
        }

        public SyntaxNode? Default(ITypeSymbol type)
        {
            return GetDefaultFunc!(type);
        }

        public SyntaxNode? Default(Type type)
        {
            throw new NotImplementedException();
        }

        public string GenerateLocalName(IDataHubSymbol symbol)
        {
            return GenerateLocalNameFunc!(symbol);
        }

        /// <summary>
        /// This overload goes to GenerateUniqueLocalNameFunc, not to GenerateLocalNameFunc, which
        /// serves the data hub overload.
        /// </summary>
        public string GenerateLocalName(string name)
        {
            return GenerateUniqueLocalNameFunc!(name);
        }

        public SyntaxNode? GetTypeExpression(Type clrType)
        {
            return GetTypeExpressionFromClrFunc!(clrType);
        }

        public SyntaxNode? GetTypeExpression(ITypeSymbol typeSymbol)
        {
            return GetTypeExpressionFunc!(typeSymbol);
        }

        /// <summary>
        /// The static check runs before the delegate is touched, so a non-static operation raises
        /// ArgumentException even if GetMemberAccessExpressionFunc is unset.
        /// </summary>
        public SyntaxNode GetMemberAccessExpression(IOperationDefinitionSymbol operation)
        {
            if (!operation.IsStatic)
                throw new ArgumentException("Expected a static operation.", nameof(operation));

            return GetMemberAccessExpressionFunc!(operation);
        }
    }
}
