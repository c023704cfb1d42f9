using Stride.Core.Mathematics;
using System.Threading;
using VL.Lib.Basics.Resources;

namespace VL.HDE
{
    /// <summary>
    /// Describes the state of a window.
    /// </summary>
    public sealed record WindowDescription(
        string Name, 
        string Model = null, 
        RectangleF? Bounds = null,
        bool IsFullscreen = false)
    {
        static int s_id;

        /// <summary>
        /// Hack needed because docking requires the persistent string to change
        /// </summary>
        public uint Id { get; init; } = (uint)Interlocked.Increment(ref s_id);
    }
}
