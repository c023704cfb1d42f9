using System.Collections.Concurrent;

namespace VL.Model.Internal;

/// <summary>
/// Process-global static registry that maps authored element IDs to a stable
/// Identity range per .vl document. This guarantees that the same element
/// receives the same Identity across independent compilations (e.g. custom app
/// host vs VL.Live project host), which is critical for shared-process cache
/// keys like NodeInfo reuse and ITypeAdapter feedback.
/// </summary>
internal static class DocumentIdRegistry
{
    private static readonly ConcurrentDictionary<string, Entry> s_entries = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Returns the shared entry for the given document path. Thread-safe.
    /// </summary>
    internal static Entry GetOrCreate(string documentPath)
        => s_entries.GetOrAdd(documentPath, _ => new Entry());

    /// <summary>
    /// Seed the entry's ID map once from the loaded document's authored IDs.
    /// Uses TryAdd so the first seeder wins — all compilation paths read from
    /// the same file, so the mapping is the same regardless of who writes it.
    /// </summary>
    internal static void Seed(string? documentPath, IEnumerable<Element> elements)
    {
        if (documentPath is null) return;
        // The entry is created even when no element carries a SerializedId, so an empty document
        // still registers its path.
        var entry = GetOrCreate(documentPath);
        // The per-entry lock serializes concurrent seeders of the same path, since IdMap is a
        // plain Dictionary.
        lock (entry.Lock)
        {
            foreach (var el in elements)
            {
                // Elements without an authored ID cannot be looked up later, so they are left out
                // of the map.
                if (el.SerializedId is not null)
                    entry.IdMap.TryAdd(el.SerializedId, el.Identity);
            }
        }
    }

    /// <summary>
    /// Unregister the entry for a document path. Call when the last compiler
    /// referencing this path is disposed (all documents for the path removed).
    /// </summary>
    internal static void Unregister(string? documentPath)
    {
        // Removing the entry means a later GetOrCreate for the same path starts with an empty map,
        // and the next seeder's identities win.
        if (documentPath is not null)
            s_entries.TryRemove(documentPath, out _);
    }

    /// <summary>
    /// Per-document shared state. Created once per distinct document path.
    /// </summary>
    internal sealed class Entry
    {
        /// <summary>
        /// Stable mapping from authored element ID (e.g. "A69FB0…") to Identity.
        /// Populated by Seed; the first seeder wins.
        /// </summary>
        internal readonly Dictionary<string, uint> IdMap = new();

        /// <summary>
        /// Guards IdMap updates.
        /// </summary>
        internal readonly object Lock = new();
    }
}
