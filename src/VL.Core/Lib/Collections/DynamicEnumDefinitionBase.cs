using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

namespace VL.Lib.Collections
{
    /// <summary>
    /// The definition of a dynamic enum, one instance per type (Instance): it gives the entries,
    /// sorted alphabetically unless the definition says otherwise, and tells when they change.
    /// </summary>
    public abstract class DynamicEnumDefinitionBase<TDefinition> : IDynamicEnumDefinition
        where TDefinition : DynamicEnumDefinitionBase<TDefinition>, new()
    {
        static readonly Lazy<TDefinition> s_instance = new Lazy<TDefinition>(() => new TDefinition());

        readonly Subject<object> onChange = new Subject<object>();

        public static TDefinition Instance => s_instance.Value;

        protected virtual bool AutoSortAlphabetically => true;

        /// <summary>
        /// The entries as the definition finds them (unsorted).
        /// </summary>
        protected abstract IEnumerable<string> GetEntries();

        public IReadOnlyList<string> Entries
        {
            get
            {
                var entries = GetEntries();
                return (AutoSortAlphabetically ? entries.OrderBy(e => e, StringComparer.OrdinalIgnoreCase) : entries).ToList();
            }
        }

        public IObservable<object> OnChange => onChange;

        public bool IsValid(string value) => Entries.Contains(value);

        protected void Trigger()
        {
            onChange.OnNext(this);
            AnyDynamicEnumDefinitionChanged.OnChanged(this);
        }
    }
}
