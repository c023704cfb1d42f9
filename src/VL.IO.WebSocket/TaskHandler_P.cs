using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VL.Core;

namespace _VL_IO_WebSocket_.IO.WebSocket
{
    /// <summary>
    /// The process node of the C# half's <see cref="VL.IO.WebSocket.TaskHandler{T}"/>: counts a send
    /// task on the counter and logs its failure.
    /// </summary>
    public sealed class TaskHandler_P<T>
    {
        readonly VL.IO.WebSocket.TaskHandler<T> Handler = new VL.IO.WebSocket.TaskHandler<T>();

        public static TaskHandler_P<T> Create(NodeContext Node_Context) => new TaskHandler_P<T>();

        public static TaskHandler_P<T> CreateDefault() => new TaskHandler_P<T>();

        public TaskHandler_P<T> Update<T2>(Task<T> Input, Counter_C Counter, T2 Logger) where T2 : ILogger
        {
            Handler.Update(Input, Counter.Counter, Logger);
            return this;
        }
    }
}
