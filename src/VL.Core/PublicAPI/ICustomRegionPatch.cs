using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// One instance of the patch inside a custom region.
    /// </summary>
    public interface ICustomRegionPatch
    {
        ICustomRegionPatch Update(IReadOnlyList<object> inputs, out Spread<object> outputs, IReadOnlyList<object> incomingLinks);
    }
}
