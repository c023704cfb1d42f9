/*
 * Supplies the default traversal command for VL trees: CreateDefault returns Fail, so any place
 * that asks for a default command receives Fail.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Trees.Command.Experimental
{
    #region static class
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 83089)]
    public static class _Operations_
    {

        #region create default
        [VL.Core.CompilerServices.CreateDefault]
        public static VL.Lib.Collections.Trees.ITraverseCommand CreateDefault()
        {
            return VL.Lib.Collections.Trees.Fail;
        }
        #endregion create default
    }
    #endregion static class
}
