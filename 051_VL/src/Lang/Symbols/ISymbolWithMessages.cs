/*
 * Two separate contracts let a symbol expose its own messages and messages about its body.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface ISymbolWithMessages
    {
        IEnumerable<Message> Messages { get; }
    }

    public interface ISymbolWithBodyMessages
    {
        IEnumerable<Message> BodyMessages { get; }
    }
}
