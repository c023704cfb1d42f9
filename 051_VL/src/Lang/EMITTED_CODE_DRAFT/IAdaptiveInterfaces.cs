/*
 * Declares an up/down counter contract and generic interfaces marked Adaptive, each exposing one
 * operation on T: addition, subtraction, zero or one.
 */
namespace VL.Lang.EMITTED_CODE_DRAFT
{
    public interface ISomeCounter { void Up(); void Down(); }

    [Adaptive]
    public interface IAdaptiveAdd<T>
    {
        T Add(T a, T b);
    }
    [Adaptive]
    public interface IAdaptiveMinus<T>
    {
        T Minus(T a, T b);
    }
    [Adaptive]
    public interface IAdaptiveZero<T>
    {
        T Zero { get; }
    }
    [Adaptive]
    public interface IAdaptiveOne<T>
    {
        T One { get; }
    }
}
