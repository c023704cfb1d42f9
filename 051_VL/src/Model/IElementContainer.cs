namespace VL.Model
{
    /// <summary>
    /// Indicates that an object can contain Elements (implement <see cref="IElement"/>)
    /// </summary>
    public interface IElementContainer
    {
        /// <summary>
        /// Adding bypasses the identity bookkeeping other edits rely on, so it is restricted to
        /// migration.
        /// </summary>
        [System.Obsolete("Use only for migration, sets model up for corruption if used in other context")]
        Element AddChild(Element item);

        /// <summary>
        /// Returns an Element, so the caller receives the resulting element.
        /// </summary>
        Element RemoveChild(Element item);

        /// <summary>
        /// Identity of the container itself, typed as ElementId rather than the element-level uint.
        /// </summary>
        ElementId Identity { get; }
    }
}
