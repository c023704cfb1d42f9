using System;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// Holds one instance made by a producer, renewing it when its type was swapped.
    /// </summary>
    public interface ISingleInstanceHelper<T>
        where T : class
    {
        T GetInstance(bool forceNewInstance, Func<T> producer, SingleInstanceBehaviorOnStop onStop);
    }
}
