using System;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The run mode of the runtime host changed (from Old to New).
    /// </summary>
    public sealed class ModeChangedEventArgs : EventArgs
    {
        public ModeChangedEventArgs(RunMode mode, RunMode oldMode)
        {
            New = mode;
            Old = oldMode;
        }

        public RunMode New { get; }

        public RunMode Old { get; }
    }
}
