using System.Threading.Tasks;

namespace VL.TPL.Dataflow.Internal
{
    /// <summary>
    /// Makes the state of one worker of a block.
    /// </summary>
    public delegate void CreateHandler(int workerId, out object stateOutput);

    /// <summary>
    /// Handles one item on a worker: takes the worker's state and the item, gives the new state
    /// and the task of the result.
    /// </summary>
    public delegate void AsyncUpdateHandler<TInput, TOutput>(object stateInput, TInput input, out object stateOutput, out Task<TOutput> asyncResult);
}
