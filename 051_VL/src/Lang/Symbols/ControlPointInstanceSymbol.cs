/*
 * Wraps an original patch's control-point symbols so they can be read inside one patch instance.
 * Most values are forwarded to the wrapped symbol, but the owning patch or node is the instance
 * that built the wrapper. LinkControlPointInstanceSymbol belongs directly to a patch.
 * BorderControlPointInstanceSymbol belongs to a node and resolves its counterpart and types
 * through the instance tree.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class ControlPointInstanceSymbol : DataHubInstanceSymbol, IControlPointSymbol
    {
        public ControlPointInstanceSymbol(IControlPointSymbol orginalSymbol)
            : base(orginalSymbol)
        {
        }

        public new IControlPointSymbol OriginalSymbol => 
            FOriginalSymbol as IControlPointSymbol;

        public Alignment Alignment => OriginalSymbol.Alignment;

        public override CompileTimeValue Value => OriginalSymbol.Value;
    }

    public sealed class LinkControlPointInstanceSymbol : ControlPointInstanceSymbol
    {
        public LinkControlPointInstanceSymbol(PatchInstanceSymbol containingPatch, IControlPointSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override ISymbol Parent => ContainingPatch;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// The hash is the wrapped original's hash, so wrappers of one original in different patch
        /// instances share a hash code. Equals returns true at once for the same reference;
        /// otherwise it defers to the overload that takes the typed symbol, which receives null for
        /// any other type.
        /// </summary>
        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as LinkControlPointInstanceSymbol);
        }
    }
    
    public sealed class BorderControlPointInstanceSymbol : ControlPointInstanceSymbol, IBorderControlPointSymbol
    {
        public BorderControlPointInstanceSymbol(NodeInstanceSymbol containingNode, IControlPointSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingNode = containingNode;
        }

        public new IBorderControlPointSymbol OriginalSymbol =>
            FOriginalSymbol as IBorderControlPointSymbol;

        public NodeInstanceSymbol ContainingNode { get; }

        /// <summary>
        /// The patch is taken from the containing node rather than stored, so it always matches
        /// that node's patch.
        /// </summary>
        public override PatchInstanceSymbol ContainingPatch => ContainingNode.ContainingPatch;

        public override ISymbol Parent => ContainingNode;

        /// <summary>
        /// Looks up the original counterpart's instance in the root patch's map on every read, and
        /// gives null when the map has no instance for it.
        /// </summary>
        public IBorderControlPointSymbol CounterPart => RootPatch.GetInstanceSymbol<IBorderControlPointSymbol>(OriginalSymbol.CounterPart);

        public bool IsSplicer => OriginalSymbol.IsSplicer;

        public bool IsAccumulator => OriginalSymbol.IsAccumulator;

        public bool HasValidType => OriginalSymbol.HasValidType;

        /// <summary>
        /// A Bottom-aligned point reads inward as SinkType and outward as SourceType. Any other
        /// alignment swaps the two, so a top point has InnerType = SourceType and OuterType =
        /// SinkType.
        /// </summary>
        public ITypeSymbol InnerType => this.Alignment != Alignment.Bottom ? SourceType : SinkType;

        public ITypeSymbol OuterType => this.Alignment == Alignment.Bottom ? SourceType : SinkType;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as BorderControlPointInstanceSymbol);
        }
    }
}
