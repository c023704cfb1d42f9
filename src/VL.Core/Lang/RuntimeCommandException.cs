using System;

namespace VL.Core
{
    /// <summary>
    /// What the runtime host does with the entry point that raised the command.
    /// </summary>
    public enum RuntimeCommand
    {
        Restart,
        Kill
    }

    /// <summary>
    /// Thrown out of a running entry point to ask its runtime host for a command (restart it, kill it).
    /// Raised once until the host resets it after stepping the entry point; while patch tracing runs
    /// its observers (between BeginShield and EndShield) nothing is raised, as changes the user makes
    /// meanwhile cause only artificial troubles.
    /// </summary>
    public sealed class RuntimeCommandException : Exception
    {
        [ThreadStatic]
        static int shieldDepth;

        [ThreadStatic]
        static bool thrown;

        public RuntimeCommandException(string message, RuntimeCommand runtimeCommand)
            : base(message)
        {
            RuntimeCommand = runtimeCommand;
        }

        public RuntimeCommand RuntimeCommand { get; }

        public static bool HasBeenThrownAlready => thrown;

        public static void BeginShield() => shieldDepth++;

        public static void EndShield() => shieldDepth--;

        /// <summary>
        /// Shields this thread until the returned disposable is disposed (the editor's viewers and tooltips run user
        /// code this way).
        /// </summary>
        public static IDisposable Shield()
        {
            BeginShield();
            return System.Reactive.Disposables.Disposable.Create(EndShield);
        }

        public static void Reset() => thrown = false;

        public static void Complain(string message, RuntimeCommand runtimeCommand)
        {
            if (shieldDepth > 0)
                return;
            thrown = true;
            throw new RuntimeCommandException(message, runtimeCommand);
        }
    }
}
