using System;

namespace VL.Core
{
    /// <summary>
    /// An error raised while a patch runs, with the node context it was raised in (its path tells
    /// the nodes, from the entry point down, that the editor marks).
    /// </summary>
    [Serializable]
    public class RuntimeException : Exception
    {
        public RuntimeException(Exception innerException, NodeContext nodeContext)
            : base(innerException?.Message, innerException)
        {
            NodeContext = nodeContext;
        }

        [NonSerialized]
        readonly NodeContext nodeContext;

        public NodeContext NodeContext { get => nodeContext; private init => nodeContext = value; }
    }
}
