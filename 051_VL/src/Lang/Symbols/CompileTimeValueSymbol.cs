/*
 * Symbol for a compile-time value in a patch, wrapping the model's serialized value. It converts
 * that value to a CLR value on first request and keeps the result for later requests.
 */
using System;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Model;
using System.Threading;

namespace VL.Lang.Symbols
{
    public class CompileTimeValueSymbol : PatchedSymbol, ICompileTimeValueSymbol
    {
        private readonly ICompileTimeValue FModel;
        private Lazy<object> FClrValue;

        public CompileTimeValueSymbol(PatchedSymbol parent, ICompileTimeValue model, IElement associatedElement)
            : base(parent, associatedElement)
        {
            // Both the parent and the model are required; a null for either throws
            // ArgumentNullException.
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            FModel = model;
        }

        public new PatchedSymbol Parent => FParent as PatchedSymbol;

        public override ElementKind Kind => ElementKind.None;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((ICompileTimeValueSymbol)this);

        public object SerializedValue => FModel.SerializedValue;

        /// <summary>
        /// The type and factory from the first call decide the cached result; later calls return it
        /// whatever they pass. PublicationOnly lets concurrent first calls each run the conversion,
        /// but only one result is kept.
        /// </summary>
        public object GetClrValue(Type type, IVLFactory factory) => (FClrValue ?? (FClrValue = new Lazy<object>(() => FModel.GetClrValue(type, factory), LazyThreadSafetyMode.PublicationOnly))).Value;

        internal override void CollectMessages(MessageCollectionContext context)
        {
        }
    }
}
