namespace VL.Core
{
    /// <summary>
    /// A pin of a node made at run time (see IVLNode), holding the value boxed.
    /// </summary>
    public interface IVLPin
    {
        object BoxedValue { get; set; }
    }

    /// <summary>
    /// A pin that holds a value of a known type.
    /// </summary>
    public interface IVLPin<T> : IVLPin
    {
        T Value { get; set; }
    }
}
