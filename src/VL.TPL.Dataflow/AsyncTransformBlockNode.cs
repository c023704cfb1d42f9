using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using VL.Core;
using VL.TPL.Dataflow.Internal;

namespace VL.TPL.Dataflow
{
    /// <summary>
    /// Keeps a TransformBlock whose items are handled by the handlers of the latest Update: each
    /// worker gets its state from the create handler once, then every item goes through the
    /// update handler with that state, and the block waits for the task it gives.
    /// </summary>
    public sealed class AsyncTransformBlockNode<TInput, TOutput> : BlockNode<TransformBlock<TInput, TOutput>, ExecutionDataflowBlockOptions, TInput>
    {
        readonly ConcurrentBag<(int Id, object State)> idleWorkers = new ConcurrentBag<(int, object)>();
        int workerCount;
        volatile CreateHandler createHandler;
        volatile AsyncUpdateHandler<TInput, TOutput> updateHandler;

        public AsyncTransformBlockNode(NodeContext nodeContext) : base(nodeContext)
        {
        }

        public TransformBlock<TInput, TOutput> Update(CreateHandler create, AsyncUpdateHandler<TInput, TOutput> update, ISourceBlock<TInput> source, ExecutionDataflowBlockOptions options)
        {
            createHandler = create;
            updateHandler = update;
            return Update(source, options);
        }

        protected override TransformBlock<TInput, TOutput> CreateBlock(ExecutionDataflowBlockOptions options) => new TransformBlock<TInput, TOutput>(Transform, options);

        async Task<TOutput> Transform(TInput input)
        {
            if (!idleWorkers.TryTake(out var worker))
            {
                var id = Interlocked.Increment(ref workerCount) - 1;
                createHandler(id, out var state);
                worker = (id, state);
            }
            try
            {
                updateHandler(worker.State, input, out var newState, out var result);
                worker.State = newState;
                return await result.ConfigureAwait(false);
            }
            finally
            {
                idleWorkers.Add(worker);
            }
        }
    }
}
