using System.Threading.Tasks.Dataflow;
using VL.Core;
using VL.TPL.Dataflow.Internal;

namespace VL.TPL.Dataflow
{
    /// <summary>
    /// Keeps a BufferBlock (a queue of items between blocks).
    /// </summary>
    public sealed class BufferBlockNode<T> : BlockNode<BufferBlock<T>, DataflowBlockOptions, T>
    {
        public BufferBlockNode(NodeContext nodeContext) : base(nodeContext)
        {
        }

        protected override BufferBlock<T> CreateBlock(DataflowBlockOptions options) => new BufferBlock<T>(options);
    }
}
