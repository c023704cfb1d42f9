using System;
using FENROLIO.Utils.Streams;
using VL.Core;

namespace FENROLIO.VLIntegration
{
    /// <summary>
    /// Evaluates a node over spreads: the host hands in one stream per input pin and one per output
    /// pin and the number of slices to compute.
    /// </summary>
    public interface INodeEvaluator
    {
        /// <summary>
        /// The type that supplies the node's adaptive implementations.
        /// </summary>
        Type GetWitness();

        /// <summary>
        /// Creates the state of one slice of a process node (null for an operation).
        /// </summary>
        object CreateNode(NodeContext nodeContext);

        void Evaluate(int maxLength, IInStream[] inputStreams, IOutStream[] outputStreams);
    }
}
