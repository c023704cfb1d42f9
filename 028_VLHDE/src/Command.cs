/*
 * Wraps a named command as a process node. Each Update registers it with the app's command service
 * and hands out an observable that emits true whenever the service executes it. It re-registers
 * only when the name, visibility or shortcut changes, while the enabled flag is just stored for
 * IsEnabled.
 */
using System;
using System.ComponentModel;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using Microsoft.Extensions.DependencyInjection;
using VL.Core;
using VL.Core.Commands;
using VL.Core.Import;
using VL.Lib.IO;

namespace VL.HDE
{
    [ProcessNode]
    public sealed class Command : ICommand, System.IDisposable
    {
        private readonly ICommandService commandService;
        private readonly Subject<bool> onExecute = new();
        private readonly SerialDisposable subscription = new();

        private string name;
        private bool visible;
        private Keys shortcut;
        private bool enabled;

        public Command()
        {
            commandService = AppHost.Current.Services.GetRequiredService<ICommandService>();
        }

        public void Update(string name, [DefaultValue(true)] bool visible, Keys shortcut, [DefaultValue(true)] bool enabled, out IObservable<bool> onExecute)
        {
            this.enabled = enabled;
            // The non-short-circuit | runs all three SetField calls, so every field is updated
            // even after an earlier one reports a change.
            if (SetField(ref this.name, name) |
                SetField(ref this.visible, visible) |
                SetField(ref this.shortcut, shortcut))
            {
                // Clearing first disposes the previous registration before the new one is made.
                subscription.Disposable = null;
                subscription.Disposable = commandService.RegisterCommand(name, this, shortcut, visible);
            }
            onExecute = this.onExecute;
        }

        bool SetField<T>(ref T field, T value)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            return true;
        }

        bool ICommand.IsEnabled => enabled;

        void ICommand.Execute() => onExecute.OnNext(true);

        void System.IDisposable.Dispose()
        {
            // Disposing the SerialDisposable also disposes the current registration.
            subscription.Dispose();
        }
    }
}
