namespace VL.Model
{
    /// <summary>
    /// Whether a pin stands for a group of pins (a collection or a dictionary) or for one pin.
    /// </summary>
    public enum PinGroupKind
    {
        None,
        Collection,
        Dictionary,
        /// <summary>The older generation's name of None.</summary>
        Default = None,
    }
}
