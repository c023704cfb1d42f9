using System;

namespace VL.Lang.View
{
    /// <summary>
    /// Order inspecable labels by reason.
    /// </summary>
    // Flags: the current pick code combines reasons and tests them with HasFlag; Any (no particular reason, what
    // PickData.WithOutReason sets) is None, as the first member it was, so node pins take part in hover picks.
    [Flags]
    public enum PickyReason
    {
        None = 0,

        /// <summary>
        /// Don't response to cursor position. Order Labels On Index
        /// 0: Hidden
        /// 1: Hidden
        /// 2: Shown
        /// </summary>
        Any = None,

        /// <summary>
        /// Order Labels On Index
        /// 0: Hidden
        /// 1: Shown
        /// 2: Shown
        /// </summary>
        Connection = 2,

        /// <summary>
        /// Order Labels On Index
        /// 0: Shown
        /// 1: Hidden
        /// 2: Hidden
        /// </summary>
        Hover = 4,

        /// <summary>
        /// Restricts Preview-Mouse Down-Events to canvas position. Used when Preview is resized.
        /// </summary>
        Resize = 8,

        Alignment = 16,

        Select = 32,

        DirectlyOverForcedConnection = 64
    }
}
