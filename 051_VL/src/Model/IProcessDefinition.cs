using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Model
{
    /// <summary>
    /// A node definition that additionally has public visibility, a state output and fragments.
    /// </summary>
    public interface IProcessDefinition : INodeDefinition
    {
        /// <summary>
        /// Gets a value indicating whether this is a public node definition, that is a definition that can be seen in the final program.
        /// </summary>
        bool IsPublic { get; }

        bool HasStateOut { get; }

        /// <summary>
        /// Enumerated lazily; callers wanting repeated passes should materialize it.
        /// </summary>
        IEnumerable<IFragment> Fragments { get; }
    }
}
