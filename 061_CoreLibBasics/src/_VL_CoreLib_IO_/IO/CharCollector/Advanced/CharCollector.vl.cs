/*
 * Creates a fresh VL.Lib.IO.CharCollector for a node, first guarding the stack and marking the
 * node context as not immutable.
 */
namespace _VL_CoreLib_IO_.IO.CharCollector.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 25101U)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateNew]
        public static global::VL.Lib.IO.CharCollector Create(VL.Core.NodeContext Node_Context)
        {
            // Fails early with InsufficientExecutionStackException if the execution stack is
            // nearly exhausted.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            return new global::VL.Lib.IO.CharCollector();
        }
    }
}
