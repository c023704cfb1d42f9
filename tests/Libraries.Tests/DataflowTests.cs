/*
 * Exercises the dataflow node wrappers. One test makes a buffer block node feed an async transform
 * block node, posts three numbers, and checks that one worker state was created and then carried
 * from call to call. The other checks three things: equal options arguments give back the same
 * options and block instances, a buffer bounded to one message declines a second post, and changed
 * options make a new block.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using VL.Core;
using VL.TPL.Dataflow;
using VL.TPL.Dataflow.Internal;
using Xunit;

namespace Libraries.Tests
{
    public class DataflowTests
    {
        sealed class Host : AppHost
        {
        }

        [Fact]
        public async Task BufferFeedsTransformWithOneStatePerWorker()
        {
            using var host = new Host();
            var context = NodeContext.Create(host, "Jnvr8qU0AivOmxtvG3QaPM");
            using var buffer = new BufferBlockNode<int>(context.CreateSubContext("Doc", "Buffer"));
            using var transform = new AsyncTransformBlockNode<int, string>(context.CreateSubContext("Doc", "Transform"));
            var blockOptions = new DataflowBlockOptionsNode().Update(null, CancellationToken.None, -1, -1, "{0} Id={1}", true);
            var executionOptions = new ExecutionDataflowBlockOptionsNode().Update(null, CancellationToken.None, -1, -1, "{0} Id={1}", true, 1, false);
            var states = new ConcurrentBag<int>();
            // Records the worker id each state is created for and starts that worker's count at 0.
            CreateHandler create = (int workerId, out object state) => { states.Add(workerId); state = 0; };
            // Threads the state through the calls. From state 0 and input 10 it yields new state 1
            // and result "10#1", and the next input starts from 1.
            AsyncUpdateHandler<int, string> update = (object state, int input, out object newState, out Task<string> result) =>
            {
                var count = (int)state + 1;
                newState = count;
                result = Task.FromResult($"{input}#{count}");
            };

            // Called through its BlockNode base type, Update returns the BufferBlock built from
            // the options. The transform takes that block as its source on the next line.
            var bufferBlock = ((BlockNode<BufferBlock<int>, DataflowBlockOptions, int>)buffer).Update(null, blockOptions);
            var transformBlock = transform.Update(create, update, bufferBlock, executionOptions);
            foreach (var i in new[] { 10, 20, 30 })
                Assert.True(bufferBlock.Post(i));

            var results = new[] { await transformBlock.ReceiveAsync(), await transformBlock.ReceiveAsync(), await transformBlock.ReceiveAsync() };
            Assert.Equal(new[] { "10#1", "20#2", "30#3" }, results);
            // A single create call, for worker 0, is why the counts in the results run 1, 2, 3
            // rather than restarting at 1.
            Assert.Equal(new[] { 0 }, states.ToArray());
        }

        [Fact]
        public void NewOptionsMakeNewBlockAndBoundedBufferDeclines()
        {
            using var host = new Host();
            using var buffer = new BufferBlockNode<int>(NodeContext.Create(host, "Doc"));
            var optionsNode = new DataflowBlockOptionsNode();
            var bounded = optionsNode.Update(null, CancellationToken.None, 1, 1, "{0} Id={1}", true);
            // Equal arguments give back the very same options instance, so the block node sees no
            // change.
            Assert.Same(bounded, optionsNode.Update(null, CancellationToken.None, 1, 1, "{0} Id={1}", true));

            var first = ((BlockNode<BufferBlock<int>, DataflowBlockOptions, int>)buffer).Update(null, bounded);
            // Unchanged options keep the existing block instead of building another.
            Assert.Same(first, ((BlockNode<BufferBlock<int>, DataflowBlockOptions, int>)buffer).Update(null, bounded));
            Assert.True(first.Post(1));
            // With nothing consuming, the one slot stays filled, so Post returns false rather than
            // queueing.
            Assert.False(first.Post(2));

            var second = ((BlockNode<BufferBlock<int>, DataflowBlockOptions, int>)buffer).Update(null, optionsNode.Update(null, CancellationToken.None, 1, 2, "{0} Id={1}", true));
            // Changed options make the node build a new block. After the swap, the first block
            // still declines posts.
            Assert.NotSame(first, second);
            Assert.False(first.Post(3));
        }
    }
}
