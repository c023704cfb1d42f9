namespace VL.Lang.View
{
    /// <summary>
    /// Indicates if an Entry is executed by the Patch Player or not.
    /// </summary>
    public enum ExecutionState
    {
        /// <summary>
        /// State can not be evaluated (usually because there is not player connection)
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// Indicates an executed entry
        /// </summary>
        Executed = 1,

        /// <summary>
        /// Indicates an inactive entry
        /// </summary>
        NotExecuted = 2,

        CannotTell = 3
    }
}
