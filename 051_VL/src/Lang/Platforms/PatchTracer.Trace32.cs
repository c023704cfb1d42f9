/*
 * Forwards 32 tagged values from traced code to the observers registered for an element id. Each
 * value is paired with its uint id and packed into a PatchNotification. On enter, observers may
 * edit that notification, and any edited values are written back into the caller's variables
 * through the ref parameters. Enter and exit calls both end by publishing the notification's final
 * form. Observer failures are logged and swallowed, so tracing never stops the traced code, and
 * EnterCount and the shield are always restored in the finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public partial class PatchTracer : IDisposable
    {
        /// <summary>
        /// Values come by ref so that, on an enter call, edits an observer makes can reach the
        /// caller's own variables; on exit the refs are only read.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32>(
            bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12,
            uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16,
            uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20,
            uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24,
            uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28,
            uint id29, ref T29 v29, uint id30, ref T30 v30, uint id31, ref T31 v31, uint id32, ref T32 v32)
        {
            // EnterCount < MaxEnterCount caps nesting at two levels. An observer that itself runs traced code
            // can trace once more, but never a third time, which stops runaway recursion.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Incremented before the try so the decrement in finally balances it on every
                // path, including a throw while building the notification or inside an observer.
                EnterCount++;
                try
                {
                    // Paired with EndShield in the finally block, so each shield begun here is
                    // ended whether the observers return or throw.
                    RuntimeCommandException.BeginShield();

                    // Converting each value to object boxes value types, so observers work on
                    // copies of them; such a change reaches the caller only through ReadBack
                    // below.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>[]
                    {
                        new KeyValuePair<uint, object>(id1, v1),
                        new KeyValuePair<uint, object>(id2, v2),
                        new KeyValuePair<uint, object>(id3, v3),
                        new KeyValuePair<uint, object>(id4, v4),
                        new KeyValuePair<uint, object>(id5, v5),
                        new KeyValuePair<uint, object>(id6, v6),
                        new KeyValuePair<uint, object>(id7, v7),
                        new KeyValuePair<uint, object>(id8, v8),
                        new KeyValuePair<uint, object>(id9, v9),
                        new KeyValuePair<uint, object>(id10, v10),
                        new KeyValuePair<uint, object>(id11, v11),
                        new KeyValuePair<uint, object>(id12, v12),
                        new KeyValuePair<uint, object>(id13, v13),
                        new KeyValuePair<uint, object>(id14, v14),
                        new KeyValuePair<uint, object>(id15, v15),
                        new KeyValuePair<uint, object>(id16, v16),
                        new KeyValuePair<uint, object>(id17, v17),
                        new KeyValuePair<uint, object>(id18, v18),
                        new KeyValuePair<uint, object>(id19, v19),
                        new KeyValuePair<uint, object>(id20, v20),
                        new KeyValuePair<uint, object>(id21, v21),
                        new KeyValuePair<uint, object>(id22, v22),
                        new KeyValuePair<uint, object>(id23, v23),
                        new KeyValuePair<uint, object>(id24, v24),
                        new KeyValuePair<uint, object>(id25, v25),
                        new KeyValuePair<uint, object>(id26, v26),
                        new KeyValuePair<uint, object>(id27, v27),
                        new KeyValuePair<uint, object>(id28, v28),
                        new KeyValuePair<uint, object>(id29, v29),
                        new KeyValuePair<uint, object>(id30, v30),
                        new KeyValuePair<uint, object>(id31, v31),
                        new KeyValuePair<uint, object>(id32, v32),
                    });

                    // Only an enter notification is offered for editing; an exit notification is
                    // published once, in final form only.
                    if (enter)
                    {
                        subject.OnNext(notification);
                        // WasModified is read right after OnNext returns; when nothing changed,
                        // all 32 lookups are skipped.
                        if (notification.WasModified)
                        {
                            // Each slot is looked up by its own id; a slot whose id has no entry
                            // in Values keeps its current value.
                            ReadBack(notification, id1, ref v1);
                            ReadBack(notification, id2, ref v2);
                            ReadBack(notification, id3, ref v3);
                            ReadBack(notification, id4, ref v4);
                            ReadBack(notification, id5, ref v5);
                            ReadBack(notification, id6, ref v6);
                            ReadBack(notification, id7, ref v7);
                            ReadBack(notification, id8, ref v8);
                            ReadBack(notification, id9, ref v9);
                            ReadBack(notification, id10, ref v10);
                            ReadBack(notification, id11, ref v11);
                            ReadBack(notification, id12, ref v12);
                            ReadBack(notification, id13, ref v13);
                            ReadBack(notification, id14, ref v14);
                            ReadBack(notification, id15, ref v15);
                            ReadBack(notification, id16, ref v16);
                            ReadBack(notification, id17, ref v17);
                            ReadBack(notification, id18, ref v18);
                            ReadBack(notification, id19, ref v19);
                            ReadBack(notification, id20, ref v20);
                            ReadBack(notification, id21, ref v21);
                            ReadBack(notification, id22, ref v22);
                            ReadBack(notification, id23, ref v23);
                            ReadBack(notification, id24, ref v24);
                            ReadBack(notification, id25, ref v25);
                            ReadBack(notification, id26, ref v26);
                            ReadBack(notification, id27, ref v27);
                            ReadBack(notification, id28, ref v28);
                            ReadBack(notification, id29, ref v29);
                            ReadBack(notification, id30, ref v30);
                            ReadBack(notification, id31, ref v31);
                            ReadBack(notification, id32, ref v32);
                        }
                    }

                    // Sent for enter and exit alike, so an enter call gives observers two
                    // notifications: the editable one, then the final one.
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception e)
                {
                    // The exception is logged as a warning and not rethrown, so the traced code
                    // goes on; values already read back stay written.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Runs on every path out of the try, after the final notification or the
                    // warning.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }

            // Assigns only when the new value is null or is a T. For example, with T = int a boxed
            // 5 sets the variable to 5, while the string "5" is ignored and the old value stays.
            static void ReadBack<T>(PatchNotification notification, uint id, ref T value)
            {
                if (notification.Values.TryGetValue(id, out var newValue))
                {
                    if (newValue == null || newValue is T)
                        value = (T)newValue;
                }
            }
        }

        /// <summary>
        /// Static, so this single map from uint key to tracer is shared by every PatchTracer
        /// instance.
        /// </summary>
        static Dictionary<uint, PatchTracer> FTracers = new Dictionary<uint, PatchTracer>();
    }
}
