using System.Collections.Immutable;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base for definitions. Node is nullable because generated definitions have no model object.
    /// </summary>
    public interface IDefinitionSymbol : ICategorizableSymbol
    {
        /// <summary>
        /// The VL model object corresponding to this symbol.
        /// Can be null in case of generated nodes.
        /// </summary>
        INodeDefinition? Node { get; }

        /// <summary>
        /// The symbols of the document the definition stands in; null for definitions of no document.
        /// </summary>
        DocSymbols? DocSymbols { get; }

        /// <summary>
        /// True - if it's defined in another (binary) than the VL runtime.
        /// </summary>
        bool IsPatched { get;  }

        /// <summary>
        /// Marks definitions from outside the VL runtime.
        /// </summary>
        bool IsForeign { get; }

        /// <summary>
        /// True - if to call a node you don't need to insert a node vertex but you can map the file to the respective methon call directly.
        /// </summary>
        bool HasIndirectionInTargetCode { get; }

        /// <summary>
        /// Messages raised while defining this symbol.
        /// </summary>
        ImmutableArray<Message> Messages { get; }
    }
}
