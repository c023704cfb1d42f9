/*
 * Describes a node definition that can return the messages that apply to one particular node using
 * it.
 */
using System.Collections.Generic;
using VL.Model;

namespace VL.Lang.Symbols
{
    public interface INodeDefinitionSymbolWithMessages : INodeDefinitionSymbol
    {
        IEnumerable<Message> GetMessagesFor(INodeSymbol node);
    }
}
