namespace _CoreLibBasics_.Primitive.Delegates.Delegate__0_MG_0
{
    /// <summary>Operations of the delegate without inputs and outputs (System.Action).</summary>
    public static class _Operations_
    {
        /// <summary>The default delegate: does nothing when invoked.</summary>
        public static global::System.Action CreateDefault() => () => { };
    }
}
