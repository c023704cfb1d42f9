/*
 * Public entry points for compiling a patch body into a caller's builder, capturing generated text
 * in a pooled builder, and producing default expressions and cached identifiers.
 */
using System;
using System.Collections.Immutable;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn
{
    partial class PatchCompiler
    {
        /// <summary>
        /// Records the patch statements first, then writes them into statements. When the state is
        /// managed on the stack, they are wrapped by slot local declarations before and disposal of
        /// managed slots after. The previous WriteFieldsImmediately is restored in finally, so a
        /// nested compile does not leave its setting behind.
        /// </summary>
        public void Compile(IndentingStringBuilder statements, IPatchSymbol patch, PatchState state, bool writeFieldsImmediately = false, bool manageStateOnStack = false)
        {
            if (manageStateOnStack && !state.IsOnStack)
                throw new InvalidOperationException("The state must be allocated on the stack.");

            var prevWriteFieldsImmediately = WriteFieldsImmediately;
            WriteFieldsImmediately = writeFieldsImmediately;
            try
            {
                using (var tmp = Record(() => GeneratePatchStatements(patch, CurrentRegion, state, annotate: true)))
                {
                    if (manageStateOnStack)
                        state.DeclareSlotsAsLocals(statements);

                    statements.AppendContent(tmp.Value, true);

                    if (manageStateOnStack)
                        state.DisposeManagedSlots(statements);

                    if (writeFieldsImmediately)
                        state.ClearAssignments();
                }
            }
            finally
            {
                WriteFieldsImmediately = prevWriteFieldsImmediately;
            }
        }

        /// <summary>
        /// Redirects stmts to a rented builder while action runs and restores the old builder even
        /// if action throws. The caller owns the returned builder and disposes it to give it back
        /// to the pool.
        /// </summary>
        public Pooled<IndentingStringBuilder> Record(Action action)
        {
            var tmp = IndentingStringBuilderPool.Rent();
            var old = this.stmts;
            this.stmts = tmp.Value;
            try
            {
                action();
            }
            finally
            {
                this.stmts = old;
            }
            return tmp;
        }

        /// <summary>
        /// The default is built against the current builder unless another one is given, since
        /// GetDefaultExpression receives a builder and may write statements into it.
        /// </summary>
        public string Default(ITypeSymbol type, IndentingStringBuilder statements = null)
        {
            return nameGenerator.GetDefaultExpression(type, witness, statements ?? stmts, false).Expression;
        }

        public string IdentifierName(string identifier)
        {
            return nameGenerator.CachedIdentifierName(identifier);
        }
    }
}
