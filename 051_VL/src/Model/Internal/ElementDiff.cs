/*
 * Records one change found by ElementDeepEqualityComparer.Diff and used by ElementDiffApplicator,
 * which groups diffs by Path joined with '/' and applies Modified and Replaced entries only where
 * NewElement's SerializedId matches the element it reaches. Path lists the SerializedIds of the
 * enclosing compounds, so the root's own diff has an empty path and its children's diffs carry the
 * root's id.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal;

/// <summary>
/// Describes a change between two element trees with structural identity.
/// Uses SerializedId for source-side identity tracking.
/// </summary>
internal class ElementDiff
{
    public ElementDiff(DiffType type, ImmutableList<string> path, Element newElement, List<string>? changedProperties, ImmutableArray<string> newChildOrder)
    {
        Type = type;
        Path = path;
        NewElement = newElement;
        // Replaced, ChildAdded and ChildrenReordered diffs pass null here, so ChangedProperties is
        // never null and can be iterated without checks.
        ChangedProperties = changedProperties ?? new();
        NewChildOrder = newChildOrder;
    }

    public DiffType Type { get; }

    public ImmutableList<string> Path { get; }

    public Element NewElement { get; }

    public List<string> ChangedProperties { get; }

    public ImmutableArray<string> NewChildOrder { get; }

    /// <summary>
    /// Gets the serialized id of the element.
    /// </summary>
    public string? SerializedId => NewElement?.SerializedId;

    public override string ToString()
    {
        return Type switch
        {
            DiffType.Modified => $"Modified {NewElement?.GetType().Name} '{NewElement?.SerializedId}': {string.Join(", ", ChangedProperties)}",
            DiffType.Replaced => $"Replaced with {NewElement?.GetType().Name} '{NewElement?.SerializedId}'",
            DiffType.ChildAdded => $"ChildAdded {NewElement?.GetType().Name} '{NewElement?.SerializedId}'",
            DiffType.ChildrenReordered => $"ChildrenReordered [{string.Join(", ", NewChildOrder)}]",
            _ => $"Unknown diff type {Type}"
        };
    }
}
