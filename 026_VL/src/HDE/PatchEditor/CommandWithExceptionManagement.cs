/*
 * Wraps another command so that any exception thrown while reading its shortcut, visibility or
 * enabled state, or while executing it, goes to RuntimeGraph.ReportException instead of
 * propagating.
 */
using System;
using VL.Core;
using VL.Lang.PublicAPI;
using VL.Lib.IO;

namespace VL.HDE.PatchEditor
{
    class CommandWithExceptionManagement : ICommand
    {
        private ICommand command;

        public CommandWithExceptionManagement(ICommand command)
        {
            this.command = command;
        }

        public Keys Shortcut => Wrap(() => command.Shortcut);

        public bool IsVisible => Wrap(() => command.IsVisible);

        public bool IsEnabled => Wrap(() => command.IsEnabled);

        public void Execute()
        {
            Wrap(() => command.Execute());
        }

        /// <summary>
        /// When the call fails it returns default(T). For IsVisible and IsEnabled that is false, so
        /// a failing command appears hidden and disabled.
        /// </summary>
        public T Wrap<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                RuntimeGraph.ReportException(e);
                return default(T);
            }
        }

        public void Wrap(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                RuntimeGraph.ReportException(e);
            }
        }
    }
}
