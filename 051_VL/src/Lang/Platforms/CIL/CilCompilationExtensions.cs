/*
 * Routes an exception raised at runtime back to the patch elements it came from. It walks the
 * exception's stack frames and finds the solution document whose path matches each frame's file.
 * The frame's line number is read as the identity of a top-level definition, and its column number
 * as the identity of a descendant element within it. The exception's message and stack trace are
 * attached as an error to that element. If no frame resolves to an element, the exception is only
 * written to the trace log.
 */
using Microsoft.Cci;
using Microsoft.Cci.ReflectionEmitter;
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Emit;
using System.Windows.Forms;
using VL.Lang.Signals;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    public static class CilCompilationExtensions
    {
        public static void ReportException(this CilCompilation compilation, Messages<ElementId> runtimeMessages, Exception exception)
        {
            bool exceptionIsReported = false;
            // File info has to be requested here; without it, frames carry no file name, line or
            // column, and no document could ever be matched.
            var trace = new StackTrace(exception, fNeedFileInfo: true);
            trace.GetFrames();
            var solution = compilation.Solution;
            // The loop keeps going after a match, so every frame that resolves adds its own error
            // for the same exception.
            for (var i = 0; i < trace.FrameCount; i++)
            {
                var frame = trace.GetFrame(i);
                var frameFileName = frame.GetFileName();
                var document = solution.Documents
                    .Where(d => d.FilePath == frameFileName).FirstOrDefault();

                if (document != null)
                {
                    var lineNumber = (ElementId)(uint)frame.GetFileLineNumber();
                    var patchDefinitionNode = document.AllTopLevelDefinitions
                        .FirstOrDefault(d => (ElementId)d.Identity == lineNumber);

                    if (patchDefinitionNode != null)
                    {
                        var columnNumber = (ElementId)(uint)frame.GetFileColumnNumber();
                        var offendingElement = patchDefinitionNode
                            .GetDescendent(columnNumber);

                        if (offendingElement != null)
                        {
                            var message = String.Join(
                                Environment.NewLine,
                                exception.Message,
                                exception.StackTrace);
                            runtimeMessages.AddError(offendingElement.Identity, message);
                            exceptionIsReported = true;
                        }
                    }
                }
            }

            if (!exceptionIsReported)
            {
                Trace.TraceError(exception.ToString());
            }
        }
    }
}
