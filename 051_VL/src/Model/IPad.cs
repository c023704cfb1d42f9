namespace VL.Model
{
    /// <summary>
    /// A data hub bound to a slot; the slot id says which storage it reads and writes.
    /// </summary>
    public interface IPad : IDataHub
    {
        /// <summary>
        /// For a top-level pad id is typically zero.
        /// </summary>
        SlotId SlotId { get; }
    }
}
