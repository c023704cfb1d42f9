/*
 * Defines three loop region nodes that emit C# loop source text for the patch compiler, each by
 * calling the inherited Compile with an index expression (or null) and two callbacks. The first
 * callback fills the try, loop body and finally builders and binds every used splicer control
 * point to a per-iteration local; the second writes the loop header and wraps the collected body
 * statements in a block. ForEach Max runs up to a count computed from every splicer's count and
 * wraps shorter collections by modulo. ForEach walks the collections together and stops when any
 * runs out. Repeat runs a count given on its own input pin and guards each read.
 */
using System.Linq;
using System.Collections;
using System.Collections.Immutable;
using System.Collections.Generic;
using VL.Core;
using VL.Core.Utils;
using VL.AppServices;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;
using VL.Lang.Platforms.Roslyn;
using VL.Core.CompilerServices;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Loop region registered as ForEach version Max, where every collection is read with a
    /// wrapping index so shorter inputs repeat their items.
    /// </summary>
    class ForeachMaxLoopRegion : AbstractLoopRegion
    {
        public ForeachMaxLoopRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes) : base(symbolSource, platformTypes, new NameAndVersion("ForEach", "Max"))
        {
        }

        public override string Summary => @"Loops over all collections using the their maximum iteration count";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("ForLoop", "WhileLoop", "RepeatUntil");

        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // The repeat count local is named here but declared only after every splicer's count
            // local exists, because its initializer references them.
            var repeatCountName = compiler.GenerateLocalName("repeatCount");
            var repeatCount = compiler.IdentifierName(repeatCountName);

            var indexLocalName = compiler.GenerateLocalName("i");
            var index = compiler.IdentifierName(indexLocalName);

            Compile(compiler, patch, node, index, syntaxNodes,
                (tryStatements, loopBodyStatements, finallyStatements) =>
                {
                    // Pooled list of argument expressions, one count identifier per used splicer,
                    // later passed to CompilationHelper.GetMaxCount and returned to the pool.
                    var maxCountList = Pooled.GetList<string>();

                    foreach (var splicer in node.InputControlPoints.Where(l => l.IsSplicer && !l.IsUnused))
                    {
                        // An unconnected splicer falls back to the default value of its outer
                        // type, so count and indexer code still has an expression to work on.
                        var expression = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);

                        // a ControlPoint's OuterType is the upstream node's output type
                        // so if the following code is fed from OperationCallNode that returns an IReadOnlyList<double> then
                        // for example, the ControlPoint is typed as List<double> unless the concrete type is available
                        var concreteTypeOrOuterType = PatchAndDataflowHelpers.GetUpstreamDataHub(splicer, ignoreUnusedSplicers: false)?.SourceType as IConcreteTypeSymbol;
                        // The concrete upstream type is preferred so the emitted count access
                        // matches the real collection rather than the control point's declared
                        // type.
                        var quackTypeOrOuterType = concreteTypeOrOuterType ?? splicer.OuterType;

                        var itemCount = compiler.GenerateLocalName($"{splicer.MetadataName}_Count");
                        var itemCountIdentifier = compiler.IdentifierName(itemCount);

                        maxCountList.Add(SyntaxFactoryUtils.Argument(itemCountIdentifier));

                        // Each count is declared once in the try statements, before the loop, so
                        // it is not re-evaluated on every iteration.
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(
                            tryStatements,
                            itemCount,
                            expression.GetCollectionCount(quackTypeOrOuterType, compiler, splicer.InnerType));

                        // With counts 3 and 5 and a repeat count of 5, the first collection is
                        // read at indices 0, 1, 2, 0, 1.
                        var safeIndexerExpression = GetSafeIndexer(expression, index, itemCountIdentifier);

                        var safeVariable = compiler.GenerateLocalName("splicer");
                        var safeVariableIdentifier = compiler.IdentifierName(safeVariable);

                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(loopBodyStatements, safeVariable, safeIndexerExpression);

                        // Binding makes nodes inside the region read this per-iteration local
                        // instead of the whole collection.
                        compiler.Bind(splicer, safeVariableIdentifier);
                    }

                    // Declared after the foreach above so all count locals it passes as arguments
                    // are already in scope in the emitted code.
                    SyntaxFactoryUtils.AppendLocalDeclarationStatement(
                        tryStatements,
                        repeatCountName,
                        SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.GetMaxCount)), maxCountList.Value));

                    // Freed only after maxCountList.Value has been consumed by the invocation
                    // expression above.
                    maxCountList.Free();
                },
                (loopStmts, tryStmts) =>
                {
                    // The for header reuses the index name that was handed to the inherited
                    // Compile, so the index and the indexers agree.
                    tryStmts.AppendLine($"for (int {indexLocalName} = 0; {indexLocalName} < {repeatCount}; {indexLocalName}++)");
                    using (SyntaxFactoryUtils.BeginCodeBlock(tryStmts))
                        tryStmts.AppendContent(loopStmts, true);
                });
        }

        /// <summary>
        /// Produces text such as "list[i % list_Count]" for a collection, index and count
        /// expression.
        /// </summary>
        private string GetSafeIndexer(string list, string index, string listCount)
            => $"{list}[{index} % {listCount}]";
    }

    /// <summary>
    /// Loop region registered as plain ForEach, iterating all used splicer collections in lockstep.
    /// </summary>
    class ForeachLoopRegion : AbstractLoopRegion
    {
        public ForeachLoopRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes) : base(symbolSource, platformTypes, new NameAndVersion("ForEach"))
        {
        }

        public override string Summary => @"Loops over all input collections as long as all of them have still slices";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("Loop", "Where", "Select", "Project");

        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var platformTypes = compiler.PlatformTypes;

            // Materialized so the count can be tested and the same list reused inside the
            // callback.
            var splicers = node.InputControlPoints.Where(e => e.IsSplicer && !e.IsUnused).ToList();
            // A single splicer gets a C# foreach; any other count, including zero, takes the
            // enumerator-based while loop below.
            if (splicers.Count == 1)
            {
                var splicer = splicers[0];
                var type = splicer.OuterType;

                var itemLocalName = compiler.GenerateLocalName("item");
                string collection = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);

                // Promote arrays and ImmutableArray to Span
                if (type.IsSpread() || type.IsImmutableArray())
                {
                    collection = SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)), nameof(VL.Core.CompilerServices.CollectionExtensions.AsSpan)), SyntaxFactoryUtils.Argument(collection));
                }

                // No index expression is passed because this form has no loop counter.
                Compile(compiler, patch, node, null, syntaxNodes,
                    (tryStatements, loopBodyStatements, finallyStatements) =>
                    {
                        var safeVariable = compiler.GenerateLocalName("splicer");
                        // The foreach item is copied into a splicer local, which is what nodes in
                        // the body are bound to.
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(loopBodyStatements, safeVariable, itemLocalName);
                        compiler.Bind(splicer, safeVariable);
                    },
                    (loopStmts, tryStmts) =>
                    {
                        tryStmts.AppendLine($"foreach (var {itemLocalName} in {collection})");
                        using (SyntaxFactoryUtils.BeginCodeBlock(tryStmts))
                            tryStmts.AppendContent(loopStmts, true);
                    });
            }
            else
            {
                // Captured by both callbacks: the first builds the condition and the second reads
                // it, so the header depends on the first callback having run.
                string loopCondition = null;
                Compile(compiler, patch, node, null, syntaxNodes,
                    (tryStatements, loopBodyStatements, finallyStatements) =>
                    {
                        foreach (var splicer in splicers)
                        {
                            var collection = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);
                            var enumeratorName = compiler.GenerateLocalName("enumerator");
                            var enumerator = compiler.IdentifierName(enumeratorName);

                            // Promote arrays and ImmutableArray to Span
                            var type = splicer.OuterType;
                            if (type.IsArray() || type.IsSpread() || type.IsImmutableArray())
                            {
                                collection = SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)), nameof(VL.Core.CompilerServices.CollectionExtensions.AsSpan)), SyntaxFactoryUtils.Argument(collection));
                            }

                            // The enumerator is appended to syntaxNodes, the builder passed into
                            // Compile, rather than to the try statements.
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(
                                syntaxNodes,
                                enumeratorName,
                                SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(collection, "GetEnumerator")));

                            var moveNext = SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(enumerator, nameof(IEnumerator.MoveNext)));
                            // Conditions are joined with "&&", so with lengths 2 and 4 the loop
                            // body runs twice; short-circuiting leaves later enumerators
                            // unadvanced once an earlier one is exhausted.
                            if (loopCondition == null)
                                loopCondition = moveNext;
                            else
                                loopCondition += $" && {moveNext}";

                            // For a concrete type, Dispose is emitted only when the last output of
                            // its GetEnumerator operation is assignable to the platform's
                            // Disposable type.
                            if (type is IConcreteTypeSymbol concreteType)
                            {
                                var operationDefinition = concreteType.OperationDefinitions.FirstOrDefault(o => o.MetadataName == nameof(IEnumerable.GetEnumerator));
                                var returnType = operationDefinition?.Outputs.LastOrDefault()?.Type;
                                if (returnType != null && returnType.IsAssignableTo(platformTypes.Disposable))
                                    finallyStatements.AppendLine($"{enumeratorName}.Dispose();");
                            }
                            else
                            {
                                // In doubt always dispose
                                finallyStatements.AppendLine($"{enumeratorName}.Dispose();");
                            }

                            // Current is read inside the body after MoveNext in the condition has
                            // succeeded for every enumerator.
                            var current = SyntaxFactoryUtils.MemberAccessExpression(enumerator, nameof(IEnumerator.Current));

                            var safeVariable = compiler.GenerateLocalName("splicer");
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(loopBodyStatements, safeVariable, current);
                            compiler.Bind(splicer, compiler.IdentifierName(safeVariable));
                        }
                    },
                    (loopStmts, tryStmts) =>
                    {
                        // With zero used splicers no condition was built, so the emitted "while
                        // (false)" never runs the body.
                        if (loopCondition == null)
                            loopCondition = "false";

                        tryStmts.AppendLine($"while ({loopCondition})");
                        using (SyntaxFactoryUtils.BeginCodeBlock(tryStmts))
                            tryStmts.AppendContent(loopStmts, true);
                    });
            }
        }
    }

    /// <summary>
    /// Loop region registered as Repeat, whose iteration count comes from a dedicated input pin
    /// rather than from the collections.
    /// </summary>
    class RepeatLoopRegion : AbstractLoopRegion
    {
        public RepeatLoopRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes) : base(symbolSource, platformTypes, new NameAndVersion("Repeat"))
        {
        }

        public override string Summary => @"Loops over all collections with the given iteration count";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("ForLoop", "WhileLoop", "RepeatUntil");

        /// <summary>
        /// Base inputs come first, then the extra Iteration Count pin of 32-bit integer type.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            foreach (var input in base.GetInputs())
                yield return input;

            yield return new PinDefinitionSymbol(this, ElementKind.InputPin, @"Iteration Count", PlatformTypes.Integer32);
        }

        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // Found by the same name declared in GetInputs; its expression is used directly as the
            // for loop bound.
            var iterationCountPin = node.Inputs.FirstOrDefault(p => p.Name == @"Iteration Count");
            var repeatCount = compiler.GetExpression(iterationCountPin);

            var indexLocalName = compiler.GenerateLocalName("i");
            var index = compiler.IdentifierName(indexLocalName);

            Compile(compiler, patch, node, index, syntaxNodes,
                (tryStatements, loopBodyStatements, finallyStatements) =>
                {
                    foreach (var splicer in node.InputControlPoints.Where(n => n.IsSplicer && !n.IsUnused))
                    {
                        string collection = compiler.GetExpression(splicer) ?? compiler.Default(splicer.OuterType);

                        // a ControlPoint's OuterType is the upstream node's output type
                        // so if the following code is fed from OperationCallNode that returns an IReadOnlyList<double> then
                        // for example, the ControlPoint is typed as List<double> unless the concrete type is available
                        var typeOrOuterType = PatchAndDataflowHelpers.GetUpstreamDataHub(splicer, ignoreUnusedSplicers: false)?.SourceType as IConcreteTypeSymbol;
                        var quackTypeOrOuterType = typeOrOuterType ?? splicer.OuterType;

                        var itemCount = compiler.GenerateLocalName($"{splicer.MetadataName}_Count");
                        var itemCountIdentifier = compiler.IdentifierName(itemCount);
                        // One count local per used splicer, declared in the try statements before
                        // the loop.
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(tryStatements,
                            itemCount,
                            collection.GetCollectionCount(quackTypeOrOuterType, compiler, splicer.InnerType));

                        // The guard is true when the collection has at least as many items as
                        // iterations, so plain indexing stays in range for every index.
                        var safeGuard = compiler.GenerateLocalName("__safeGuard");
                        var safeGuardIdentifier = compiler.IdentifierName(safeGuard);

                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(tryStatements, safeGuard, GetSafeGuard(itemCountIdentifier, repeatCount));

                        // Picks, per read, between direct indexing, modulo wrapping and the
                        // element type's default value.
                        var safeIndexerExpression = GetSafeIndexer(collection, index, itemCountIdentifier, safeGuardIdentifier, compiler, splicer.InnerType);

                        var safeVariable = compiler.GenerateLocalName("splicer");
                        var safeVariableIdentifier = compiler.IdentifierName(safeVariable);

                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(loopBodyStatements, safeVariable, safeIndexerExpression);

                        compiler.Bind(splicer, safeVariableIdentifier);
                    }
                },
                (loopStmts, tryStmts) =>
                {
                    // The bound is the pin's expression text, evaluated in each loop condition
                    // check.
                    tryStmts.AppendLine($"for (int {indexLocalName} = 0; {indexLocalName} < {repeatCount}; {indexLocalName}++)");
                    using (SyntaxFactoryUtils.BeginCodeBlock(tryStmts))
                        tryStmts.AppendContent(loopStmts, true);
                });
        }

        /// <summary>
        /// Produces text such as "list_Count &gt;= count", evaluated once before the loop.
        /// </summary>
        private string GetSafeGuard(string listCount, string repeatCount)
        {
            return listCount + " >= " + repeatCount;
        }

        /// <summary>
        /// With 3 items and 5 iterations the guard is false, so index 4 reads list[4 % 3], that is
        /// list[1]; with 0 items every iteration yields default of the element type instead of
        /// dividing by zero.
        /// </summary>
        private string GetSafeIndexer(string list, string index, string listCount, string safeGuard, PatchCompiler compiler, ITypeSymbol elementType)
            => $"{safeGuard} ? {list}[{index}] : {listCount} > 0 ? {list}[{index} % {listCount}] : default({compiler.GetTypeExpression(elementType)})";
    }
}
