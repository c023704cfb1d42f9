namespace VL.Core
{
    /// <summary>
    /// Implemented by types that wrap a value (e.g. optional values); the language finds the wrapped type from the
    /// type argument of the implemented IMonadicValue&lt;TValue&gt;.
    /// </summary>
    public interface IMonadicValue
    {
    }

    public interface IMonadicValue<TValue> : IMonadicValue
    {
    }
}
