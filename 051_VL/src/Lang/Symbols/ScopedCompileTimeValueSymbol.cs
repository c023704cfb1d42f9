/*
 * Wraps an unscoped compile-time value for a document, forwarding kind, serialized value and CLR
 * value lookup to it while Dispatch visits the wrapper.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class ScopedCompileTimeValueSymbol : ScopedSymbol, ICompileTimeValueSymbol
    {
        public ScopedCompileTimeValueSymbol(DocSymbols docSymbols, ICompileTimeValueSymbol unscoped, bool useDocSymbolsAsSource) 
            : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
        }

        /// <summary>
        /// Null when the wrapped symbol isn't a compile-time value, in which case every forwarding
        /// member throws.
        /// </summary>
        public new ICompileTimeValueSymbol Unscoped => FUnscoped as ICompileTimeValueSymbol;

        public override ElementKind Kind => Unscoped.Kind;

        public object SerializedValue => Unscoped.SerializedValue;

        public object GetClrValue(Type type, IVLFactory factory) => Unscoped.GetClrValue(type, factory);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
