// Stand-in for ImmutableObjectGraph's recursive-type interfaces (package not served).
using System.Collections.Generic;
using System.Collections.Immutable;

namespace ImmutableObjectGraph
{
    public interface IRecursiveType
    {
        uint Identity { get; }
    }

    public interface IRecursiveParent : IRecursiveType
    {
        IReadOnlyCollection<IRecursiveType> Children { get; }

        ParentedRecursiveType<IRecursiveParent<IRecursiveType>, IRecursiveType> GetParentedNode(uint identity);
    }

    public interface IRecursiveParent<out TRecursiveType> : IRecursiveParent
        where TRecursiveType : IRecursiveType
    {
        new IReadOnlyCollection<TRecursiveType> Children { get; }
    }

    public interface IRecursiveParentWithOrderedChildren : IRecursiveParent
    {
        new IReadOnlyList<IRecursiveType> Children { get; }

        int IndexOf(IRecursiveType value);
    }

    public interface IRecursiveParentWithChildReplacement<TRecursiveType> : IRecursiveParent<TRecursiveType>
        where TRecursiveType : IRecursiveType
    {
        IRecursiveParent<TRecursiveType> ReplaceChild(ImmutableStack<TRecursiveType> oldSpine, ImmutableStack<TRecursiveType> newSpine);
    }

    public interface IRecursiveParentWithLookupTable<TRecursiveType> : IRecursiveParent<TRecursiveType>
        where TRecursiveType : IRecursiveType
    {
        new IReadOnlyCollection<TRecursiveType> Children { get; }

        uint InefficiencyLoad { get; }

        ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> LookupTable { get; }
    }

    public interface IRecursiveDiffingType<TPropertiesEnum, TDiffGram> : IRecursiveType
    {
        TPropertiesEnum ParentProperty { get; }

        TPropertiesEnum PositionUnderParentProperty { get; }

        TDiffGram Add(IRecursiveType after);

        TDiffGram Change(IRecursiveType before, IRecursiveType after, TPropertiesEnum diff);

        TDiffGram Remove(IRecursiveType before);

        TPropertiesEnum DiffProperties(IRecursiveType other);

        bool Equals(TPropertiesEnum first, TPropertiesEnum second);

        TPropertiesEnum Union(TPropertiesEnum first, TPropertiesEnum second);
    }

    public enum ChangeKind
    {
        Add,
        Remove,
        Replace,
        Change,
    }

    /// <summary>A node together with the parent that holds it (default when not found).</summary>
    public struct ParentedRecursiveType<TRecursiveParent, TRecursiveType>
        where TRecursiveParent : IRecursiveParent<TRecursiveType>
        where TRecursiveType : IRecursiveType
    {
        public ParentedRecursiveType(TRecursiveType value, TRecursiveParent parent = default)
        {
            Value = value;
            Parent = parent;
        }

        public TRecursiveType Value { get; }

        public TRecursiveParent Parent { get; }
    }
}
