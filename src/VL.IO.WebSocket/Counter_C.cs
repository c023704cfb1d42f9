using VL.Core;

namespace _VL_IO_WebSocket_.IO.WebSocket
{
    /// <summary>
    /// The node of the C# half's <see cref="VL.IO.WebSocket.Counter"/> as the patches hold it: one
    /// shared count of the sends still running.
    /// </summary>
    public sealed class Counter_C
    {
        internal readonly VL.IO.WebSocket.Counter Counter = new VL.IO.WebSocket.Counter();

        public static Counter_C Create(NodeContext Node_Context) => new Counter_C();

        public static Counter_C CreateDefault() => new Counter_C();

        public Counter_C Update(int Increment)
        {
            Counter.Update(Increment);
            return this;
        }

        public Counter_C Value(out int Value)
        {
            Counter.Value(out Value);
            return this;
        }
    }
}
