/*
 * Abstract base for mutable definition symbols: it rejects an empty name at construction, holds
 * patched, foreign and indirection flags, and reports no messages, node or doc symbols. Copy first
 * takes the base state and then IsPatched.
 */
using System;
using VL.Core;
using ImmutableObjectGraph;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public abstract class DefinitionSymbol : CategorizableSymbol, IDefinitionSymbol
    {
        public DefinitionSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, Category parentCategory)
            : base(kind, parent, name, parentCategory)
        {
            // Empty names fail here with an ArgumentException before any derived constructor body
            // runs.
            if (name.IsEmpty)
                throw new ArgumentException("Name must not be empty.", nameof(name));
        }

        public bool IsPatched { get; set; }

        public bool HasIndirectionInTargetCode { get; set; }

        public bool IsForeign { get; set; }

        public ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

        INodeDefinition IDefinitionSymbol.Node => null;

        DocSymbols IDefinitionSymbol.DocSymbols => null;

        /// <summary>
        /// Only IsPatched is copied at this level; HasIndirectionInTargetCode and IsForeign keep
        /// their current values.
        /// </summary>
        public void Copy(IDefinitionSymbol definition)
        {
            base.Copy(definition);
            IsPatched = definition.IsPatched;
        }
    }
}
