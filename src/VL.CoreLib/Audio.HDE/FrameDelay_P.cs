using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Hands a value on to the next frame: GetValue gives what SetValue stored before (at first the
    /// initial value).
    /// </summary>
    public sealed class FrameDelay_P<T>
    {
        T value;

        FrameDelay_P(T initial)
        {
            value = initial;
        }

        public static FrameDelay_P<T> Create(NodeContext Node_Context, T Initial) => new FrameDelay_P<T>(Initial);

        public static FrameDelay_P<T> CreateDefault() => new FrameDelay_P<T>(default);

        public FrameDelay_P<T> GetValue(out T Output)
        {
            Output = value;
            return this;
        }

        public FrameDelay_P<T> SetValue(T Input)
        {
            value = Input;
            return this;
        }
    }
}
