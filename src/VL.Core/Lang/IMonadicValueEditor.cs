namespace VL.Core
{
    /// <summary>
    /// Lets the editor edit a monadic value (e.g. an optional value) through an editor of its inner value: tells whether a
    /// value is present, takes it out and wraps a new one. Libraries register one per monadic type as a service of the app host.
    /// </summary>
    public interface IMonadicValueEditor<TValue, TMonad>
    {
        bool HasValue(TMonad monadicValue);

        TValue GetValue(TMonad monadicValue);

        TMonad Create(TValue value);
    }
}
