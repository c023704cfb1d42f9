/*
 * Gives VL the default for a sequence of T: the CreateDefault attribute marks this method as the
 * default factory, and it returns the VL collection library's empty enumerable.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {

        #region create default
        [VL.Core.CompilerServices.CreateDefault]
        public static System.Collections.Generic.IEnumerable<T> CreateDefault<T>()
        {
            return VL.Lib.Collections.EnumerableNodes.Empty<T>();
        }
        #endregion create default
    }
    #endregion static class
}
