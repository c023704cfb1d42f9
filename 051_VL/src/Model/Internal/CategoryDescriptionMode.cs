namespace VL.Model.Internal
{
    /// <summary>
    /// How category names are written out when describing a type.
    /// </summary>
    public enum CategoryDescriptionMode
    {
        /// <summary>
        /// Leave everything untouched. Use fully qualified for now until we sort out how to rename symbols.
        /// </summary>
        FullName = 0,

        /// <summary>
        /// As Node name but change namespace into node and pin annotations.
        /// </summary>
        Categories = 1,   

        /// <summary>
        /// Drop namespace but only if the unqualified name would resolve to the same symbol as the qualified one when placed at the given context.
        /// </summary>
        NoOp = 2,   

        /// <summary>
        /// Numeric values may be persisted, so keep them stable when adding members.
        /// </summary>
        Drop = 3
    }
}
