/*
 * Describes one edge from a symbol source to another and walks such edges. Level measures how deep
 * the reference graph goes below an edge. GetAdhocReferences follows forward references from a
 * start set, asks each referenced source for a sub-source belonging to a directory, and reports
 * each one it gets as a forward friend reference.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// As a record, two references with equal flags and an equal referenced source compare equal,
    /// which the seen set in GetAdhocReferences relies on.
    /// </summary>
    public record SymbolSourceReference
    {
        /// <summary>
        /// Consumers of an instance might use this definition.
        /// </summary>
        public bool IsForward { get; init; }

        /// <summary>
        /// Consumers of an instance can see its private symbols.
        /// </summary>
        public bool IsFriend { get; init; }

        /// <summary>
        /// The referenced symbol source.
        /// </summary>
        public required ISymbolSource ReferencedSymbolSource { get; init; }

        /// <summary>
        /// How many levels of references lie below the referenced source (0 when it references nothing); the target
        /// compilation writes the reference attributes of higher levels first.
        /// </summary>
        public int Level => GetLevel(ReferencedSymbolSource, new HashSet<ISymbolSource>());

        /// <summary>
        /// Depth-first; visiting holds the current path, so a cycle back to a source on it counts 0
        /// instead of recursing forever, and removing the source afterwards lets shared branches be
        /// measured again. Example: A references B, B references nothing, so GetLevel(B)=0 and
        /// GetLevel(A)=1.
        /// </summary>
        static int GetLevel(ISymbolSource source, HashSet<ISymbolSource> visiting)
        {
            if (source is null || !visiting.Add(source))
                return 0;
            var level = 0;
            foreach (var r in source.References)
                level = System.Math.Max(level, GetLevel(r.ReferencedSymbolSource, visiting) + 1);
            visiting.Remove(source);
            return level;
        }

        public override string ToString()
        {
            var it = new List<string>();
            if (IsForward)
                it.Add("forward");
            if (IsFriend)
                it.Add("friend");

            // Example: a friend, non-forward reference to source X prints "-> X (friend)".
            var ret = "-> " + ReferencedSymbolSource.Identifier;

            if (it.Count > 0)
                return ret + " (" + string.Join(" ", it) + ")";

            return ret;
        }

        internal static IEnumerable<SymbolSourceReference> GetAdhocReferences(IEnumerable<SymbolSourceReference> references, IEnumerable<string> files)
        {
            // Each distinct directory is searched separately, so one reference may be yielded for
            // several directories.
            var dirs = files.Select(f => Path.GetDirectoryName(f)).Distinct();
            foreach (var dir in dirs)
                foreach (var dep in GetAdhocReferences(references, dir))
                    yield return dep;
        }

        internal static IEnumerable<SymbolSourceReference> GetAdhocReferences(IEnumerable<SymbolSourceReference> references, string directory)
        {
            // Start references are deduplicated, but beyond them only forward references of
            // visited sources are followed.
            Stack<SymbolSourceReference> workload = new();
            HashSet<SymbolSourceReference> seen = new();

            foreach (var r in references)
                if (seen.Add(r))
                    workload.Push(r);

            while (workload.Count > 0)
            {
                var r = workload.Pop();

                // A hit is reported as forward and friend whatever flags r has.
                var source = r.ReferencedSymbolSource.SymbolSourceForPath(directory);
                if (source is not null)
                    yield return new() { ReferencedSymbolSource = source, IsForward = true, IsFriend = true };

                foreach (var dep in r.ReferencedSymbolSource.References)
                    if (seen.Add(dep) && dep.IsForward)
                        workload.Push(dep);
            }
        }
    }
}
