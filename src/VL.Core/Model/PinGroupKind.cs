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
        /// <summary>Other names callers use: a single pin, a numbered collection ("Input", "Input 2"), a named group.</summary>
        Single = None, Normal = None, Property = None,
        Sequential = Collection, Enumeration = Collection, Group = Collection, Indexed = Collection, Dynamic = Collection, GroupFixedAnchor = Collection,
        VariadicParameter = Dictionary, MultiDimensional = Dictionary, RegularExpression = Dictionary,
        /// <summary>The editor's name of a numbered group (Collection), whose pins share the group name.</summary>
        Variadic = Collection,
        /// <summary>The state input of an operation (no group).</summary>
        State = Dictionary + 1,
    }
}
