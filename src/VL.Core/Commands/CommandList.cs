/*
 * Create searches its bindings in array order; Combine drops null lists and asks the rest in
 * order, so a lookup passes through a chain of lists until one yields a command.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lib.IO;

namespace VL.Core.Commands
{
    /// <summary>
    /// Builds command lists from key bindings and combines them (the first list that knows a key wins).
    /// </summary>
    public static class CommandList
    {
        public static ICommandList Create(params CommandBinding[] bindings) => new BindingList(bindings);

        /// <summary>
        /// Dropping nulls here lets CombinedList call every entry without a check.
        /// </summary>
        public static ICommandList Combine(params ICommandList[] lists) => new CombinedList(lists.Where(l => l != null).ToArray());

        sealed class BindingList : ICommandList
        {
            readonly CommandBinding[] bindings;

            public BindingList(CommandBinding[] bindings) => this.bindings = bindings;

            public bool TryGetCommand(Keys keys, out ICommand command)
            {
                // With duplicate keys the earliest binding wins; a binding whose Command is null
                // reads as not found.
                command = bindings.FirstOrDefault(b => b.Keys == keys)?.Command;
                return command != null;
            }
        }

        sealed class CombinedList : ICommandList
        {
            readonly IReadOnlyList<ICommandList> lists;

            public CombinedList(IReadOnlyList<ICommandList> lists) => this.lists = lists;

            public bool TryGetCommand(Keys keys, out ICommand command)
            {
                foreach (var list in lists)
                    if (list.TryGetCommand(keys, out command))
                        return true;
                // Also reached when no list is left, for example Combine(null).
                command = null;
                return false;
            }
        }
    }
}
