namespace _CoreLibBasics_.System.Resources.Provider.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default provider: it hands out a new default resource (from the witness) each time.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::VL.Lib.Basics.Resources.IResourceProvider<T> CreateDefault<TWitness, T>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            return global::VL.Lib.Basics.Resources.ResourceProvider.New(() =>
            {
                default(TWitness).CreateDefault(out T resource);
                return resource;
            });
        }
    }
}
