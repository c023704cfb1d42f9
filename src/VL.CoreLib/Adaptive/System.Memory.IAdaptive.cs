namespace _System_Memory_.System
{
    // Current-generation adaptive interface (a mark on the generated witness structs): the sequence
    // can be seen as read-only memory of its elements (AsReadOnlyMemory).
    public interface IAdaptiveAsReadOnlyMemory<TSeq, T> { }
}
