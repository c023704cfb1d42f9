/*
 * Carries trace events from running code to listeners through one static event shared by every
 * patch, so listeners filter by kind and labels themselves. Tracing of a patch is switched on and
 * off through public static fields of its loaded type: a per-label TraceCount counter and a Debug
 * flag. In ListenTo, subscribing raises the counter and sets Debug. Disposing lowers the counter
 * and clears Debug only when no counter of that type is still positive.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using System.Diagnostics;

namespace VL.Lang.Platforms.CIL.Runtime
{
    public static class PatchTrace
    {
        /// <summary>
        /// The event is copied to a local before the null check, so a listener removed on another
        /// thread between check and call can't null it out; the arguments are built only while
        /// someone listens.
        /// </summary>
        public static void Trace(PatchTrace.Kind kind, int primaryLabel, int secondaryLabel, int patchLabel, object instance, object value)
        {
            var callback = Callback;
            if (callback != null)
            {
                var args = new TraceEventArgs(kind, primaryLabel, secondaryLabel, patchLabel, instance, value);
                callback(args);
            }
        }

        /// <summary>
        /// The values are distinct powers of two, though every use in this code compares them for
        /// equality.
        /// </summary>
        public enum Kind
        {
            Hub = 1,
            Node = 2,
            PatchEnter = 4
        }

        /// <summary>
        /// Shared by all listeners of all patches, so each subscriber receives every event raised
        /// anywhere.
        /// </summary>
        static event Action<TraceEventArgs> Callback;

        public struct TraceEventArgs
        {
            public readonly Kind Kind;
            public readonly int PrimaryLabel;
            public readonly int SecondaryLabel;
            public readonly int PatchLabel;
            public readonly object Instance;
            public readonly object Value;

            public TraceEventArgs(Kind kind, int primaryLabel, int secondaryLabel, int patchLabel, object instance, object value = null)
            {
                this.Kind = kind;
                this.PrimaryLabel = primaryLabel;
                this.SecondaryLabel = secondaryLabel;
                this.PatchLabel = patchLabel;
                this.Instance = instance;
                this.Value = value;
            }
        }

        /// <summary>
        /// Each subscription runs its own add handler, so two subscribers to the same patch raise
        /// its counter twice, and both must be disposed before it returns to its former value.
        /// </summary>
        public static IObservable<TraceEventArgs> ListenTo(DynamicReflectionCompilation compilation, VL.Lang.Symbols.Backend.Patch patch)
        {
            return Observable.FromEvent<TraceEventArgs>(
                a => 
                {
                    SetTracingField(compilation, patch, true);
                    Callback += a; 
                },
                a => 
                {
                    SetTracingField(compilation, patch, false);
                    Callback -= a; 
                }
            );
        }

        private static void SetTracingField(DynamicReflectionCompilation compilation, VL.Lang.Symbols.Backend.Patch patch, bool value)
        {
            var type = patch.ContainingType;
            var cciType = compilation.CciMapper.GetType(type);
            var systemType = compilation.ReflectionMapper.GetType(cciType);

            // Acquire a member field that stores the number of threads that are currently listening to this label
            var traceCountField = systemType.GetField("TraceCount" + patch.SecondaryLabel, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            if (traceCountField != null)
            {
                // This field needs to exists too to make tracing work
                var enableDebugField = systemType.GetField("Debug", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                var tc = (int)traceCountField.GetValue(null);
                if (value)
                {                    
                    traceCountField.SetValue(null, tc + 1);

                    enableDebugField.SetValue(null, true);
                }
                else
                {
                    // Clamped at zero so that an extra decrement can't leave the counter negative.
                    var newTc = Math.Max(tc - 1, 0);
                    traceCountField.SetValue(null, newTc);

                    // Debug is type-wide, so it stays on while any other label of the type still
                    // has listeners; e.g. if TraceCount3 drops to 0 while TraceCount5 is 2, newTc
                    // becomes 2 and Debug stays true.
                    if (newTc == 0)
                    {
                        // Check if there are other active ones
                        var allFields = systemType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                        foreach (var otherTraceCountField in allFields)
                        {
                            if (otherTraceCountField.Name.StartsWith("TraceCount"))
                            {
                                if (otherTraceCountField != traceCountField)
                                {
                                    var v = (int)otherTraceCountField.GetValue(null);
                                    if (v > 0)
                                        newTc = Math.Max(newTc, v);
                                }
                            }
                        }

                        if (newTc == 0)
                            enableDebugField.SetValue(null, false);
                    }
                }
            }
            else
            {
                // Without the counter field, neither the counter nor Debug changes, though
                // ListenTo still adds or removes the handler.
                System.Diagnostics.Trace.TraceWarning("Couldn't find trace count field of {0} in {1}.", patch, type);
            }
        }
    }
}
