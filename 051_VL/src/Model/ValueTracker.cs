/*
 * Tracks the values held by data hubs in a solution so that edits can be pushed to running input
 * values. Create compares a solution with the previous tracker's solution by element identity and
 * reference, records changed hub values as entries keyed by unique id, and merges them into an
 * accumulated map keyed by volatile id. ApplyResets resets inputs whose new value is null and
 * returns a disposable that clears their user-modified flag again. ApplyChanges converts and
 * assigns the non-null values.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.Utils;

namespace VL.Model
{
    internal class ValueTracker
    {
        /// <summary>
        /// With no previous tracker, every hub inside a document counts as changed.
        /// </summary>
        public static ValueTracker Create(Internal.Solution solution, ValueTracker previous = null)
        {
            // The pooled builder is filled by CollectChanges through the closure and returned to
            // the pool when converted at the end.
            var changedValuesBuilder = Pooled.GetArrayBuilder<Entry>();
            var changedValues = changedValuesBuilder.Value;

            // The cast to object forces a reference comparison; the same solution instance means
            // nothing changed, and only the previous values carry over.
            if ((object)solution != previous?.Solution)
                CollectChanges(solution, previous?.Solution);

            var values = previous?.Values ?? ImmutableDictionary<uint, Entry>.Empty;
            if (changedValues.Count > 0)
            {
                // Later entries overwrite earlier ones that share a volatile id.
                var valuesBuilder = values.ToBuilder();
                foreach (var entry in changedValues)
                    valuesBuilder[entry.Id.VolatileId] = entry;
                values = valuesBuilder.ToImmutable();
            }

            return new ValueTracker(solution, values, Pooled.ToImmutableAndFree(changedValuesBuilder));

            // Walks children recursively, matching each to the previous child with the same
            // Identity by linear search. A child identical by reference is skipped with its whole
            // subtree. The first Document met on the path becomes the context, and hubs outside
            // any document are ignored.
            void CollectChanges(Internal.Compound current, Internal.Compound previousCompound, Internal.Document document = null)
            {
                foreach (var element in current.Children)
                {
                    var previousElement = previousCompound?.Children.FirstOrDefault(e => e.Identity == element.Identity);
                    if (ReferenceEquals(element, previousElement))
                        continue;

                    if (element is Internal.Compound compound)
                    {
                        CollectChanges(compound, previousElement as Internal.Compound, document ?? compound as Internal.Document);
                    }
                    else if (document != null && element is IDataHub hub && HasChanged(hub, previousElement))
                    {
                        // Output pins are never recorded.
                        if (hub is not Internal.Pin pin || !pin.IsOutput)
                        {
                            var id = new UniqueId(document.SerializedId, hub.SerializedId, element.Identity);
                            // The version is always -1 for entries created here.
                            changedValues.Add(new Entry(id, hub.Value, -1));
                        }
                    }
                }
            }

            // A new element, or one that previously was not a hub, counts as changed; otherwise
            // values are compared by reference only.
            static bool HasChanged(IDataHub hub, Internal.Element previousElement)
            {
                if (previousElement == null)
                    return true;
                if (previousElement is not IDataHub previousHub)
                    return true;
                return !ReferenceEquals(hub.Value, previousHub.Value);
            }
        }

        private ValueTracker(Internal.Solution solution, ImmutableDictionary<uint, Entry> values, ImmutableArray<Entry> changedValues)
        {
            Solution = solution;
            Values = values;
            ChangedValues = changedValues;
        }

        public Internal.Solution Solution { get; }

        public ImmutableDictionary<uint, Entry> Values { get; }

        public ImmutableArray<Entry> ChangedValues { get; }

        /// <summary>
        /// A null value in a changed entry marks a reset to default.
        /// </summary>
        public bool HasPendingResets => ChangedValues.Any(x => x.Value is null);

        /// <summary>
        /// Returns this tracker when the solution is unchanged, so no diff is computed.
        /// </summary>
        public ValueTracker With(Internal.Solution solution)
        {
            if (ReferenceEquals(solution, Solution))
                return this;
            return Create(solution, this);
        }

        /// <summary>
        /// Resets apply only to changed entries with null values whose input value is found.
        /// Disposing the returned object clears IsUserModified on the same inputs.
        /// </summary>
        public IDisposable ApplyResets()
        {
            foreach (var (id, value, _) in ChangedValues)
            {
                if (value is null && InputValue.TryGet(id, out var inputValue))
                {
                    inputValue.ResetToDefault();
                    inputValue.IsUserModified = true;
                }
            }

            return Disposable.Create(() =>
            {
                foreach (var (id, value, _) in ChangedValues)
                {
                    if (value is null && InputValue.TryGet(id, out var inputValue))
                        inputValue.IsUserModified = false;
                }
            });
        }

        /// <summary>
        /// Each conversion runs in its own try block, so a value that fails to convert is skipped
        /// and the remaining entries are still applied.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (var (id, value, _) in ChangedValues)
            {
                if (value is not null && InputValue.TryGet(id, out var inputValue))
                {
                    try
                    {
                        // Falls back to the current or global host when the input value has no
                        // host of its own.
                        var appHost = inputValue.AppHost ?? AppHost.CurrentOrGlobal;
                        inputValue.BoxedValue = value.GetClrValue_Unsafe(inputValue.StaticType, appHost, inputValue.DocumentId);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// One tracked value: its unique id, the compile-time value (null means reset) and a
        /// version number.
        /// </summary>
        public record struct Entry(UniqueId Id, CompileTimeValue Value, int Version);
    }
}
