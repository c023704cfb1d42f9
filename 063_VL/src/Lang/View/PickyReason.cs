using System;

namespace VL.Lang.View
{
    /// <summary>
    /// Order inspecable labels by reason.
    /// </summary>
    public enum PickyReason
    {
        /// <summary>
        /// Don't response to cursor position. Order Labels On Index
        /// 0: Hidden
        /// 1: Hidden
        /// 2: Shown
        /// </summary>
        Any,

        /// <summary>
        /// Order Labels On Index
        /// 0: Hidden
        /// 1: Shown
        /// 2: Shown
        /// </summary>
        Connection,

        /// <summary>
        /// Order Labels On Index
        /// 0: Shown
        /// 1: Hidden
        /// 2: Hidden
        /// </summary>
        Hover,

        /// <summary>
        /// Restricts Preview-Mouse Down-Events to canvas position. Used when Preview is resized.
        /// </summary>
        Resize
    }
}
