namespace VL.Lib.Reactive
{
    /// <summary>
    /// Setting a channel's value from code that sets it up (e.g. a default value).
    /// </summary>
    public interface IInternalChannel
    {
        void SetObjectDirectly(object value, string author);
    }
}
