using System.Collections.Generic;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    // The constructor PatchCompiler's callers use (TargetCompilation.PatchBodies CompilePatchOrNodeBody, PatchInlayCodeGenerator,
    // ThreadNameSyntaxGenerator.AppendAdaptiveMethod), written from them and the fields it sets.
    partial class PatchCompiler
    {
        /// <param name="builder">Where the statements go.</param>
        /// <param name="state">The patch state the slots are read from and written to.</param>
        /// <param name="sharedExpressions">Expressions already standing for symbols (the bound input pins).</param>
        /// <param name="createChildContexts">Whether the nodes get node contexts of their own.</param>
        /// <param name="path">The type of the instance the code runs in and the expression of that instance.</param>
        /// <param name="tracerLocal">The patch tracer local when tracing code is emitted.</param>
        /// <param name="nodeContextExpr">An expression for the node context; else a local is declared when needed.</param>
        public PatchCompiler(
            ThreadNameSyntaxGenerator nameGenerator,
            IndentingStringBuilder builder,
            PatchState state,
            Dictionary<INamedSymbol, string> sharedExpressions,
            WitnessParameter witness,
            bool createChildContexts,
            (string State, string NodeContext) path,
            string tracerLocal = null,
            string nodeContextExpr = null)
        {
            this.nameGenerator = nameGenerator;
            stmts = builder;
            CurrentState = state;
            // The state (and its sub-states) generate local names and node contexts through the compiler emitting it.
            if (state != null)
                state.Compiler = this;
            BoundExpressions = sharedExpressions;
            this.witness = witness;
            createSubContexts = createChildContexts;
            This = path;
            this.tracerLocal = tracerLocal;
            nodeContextLocal = nodeContextExpr;
            Locals = new Dictionary<INamedSymbol, Local>();
            CustomRegionLocals = new Dictionary<INamedSymbol, Local>();
        }
    }
}
