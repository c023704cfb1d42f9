/*
 * Lists three choices for a single instance when stopping.
 */
using System.Runtime.CompilerServices;

using VL.Core;

namespace VL.Lib.Experimental
{
    public enum SingleInstanceBehaviorOnStop
    {
        Keep,
        Release,
        ReleaseAndDispose,
    }
}
