/*
 * Generates C# syntax for two ForEach loop regions that walk their input collections (splicers)
 * together and bind each splicer to its current element inside the loop body. Each region passes
 * two callbacks to the inherited Compile. The first declares per-splicer locals into the try,
 * loop-body and finally statement lists and binds each splicer to its body local. The second wraps
 * the finished loop statements in a loop statement and adds it to the try list. Locals captured by
 * both callbacks carry names and conditions from the first to the second. ForEach Max runs an
 * indexed for loop up to the largest count and wraps shorter collections with a modulo index,
 * while plain ForEach stops as soon as any collection runs out.
 */
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VL.Lang;
using VL.Lang.Platforms;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using Microsoft.CodeAnalysis.CSharp;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model;
using VL.Lang.Symbols.Model;
using System.Collections.Immutable;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Variant named ForEach (Max): iterates as many times as the longest input collection, reading
    /// each collection by index modulo its own count, so shorter ones repeat from their start.
    /// </summary>
    public class ForeachMaxLoopRegion : AbstractLoopRegion
    {
        public ForeachMaxLoopRegion(IPlatformTypes platformTypes)
            : base(platformTypes)
        {
        }

        public override NameAndVersion Name => new NameAndVersion("ForEach", "Max");

        public override string Summary => "Loops over all collections using the their maximum iteration count";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("ForLoop", "WhileLoop", "RepeatUntil");

        /// <summary>
        /// Yields exactly the inherited input pins; this region adds none of its own.
        /// </summary>
        public override IEnumerable<IPinDescription> Inputs
        {
            get
            {
                foreach (var p in base.Inputs)
                    yield return p;

            }
        }

        /// <summary>
        /// Names for the counter and the repeat count are generated up front because both callbacks
        /// refer to them: the first declares repeatCount, the second uses it and the index in the
        /// for header.
        /// </summary>
        public override void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var repeatCountName = compiler.GenerateLocalName("repeatCount");
            var repeatCount = compiler.IdentifierName(repeatCountName);
            var indexLocalName = compiler.GenerateLocalName("i");
            var index = compiler.IdentifierName(indexLocalName);

            // Unlike ForeachLoopRegion, the index expression is passed to Compile here rather than
            // null.
            Compile(compiler, patch, node,
                index,
                syntaxNodes,
                (tryStatements, loopBodyStatements, _) =>
                {
                    var arguments = Pooled.GetList<ArgumentSyntax>();
                    // Only splicers that are in use take part; unused ones get no count local and
                    // have no effect on the repeat count.
                    var splicers = node.InputControlPoints.Where(n => n.IsSplicer && !n.IsUnused);
                    foreach (var splicer in splicers)
                    {
                        // A splicer with no upstream expression falls back to the default value of
                        // its outer type.
                        var expression = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);

                        // The count is computed against the concrete upstream source type when one
                        // is known, otherwise against the splicer's outer type.
                        var upstream = splicer.GetUpstreamDataHub(false)?.SourceType as IConcreteTypeSymbol;
                        var c = upstream ?? splicer.OuterType;

                        var countLocalName = compiler.GenerateLocalName(splicer.MetadataName + "_Count");
                        var countVariable = compiler.IdentifierName(countLocalName);
                        // Count locals are collected in splicer order as the arguments of the
                        // GetMaxCount call emitted after this loop.
                        Pooled.Add(arguments, Argument(countVariable));

                        // Each count is declared once among the try statements, so it is evaluated
                        // before looping rather than on every iteration.
                        tryStatements.Add(LocalDeclarationStatement(
                            countLocalName,
                            expression.GetCollectionCount(c, compiler, splicer.InnerType)));

                        // using safe indexer
                        var expr = GetSafeIndexer(expression, index, countVariable);

                        // Each iteration declares a fresh local holding the wrapped element; e.g.
                        // counts 3 and 5 give repeatCount 5, and at i = 4 the first collection
                        // yields element 4 % 3 = 1.
                        var splicerLocalName = compiler.GenerateLocalName("splicer");
                        var splicerVariable = compiler.IdentifierName(splicerLocalName);
                        loopBodyStatements.Add(LocalDeclarationStatement(splicerLocalName, expr));

                        // From here on, reading the splicer inside the body resolves to this local
                        // instead of the collection.
                        compiler.Bind(splicer, splicerVariable);

                    }

                    // var repeatCount = CompilationHelper.GetMaxCount(xxx, yyy, …);
                    tryStatements.Add(
                        LocalDeclarationStatement(repeatCountName,
                                InvocationExpression(
                                    MemberAccessExpression(
                                        compiler.GetTypeExpression(typeof(CompilationHelper)),
                                        nameof(CompilationHelper.GetMaxCount)),
                                    arguments.Value)));
                    // Returns the pooled argument list once the invocation has been built from it.
                    arguments.Free();
                },
                (loopStmts, tryStmts) =>
                {
                    // Builds for (var i = 0; i < repeatCount; i++) around the body; the start
                    // value is the default of Int32, which is 0, and the increment expression
                    // comes from the inherited GetIncrementIndex.
                    tryStmts.Add(
                        ForStatement(
                            Block(loopStmts))
                        .WithDeclaration(
                            VariableDeclaration(
                                IdentifierName("var"))
                            .WithVariables(
                                SingletonSeparatedList(
                                    VariableDeclarator(indexLocalName)
                                    .WithInitializer(
                                        EqualsValueClause(compiler.Default(patch.DocSymbols.PlatformTypes.Integer32))))))
                        .WithCondition(
                            BinaryExpression(
                                SyntaxKind.LessThanExpression,
                                index,
                                repeatCount))
                        .WithIncrementors(
                            SingletonSeparatedList(GetIncrementIndex(index))));
                });
        }

        /// <summary>
        /// Produces list[index % listCount], the wrap-around read; e.g. index 7 with a count of 3
        /// reads element 1.
        /// </summary>
        ExpressionSyntax GetSafeIndexer(ExpressionSyntax list, ExpressionSyntax index, ExpressionSyntax listCount)
        {
            return ElementAccessExpression(list,
                Argument(
                    BinaryExpression(
                        SyntaxKind.ModuloExpression,
                        index,
                        listCount)));
        }


    }

    /// <summary>
    /// Plain ForEach: stops as soon as any input collection runs out, so the iteration count equals
    /// the shortest collection's length.
    /// </summary>
    public class ForeachLoopRegion : AbstractLoopRegion
    {
        public ForeachLoopRegion(IPlatformTypes platformTypes)
            : base(platformTypes)
        {
        }

        public override NameAndVersion Name => new NameAndVersion("ForEach", null);

        public override string Summary => "Loops over all input collections as long as all of them have still slices";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("Loop", "Where", "Select", "Project");

        public override void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var patched = patch.DocSymbols;
            var platformTypes = patched.PlatformTypes;

            // Materialised once because the count decides which code shape is emitted and the list
            // is enumerated again inside the callback.
            var splicers = node.InputControlPoints
                .Where(a => a.IsSplicer && !a.IsUnused)
                .ToList();

            // A single splicer gets a native foreach statement, which needs no explicit enumerator
            // locals or Dispose calls in finally.
            if (splicers.Count == 1)
            {
                var splicer = splicers[0];
                var c = splicer.OuterType;
                // The item name is generated outside the callbacks because both the body binding
                // and the foreach header use it.
                var itemLocalName = compiler.GenerateLocalName("item");
                var collection = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);
                // Spread and ImmutableArray inputs are rewritten to AsSpan(collection), so the
                // foreach walks a span instead of the collection's own enumerator.
                if (c.IsSpread() || c.IsImmutableArray())
                {
                    collection = InvocationExpression(
                                          MemberAccessExpression(
                                              compiler.GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)),
                                              nameof(VL.Core.CompilerServices.CollectionExtensions.AsSpan)),
                                          Argument(collection));
                }
                Compile(compiler, patch, node,
                    null,
                    syntaxNodes,
                (tryStatements, loopBodyStatements, finallyStatements) =>
                {
                    var splicerLocalName = compiler.GenerateLocalName("splicer");
                    // Copies the foreach item into a splicer local at the start of the body and
                    // binds the splicer to that local.
                    loopBodyStatements.Add(LocalDeclarationStatement(splicerLocalName, IdentifierName(itemLocalName)));
                    compiler.Bind(splicer, compiler.IdentifierName(splicerLocalName));
                },
                (loopStmts, tryStmts) =>
                {
                    // Emits foreach (var item in collection) { body } into the try statements.
                    tryStmts.Add(ForEachStatement(
                        type: IdentifierName("var"),
                        identifier: itemLocalName,
                        expression: collection,
                        statement: Block(loopStmts)));
                });
            }
            else
            {
                // Built up by the first callback as e1.MoveNext() && e2.MoveNext() && …, then read
                // by the second callback.
                ExpressionSyntax loopCondition = null;

                Compile(compiler, patch, node,
                    null,
                    syntaxNodes,
                    // try
                    new Action<List<StatementSyntax>, List<StatementSyntax>, List<StatementSyntax>>((tryStatements, loopBodyStatements, finallyStatements) =>
                    {
                        foreach (var splicer in splicers)
                        {
                            var expression = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);

                            // Enumerator locals go into syntaxNodes, the outer statement list,
                            // rather than the try list that holds the loop.
                            var enumeratorLocalName = compiler.GenerateLocalName("enumerator");
                            var enumeratorVariable = compiler.IdentifierName(enumeratorLocalName);

                            var c = splicer.OuterType;
                            // Arrays take the AsSpan path here as well, in addition to Spread and
                            // ImmutableArray.
                            if (c.IsArray() || c.IsSpread() || c.IsImmutableArray())
                            {
                                // AsSpan is a struct enumerable and thus adds no garbage
                                expression = InvocationExpression(
                                                  MemberAccessExpression(
                                                      compiler.GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)),
                                                      nameof(VL.Core.CompilerServices.CollectionExtensions.AsSpan)),
                                                  Argument(expression));
                            }


                            // var enumerator = xxx.GetEnumerator();
                            syntaxNodes.Add(LocalDeclarationStatement(
                                enumeratorLocalName,
                                value: InvocationExpression(MemberAccessExpression(
                                    expression: expression,
                                    memberName: nameof(IEnumerable.GetEnumerator)))));

                            var moveNextInvocation = InvocationExpression(
                                MemberAccessExpression(
                                    expression: enumeratorVariable,
                                    name: IdentifierName(nameof(IEnumerator.MoveNext))));

                            // Because && short-circuits, once an earlier MoveNext returns false
                            // the later enumerators are not advanced on that test; e.g. lengths 2
                            // and 4 give two iterations.
                            if (loopCondition == null)
                            {
                                loopCondition = moveNextInvocation;
                            }
                            else
                            {
                                loopCondition = BinaryExpression(
                                    SyntaxKind.LogicalAndExpression,
                                    loopCondition,
                                    moveNextInvocation);
                            }

                            // For a concrete collection type, Dispose is emitted in finally only
                            // when its GetEnumerator result type derives from the platform's
                            // Disposable type; for any other type Dispose is emitted
                            // unconditionally.
                            if (c is IConcreteTypeSymbol cts)
                            {
                                // The null-conditional chain leaves t null when there is no
                                // GetEnumerator operation or it has no outputs, in which case no
                                // Dispose is emitted.
                                var t = cts.OperationDefinitions.FirstOrDefault(o => o.MetadataName == nameof(IEnumerable.GetEnumerator))?.Outputs.LastOrDefault()?.Type;
                                if (t != null && t.HasSuperType_Ungeneric_NotBound(patched.PlatformTypes.Disposable))
                                {
                                    // Cleanup enumerator
                                    finallyStatements.Add(
                                          ExpressionStatement(
                                              InvocationExpression(
                                                  MemberAccessExpression(
                                                      SyntaxKind.SimpleMemberAccessExpression,
                                                      enumeratorVariable,
                                                      name: IdentifierName(nameof(IDisposable.Dispose))))));
                                }
                            }
                            else
                            {
                                // Cleanup enumerator
                                finallyStatements.Add(
                                      ExpressionStatement(
                                          InvocationExpression(
                                              MemberAccessExpression(
                                                  SyntaxKind.SimpleMemberAccessExpression,
                                                  enumeratorVariable,
                                                  name: IdentifierName(nameof(IDisposable.Dispose))))));
                            }

                            // Current is read after the loop condition has advanced every
                            // enumerator, so all splicer locals hold elements at the same
                            // position.
                            var currentCall = MemberAccessExpression(
                                expression: enumeratorVariable,
                                memberName: nameof(IEnumerator.Current));

                            var splicerLocalName = compiler.GenerateLocalName("splicer");
                            loopBodyStatements.Add(LocalDeclarationStatement(splicerLocalName, currentCall));
                            compiler.Bind(splicer, compiler.IdentifierName(splicerLocalName));
                        }
                    }),
                    // loop
                    new Action<List<StatementSyntax>, List<StatementSyntax>>((loopStmts, tryStmts) =>
                    {
                        // With no splicers the condition is still null; it becomes false, so the
                        // emitted while loop never runs its body.
                        if (loopCondition == null)
                            loopCondition = LiteralExpression(SyntaxKind.FalseLiteralExpression);

                        // while (…MoveNext() && …)
                        tryStmts.Add(WhileStatement(
                            condition: loopCondition,
                            statement: Block(loopStmts.Select(e => e.AsStatement()))));
                    }));

            }
        }
    }

}
