namespace VL.Core
{
    /// <summary>
    /// Describes a node a node factory offers; makes instances of it.
    /// </summary>
    public interface IVLNodeDescription
    {
        string Name { get; }

        string Category { get; }

        IVLNode CreateInstance(NodeContext context);
    }
}
