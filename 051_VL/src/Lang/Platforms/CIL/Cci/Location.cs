/*
 * Supplies CCI source locations that point at a single spot in a Document, tying compiled members
 * back to a VL document. The base class makes every location zero-length: end line and column
 * repeat the start, Length is 0, and StartIndex is -1. Subclasses decide only the start line and
 * column.
 */
using Microsoft.Cci;
using System;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;

namespace VL.Lang.Platforms.CIL.Cci
{
    abstract class Location : IPrimarySourceLocation
    {
        private readonly Document document;

        public Location(Document document)
        {
            this.document = document;
        }

        public IDocument Document => document;

        public int EndColumn => StartColumn;

        public int EndLine => StartLine;

        public IPrimarySourceDocument PrimarySourceDocument => document;

        public bool Contains(ISourceLocation location)
        {
            throw new NotSupportedException();
        }

        public int CopyTo(int offset, char[] destination, int destinationOffset, int length)
        {
            throw new NotSupportedException();
        }

        public int EndIndex => StartIndex;

        public int Length => 0;

        public string Source => throw new NotSupportedException();

        public ISourceDocument SourceDocument => document;

        /// <summary>
        /// -1 marks that there is no character offset, and EndIndex inherits the same value.
        /// </summary>
        public int StartIndex => -1;

        public abstract int StartColumn { get; }
        public abstract int StartLine { get; }
    }

    class TypeLocation : Location
    {
        private readonly ConcreteType type;

        public TypeLocation(Document document, ConcreteType type) : base(document)
        {
            this.type = type;
        }

        public override int StartColumn => 1;

        public override int StartLine => 1;
    }

    class PatchSymbolLocation : Location
    {
        private readonly PatchSymbol symbol;

        public PatchSymbolLocation(Document document, PatchSymbol symbol) : base(document)
        {
            this.symbol = symbol;
        }

        public override int StartColumn => symbol.SecondaryLabel;

        public override int StartLine => symbol.PrimaryLabel;
    }
}
