/*
 * Exposes a choice-based reference in two forms, the model and the updated reference, along with
 * its category references and a method that returns text built from a reference description.
 */
using System.Collections.Immutable;

using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols;

public interface IChoiceBasedReferenceSymbol
{
    ChoiceBasedReference UpdatedReference { get; }
    ChoiceBasedReference Model { get; }
    ImmutableArray<ICategoryReferenceSymbol> CategoryReferences { get; }

    string GetUpdatedReferenceProsa(string refDescription);
}
