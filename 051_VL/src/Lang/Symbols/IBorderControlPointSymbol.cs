namespace VL.Lang.Symbols
{
    /// <summary>
    /// Border control points may have counterparts on the opposite border of a region.
    /// </summary>
    public interface IBorderControlPointSymbol : IControlPointSymbol
    {
        /// <summary>
        /// Certain regions require a counter part border.
        /// At the borders of if-else regions this is always true.
        /// At the borders of for-each loops this is only true for the reducer.
        /// </summary>
        IBorderControlPointSymbol CounterPart { get; }
        /// <summary>
        /// Splicer and accumulator follow the ControlPointKind values.
        /// </summary>
        bool IsSplicer { get; }
        bool IsAccumulator { get; }

        /// <summary>
        /// Returns true if the type of the circle is either explicitly set or determined by a constraint.
        /// </summary>
        bool HasValidType { get; }

        /// <summary>
        /// Gets the inner type meaning the type we get when inside the body.
        /// </summary>
        ITypeSymbol InnerType { get; }

        /// <summary>
        /// Gets the outer type meaning the type we get when outside the body.
        /// </summary>
        ITypeSymbol OuterType { get; }
    }
}
