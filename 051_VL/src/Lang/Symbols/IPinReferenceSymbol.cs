/*
 * A pin reference, together with its scope, that can be matched against node definitions and pin
 * definitions.
 */
using VL.Model;

namespace VL.Lang.Symbols;

public interface IPinReferenceSymbol
{
    PinReference Model { get; }

    IScope Scope { get; }

    bool Matches(INodeDefinitionSymbol node);

    bool Matches(IPinDefinitionSymbol pin);
}
