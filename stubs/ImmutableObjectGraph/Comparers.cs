// Stand-in for ImmutableObjectGraph's Comparers (package not served).
using System.Collections.Generic;
using System.Linq;

namespace ImmutableObjectGraph
{
    public static class Comparers
    {
        /// <summary>Equal when both have the same identity.</summary>
        public static IEqualityComparer<IRecursiveType> Identity { get; } = new IdentityEqualityComparer();

        /// <summary>Equal when the same identity and no property differs; with children, the children too (by identity, in order).</summary>
        public static IEqualityComparer<IRecursiveDiffingType<TPropertiesEnum, TDiffGram>> ByValue<TPropertiesEnum, TDiffGram>(bool includeRecursiveChildren)
            => new ByValueEqualityComparer<TPropertiesEnum, TDiffGram>(includeRecursiveChildren);

        private sealed class IdentityEqualityComparer : IEqualityComparer<IRecursiveType>
        {
            public bool Equals(IRecursiveType x, IRecursiveType y)
            {
                if (x == null || y == null)
                    return x == null && y == null;
                return x.Identity == y.Identity;
            }

            public int GetHashCode(IRecursiveType obj) => obj?.Identity.GetHashCode() ?? 0;
        }

        private sealed class ByValueEqualityComparer<TPropertiesEnum, TDiffGram> : IEqualityComparer<IRecursiveDiffingType<TPropertiesEnum, TDiffGram>>
        {
            private readonly bool includeRecursiveChildren;

            public ByValueEqualityComparer(bool includeRecursiveChildren) => this.includeRecursiveChildren = includeRecursiveChildren;

            public bool Equals(IRecursiveDiffingType<TPropertiesEnum, TDiffGram> x, IRecursiveDiffingType<TPropertiesEnum, TDiffGram> y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null || x.Identity != y.Identity)
                    return false;
                if (!x.Equals(x.DiffProperties(y), default))
                    return false;
                if (!includeRecursiveChildren)
                    return true;
                var xChildren = (x as IRecursiveParent)?.Children ?? (IReadOnlyCollection<IRecursiveType>)new IRecursiveType[0];
                var yChildren = (y as IRecursiveParent)?.Children ?? (IReadOnlyCollection<IRecursiveType>)new IRecursiveType[0];
                if (xChildren.Count != yChildren.Count)
                    return false;
                return xChildren.Zip(yChildren, (a, b) => Equals(a as IRecursiveDiffingType<TPropertiesEnum, TDiffGram>, b as IRecursiveDiffingType<TPropertiesEnum, TDiffGram>)).All(e => e);
            }

            public int GetHashCode(IRecursiveDiffingType<TPropertiesEnum, TDiffGram> obj) => obj?.Identity.GetHashCode() ?? 0;
        }
    }
}
