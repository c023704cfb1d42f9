namespace _System_Reflection_.System.Reflection.NodeContext
{
    public static class _Operations_
    {
        /// <summary>The root context of the current app.</summary>
        public static global::VL.Core.NodeContext CreateDefault_H() => global::VL.Core.NodeContext.CurrentRoot;
    }
}
