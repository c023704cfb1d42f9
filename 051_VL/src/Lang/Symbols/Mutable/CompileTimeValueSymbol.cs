/*
 * Holds a compile-time constant as a replaceable CLR object and exposes it as is or in serialized
 * form.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class CompileTimeValueSymbol : Symbol, ICompileTimeValueSymbol
    {
        public CompileTimeValueSymbol(ISymbol parent, object value) : base(ElementKind.None, parent)
        {
            ClrValue = value;
        }

        public object ClrValue { get; set; }

        /// <summary>
        /// Type and factory are ignored; the stored object is returned unchanged.
        /// </summary>
        public object GetClrValue(Type type, IVLFactory factory) => ClrValue;

        private object serializedValue;
        /// <summary>
        /// Serialized on first read and cached; later ClrValue changes don't update it.
        /// </summary>
        public object SerializedValue => serializedValue ?? (serializedValue = Values.Serialize(Values.Factory, ClrValue, false, false, false));

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
