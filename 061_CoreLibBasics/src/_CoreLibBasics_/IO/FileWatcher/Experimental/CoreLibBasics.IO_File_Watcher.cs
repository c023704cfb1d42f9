/*
 * Creates a new VL.Lib.IO.Watcher for each call after checking execution stack depth. Nothing from
 * the node context is handed to the watcher.
 */
namespace _CoreLibBasics_.IO.FileWatcher.Experimental
{
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateNew()]
        public static global::VL.Lib.IO.Watcher Create(
        global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            global::VL.Lib.IO.Watcher Local_36_Object = new global::VL.Lib.IO.Watcher();

            return Local_36_Object;
        }
    }
}
