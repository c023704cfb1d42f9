/*
 * Keeps named command registrations in a dictionary and resolves keyboard shortcuts to menu
 * entries supplied by NavigationMenuProvider. Registering wraps the command with exception
 * management and, if a synchronization context is current on the registering thread, marshals
 * execution onto that context. Registering a path again replaces its entry, and disposing a
 * returned handle removes whatever entry that path holds at that moment. TryGetCommand searches
 * only the quad menu and returns a command that clicks the entry on the session's context, while
 * PerformShortCut also searches the provider's top-level entries and clicks directly; both use one
 * breadth-first search.
 */
using System;
using System.Collections.Generic;
using VL.Core.Commands;
using VL.Core.Viewer;
using VL.Lang.Menu;
using VL.Lib.IO;
using VL.Core;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Reactive.Disposables;

namespace VL.HDE.PatchEditor
{
    record struct CommandRegistration(
        string Path,
        ICommand Command,
        Keys Shortcut,
        bool IsVisible
        )
    {
        /// <summary>
        /// The default value of this struct has a null Command, so IsAssigned and IsEnabled are
        /// false and Execute does nothing.
        /// </summary>
        public bool IsAssigned => Command is not null;
        public bool IsEnabled => Command is not null && Command.IsEnabled;
        public void Execute() => Command?.Execute();
    }

    sealed class CommandService : ICommandService, ICommandList
    {
        readonly Dictionary<string, CommandRegistration> commands = new Dictionary<string, CommandRegistration>();

        public IDisposable RegisterCommand(string path, ICommand command, Keys keys, bool isVisible)
        {
            if (command is null)
                throw new ArgumentNullException("command");

            // Exception management wraps the raw command first, and the context wrapper goes
            // around that; the context is the one current at registration, not at execution.
            var cmd = VL.Core.Commands.Command.WithExceptionManagement(command);
            if (SynchronizationContext.Current is not null)
                cmd = VL.Core.Commands.Command.ExecuteOn(cmd, SynchronizationContext.Current);
            commands[path] = new (path, cmd, keys, isVisible);
            return Disposable.Create(() => commands.Remove(path));
        }

        internal IReadOnlyDictionary<string, CommandRegistration> Commands => commands;

        public CommandRegistration FindByName(string name) =>  commands.ValueOrDefault(name);

        internal NavigationMenuProvider? NavigationMenuProvider { get; set; }

        private MenuEntry? QuadMenu => NavigationMenuProvider?.QuadMenu;

        bool ICommandList.TryGetCommand(Keys keys, [NotNullWhen(true)] out ICommand? command)
        {
            command = null;
            if (QuadMenu is null)
                return false;

            // The returned command reads menuEntry.Enabled each time it is asked, so it follows
            // the entry's current state; the provider is non-null here because QuadMenu was
            // non-null.
            var menuEntry = FindMenuEntry(QuadMenu, keys);
            if (menuEntry != null)
            {
                var cmd = VL.Core.Commands.Command.Create(() => menuEntry.Click(), () => menuEntry.Enabled);
                command = VL.Core.Commands.Command.ExecuteOn(cmd, NavigationMenuProvider!.Session.SynchronizationContext);
                return true;
            }

            return false;
        }

        public bool PerformShortCut(Keys keys)
        {
            var menuEntry = FindMenuEntry(keys);

            if (menuEntry != null && menuEntry.Enabled)
            {
                menuEntry.Click();
                return true;
            }

            return false;
        }

        private IMenuEntry FindMenuEntry(Keys shortcut)
        {
            // A root with an empty label and ContainsShortcutKeys set lets the search descend into
            // every top-level entry; NavigationMenuProvider must already be set, and the result
            // can be null, which PerformShortCut checks.
            MenuEntry menu = new MenuEntry(string.Empty)
            {
                ContainsShortcutKeys = true,
            };

            foreach (var child in NavigationMenuProvider!.MenuEntries)
                menu.AddEntry(child);

            if (QuadMenu != null)
                menu.AddEntry(QuadMenu);

            return FindMenuEntry(menu, shortcut)!;
        }

        private IMenuEntry? FindMenuEntry(IMenuEntry menuEntry, Keys shortcut)
        {
            // Breadth-first, so the shallowest match wins; the start entry is compared too, and
            // children are queued only for entries whose ContainsShortcutKeys is true.
            Queue<IMenuEntry> deeperLevels = [];
            deeperLevels.Enqueue(menuEntry);
            while (deeperLevels.Count > 0)
            {
                var currentItem = deeperLevels.Dequeue();
                if (currentItem.ShortcutKeys == shortcut)
                {
                    return currentItem;
                }
                else if (currentItem.ContainsShortcutKeys)
                {
                    foreach (var child in currentItem.Entries)
                        deeperLevels.Enqueue(child);
                }
            }
            return null!;
        }
    }
}
