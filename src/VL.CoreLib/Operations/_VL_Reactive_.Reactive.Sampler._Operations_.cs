/*
 * Gives the default Sampler: a new instance from its parameterless constructor on every call.
 */
namespace _VL_Reactive_.Reactive.Sampler
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefault]
        public static VL.Lib.Reactive.Sampler<T> CreateDefault<T>() => new VL.Lib.Reactive.Sampler<T>();
    }
}
