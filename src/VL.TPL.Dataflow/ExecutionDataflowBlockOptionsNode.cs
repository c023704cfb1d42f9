/*
 * Caches ExecutionDataflowBlockOptions the same way as the plain options node, but also compares
 * the degree of parallelism and the single-producer flag. Each call returns the stored instance
 * unless one of the eight inputs differs from it.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace VL.TPL.Dataflow
{
    /// <summary>
    /// Makes ExecutionDataflowBlockOptions; the same instance while the inputs stay the same, so
    /// the blocks built from them are kept.
    /// </summary>
    public sealed class ExecutionDataflowBlockOptionsNode
    {
        ExecutionDataflowBlockOptions options;

        public ExecutionDataflowBlockOptions Update(TaskScheduler taskScheduler, CancellationToken cancellationToken, int maxMessagesPerTask, int boundedCapacity, string nameFormat, bool ensureOrdered,
            int maxDegreeOfParallelism, bool singleProducerConstrained)
        {
            // Null is mapped to TaskScheduler.Default before comparing, so null does not count as
            // a change.
            taskScheduler ??= TaskScheduler.Default;
            // Every field is compared, so changing any single input, such as
            // maxDegreeOfParallelism from 1 to 4, replaces the instance. The old instance is left
            // as it was, so blocks already built from it keep their settings. NameFormat is
            // compared by string value.
            if (options is null || options.TaskScheduler != taskScheduler || options.CancellationToken != cancellationToken || options.MaxMessagesPerTask != maxMessagesPerTask
                || options.BoundedCapacity != boundedCapacity || options.NameFormat != nameFormat || options.EnsureOrdered != ensureOrdered
                || options.MaxDegreeOfParallelism != maxDegreeOfParallelism || options.SingleProducerConstrained != singleProducerConstrained)
            {
                options = new ExecutionDataflowBlockOptions
                {
                    TaskScheduler = taskScheduler,
                    CancellationToken = cancellationToken,
                    MaxMessagesPerTask = maxMessagesPerTask,
                    BoundedCapacity = boundedCapacity,
                    NameFormat = nameFormat,
                    EnsureOrdered = ensureOrdered,
                    MaxDegreeOfParallelism = maxDegreeOfParallelism,
                    SingleProducerConstrained = singleProducerConstrained,
                };
            }
            return options;
        }
    }
}
