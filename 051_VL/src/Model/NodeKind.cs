namespace VL.Model
{
    /// <summary>
    /// Bit-pattern values shared with NodeKind so the two can be compared numerically; keep both in
    /// step when changing one.
    /// </summary>
    public enum NodeDefinitionKind : ulong
    {
        ContainerDefinition = 0xe200000090000000,
        OperationDefinition = 0xe000000100010000,
        EnumDefinition = 0xe0000000c0000080,
        RecordDefinition = 0xe2000000d0000000,   
        ClassDefinition = 0xe2000000b0000000,
        InterfaceDefinition = 0xe200000090800000,
        ForwardClassDefinition = 0xe2000000a0000000,
        ForwardRecordDefinition = 0xe2000000c0000000,

        /// <summary>
        /// The editor's names. Process is the container definition (the "Process" choice creates
        /// one); Forward is the immutable forward, ForwardMutable the mutable one; Static, the
        /// kind an imported enum type gets, is the immutable forward too. _NotAKind matches no
        /// definition.
        /// </summary>
        Process = ContainerDefinition,
        Operation = OperationDefinition,
        Record = RecordDefinition,
        Class = ClassDefinition,
        Interface = InterfaceDefinition,
        Forward = ForwardRecordDefinition,
        ForwardMutable = ForwardClassDefinition,
        Static = ForwardRecordDefinition,
        _NotAKind = 0,
    }

    /// <summary>
    /// Flag-like 64-bit codes; definitions repeat NodeDefinitionKind values exactly.
    /// </summary>
    public enum NodeKind : ulong
    {
        // Node definitions
        ContainerDefinition = 0xe200000090000000,
        OperationDefinition = 0xe000000100010000,
        EnumDefinition = 0xe0000000c0000080,
        RecordDefinition = 0xe2000000d0000000,
        ClassDefinition = 0xe2000000b0000000,
        InterfaceDefinition = 0xe200000090800000,

        // Node implementations
        OperationNode = 0x9800000000010000,
        /// <summary>
        /// Regions differ from OperationNode only in high bits, so masking those bits separates
        /// node from region.
        /// </summary>
        OperationRegion = 0xd800000000010000,
        OperationStatefulRegion = 0xda00000000010000,

        // Unused
        ProcessNode = 0x9000000000008000,
        ProcessRegion = 0xd000000000008000,
        ProcessStatefulRegion = 0xd200000000008000,

        // Unused
        Document = 0xc000000000000001,
        Solution = 0xc000000000000002,
    }
}
