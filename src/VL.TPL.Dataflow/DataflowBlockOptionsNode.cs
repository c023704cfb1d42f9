/*
 * Returns a DataflowBlockOptions for the given inputs. It keeps the previous instance when every
 * input matches it and builds a new one otherwise. BlockNode compares options by reference, so an
 * unchanged instance keeps the block, and a new instance makes the block anew.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace VL.TPL.Dataflow
{
    /// <summary>
    /// Makes DataflowBlockOptions; the same instance while the inputs stay the same, so the blocks
    /// built from them are kept.
    /// </summary>
    public sealed class DataflowBlockOptionsNode
    {
        DataflowBlockOptions options;

        public DataflowBlockOptions Update(TaskScheduler taskScheduler, CancellationToken cancellationToken, int maxMessagesPerTask, int boundedCapacity, string nameFormat, bool ensureOrdered)
        {
            // A null scheduler stands for TaskScheduler.Default, so passing null and passing
            // Default compare equal and neither causes a new instance on each call.
            taskScheduler ??= TaskScheduler.Default;
            if (options is null || options.TaskScheduler != taskScheduler || options.CancellationToken != cancellationToken || options.MaxMessagesPerTask != maxMessagesPerTask
                || options.BoundedCapacity != boundedCapacity || options.NameFormat != nameFormat || options.EnsureOrdered != ensureOrdered)
            {
                options = new DataflowBlockOptions
                {
                    TaskScheduler = taskScheduler,
                    CancellationToken = cancellationToken,
                    MaxMessagesPerTask = maxMessagesPerTask,
                    BoundedCapacity = boundedCapacity,
                    NameFormat = nameFormat,
                    EnsureOrdered = ensureOrdered,
                };
            }
            return options;
        }
    }
}
