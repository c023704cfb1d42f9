/*
 * Identifies an element by an immutable stack of uint ids. The top entry is the solution id, the
 * next is the document id, and the bottom is the element id. For example, pushing 7, then 3, then
 * 1 gives SolutionId 1, DocumentId 3 and ElementId 7. Equality compares both ids and the whole
 * path. The hash uses only ElementId, so equal elements in different documents collide but still
 * compare unequal.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model
{
    /// <summary>
    /// An immutable structure uniquely identifying an element in the system.
    /// </summary>
    public sealed class ElementIdentifier : IEquatable<ElementIdentifier>
    {
        public static readonly ElementIdentifier Empty = new ElementIdentifier(ImmutableStack<uint>.Empty);

        public ElementIdentifier(ImmutableStack<uint> path)
        {
            Path = path;

            // An empty path leaves DocumentId and ElementId at 0. A one-entry path gives
            // DocumentId 0, and its ElementId equals the solution id.
            if (!path.IsEmpty)
            {
                DocumentId = path.Skip(1).FirstOrDefault();
                ElementId = path.LastOrDefault();
            }
        }

        /// <summary>
        /// A natural path from the parent to this element.
        /// </summary>
        public ImmutableStack<uint> Path { get; }

        public uint SolutionId => Path.IsEmpty ? 0 : Path.Peek();

        public uint DocumentId { get; }

        public uint ElementId { get; }

        public bool IsEmpty => Path.IsEmpty;
            
        /// <summary>
        /// Returns the element identifier that represents a reference to this document.
        /// </summary>
        public ElementIdentifier GetElementIdentifierForDocument()
        {
            if (IsEmpty)
                return Empty;
            
            // Builds a two-entry path. For solution 1 and document 3, the result has DocumentId 3
            // and ElementId 3, because the bottom entry is the document.
            return new ElementIdentifier(ImmutableStack<uint>.Empty
                .Push(DocumentId)
                .Push(SolutionId));
        }

        public override bool Equals(object obj) => (obj as ElementIdentifier != null) && Equals((ElementIdentifier)obj);

        public bool Equals(ElementIdentifier other) =>
            (other != null)
            && (DocumentId == other.DocumentId) 
            && (ElementId == other.ElementId)
            && Path.SequenceEqual(other.Path);

        public override int GetHashCode()
        {
            // Consistent with Equals, since equal identifiers always share ElementId.
            return ElementId.GetHashCode();
        }

        public static bool operator ==(ElementIdentifier a, ElementIdentifier b)
        {
            if (ReferenceEquals(a, b))
                return true;
            
            // If only a is null, the result is false. If only b is null, Equals returns false.
            if (a is null)
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(ElementIdentifier a, ElementIdentifier b) => !(a == b);
    }
}
