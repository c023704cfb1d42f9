using System.Collections.Concurrent;
using System.Collections.Immutable;

namespace VL.Model.Internal;

/// <summary>
/// Applies a set of modifications described by a diff object to an element recursively.
/// Used as a successful premise for hot swapping elements when the diff involves non-breaking changes.
/// Internally it caches the field reflection and works with function wrappers for performance.
/// </summary>
internal class ElementDiffApplicator
{
    /// <summary>
    /// Cached field metadata per element type for performance.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Dictionary<string, ElementFieldMetadata>> FieldMetadataCache = new();

    /// <summary>
    /// Singleton instance for convenience.
    /// </summary>
    public static readonly ElementDiffApplicator Instance = new();

    /// <summary>
    /// Applies a set of diffs to a base element tree.
    /// Traverses the tree and modifies elements where diffs match.
    /// </summary>
    public Element ApplyDiffs(Element baseElement, IEnumerable<ElementDiff> diffs)
    {
        if (baseElement is null)
            throw new ArgumentNullException(nameof(baseElement));
        if (diffs is null)
            throw new ArgumentNullException(nameof(diffs));

        // Convert enumerable to list once - only place where we materialize
        var diffList = diffs.ToList();

        // If there are no diffs, return the base element unchanged
        if (diffList.Count == 0)
            return baseElement;

        // Group diffs by path for efficient lookup during tree traversal
        var diffsByPath = diffList.GroupBy(d => GetPathKey(d.Path))
            .ToDictionary(g => g.Key, g => g.ToList());

        // The root path is empty, so its key is the empty string, matching diffs recorded at the
        // root.
        return ApplyDiffsRecursive(baseElement, diffsByPath, ImmutableList<string>.Empty);
    }

    /// <summary>
    /// Recursively applies diffs to an element and its children.
    /// Applies Modified and Replaced diffs first, then processes children with any added/reordered markers.
    /// </summary>
    private Element ApplyDiffsRecursive(Element element, Dictionary<string, List<ElementDiff>> diffsByPath, ImmutableList<string> currentPath)
    {
        // Diffs are applied to the running result, so several diffs on one path build on each
        // other in list order.
        Element result = element;

        // Check for diffs targeting this element
        var pathKey = GetPathKey(currentPath);
        if (diffsByPath.TryGetValue(pathKey, out var diffsForThisElement))
        {
            foreach (var diff in diffsForThisElement)
            {
                // The SerializedId check stops a diff stored under a shared path key from being
                // applied to a sibling.
                if (diff.Type == DiffType.Modified)
                {
                    // Content modification: update fields in place
                    if (diff.NewElement?.SerializedId == element.SerializedId)
                    {
                        result = ApplyModifications(result, diff);
                    }
                }
                else if (diff.Type == DiffType.Replaced)
                {
                    // Non-breaking replacement: apply the new element directly
                    if (diff.NewElement?.SerializedId == element.SerializedId)
                    {
                        // A replacement discards any earlier modifications to this element, and
                        // the children of the replacement are processed next.
                        result = diff.NewElement;
                    }
                }
            }
        }

        // Process children/sub-elements in order
        if (result is Compound compound)
        {
            // Must build the same path the comparer used for this compound's children, or child
            // diffs are never found.
            var childrenPathBase = currentPath.Add(compound.SerializedId);
            var childrenPathKey = GetPathKey(childrenPathBase);

            // Collect ChildAdded diffs and the reorder diff for this compound
            diffsByPath.TryGetValue(childrenPathKey, out var diffsForChildren);
            var childAddedDiffs = diffsForChildren?.Where(d => d.Type == DiffType.ChildAdded).ToList();
            var reorderDiff = diffsForChildren?.FirstOrDefault(d => d.Type == DiffType.ChildrenReordered);

            // An addition or reorder rebuilds the whole child list; otherwise the cheaper in-place
            // pass runs.
            if (childAddedDiffs?.Count > 0 || reorderDiff != null)
            {
                // Handle children replacement (Added, Deleted, or Reordered)
                var processedById = new Dictionary<string, Element>(StringComparer.OrdinalIgnoreCase);
                foreach (var child in compound.Children)
                {
                    // Children are keyed by SerializedId ignoring case, so two children whose IDs
                    // differ only in case collapse into one entry.
                    processedById[child.SerializedId] = ApplyDiffsRecursive(child, diffsByPath, childrenPathBase);
                }

                if (childAddedDiffs != null)
                {
                    foreach (var diff in childAddedDiffs)
                    {
                        // Added children are taken as they are, without applying further diffs
                        // inside them.
                        processedById[diff.NewElement.SerializedId] = diff.NewElement;
                    }
                }

                IEnumerable<Element> finalChildren;
                // When a reorder list exists it decides membership: children missing from it are
                // dropped, and unknown IDs are ignored.
                if (reorderDiff != null)
                {
                    // Exact reorder: use ordering from the diff
                    finalChildren = reorderDiff.NewChildOrder
                        .Where(sid => processedById.ContainsKey(sid))
                        .Select(sid => processedById[sid]);
                }
                else
                {
                    // Legacy fallback: Original children first, then added children
                    var orderedChildren = compound.Children.Select(c => processedById.TryGetValue(c.SerializedId, out var pc) ? pc : c);
                    // This branch runs only with added diffs and no reorder, so childAddedDiffs is
                    // non-null here.
                    var added = childAddedDiffs!.Select(d => processedById[d.NewElement.SerializedId]);
                    finalChildren = orderedChildren.Concat(added);
                }

                result = compound.WithChildren(finalChildren.ToList());
            }
            else
            {
                // The paths were not built by this pass, so nested diffs are still applied here.
                result = RecursivelyProcessChildren(compound, diffsByPath, childrenPathBase);
            }
        }

        return result;
    }

    /// <summary>
    /// Recursively applies diffs to compound children, preserving the overall structure.
    /// </summary>
    private Element RecursivelyProcessChildren(Compound compound, Dictionary<string, List<ElementDiff>> diffsByPath, ImmutableList<string> childrenPathBase)
    {
        // Process children recursively.
        // Unfortunately due to immutability we still need to copy quite a bit.
        var childrenList = compound.Children.ToList();
        bool childrenChanged = false;

        for (int i = 0; i < childrenList.Count; i++)
        {
            var child = childrenList[i];
            var processedChild = ApplyDiffsRecursive(child, diffsByPath, childrenPathBase);

            // Reference comparison detects change because an untouched child comes back as the
            // same instance.
            if (!ReferenceEquals(child, processedChild))
            {
                childrenList[i] = processedChild;
                childrenChanged = true;
            }
        }

        // Only allocate new parent if children changed
        if (!childrenChanged)
            return compound;

        return compound.WithChildren(childrenList);
    }

    /// <summary>
    /// Gets a string key for a path to make dictionary lookups efficient.
    /// </summary>
    private string GetPathKey(IEnumerable<string> path)
    {
        // Joining with '/' means an ID that contains '/' could make two different paths produce
        // the same key.
        return string.Join('/', path);
    }

    /// <summary>
    /// Applies modifications from a diff to an element by changing specific fields.
    /// Uses an expression-compiled lookup to avoid reflection at call sites and to map
    /// field names to the corresponding With... builder methods for immutable updates.
    /// </summary>
    private Element ApplyModifications(Element element, ElementDiff diff)
    {
        // Field values come from the new element's metadata, so both elements must be the same
        // runtime type.
        if (element.GetType() != diff.NewElement.GetType())
        {
            throw new InvalidOperationException(
                $"Cannot apply modifications: element types don't match. Expected {diff.NewElement.GetType().Name}, got {element.GetType().Name}");
        }

        Element result = element;

        // Get cached field metadata - avoids reflection nightmare
        var fieldMetadata = GetFieldMetadata(diff.NewElement.GetType());

        // Apply the modifications using the cached metadata
        foreach (var modifiedPropertyName in diff.ChangedProperties)
        {
            // Changed property names come from the same metadata provider, so a miss means the
            // diff was made for another type.
            if (!fieldMetadata.TryGetValue(modifiedPropertyName, out var metadata))
            {
                // This shouldn't happen if metadata is complete - if we have a diff for a field,
                // we should have metadata for it. Fail immediately to catch issues.
                throw new InvalidOperationException(
                    $"Field metadata not found for field '{modifiedPropertyName}' on type '{diff.NewElement.GetType().Name}'. " +
                    $"This indicates a mismatch between diff creation and application.");
            }

            // Get the new value using the compiled getter (no reflection needed)
            var newValue = metadata.Getter(diff.NewElement);

            // Use the compiled With method invoker to update (no reflection needed)
            result = metadata.WithMethodInvoker(result, newValue);
        }

        return result;
    }

    /// <summary>
    /// Gets or creates a cached dictionary of field metadata for the specified type.
    /// </summary>
    private Dictionary<string, ElementFieldMetadata> GetFieldMetadata(Type type)
    {
        // Keyed by runtime type; the lookup is by exact field name and is case-sensitive.
        return FieldMetadataCache.GetOrAdd(type, BuildFieldMetadataCache);
    }

    /// <summary>
    /// Builds the field metadata cache for a given element type.
    /// Returns a dictionary mapping field names to their compiled metadata.
    /// </summary>
    private Dictionary<string, ElementFieldMetadata> BuildFieldMetadataCache(Type type)
    {
        var fieldMetadataArray = ElementFieldMetadataProvider.GetFields(type);
        var fieldMetadataDictionary = new Dictionary<string, ElementFieldMetadata>();

        foreach (var metadata in fieldMetadataArray)
        {
            // Field names are unique here because the provider already skips names seen in derived
            // types.
            fieldMetadataDictionary[metadata.Name] = metadata;
        }

        return fieldMetadataDictionary;
    }
}
