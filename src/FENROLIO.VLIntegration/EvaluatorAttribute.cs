using System;

namespace FENROLIO.VLIntegration
{
    /// <summary>
    /// Marks the evaluator of a node; the id is the persistent id of the node's definition, by
    /// which the host finds the evaluator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class EvaluatorAttribute : Attribute
    {
        public EvaluatorAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
