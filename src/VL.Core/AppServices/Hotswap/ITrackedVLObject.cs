using System;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// An object of a patched type whose compiled versions are tracked, so an instance of an old
    /// version can be recognized and replaced after a hot swap.
    /// </summary>
    public interface ITrackedVLObject : IVLObject
    {
        Type PublicType { get; }

        bool IsOutdated { get; }

        TypeTracker TypeTracker { get; }

        ITrackedVLObject ThisInstance { get; }

        ITrackedVLObject RestoredObject { get; set; }

        string DebugString { get; }
    }
}
