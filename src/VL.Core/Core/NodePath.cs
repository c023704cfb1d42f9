/*
 * Holds a node's path as an immutable stack of ids, with the root at the bottom and the node on
 * top. Push builds a child path and leaves the parent path unchanged. Equality, hashing and text
 * treat a null stack as empty.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Core
{
    /// <summary>
    /// The path of a node instance: the ids of the elements from the root down to the node
    /// (the top of the stack is the node itself).
    /// </summary>
    [Serializable]
    public readonly struct NodePath : IEquatable<NodePath>
    {
        public static readonly NodePath Default = new NodePath(ImmutableStack<UniqueId>.Empty);

        public NodePath(ImmutableStack<UniqueId> stack)
        {
            Stack = stack;
        }

        public ImmutableStack<UniqueId> Stack { get; }

        /// <summary>
        /// A default(NodePath) has a null stack, so it counts as default here too.
        /// </summary>
        public bool IsDefault => Stack is null || Stack.IsEmpty;

        public NodePath Push(UniqueId id) => new NodePath((Stack ?? ImmutableStack<UniqueId>.Empty).Push(id));

        public bool Equals(NodePath other)
        {
            var a = Stack ?? ImmutableStack<UniqueId>.Empty;
            var b = other.Stack ?? ImmutableStack<UniqueId>.Empty;
            // The ids are compared in stack order, so the same ids in another order make a
            // different path.
            return a.SequenceEqual(b);
        }

        public override bool Equals(object obj) => obj is NodePath other && Equals(other);

        public override int GetHashCode()
        {
            // A null stack and an empty stack both hash to 17, which matches Equals.
            var hash = 17;
            if (Stack != null)
                foreach (var id in Stack)
                    hash = hash * 31 + id.GetHashCode();
            return hash;
        }

        public static bool operator ==(NodePath a, NodePath b) => a.Equals(b);

        public static bool operator !=(NodePath a, NodePath b) => !a.Equals(b);

        /// <summary>
        /// The stack enumerates from the top, so Reverse prints the root first: pushing A then B
        /// gives "A &gt; B".
        /// </summary>
        public override string ToString() => string.Join(" > ", (Stack ?? ImmutableStack<UniqueId>.Empty).Reverse());
    }
}
