using VL.Lib.Collections;

namespace VL.Model
{
    /// <summary>
    /// Value fixed at compile time and stored in serialized form.
    /// </summary>
    public interface ICompileTimeValue
    {
        // In the future, if we need more general compile time values, this needs to be extended / changed

        object SerializedValue { get; }
    }
}
