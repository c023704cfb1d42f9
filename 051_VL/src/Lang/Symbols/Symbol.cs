/*
 * Base for symbols that sit in a parent chain and can be frozen. Once Freeze has run, the guarded
 * setters for Element, IsUnused and Origins throw, while Parent and Kind remain settable
 * internally. Ancestor walks and SymbolSource both follow Parent upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    [System.Diagnostics.DebuggerDisplay("{DebugInfo}")]
    public abstract class Symbol : ISymbol
    {
        Element FElement;
        public Element Element
        {
            get { return FElement; }
            set
            {
                ThrowIfFrozen();
                FElement = value;
            }
        }

        public ISymbol Parent { get; internal set; }

        /// <summary>
        /// Gets the symbol and all its ancestors.
        /// </summary>
        public IEnumerable<ISymbol> GetSelfAndAncestors()
        {
            // Starts at this symbol and follows Parent until it reaches null, so a root symbol
            // yields only itself.
            ISymbol current = this;
            while (current != null)
            {
                yield return current;
                current = current.Parent;
            }
        }

        /// <summary>
        /// Gets a list of all the ancestors of the symbol (excluding itself)
        /// </summary>
        public IEnumerable<ISymbol> GetAncestors()
        {
            return GetSelfAndAncestors().Skip(1);
        }

        bool FIsUnused;
        public bool IsUnused
        {
            get { return FIsUnused; }
            set
            {
                ThrowIfFrozen();
                FIsUnused = value;
            }
        }

        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

        public bool IsFrozen { get; private set; }

        public virtual bool IsIntendedToBeShared => false;

        IEnumerable<ISymbol> FOrigins;
        /// <summary>
        /// Instances created from another one. E.g. base types or specialized symbols.
        /// </summary>
        public IEnumerable<ISymbol> Origins 
        { 
            get { return FOrigins; }
            set 
            {
                ThrowIfFrozen();
                FOrigins = value;
            }
        }

        public ElementKind Kind { get; internal set; }

        public Symbol(ElementKind kind, ISymbol parent)
        {
            Kind = kind;
            Parent = parent;
        }

        /// <summary>
        /// Takes Element, IsUnused, Origins and Kind from the given symbol but not its Parent.
        /// Origins is copied into a new list, and a null Origins leaves the current value
        /// unchanged. Because of the guarded setters, this throws if this symbol is already frozen.
        /// </summary>
        public void Copy(Symbol symbol)
        {
            Element = symbol.Element;
            IsUnused = symbol.IsUnused;
            if (symbol.Origins != null)
                Origins = new List<ISymbol>(symbol.Origins);
            Kind = symbol.Kind;
        }

        /// <summary>
        /// Returns true when the symbol was already frozen and false on the call that actually
        /// freezes it, so an override can use the base result to do its own freezing once.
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

        public string DebugInfo => $"{GetType().Name}. {ToString()}";

        /// <summary>
        /// Delegates to the parent and is null when Parent is null.
        /// </summary>
        public ISymbolSource SymbolSource => Parent?.SymbolSource;
    }
}
