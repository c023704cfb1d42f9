/*
 * Describes a named fragment of a process node: its input and output pins, its operation and
 * whether it is the default.
 */
using System.Collections.Generic;
using VL.Model;

namespace VL.Lang.Symbols
{
    public interface IFragmentSymbol : INamedSymbol
    {
        /// <summary>
        /// The new modifier hides an inherited Process member with one typed as INodeSymbol.
        /// </summary>
        new INodeSymbol Process { get; }

        IEnumerable<IPinSymbol> Inputs { get; }
        IEnumerable<IPinSymbol> Outputs { get; }

        IOperationDefinitionSymbol Operation { get; }

        bool ExecuteOnlyIfInputsHaveBeenModified { get; }

        bool IsDefault { get; }
    }
}
