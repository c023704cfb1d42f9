using System;
using System.Threading;

namespace VL.Core.Commands
{
    /// <summary>
    /// Creates and wraps commands.
    /// </summary>
    public static class Command
    {
        public static ICommand Create(Action execute, Func<bool> isEnabled = null) => new DelegateCommand(execute, isEnabled);

        /// <summary>
        /// Executes the command on the given context (posted unless already on it); IsEnabled is read directly.
        /// </summary>
        public static ICommand ExecuteOn(ICommand command, SynchronizationContext context)
        {
            return new DelegateCommand(() =>
            {
                if (SynchronizationContext.Current == context)
                    command.Execute();
                else
                    context.Post(_ => command.Execute(), null);
            }, () => command.IsEnabled);
        }

        /// <summary>
        /// Exceptions thrown by the command are reported to the development session instead of reaching the caller;
        /// a failing IsEnabled reads as false.
        /// </summary>
        public static ICommand WithExceptionManagement(ICommand command)
        {
            return new DelegateCommand(() =>
            {
                try { command.Execute(); }
                catch (Exception e) { Report(e); }
            }, () =>
            {
                try { return command.IsEnabled; }
                catch (Exception e) { Report(e); return false; }
            });
        }

        static void Report(Exception e)
        {
            var session = VL.Lang.PublicAPI.IDevSession.Current;
            if (session is null)
                throw e;
            session.ReportException(e);
        }

        sealed class DelegateCommand : ICommand
        {
            readonly Action execute;
            readonly Func<bool> isEnabled;

            public DelegateCommand(Action execute, Func<bool> isEnabled)
            {
                this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
                this.isEnabled = isEnabled;
            }

            public bool IsEnabled => isEnabled is null || isEnabled();

            public void Execute() => execute();
        }
    }
}
