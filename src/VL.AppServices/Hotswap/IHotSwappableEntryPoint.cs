using System;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// A running entry point (registered as a service of its host) that carries objects and types over
    /// to their newest compiled incarnation after a hot swap.
    /// </summary>
    public interface IHotSwappableEntryPoint
    {
        object Swap(object obj, Type compiletimeType);

        Type SwapType(Type type);
    }
}
