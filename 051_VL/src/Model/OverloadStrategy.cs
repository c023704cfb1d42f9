namespace VL.Model
{
    /// <summary>
    /// Determines how generic overloads are created when overload purity is set to UserDefined.
    /// </summary>
    public enum OverloadStrategy : uint
    {
        /// <summary>
        /// Value 0 stays reserved for old documents; new code should pick UserSelectedPins.
        /// </summary>
        [System.Obsolete()]
        UserSelectedPinsLegacy = 0,
        AllPinsThatAreNotCommon = 1,
        UserSelectedPins = 2,
        /// <summary>
        /// The editor's names, read from the same setting: pin choices (ProcessAppLike) or
        /// signatures (Viewer); Node is the legacy value 0 that lists no overloads.
        /// </summary>
        ProcessAppLike = UserSelectedPins,
        Viewer = AllPinsThatAreNotCommon,
        Node = 0,
    }
}
