/*
 * Builds a new ByteWriter for a node and hands it the node context, once the stack is checked and
 * the context is marked not immutable.
 */
namespace _VL_CoreLib_IO_.IO.ByteWriter.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 25101U)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateNew]
        public static global::VL.Lib.IO.ByteWriter Create(VL.Core.NodeContext Node_Context_In)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The reader and writer constructors take the context, so the result of
            // WithIsImmutable(false) must be stored before it is passed on.
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            return new global::VL.Lib.IO.ByteWriter(Node_Context_In);
        }
    }
}
