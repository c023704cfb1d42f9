namespace _CoreLibBasics_.Math
{
    // Current-generation adaptive interfaces: marks on the generated witness structs, which hold
    // the operations as static methods (see _CoreLibBasics_.Primitive.IAdaptiveCreateDefault).
    public interface IAdaptiveOperatorPlus<T> { }
    public interface IAdaptiveOperatorMinus<T> { }
    public interface IAdaptiveOperatorMultiply<T> { }
    public interface IAdaptiveOperatorDivide<T> { }
    public interface IAdaptiveOperatorMultiply_Scale<T> { }
    public interface IAdaptiveOperatorDivide_Scale<T> { }
    public interface IAdaptiveOperatorGreater<T> { }
    public interface IAdaptiveOperatorLess<T> { }
    public interface IAdaptiveMin<T> { }
    public interface IAdaptiveMax<T> { }
    public interface IAdaptiveZero<T> { }
    public interface IAdaptiveOne<T> { }
    public interface IAdaptiveHalf<T> { }
    public interface IAdaptiveLength<T> { }
}
