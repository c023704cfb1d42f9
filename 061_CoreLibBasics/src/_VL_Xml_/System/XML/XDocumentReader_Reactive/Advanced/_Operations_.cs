/*
 * Provides a single factory for VL.Lib.IO.AsyncXDocumentReader. It checks the remaining stack,
 * switches the incoming node context to mutable and hands that context to the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;

namespace _VL_Xml_.System.XML.XDocumentReader_Reactive.Advanced
{
    [Serializable]
    [Element(TracingId = 19803u)]
    public static class _Operations_
    {
        [CreateNewAttribute]
        public static VL.Lib.IO.AsyncXDocumentReader Create(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            return new VL.Lib.IO.AsyncXDocumentReader(Node_Context_In);
        }
    }
}
