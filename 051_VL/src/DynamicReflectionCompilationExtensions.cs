/*
 * Maps a runtime exception back to the patch elements whose generated code raised it, and reports
 * errors on those elements. ReportException walks the exception's stack frames. Each frame from a
 * session document is resolved to a symbol by its line and column. The exception message and stack
 * trace are then added as an error on that symbol's code element. When that element is an
 * operation application, the dependency graph supplies the types reached along in-edges from its
 * containing type. ErrorMarker then walks those types' patches and flags applications of their
 * operations and processes. If no frame resolves to an element, the exception goes to the trace
 * output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using VL.Lang;
using VL.Lang.Compiler;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;
using Microsoft.Cci;

using VL.Core; using VL.Core.Model; namespace VL.Lang.Platforms.CIL
{
    public static class DynamicReflectionCompilationExtensions
    {
        public static void ReportException(this DynamicReflectionCompilation compilation, Messages<object> runtimeMessages, Exception exception)
        {
            bool foundSymbol = false;
            // Passing true captures file name, line and column for each frame, which the symbol
            // lookup below relies on.
            var stackTrace = new StackTrace(exception, true);
            stackTrace.GetFrames(); // workaround to load the debug information
            var session = compilation.Compilation.Compilation.Session;
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                var frame = stackTrace.GetFrame(i);
                var fileName = frame.GetFileName();
                // Frames whose file is not one of the session's documents cannot be mapped to a
                // patch symbol and are skipped.
                if (session.Documents.Where(d => d.FullPath == fileName).FirstOrDefault() == null)
                    continue;

                var precompilation = compilation.Compilation.Compilation;
                var symbol = Helpers.FindSymbolByLabel(precompilation, frame.GetFileLineNumber(), frame.GetFileColumnNumber());
                if (symbol == null)
                    continue;

                var codeElement = symbol.CodeElement;
                if (codeElement == null)
                    continue;

                // A fragment is not reported on directly; the error goes to its owner's owner.
                if (codeElement is VLFragment)
                    codeElement = ((VLFragment)codeElement).Owner.Owner;

                // Every frame that resolves to an element adds its own error, so one exception can
                // mark several elements; foundSymbol only records that at least one did.
                var exceptionText = String.Join(Environment.NewLine, exception.Message, exception.StackTrace);
                runtimeMessages.AddError(codeElement, exceptionText);
                foundSymbol = true;

                var precompilation2 = precompilation.PreCompilation;
                var operation = codeElement.GetSymbol(precompilation2) as OperationApplication;
                if (operation == null)
                    continue;

                var containingType = operation.GetContainingTypeDefinition();
                // The set serves both the Contains checks in ErrorMarker and the list of patches
                // to traverse.
                var erroneousTypes = new HashSet<ConcreteType>(precompilation2.DependencyGraph.GetVerticesAlongInEdges(containingType));
                var marker = new ErrorMarker(runtimeMessages, erroneousTypes);
                marker.Traverse(erroneousTypes.Select(t => t.LayeredPatch));
            }

            // No frame mapped to an element, so the full exception text is written to the trace
            // listeners instead.
            if (!foundSymbol)
            {
                Trace.TraceError(exception.ToString());
            }
        }

        /// <summary>
        /// Walks patches and adds a runtime-error message at each operation or process application
        /// whose definition belongs to one of the erroneous types.
        /// </summary>
        private class ErrorMarker : PatchTraverser2
        {
            const string ErrorMessage = "{0} has runtime errors.";

            readonly Messages<object> RuntimeMessages;
            readonly HashSet<ConcreteType> ErroneousTypes;

            public ErrorMarker(Messages<object> runtimeMessages, HashSet<ConcreteType> erroneousTypes)
                : base(null)
            {
                RuntimeMessages = runtimeMessages;
                ErroneousTypes = erroneousTypes;
                // Both flags must be set so that applications inside regions and process
                // applications are visited as well.
                TraverseIntoRegions = true;
                TraverseProcessApplications = true;
            }

            public override void TraverseChildren(OperationApplication operation)
            {
                if (operation.Definition != null)
                {
                    // for static operations
                    // for constructors -> we don't know yet where constructors are used and we would get too many warnings
                    var definitionType = operation.Definition.ContainingType;
                    MarkAsErroneousIfTypeIsErroneous(operation, definitionType);
                }
                base.TraverseChildren(operation);
            }

            public override void TraverseChildren(ProcessApplication process)
            {
                if (process.Definition != null)
                {
                    var definitionType = process.Definition.ContainingType;
                    MarkAsErroneousIfTypeIsErroneous(process, definitionType);
                }
                base.TraverseChildren(process);
            }

            void MarkAsErroneousIfTypeIsErroneous(Symbol symbol, ConcreteType type)
            {
                // An instance type is looked up by its Definition, since the set was built from
                // containing type definitions.
                var definitionType = type.IsTypeInstance ? type.Definition : type;
                if (ErroneousTypes.Contains(definitionType) && !(definitionType is NullType))
                {
                    var code = symbol.Source;
                    if (code != null) // may be the case if generated
                        RuntimeMessages.AddError(code, ErrorMessage, type.Name);
                }
            }
        }
    }
}
