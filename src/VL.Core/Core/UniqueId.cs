using System;

namespace VL.Core
{
    /// <summary>
    /// Identifies a patch element: the document it lives in and its persistent id there.
    /// </summary>
    [Serializable]
    public readonly struct UniqueId : IEquatable<UniqueId>
    {
        public UniqueId(string documentId, string elementId, uint tracingId = 0)
        {
            DocumentId = documentId;
            ElementId = elementId;
            TracingId = tracingId;
        }

        public string DocumentId { get; }

        public string ElementId { get; }

        public uint TracingId { get; }

        /// <summary>
        /// The id of the element in this session only (its tracing id): it changes from run to run.
        /// </summary>
        public uint VolatileId => TracingId;

        /// <summary>
        /// No id (the default value): neither a document nor an element.
        /// </summary>
        public bool IsDefault => DocumentId is null && ElementId is null;

        public bool Equals(UniqueId other) => DocumentId == other.DocumentId && ElementId == other.ElementId;

        public override bool Equals(object obj) => obj is UniqueId other && Equals(other);

        public override int GetHashCode() => ((DocumentId?.GetHashCode() ?? 0) * 397) ^ (ElementId?.GetHashCode() ?? 0);

        public static bool operator ==(UniqueId a, UniqueId b) => a.Equals(b);

        public static bool operator !=(UniqueId a, UniqueId b) => !a.Equals(b);

        public override string ToString() => $"{DocumentId}/{ElementId}";
    }
}
