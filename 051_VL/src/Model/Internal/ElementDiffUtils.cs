using System.Collections.Immutable;

namespace VL.Model.Internal;

/// <summary>
/// Extension methods for convenient use of element equality comparison and diffing.
/// </summary>
internal static class ElementDiffUtils
{
    /// <summary>
    /// Gets the diff object between two elements.
    /// </summary>
    /// <param name="oldElement">The previous element to compare from.</param>
    /// <param name="newElement">The new element to compare against.</param>
    /// <returns>List of diffs describing the delta between the elements.</returns>
    public static IReadOnlyList<ElementDiff> Diff(this Element oldElement, Element newElement)
    {
        // Returns an empty list when both arguments are the same instance.
        return ElementDeepEqualityComparer.Instance.Diff(oldElement, newElement);
    }

    /// <summary>
    /// Applies a set of diffs as an extension to this base element and returns the modified copy
    /// </summary>
    /// <typeparam name="T">generic type T of element</typeparam>
    /// <param name="baseElement">Base element to apply the diffs to</param>
    /// <param name="diffs">List of diffs to apply</param>
    /// <returns>A modified copy of the base element with diffs applied</returns>
    public static T ApplyDiffs<T>(this T baseElement, IEnumerable<ElementDiff> diffs) where T : Element
    {
        // The cast fails when a Replaced diff at the root swaps in an element that is not a T.
        return (T)ElementDiffApplicator.Instance.ApplyDiffs(baseElement, diffs);
    }

    /// <summary>
    /// Determines whether two elements are structurally equal by comparing their tracked fields.
    /// </summary>
    /// <param name="element">The element to compare.</param>
    /// <param name="other">The element to compare against.</param>
    /// <returns>True if the elements are structurally equal; otherwise, false.</returns>
    public static bool DeepEquals(this Element element, Element other)
    {
        // Ignores children, identity and fields marked with IgnoreInEqualityComparison.
        return ElementDeepEqualityComparer.Instance.Equals(element, other);
    }
}
