using System;

namespace _CoreLibBasics_.Primitive.Tuple__2_Items
{
    // Current-generation operations the Firmata library (047) calls.
    public static partial class _Operations_
    {
        /// <summary>A tuple of the defaults of both item types (as the adaptive implementations give them).</summary>
        public static Tuple<T1, T2> CreateDefault<T1, T2, TAdaptive>() where TAdaptive : struct
            => Tuple.Create(AdaptiveWitness<TAdaptive>.CreateDefault<T1>(), AdaptiveWitness<TAdaptive>.CreateDefault<T2>());
    }
}
