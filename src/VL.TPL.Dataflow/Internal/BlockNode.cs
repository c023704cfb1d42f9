using System;
using System.Threading.Tasks.Dataflow;
using VL.Core;

namespace VL.TPL.Dataflow.Internal
{
    /// <summary>
    /// A node that keeps one dataflow block: it makes the block anew when its options change and
    /// links the given source to it (completion passes on). Disposing completes the block.
    /// </summary>
    public abstract class BlockNode<TBlock, TOptions, T> : IDisposable
        where TBlock : class, ITargetBlock<T>
        where TOptions : DataflowBlockOptions
    {
        TOptions options;
        ISourceBlock<T> source;
        IDisposable link;

        protected BlockNode(NodeContext nodeContext)
        {
            NodeContext = nodeContext;
        }

        public NodeContext NodeContext { get; }

        public TBlock Block { get; private set; }

        protected abstract TBlock CreateBlock(TOptions options);

        public TBlock Update(ISourceBlock<T> source, TOptions options)
        {
            if (Block is null || !ReferenceEquals(options, this.options))
            {
                link?.Dispose();
                link = null;
                Block?.Complete();
                this.options = options;
                Block = CreateBlock(options ?? (TOptions)Activator.CreateInstance(typeof(TOptions)));
                this.source = null;
            }
            if (!ReferenceEquals(source, this.source))
            {
                link?.Dispose();
                link = source?.LinkTo(Block, new DataflowLinkOptions { PropagateCompletion = true });
                this.source = source;
            }
            return Block;
        }

        public void Dispose()
        {
            link?.Dispose();
            link = null;
            Block?.Complete();
        }
    }
}
