/*
 * Builds a VL.Lib.IO.XDocumentWriter from the caller's node context. Before construction it checks
 * that enough stack remains and switches the context to mutable.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;

namespace _VL_Xml_.System.XML.XDocumentWriter.Advanced
{
    [Serializable]
    [Element(TracingId = 19803u)]
    public static class _Operations_
    {
        [CreateNewAttribute]
        public static VL.Lib.IO.XDocumentWriter Create(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            return new VL.Lib.IO.XDocumentWriter(Node_Context_In);
        }
    }
}
