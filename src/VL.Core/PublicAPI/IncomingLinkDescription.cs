using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// A link from outside into the patch of a custom region.
    /// </summary>
    public sealed class IncomingLinkDescription
    {
        public IncomingLinkDescription(Type type, int index)
        {
            Type = type;
            Index = index;
        }

        public Type Type { get; }

        public int Index { get; }
    }
}
