namespace _CoreLibBasics_.Math.Ranges
{
    // Current-generation adaptive interfaces (marks; see _CoreLibBasics_.Primitive.IAdaptiveCreateDefault).
    public interface IAdaptiveUnitRange<T> { }
    public interface IAdaptiveClamp_UnitRange<T> { }
}
