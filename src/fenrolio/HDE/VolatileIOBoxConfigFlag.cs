namespace VL.HDE
{
    /// <summary>
    /// Button behaviour an IOBox created from the node browser gets (none for other IOBoxes).
    /// </summary>
    public enum VolatileIOBoxConfigFlag
    {
        None,
        Toggle,
        Bang,
        Press,
    }
}
