/*
 * Creates a new VL.Lib.IO.SpliceNotifications object for each call after checking execution stack
 * depth. The node context is not passed to the constructed object.
 */
namespace _CoreLibBasics_.IO.SpliceNotifications.Advanced
{
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateNew()]
        public static global::VL.Lib.IO.SpliceNotifications Create(
        global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            global::VL.Lib.IO.SpliceNotifications Local_36_Object = new global::VL.Lib.IO.SpliceNotifications();
            
            return Local_36_Object;
        }
    }
}
