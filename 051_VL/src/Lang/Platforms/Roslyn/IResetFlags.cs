/*
 * Declares one Reset method that is internal, so only this assembly can call it.
 */
namespace VL.Lang.Platforms.Roslyn
{
    interface IResetFlags
    {
        internal void Reset();
    }
}
