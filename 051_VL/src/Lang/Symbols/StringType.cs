/*
 * Models the immutable text type: it lives in the host's text category, reports the global host as
 * its symbol source, carries a settable IsFileName flag, and passes itself to the visitor.
 */
using System;
using VL.Core;

namespace VL.Lang.Symbols
{
    public class StringType : ConcreteType
    {
        public StringType()
            : base(SymbolHost.GSymbolHost.TextCategory)
        {
            IsImmutableDefinition = true;
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            throw new NotImplementedException();
        }

        public override ISymbolSource SymbolSource
        {
            get
            {
                return SymbolHost.GSymbolHost;
            }
        }

        public bool IsFileName
        {
            get;
            set;
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
