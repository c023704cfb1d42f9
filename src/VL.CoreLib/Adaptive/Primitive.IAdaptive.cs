namespace _CoreLibBasics_.Primitive
{
    /// <summary>
    /// Current-generation adaptive interface: a witness type (the generated
    /// __AdaptiveImplementations__ struct) implements it with a static CreateDefault(out T).
    /// Static interface members need a runtime net48 does not have, so the interface only marks
    /// the witness; generic nodes find the static method on the witness type.
    /// </summary>
    public interface IAdaptiveCreateDefault<T> { }
}
