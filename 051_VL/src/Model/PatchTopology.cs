namespace VL.Model
{
    /// <summary>
    /// The topology of a sub-graph
    /// 00 - independent graph
    /// 01 - master graph
    /// 10 - sub-graph
    /// 11 - undefined
    /// </summary>
    public enum PatchTopology : ulong
    {
        /// <summary>
        /// Values carry the two-bit topology code from the summary inside wider bit patterns;
        /// persisted, so do not renumber.
        /// </summary>
        Independent = 0x4800,
        Master = 0x6000,
        Sub = 0x5000,
        /// <summary>The editor's name of Sub: the patch of a node (a region's inner patch).</summary>
        Node = Sub,
        /// <summary>The fourth code (11, undefined above); no patch of the model has it.</summary>
        System = 0x7000,
    }
}
