namespace _CoreLibBasics_.Primitive.Delegates.Delegate__1_MG_1.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default delegate of one argument: it returns the default of its result type.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::System.Func<T1, TResult> CreateDefault<TWitness, T1, TResult>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<TResult>
        {
            return _ =>
            {
                default(TWitness).CreateDefault(out TResult result);
                return result;
            };
        }
    }
}
