namespace VL.Model;

public enum PinExpositionMode
{
    /// <summary>
    /// Pin stays on its own patch and is neither exposed nor spread to others.
    /// </summary>
    Local,

    /// <summary>
    /// Local pins depolyed or restored
    /// </summary>
    InfectPatch,

    /// <summary>
    /// Local pin to be exposed or hidden on region
    /// </summary>
    Expose,

    IncludeInNode,
    ExposedAndSorted,
    AutoConnected,

    /// <summary>Other names of Local that callers use.</summary>
    None = Local,
    NotExposed = Local,
    Normal = Local
}
