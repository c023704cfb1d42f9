using Microsoft.Extensions.Logging;
using VL.Core;

namespace _VL_Logging_.System.Logging
{
    /// <summary>
    /// The logger named after a type (ILogger&lt;T&gt;), as a library that takes one expects.
    /// </summary>
    public sealed class Logger_Generic_P<T>
    {
        readonly NodeContext context;
        ILogger<T> logger;

        Logger_Generic_P(NodeContext context) { this.context = context; }

        public static Logger_Generic_P<T> Create(NodeContext Node_Context) => new Logger_Generic_P<T>(Node_Context);

        public static Logger_Generic_P<T> CreateDefault() => new Logger_Generic_P<T>(NodeContext.CurrentRoot);

        public Logger_Generic_P<T> Update(out ILogger<T> Logger)
        {
            Logger = logger ??= new Logger<T>(context.AppHost.LoggerFactory);
            return this;
        }
    }
}
