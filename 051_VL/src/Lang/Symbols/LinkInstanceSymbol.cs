/*
 * Wraps a link of an original patch for one patch instance, forwarding its flags and resolving
 * both ends to their instances through the root patch's symbol map.
 */
namespace VL.Lang.Symbols
{
    public sealed class LinkInstanceSymbol : InstanceSymbol, ILinkSymbol
    {
        public LinkInstanceSymbol(PatchInstanceSymbol patch, ILinkSymbol orginalSymbol) 
            : base(orginalSymbol)
        {
            ContainingPatch = patch;
        }

        public new ILinkSymbol OriginalSymbol => FOriginalSymbol as ILinkSymbol;

        public override PatchInstanceSymbol RootPatch => ContainingPatch.RootPatch;

        public PatchInstanceSymbol ContainingPatch { get; }

        public override ISymbol Parent => ContainingPatch;

        /// <summary>
        /// Looked up on each read. An end with no instance in the map falls back to Dummy.PinSymbol
        /// instead of null.
        /// </summary>
        public IDataHubSymbol DataSource => RootPatch.GetInstanceSymbol<IDataHubSymbol>(OriginalSymbol.DataSource) ?? Dummy.PinSymbol;

        public IDataHubSymbol DataSink => RootPatch.GetInstanceSymbol<IDataHubSymbol>(OriginalSymbol.DataSink) ?? Dummy.PinSymbol;

        public bool IsReference => OriginalSymbol.IsReference;

        public bool IsFeedback => OriginalSymbol.IsFeedback;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as LinkInstanceSymbol);
        }
    }
}
