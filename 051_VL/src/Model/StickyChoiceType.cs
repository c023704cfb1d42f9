namespace VL.Model
{
    /// <summary>
    /// Determines where in the VL document a <see cref="StickyNodeDescription"/> is located
    /// </summary>
    public enum StickyChoiceType
    {
        /// <summary>
        /// A plain node outside any region.
        /// </summary>
        Node,

        /// <summary>
        /// A region inside a master patch
        /// </summary>
        MasterRegion,

        /// <summary>
        /// A region inside a independent patch
        /// </summary>
        IndyRegion,
    }
}
