using Stride.Core.Mathematics;
using VL.Core;

namespace VL.Stride.Rendering.ComputeEffect
{
    /// <summary>How a compute shader is dispatched: the number of thread groups.</summary>
    public interface IComputeEffectDispatcher
    {
        Int3 ThreadGroupCount { get; }
    }

    /// <summary>Dispatches a compute shader with a fixed number of thread groups.</summary>
    public class DirectComputeEffectDispatcher : IComputeEffectDispatcher
    {
        public DirectComputeEffectDispatcher(NodeContext nodeContext)
        {
        }

        public Int3 ThreadGroupCount { get; set; }

        public IComputeEffectDispatcher Output => this;
    }
}
