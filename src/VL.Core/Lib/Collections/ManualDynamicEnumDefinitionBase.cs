/*
 * Keeps the entries of a dynamic enum in a list that the program fills itself. Each change is made
 * under a lock on that list, and Trigger is then called outside the lock so that change listeners
 * run without holding it. GetEntries hands the base a snapshot array.
 */
using System.Collections.Generic;

namespace VL.Lib.Collections
{
    /// <summary>
    /// A dynamic enum definition whose entries the program adds and removes itself.
    /// </summary>
    public abstract class ManualDynamicEnumDefinitionBase<TDefinition> : DynamicEnumDefinitionBase<TDefinition>
        where TDefinition : ManualDynamicEnumDefinitionBase<TDefinition>, new()
    {
        readonly List<string> entries = new List<string>();

        protected override IEnumerable<string> GetEntries()
        {
            lock (entries)
                return entries.ToArray();
        }

        public void AddEntry(string entry)
        {
            lock (entries)
            {
                // A duplicate is ignored, and no change is signalled for it.
                if (entries.Contains(entry))
                    return;
                entries.Add(entry);
            }
            Trigger();
        }

        public void RemoveEntry(string entry)
        {
            lock (entries)
                if (!entries.Remove(entry))
                    return;
            Trigger();
        }

        public void ClearEntries()
        {
            // Trigger fires even when the list was already empty.
            lock (entries)
                entries.Clear();
            Trigger();
        }
    }
}
