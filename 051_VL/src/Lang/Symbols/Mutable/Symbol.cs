/*
 * Root of the mutable symbol tree. It holds kind, parent, element, attributes, ids and the symbol
 * source, plus a one-way frozen flag. After Freeze, setters that call ThrowIfFrozen reject
 * changes, while TracingId, UniqueId, Attributes and SymbolSource stay writable. Subclasses route
 * visitors through Dispatch.
 */
using VL.Core;
using VL.Model;
using System.Collections.Immutable;
using System;
using System.Diagnostics;

namespace VL.Lang.Symbols.Mutable
{
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class Symbol : ISymbol
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        private IElement FElement;

        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

        protected bool FIsUnused;

        public IElement Element
        {
            get
            {
                return FElement;
            }
            set
            {
                ThrowIfFrozen();
                FElement = value;
            }
        }

        public ISymbol Parent { get; internal set; }

        public ImmutableArray<AttributeData> Attributes { get; set; } = ImmutableArray<AttributeData>.Empty;

        public bool IsUnused
        {
            get
            {
                return FIsUnused;
            }
            set
            {
                ThrowIfFrozen();
                FIsUnused = value;
            }
        }

        public uint TracingId { get; set; }

        public UniqueId UniqueId { get; set; }

        public bool IsFrozen { get; private set; }

        public Symbol(ElementKind kind, ISymbol parent)
        {
            Kind = kind;
            Parent = parent;
            // A child takes its parent's source, and a root symbol with a null parent gets the
            // dummy source.
            SymbolSource = parent?.SymbolSource ?? Dummy.SymbolSource;
        }

        public ElementKind Kind { get; internal set; }

        public void Copy(ISymbol symbol)
        {
            // The Element and IsUnused setters throw if this symbol is already frozen.
            Element = symbol.Element;
            IsUnused = symbol.IsUnused;
            TracingId = symbol.TracingId;
        }

        /// <summary>
        /// Returns whether the symbol was already frozen: false on the call that freezes it, true
        /// on every later call; nothing here unfreezes it.
        /// </summary>
        public virtual bool Freeze()
        {
            if (IsFrozen)
                return true;

            IsFrozen = true;
            return false;
        }

        protected void ThrowIfFrozen()
        {
            if (IsFrozen)
                throw new InvalidOperationException("Symbol is frozen. No modifications allowed.");
        }

        public string DebugInfo => GetType().Name + ". " + ToString();

        /// <summary>
        /// The immutable symbol this symbol is derived from, attached atm if any
        /// </summary>
        public ISymbolSource SymbolSource { get; set; }
    }
}
