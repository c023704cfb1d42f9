using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VL.Model.Internal
{
    /// <summary>
    /// Marks a field to be excluded from equality comparison.
    /// Use this for purely cosmetic metadata like size hints, tooltips, or other runtime-only properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    internal class IgnoreInEqualityComparisonAttribute : Attribute
    {
    }

    /// <summary>
    /// Provides deep structural equality comparison and diffing for Element instances.
    /// Compares all tracked fields using compiled getters.
    /// Ignores compilation artifacts (identity, inefficiencyLoad, lookupTable) and the children field.
    /// </summary>
    internal class ElementDeepEqualityComparer : IEqualityComparer<Element>
    {
        /// <summary>
        /// Cached comparers per element type for better performance.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, PropertyComparer[]> PropertyComparerCache = new();

        /// <summary>
        /// Singleton instance for convenience.
        /// </summary>
        public static readonly ElementDeepEqualityComparer Instance = new();

        /// <summary>
        /// Determines whether two Element instances are structurally equal.
        /// </summary>
        /// <param name="x">The first element to compare.</param>
        /// <param name="y">The second element to compare.</param>
        /// <returns>True if the elements are structurally equal; otherwise, false.</returns>
        public bool Equals(Element x, Element y)
        {
            // Reference equality shortcut
            if (ReferenceEquals(x, y))
                return true;

            // Null checks
            if (x is null || y is null)
                return false;

            // Type equality check
            var xType = x.GetType();
            // Different runtime types are never equal, even when all shared fields match, because
            // the tracked fields are per type.
            var yType = y.GetType();
            if (xType != yType)
                return false;

            // Get cached property comparers for this type
            var propertyComparers = GetPropertyComparers(xType);

            // Compare all tracked fields, applying custom comparison functions when available.
            // Compound's `children` field is not among the tracked fields.
            foreach (var comparer in propertyComparers)
            {
                // Both getters come from the same type's metadata, so the cast inside each
                // compiled getter matches both elements.
                var xValue = comparer.Getter(x);
                var yValue = comparer.Getter(y);

                // Stops at the first differing field; use GetChangedProperties to collect all
                // differences.
                if (!comparer.Comparer(xValue, yValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Computes a hash code for the specified Element based on its SerializedId.
        /// </summary>
        /// <param name="obj">The element to compute a hash code for.</param>
        /// <returns>A hash code for the element.</returns>
        public int GetHashCode(Element obj)
        {
            // Hashes only the SerializedId, so equal elements hash alike as long as SerializedId
            // is a tracked field; elements without an ID all hash to 0.
            return obj?.SerializedId?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Computes the list of differences between two element trees.
        /// </summary>
        /// <param name="oldElement">The previous element.</param>
        /// <param name="newElement">The new element.</param>
        /// <returns>The differences; empty if both are the same instance.</returns>
        public IReadOnlyList<ElementDiff> Diff(Element oldElement, Element newElement)
        {
            if (ReferenceEquals(oldElement, newElement))
                return Array.Empty<ElementDiff>();

            var differences = new List<ElementDiff>();
            // The root gets an empty path; each compound level appends its own SerializedId, which
            // is the key ElementDiffApplicator matches on.
            DiffInternal(oldElement, newElement, ImmutableList<string>.Empty, differences);
            return differences;
        }

        /// <summary>
        /// Compares two elements at the given path and records the differences.
        /// </summary>
        private void DiffInternal(Element oldElement, Element newElement, ImmutableList<string> path, List<ElementDiff> differences)
        {
            // A null on either side counts as a replacement; when the new side is null the diff
            // carries no element.
            if (oldElement is null || newElement is null)
            {
                differences.Add(new ElementDiff(DiffType.Replaced, path, newElement, null, default));
                return;
            }

            // A type change cannot be patched field by field, so the whole new element is recorded
            // and its children are not diffed.
            if (oldElement.GetType() != newElement.GetType())
            {
                differences.Add(new ElementDiff(DiffType.Replaced, path, newElement, null, default));
                return;
            }

            // Field changes are recorded before the children so that, in list order, a parent's
            // Modified diff comes before its children's diffs.
            var changedProperties = GetChangedProperties(oldElement, newElement);
            if (changedProperties.Count > 0)
                differences.Add(new ElementDiff(DiffType.Modified, path, newElement, changedProperties, default));

            if (oldElement is Compound oldCompound && newElement is Compound newCompound)
                CompareChildren(oldCompound, newCompound, path, differences);
        }

        /// <summary>
        /// Returns the names of all tracked fields whose values differ.
        /// </summary>
        private List<string> GetChangedProperties(Element oldElement, Element newElement)
        {
            var changed = new List<string>();
            foreach (var comparer in GetPropertyComparers(oldElement.GetType()))
            {
                var oldValue = comparer.Getter(oldElement);
                var newValue = comparer.Getter(newElement);

                if (!comparer.Comparer(oldValue, newValue))
                    changed.Add(comparer.Name);
            }
            return changed;
        }

        /// <summary>
        /// Diffs matching children by identity and records added children and the new child order
        /// whenever the child sequences differ.
        /// </summary>
        private void CompareChildren(Compound oldCompound, Compound newCompound, ImmutableList<string> path, List<ElementDiff> differences)
        {
            var oldChildren = oldCompound.Children;
            var newChildren = newCompound.Children;
            // Child diffs are keyed by the parent path plus this compound's SerializedId, for
            // example ["A","B"] for children of B under A.
            var childPath = path.Add(newCompound.SerializedId);

            // Children are matched by numeric Identity, not by SerializedId; a duplicate Identity
            // keeps only the last child in the map.
            var oldById = new Dictionary<uint, Element>(oldChildren.Length);
            foreach (var oldChild in oldChildren)
                oldById[oldChild.Identity] = oldChild;

            foreach (var newChild in newChildren)
            {
                // Identical instances are skipped because immutable trees share unchanged
                // subtrees, so nothing below them can differ.
                if (oldById.TryGetValue(newChild.Identity, out var oldChild) && !ReferenceEquals(oldChild, newChild))
                    DiffInternal(oldChild, newChild, childPath, differences);
            }

            // Removed children produce no diff of their own; they disappear only because the
            // reorder list below leaves them out.
            if (!oldChildren.SequenceEqual(newChildren, Element.Comparers.Identity))
            {
                foreach (var newChild in newChildren)
                {
                    if (!oldById.ContainsKey(newChild.Identity))
                        differences.Add(new ElementDiff(DiffType.ChildAdded, childPath, newChild, null, default));
                }

                // The order is recorded by SerializedId, so the applicator must find every kept
                // child under the same SerializedId.
                var newOrder = newChildren.Select(c => c.SerializedId).ToImmutableArray();
                // A ChildrenReordered diff is emitted for any change in the child sequence,
                // including pure additions or removals.
                differences.Add(new ElementDiff(DiffType.ChildrenReordered, childPath, null, null, newOrder));
            }
        }

        /// <summary>
        /// Gets or creates a cached array of property comparers for the specified type.
        /// </summary>
        private PropertyComparer[] GetPropertyComparers(Type type)
        {
            // Comparers are built once per runtime type and shared across threads;
            // BuildPropertyComparers may run more than once under a race, but only one result is
            // kept.
            return PropertyComparerCache.GetOrAdd(type, BuildPropertyComparers);
        }

        /// <summary>
        /// Builds the property comparer array for a given element type.
        /// Uses cached metadata from ElementFieldMetadataProvider and determines the appropriate comparator for each field type.
        /// </summary>
        private PropertyComparer[] BuildPropertyComparers(Type type)
        {
            var fields = ElementFieldMetadataProvider.GetFields(type);
            var comparers = new PropertyComparer[fields.Length];

            for (int i = 0; i < fields.Length; i++)
            {
                var metadata = fields[i];
                // The comparer is picked from the declared field type, not the runtime value type.
                var comparerFunc = GetComparerForType(metadata.Field.FieldType);

                comparers[i] = new PropertyComparer
                {
                    Name = metadata.Name,
                    Getter = metadata.Getter,
                    Comparer = comparerFunc
                };
            }

            return comparers;
        }

        /// <summary>
        /// Determines the appropriate comparison function for a property type.
        /// Uses runtime type checking to select between collection comparison and default equals.
        /// </summary>
        private Func<object, object, bool> GetComparerForType(Type propertyType)
        {
            // Special case: ImmutableArray<T> where T : Element
            // Elements need a deep comparison; the default equality of ImmutableArray would not provide it
            if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(ImmutableArray<>))
            {
                // ImmutableArray of Elements is checked first because it is also an IEnumerable
                // and would otherwise get a plain sequence comparison.
                var elementType = propertyType.GetGenericArguments()[0];
                if (typeof(Element).IsAssignableFrom(elementType))
                {
                    // Create a generic comparer method for this specific element type
                    return CreateGenericComparer("CompareElementArraysGeneric", elementType);
                }
            }

            // Strings are excluded so they compare with Equals rather than character by character.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(propertyType) &&
                propertyType != typeof(string))
            {
                // This field type is an enumerable; use sequence equality
                var elementType = propertyType.GetInterfaces()
                    .FirstOrDefault(i => i.IsGenericType &&
                                       i.GetGenericTypeDefinition() == typeof(IEnumerable<>));

                // A non-generic enumerable falls through to Equals.
                if (elementType != null)
                {
                    var argType = elementType.GetGenericArguments()[0];
                    return CreateGenericComparer("CompareEnumerablesGeneric", argType);
                }
            }

            // Default to Equals for all other types (primitives, enums, strings, value types)
            return (x, y) => Equals(x, y);
        }

        /// <summary>
        /// Creates a compiled comparer function for a specific generic type parameter.
        /// </summary>
        /// <param name="methodName">The name of the comparer method (CompareEnumerablesGeneric or CompareElementArraysGeneric).</param>
        /// <param name="typeArguments">The type arguments to use for the generic method.</param>
        private Func<object, object, bool> CreateGenericComparer(string methodName, params Type[] typeArguments)
        {
            // The comparer methods are private instance methods, so the name must match exactly
            // and the binding flags must include NonPublic.
            var method = GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
                throw new InvalidOperationException($"Method {methodName} not found");

            var genericMethod = method.MakeGenericMethod(typeArguments);
            var paramInfo = genericMethod.GetParameters();

            // Create expression: (object x, object y) => this.CompareXGeneric((T1)x, (T2)y)
            var xParam = Expression.Parameter(typeof(object), "x");
            var yParam = Expression.Parameter(typeof(object), "y");
            // The comparer instance is captured as a constant, so the compiled delegate is tied to
            // this instance and stored in the shared cache.
            var thisExpr = Expression.Constant(this);

            // Boxed ImmutableArray values are unboxed here; a null field value would make this
            // conversion throw for the ImmutableArray case.
            var xConverted = Expression.Convert(xParam, paramInfo[0].ParameterType);
            var yConverted = Expression.Convert(yParam, paramInfo[1].ParameterType);
            var call = Expression.Call(thisExpr, genericMethod, xConverted, yConverted);

            var lambda = Expression.Lambda<Func<object, object, bool>>(call, xParam, yParam);
            return lambda.Compile();
        }

        /// <summary>
        /// Generic comparison method for enumerables.
        /// </summary>
        private bool CompareEnumerablesGeneric<T>(IEnumerable<T> enumX, IEnumerable<T> enumY)
        {
            // Covers two nulls as well as the same instance.
            if (ReferenceEquals(enumX, enumY))
                return true;

            if (enumX is null || enumY is null)
                return false;

            // Items are compared with their default equality, so Element items inside
            // non-ImmutableArray collections compare by reference.
            return enumX.SequenceEqual(enumY);
        }

        /// <summary>
        /// Generic comparison method for ImmutableArray containing Element-derived types.
        /// ImmutableArray&lt;T&gt; doesn't implement IEqualityComparer&lt;T&gt;, so it falls back to
        /// EqualityComparer&lt;T&gt;.Default (via Equals), which performs reference equality for classes.
        /// For Element types, we need to recursively compare all fields using Equals.
        /// </summary>
        private bool CompareElementArraysGeneric<T>(ImmutableArray<T> arrayX, ImmutableArray<T> arrayY)
            where T : Element
        {
            // A default ImmutableArray would throw on Length here.
            if (arrayX.Length != arrayY.Length)
                return false;

            for (int i = 0; i < arrayX.Length; i++)
            {
                // Use element's Equals method for content-based equality
                // (NOT reference equality which EqualityComparer<T>.Default would use)
                if (!Equals(arrayX[i], arrayY[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Represents a comparer configuration for a single property.
        /// All functions are compiled delegates - no runtime reflection overhead.
        /// </summary>
        private class PropertyComparer
        {
            /// <summary>
            /// Gets the name of the property.
            /// </summary>
            public required string Name { get; init; }

            /// <summary>
            /// Gets the compiled getter function to retrieve the value from an Element.
            /// </summary>
            public required Func<Element, object> Getter { get; init; }

            /// <summary>
            /// Gets the comparison function that compares two property values.
            /// </summary>
            public required Func<object, object, bool> Comparer { get; init; }

            /// <summary>
            /// Shows the field name when inspecting the cached comparer array.
            /// </summary>
            public override string ToString() => Name;
        }
    }
}
