/*
 * Hands out a logger for a node and keeps it until the category changes. A null or empty category
 * gives the node's own logger; any other text gives a logger of that name from the app's logger
 * factory.
 */
using Microsoft.Extensions.Logging;
using VL.Core;

namespace _VL_Logging_.System.Logging
{
    /// <summary>
    /// The logger of a node: named after the given category, else after the node's path.
    /// </summary>
    public sealed class Logger_P
    {
        readonly NodeContext context;
        string category;
        global::Microsoft.Extensions.Logging.ILogger logger;

        Logger_P(NodeContext context) { this.context = context; }

        public static Logger_P Create(NodeContext Node_Context) => new Logger_P(Node_Context);

        public static Logger_P CreateDefault() => new Logger_P(NodeContext.CurrentRoot);

        public Logger_P Update(string Category, out global::Microsoft.Extensions.Logging.ILogger Logger)
        {
            // Null and empty both mean the node's logger, yet switching between them creates it
            // anew.
            if (logger is null || Category != category)
            {
                category = Category;
                logger = string.IsNullOrEmpty(Category) ? context.GetLogger() : context.AppHost.LoggerFactory.CreateLogger(Category);
            }
            Logger = logger;
            return this;
        }
    }
}
