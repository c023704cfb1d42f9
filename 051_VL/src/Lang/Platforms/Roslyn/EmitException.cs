/*
 * Wraps a failed Roslyn emit as an exception that keeps the compiled syntax trees and the emit's
 * error diagnostics, so that its message shows the first error instead of the generic text.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    public class EmitException : Exception
    {
        public EmitException(ImmutableArray<SyntaxTree> syntaxTrees, EmitResult emitResult) : base("Emit failed.")
        {
            SyntaxTrees = syntaxTrees;
            // Warnings and infos are dropped here, so Message only ever shows an error.
            Diagnostics = emitResult.Diagnostics.Where(m => m.Severity >= DiagnosticSeverity.Error).ToImmutableArray();
        }

        public ImmutableArray<SyntaxTree> SyntaxTrees { get; }

        public ImmutableArray<Diagnostic> Diagnostics { get; }

        public override string Message
        {
            get
            {
                var diagnostic = Diagnostics.FirstOrDefault();
                if (diagnostic != null)
                    return diagnostic.ToString();
                return base.Message;
            }
        }
    }
}
