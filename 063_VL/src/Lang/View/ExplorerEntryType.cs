namespace VL.Lang.View
{
    /// <summary>
    /// Defines a common set of overview entry types.
    /// </summary>
    public enum ExplorerEntryType
    {
        /// <summary>
        /// A slot entry.
        /// </summary>
        Slot,

        /// <summary>
        /// A operation entry.
        /// </summary>
        Operation,

        /// <summary>
        /// A process fragment entry.
        /// </summary>
        ProcessFragment,

        /// <summary>
        /// A custom entry type.
        /// </summary>
        Custom,

        /// <summary>
        /// An interface
        /// </summary>
        Interface,

        Type,

        Group
    }
}
