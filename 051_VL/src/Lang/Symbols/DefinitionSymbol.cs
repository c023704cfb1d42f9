/*
 * Abstract base for definition symbols that passes its constructor arguments to
 * CategorizableSymbol and gives IDefinitionSymbol empty defaults: a null node, no referenced
 * definitions and no messages.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using VL.Model;
using System.Linq;

namespace VL.Lang.Symbols
{
    public abstract class DefinitionSymbol : CategorizableSymbol, IDefinitionSymbol
    {
        public DefinitionSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, Category parentCategory) 
            : base(kind, parent, name, parentCategory)
        {
        }

        /// <summary>
        /// These members are explicit implementations, so they are reachable only through the
        /// interfaces.
        /// </summary>
        Node IDefinitionSymbol.Node => null;

        /// <summary>
        /// Callers get an empty collection, not null.
        /// </summary>
        IReadOnlyCollection<IDefinitionSymbol> IDefinitionSymbol.DirectlyReferencedDefinitions => Array.Empty<IDefinitionSymbol>();

        IReadOnlyCollection<IDefinitionSymbol> IDefinitionSymbol.IndirectlyReferencedDefinitions => Array.Empty<IDefinitionSymbol>();

        IEnumerable<Message<ElementId>> ISymbolWithMessages.Messages => Enumerable.Empty<Message<ElementId>>();
    }
}
