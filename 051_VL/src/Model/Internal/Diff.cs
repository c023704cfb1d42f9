/*
 * One change between two versions of an element tree, as collected by DiffExtensions.Diff and
 * replayed by Apply. Before is null for additions and After is null for removals.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    class Diff
    {
        /// <summary>
        /// Elements from the root at the bottom up to the changed element, or to the compound whose
        /// children changed, on top.
        /// </summary>
        public readonly ImmutableStack<Element> Path;
        public readonly Compound Parent;
        public readonly Element Before;
        public readonly Element After;
        public readonly DiffKind Kind;
        public readonly ElementChangedProperties Properties;
        /// <summary>
        /// Child index before and after the change. The value is -1 where it does not apply, such
        /// as PositionBefore for an addition.
        /// </summary>
        public readonly int PositionBefore;
        public readonly int PositionAfter;
        /// <summary>
        /// Filled only for ChildrenOrderChanged, where each child identity maps to its index.
        /// </summary>
        public IReadOnlyDictionary<uint, int> OrderBefore = ImmutableDictionary<uint, int>.Empty;
        public IReadOnlyDictionary<uint, int> OrderAfter = ImmutableDictionary<uint, int>.Empty;

        public Diff(ImmutableStack<Element> path, Compound parent, Element before, Element after, DiffKind kind, ElementChangedProperties properties = ElementChangedProperties.None, int positionBefore = -1, int positionAfter = -1)
        {
            Path = path;
            Parent = parent;
            Before = before;
            After = after;
            Kind = kind;
            Properties = properties;
            PositionBefore = positionBefore;
            PositionAfter = positionAfter;
        }

        /// <summary>
        /// Identity is the same for Before and After
        /// </summary>
        public uint Identity => Before?.Identity ?? After.Identity;

        public override string ToString()
        {
            // Enumerating the stack starts at the top, so the location reads from the deepest
            // element up to the root.
            var location = string.Join("/", Path);
            switch (Kind)
            {
                case DiffKind.Added:
                    return $"Added {After} to {location}";
                case DiffKind.Removed:
                    return $"Removed {Before} from {location}";
                case DiffKind.Modified:
                    return $"Modified {After} in {location}";
                case DiffKind.ChildrenOrderChanged:
                    return $"Changed order of children in {Before}";
                default:
                    return "Unkown DiffKind";
            }
        }
    }
}
