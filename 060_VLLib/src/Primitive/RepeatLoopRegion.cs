/*
 * Implements the "Repeat" loop region, which repeats its body a given number of times and feeds
 * each input splicer one element per iteration. Emit asks the base region's Compile to build the
 * code and hands it two callbacks. The first declares, for each used input splicer, its element
 * count and a guard before the loop, then an element local inside the loop body. The second wraps
 * the loop body in a counting for statement. Both callbacks share the generated index local, which
 * drives the loop header and every splicer element lookup.
 */
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Lang.Platforms;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using VL.Lang.Platforms.Roslyn;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;
using System;
using System.Linq;
using VL.Model;

namespace VL.Lib.Primitive
{
    public class RepeatLoopRegion : AbstractLoopRegion
    {
        public RepeatLoopRegion(IPlatformTypes platformTypes) : base(platformTypes)
        {
        }

        public override NameAndVersion Name => new NameAndVersion("Repeat");

        public override string Summary => "Loops over all collections with the given iteration count";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("ForLoop", "WhileLoop", "RepeatUntil");

        public override IEnumerable<IPinDescription> Inputs 
        { 
            get
            {
                foreach (var i in base.Inputs)
                    yield return i;

                // The count pin comes after all base inputs; Emit finds it again by this exact
                // name, so the two strings must stay in step.
                yield return new PinDescription(VL.Model.ElementKind.ControlPoint, "Iteration Count", PlatformTypes.Integer32);
            }
        }

        public override void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var countInput = node.Inputs.FirstOrDefault(p => p.Name == "Iteration Count");
            ExpressionSyntax repeatCount = compiler.GetExpression(countInput);

            // Index - i
            var indexLocalName = compiler.GenerateLocalName("i");
            // This one identifier is used both in the for header and inside every splicer's
            // element lookup, so all splicers advance together.
            var index = compiler.IdentifierName(indexLocalName);

            Compile(
                compiler,
                patch,
                node,
                index,
                syntaxNodes,
                (tryStatements, loopBodyStatements, finallyStatements) =>
                {
                    // for all input splicers
                    foreach (var inputSplicer in node.InputControlPoints.Where(o => o.IsSplicer && !o.IsUnused))
                    {
                        // An unconnected splicer falls back to the default of its outer type, so a
                        // count and lookup are still generated for it.
                        var list = compiler.GetExpression(inputSplicer) ?? compiler.Default(inputSplicer.OuterType);

                        // Prefers the concrete type of the upstream source, so the count
                        // expression suits the collection actually connected; otherwise the
                        // declared outer type is used.
                        ITypeSymbol listType = (ITypeSymbol)inputSplicer.GetUpstreamDataHub()?.SourceType as IConcreteTypeSymbol ?? inputSplicer.OuterType;

                        var listCountName = compiler.GenerateLocalName(inputSplicer.MetadataName + "_Count");
                        var listCount = compiler.IdentifierName(listCountName);
                        // Declared among the try statements, ahead of the loop, so the count is
                        // evaluated once per run rather than on every iteration.
                        tryStatements.Add(LocalDeclarationStatement(listCountName, list.GetCollectionCount(listType, compiler, inputSplicer.InnerType)));

                        var safeGuardName = compiler.GenerateLocalName("__safeGuard");
                        var safeGuard = compiler.IdentifierName(safeGuardName);
                        // Also declared once before the loop; the per-iteration lookup only reads
                        // this flag.
                        tryStatements.Add(
                            LocalDeclarationStatement(
                                safeGuardName,
                                GetSafeGuard(listCount, repeatCount)));

                        var safeIndexer = GetSafeIndexer(list, index, listCount, safeGuard, compiler, inputSplicer.InnerType);
                        var splicerName = compiler.GenerateLocalName("splicer");
                        var splicer = compiler.IdentifierName(splicerName);
                        // Declared in the loop body, so each iteration gets the current element.
                        loopBodyStatements.Add(LocalDeclarationStatement(splicerName, safeIndexer));

                        // Binding makes nodes inside the region read the splicer's element through
                        // this local.
                        compiler.Bind(inputSplicer, splicer);
                    }
                },
                (loopStmts, tryStmts) =>
                {
                    // The index starts at the default of the count pin's type, which is 0 for the
                    // 32-bit integer pin. The loop runs while the index is below the iteration
                    // count, so a count of 0 or less gives no iterations.
                    tryStmts.Add(ForStatement(Block(loopStmts))
                        .WithDeclaration(
                            VariableDeclaration(IdentifierName("var"))
                            .WithVariables(
                                SingletonSeparatedList(
                                    VariableDeclarator(indexLocalName)
                                    .WithInitializer(
                                        EqualsValueClause(
                                            compiler.Default(countInput.Type)
                                        )
                                    )
                                )
                            )
                        )
                        .WithCondition(
                            BinaryExpression(
                                SyntaxKind.LessThanExpression,
                                index,
                                repeatCount
                            )
                        )
                        .WithIncrementors(
                            SingletonSeparatedList(
                                GetIncrementIndex(index)
                            )
                        )
                    );
                }
            );

        }

        private ExpressionSyntax GetSafeGuard(ExpressionSyntax listCount, ExpressionSyntax repeatCount)
        {
            // True only when the collection has exactly as many elements as the loop has
            // iterations.
            return BinaryExpression(SyntaxKind.EqualsExpression, listCount, repeatCount);
        }

        /// <summary>
        /// With equal counts the element is read directly; otherwise it wraps with modulo, and an
        /// empty collection yields the element type's default. Example: 3 elements and count 5 give
        /// indices 0,1,2,0,1.
        /// </summary>
        private ExpressionSyntax GetSafeIndexer(ExpressionSyntax list, ExpressionSyntax index, ExpressionSyntax listCount, ExpressionSyntax safeGuard, IRoslynPatchCompiler compiler, ITypeSymbol elementType)
        {
            return ConditionalExpression(
                    safeGuard,
                    list.ElementAccessExpression(Argument(index)),
                    ConditionalExpression(
                        BinaryExpression(SyntaxKind.GreaterThanExpression, listCount, LiteralExpression(0)),
                        list.ElementAccessExpression(Argument(BinaryExpression(SyntaxKind.ModuloExpression, index, listCount))),
                        DefaultExpression(compiler.GetTypeExpression(elementType))
                    )
                );
        }
    }
}
