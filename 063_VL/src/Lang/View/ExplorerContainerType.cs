using System;

namespace VL.Lang.View
{
    /// <summary>
    /// Shows the category of an Overview Container entry if any.
    /// </summary>
    public enum ExplorerContainerType
    {
        /// <summary>
        /// A type form the Buffer category of the Vl Lib
        /// </summary>
        Slot = 0,

        /// <summary>
        /// A class
        /// </summary>
        Member = 1,

        /// <summary>
        /// A type form the Utility category of the Vl Lib
        /// </summary>
        Utility = 2,

        /// <summary>
        /// A type form the Process category of the Vl Lib
        /// </summary>
        Process = 3,

        /// <summary>
        /// An interface
        /// </summary>
        Interface = 4


    }


}
