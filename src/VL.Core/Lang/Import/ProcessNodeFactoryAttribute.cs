using System;
using System.Collections.Generic;

namespace VL.Core.Import
{
    /// <summary>
    /// Put on a class whose process nodes are made by a factory (FactoryType implements IProcessNodeFactory).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ProcessNodeFactoryAttribute : Attribute
    {
        public ProcessNodeFactoryAttribute(Type factoryType)
        {
            FactoryType = factoryType;
        }

        public Type FactoryType { get; }

        /// <summary>
        /// Whether the class itself is imported too.
        /// </summary>
        public bool ImportClass { get; set; }

        public IProcessNodeFactory CreateFactory() => (IProcessNodeFactory)Activator.CreateInstance(FactoryType);
    }

    /// <summary>
    /// Describes the process nodes of a class: each with its attribute and data the factory gets back.
    /// </summary>
    public interface IProcessNodeFactory
    {
        IEnumerable<(ProcessNodeAttribute Attribute, string PrivateData)> GetNodes();

        /// <summary>
        /// The nodes offered to a document at the given path.
        /// </summary>
        IEnumerable<(ProcessNodeAttribute Attribute, string PrivateData)> GetNodesForPath(string path);
    }
}
