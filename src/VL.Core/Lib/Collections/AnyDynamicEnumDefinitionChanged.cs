using System;
using System.Reactive.Subjects;

namespace VL.Lib.Collections
{
    /// <summary>
    /// Fires whenever the entries of any dynamic enum definition change (each definition also has its own OnChange),
    /// so that e.g. the language can re-check the dynamic enum values of running patches.
    /// </summary>
    public static class AnyDynamicEnumDefinitionChanged
    {
        static readonly Subject<IDynamicEnumDefinition> s_changed = new Subject<IDynamicEnumDefinition>();

        public static IObservable<IDynamicEnumDefinition> EnumDefinitionChanged => s_changed;

        internal static void OnChanged(IDynamicEnumDefinition definition) => s_changed.OnNext(definition);
    }
}
