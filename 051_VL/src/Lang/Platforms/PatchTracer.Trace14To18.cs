/*
 * Reports the values of a traced patch element to subscribers, and on entry lets those subscribers
 * overwrite the values, with one generic overload for each count from 14 to 18 values. Each call
 * looks up the element's subject by id and goes on only when that subject has subscribers and the
 * shared EnterCount is below MaxEnterCount. The id/value pairs are then packed into one
 * PatchNotification. On an entry call, observers first get the modifiable note, and any accepted
 * edits are written back through the ref parameters after a type check; a final form is then
 * published. Exit calls publish only the final form. Every accepted call raises EnterCount and
 * opens a shield, and the finally block undoes both, so failures are logged instead of being
 * passed on to the traced code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public partial class PatchTracer : IDisposable
    {
        //Note this function is the most performance critical function in the whole runtime
        //don't rewrite it unless you profile intelligently
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14)
        {
            // Gets the subject registered for elementId when the lookup succeeds; it is used only
            // inside the guarded block below.
            Subject<PatchNotification> observers;

            // Three gates, in this order: a subject must be registered for the element id, it must
            // have at least one subscriber, and the nesting depth must be below MaxEnterCount. The
            // cheap lookup and the HasObservers test come first, so an untraced element costs one
            // dictionary probe and no allocation. All 14 boxes and the notification are built only
            // past this point. When any gate fails, the call returns and every ref value is left
            // as it was.
            if (FSubjects.TryGetValue(elementId, out observers) && observers.HasObservers && EnterCount < MaxEnterCount)
            {
                // The count is raised before any observer runs. A Trace call reached from inside
                // an observer's OnNext therefore sees the higher count, and once MaxEnterCount
                // levels are active, further nested calls fail the gate and are skipped instead of
                // recursing without bound.
                EnterCount++;
                // The try covers the shield call, the note building, both publications and the
                // write-back. Any exception from these is logged as a warning through the
                // session's default logger and is not passed on, and the finally block still
                // restores the counter and the shield.
                try
                {
                    // Opened here and closed in the finally block; the two calls must stay paired,
                    // one each per accepted Trace call.
                    RuntimeCommandException.BeginShield();
                    // Each value is converted to object, so value-type arguments are boxed as
                    // copies. Observers edit the note, never the caller's variables, until the
                    // write-back below copies accepted values into the ref parameters. The pairs
                    // follow the parameter order id1 to id14.
                    var note = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object>(id1, v1)
                        , new KeyValuePair<uint, object>(id2, v2)
                        , new KeyValuePair<uint, object>(id3, v3)
                        , new KeyValuePair<uint, object>(id4, v4)
                        , new KeyValuePair<uint, object>(id5, v5)
                        , new KeyValuePair<uint, object>(id6, v6)
                        , new KeyValuePair<uint, object>(id7, v7)
                        , new KeyValuePair<uint, object>(id8, v8)
                        , new KeyValuePair<uint, object>(id9, v9)
                        , new KeyValuePair<uint, object>(id10, v10)
                        , new KeyValuePair<uint, object>(id11, v11)
                        , new KeyValuePair<uint, object>(id12, v12)
                        , new KeyValuePair<uint, object>(id13, v13)
                        , new KeyValuePair<uint, object>(id14, v14)
                    );

                    // Only an entry call gives observers a chance to change values. On an exit
                    // call (enter false), the note goes out in final form only, and no ref
                    // argument is ever assigned.
                    if (enter)
                    {
                        // First publication: the Rx Subject passes the modifiable note to its
                        // observers synchronously on this thread, so any edit must be made before
                        // OnNext returns to be read back.
                        observers.OnNext(note);
                        // When no modification is reported, the per-slot lookups are skipped
                        // entirely, so the common no-edit path costs one property read.
                        if (note.WasModified)
                        {
                            // Reused scratch variable that receives each slot's stored object in
                            // turn.
                            object r;
                            // The write-back rule for every slot: the id must be present in
                            // Values, and the stored object must be null or a T1; anything else
                            // leaves v1 unchanged. For example, with T1 = float and a boxed double
                            // 2.0 stored under id1, the is-test fails and v1 keeps its old value,
                            // where a direct cast would have thrown InvalidCastException.
                            if (note.Values.TryGetValue(id1, out r))
                                if (r == null || r is T1) v1 = (T1)r;
                            // Each slot is looked up by its own id. If two ids are equal, say id1
                            // == id2 == 7, then v1 and v2 both receive the same stored object,
                            // provided it passes both type tests.
                            if (note.Values.TryGetValue(id2, out r))
                                if (r == null || r is T2) v2 = (T2)r;
                            if (note.Values.TryGetValue(id3, out r))
                                if (r == null || r is T3) v3 = (T3)r;
                            if (note.Values.TryGetValue(id4, out r))
                                if (r == null || r is T4) v4 = (T4)r;
                            if (note.Values.TryGetValue(id5, out r))
                                if (r == null || r is T5) v5 = (T5)r;
                            if (note.Values.TryGetValue(id6, out r))
                                if (r == null || r is T6) v6 = (T6)r;
                            if (note.Values.TryGetValue(id7, out r))
                                if (r == null || r is T7) v7 = (T7)r;
                            if (note.Values.TryGetValue(id8, out r))
                                if (r == null || r is T8) v8 = (T8)r;
                            if (note.Values.TryGetValue(id9, out r))
                                if (r == null || r is T9) v9 = (T9)r;
                            if (note.Values.TryGetValue(id10, out r))
                                if (r == null || r is T10) v10 = (T10)r;
                            if (note.Values.TryGetValue(id11, out r))
                                if (r == null || r is T11) v11 = (T11)r;
                            if (note.Values.TryGetValue(id12, out r))
                                if (r == null || r is T12) v12 = (T12)r;
                            if (note.Values.TryGetValue(id13, out r))
                                if (r == null || r is T13) v13 = (T13)r;
                            // This is the last slot of this overload; a value stored under an id
                            // outside id1 to id14 is never read back.
                            if (note.Values.TryGetValue(id14, out r))
                                if (r == null || r is T14) v14 = (T14)r;
                        }
                    }
                    // Second publication, after any write-back. On entry, subscribers therefore
                    // receive two notes for this call, the modifiable one and then the final form;
                    // on exit they receive only this one.
                    observers.OnNext(note.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // If this decrement were skipped after a throwing observer, the raised count
                    // would keep counting against MaxEnterCount, and after enough such failures
                    // tracing would stop for every element, since all overloads share the counter.
                    EnterCount--;  //Ensure we always get here
                    // Closes the shield opened at the start of the try; it runs after the counter
                    // is restored.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        //Note this function is the most performance critical function in the whole runtime
        //don't rewrite it unless you profile intelligently
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15)
        {
            // Follows the same flow as the 14-value overload; this overload only adds the id15/v15
            // pair.
            Subject<PatchNotification> observers;

            // The same three gates apply. Here, passing them costs up to 15 boxing allocations
            // plus the notification, so the no-subscriber case must stay a plain lookup and flag
            // test.
            if (FSubjects.TryGetValue(elementId, out observers) && observers.HasObservers && EnterCount < MaxEnterCount)
            {
                // EnterCount is the same field used by every Trace overload, so nested calls count
                // toward one limit whatever their value count or element id.
                EnterCount++;
                // If an exception hits partway through the write-back, the slots already assigned
                // keep their new values and the later ones keep their old values; the exception is
                // only logged.
                try
                {
                    // Matched by EndShield in the finally block.
                    RuntimeCommandException.BeginShield();
                    // Fifteen pairs in parameter order, with id15 carrying the boxed v15.
                    var note = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object>(id1, v1)
                        , new KeyValuePair<uint, object>(id2, v2)
                        , new KeyValuePair<uint, object>(id3, v3)
                        , new KeyValuePair<uint, object>(id4, v4)
                        , new KeyValuePair<uint, object>(id5, v5)
                        , new KeyValuePair<uint, object>(id6, v6)
                        , new KeyValuePair<uint, object>(id7, v7)
                        , new KeyValuePair<uint, object>(id8, v8)
                        , new KeyValuePair<uint, object>(id9, v9)
                        , new KeyValuePair<uint, object>(id10, v10)
                        , new KeyValuePair<uint, object>(id11, v11)
                        , new KeyValuePair<uint, object>(id12, v12)
                        , new KeyValuePair<uint, object>(id13, v13)
                        , new KeyValuePair<uint, object>(id14, v14)
                        , new KeyValuePair<uint, object>(id15, v15)
                    );

                    // An exit call skips the observer edit step and goes straight to the final
                    // publication.
                    if (enter)
                    {
                        // Observers run synchronously here, and a Trace call they cause nests
                        // inside this one under the raised EnterCount.
                        observers.OnNext(note);
                        // Only when the note reports a modification are the 15 slots checked.
                        if (note.WasModified)
                        {
                            object r;
                            // A null result is accepted for any slot, so an observer can set a
                            // reference-typed value to null.
                            if (note.Values.TryGetValue(id1, out r))
                                if (r == null || r is T1) v1 = (T1)r;
                            if (note.Values.TryGetValue(id2, out r))
                                if (r == null || r is T2) v2 = (T2)r;
                            if (note.Values.TryGetValue(id3, out r))
                                if (r == null || r is T3) v3 = (T3)r;
                            if (note.Values.TryGetValue(id4, out r))
                                if (r == null || r is T4) v4 = (T4)r;
                            if (note.Values.TryGetValue(id5, out r))
                                if (r == null || r is T5) v5 = (T5)r;
                            if (note.Values.TryGetValue(id6, out r))
                                if (r == null || r is T6) v6 = (T6)r;
                            if (note.Values.TryGetValue(id7, out r))
                                if (r == null || r is T7) v7 = (T7)r;
                            if (note.Values.TryGetValue(id8, out r))
                                if (r == null || r is T8) v8 = (T8)r;
                            if (note.Values.TryGetValue(id9, out r))
                                if (r == null || r is T9) v9 = (T9)r;
                            if (note.Values.TryGetValue(id10, out r))
                                if (r == null || r is T10) v10 = (T10)r;
                            if (note.Values.TryGetValue(id11, out r))
                                if (r == null || r is T11) v11 = (T11)r;
                            if (note.Values.TryGetValue(id12, out r))
                                if (r == null || r is T12) v12 = (T12)r;
                            if (note.Values.TryGetValue(id13, out r))
                                if (r == null || r is T13) v13 = (T13)r;
                            if (note.Values.TryGetValue(id14, out r))
                                if (r == null || r is T14) v14 = (T14)r;
                            // The fifteenth slot follows the same presence-and-type rule as the
                            // others.
                            if (note.Values.TryGetValue(id15, out r))
                                if (r == null || r is T15) v15 = (T15)r;
                        }
                    }
                    // Sent for both entry and exit calls, and always after the write-back has
                    // finished.
                    observers.OnNext(note.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Runs on the success path, the logged-failure path and the early-exit paths
                    // inside the try alike.
                    EnterCount--;  //Ensure we always get here
                    // Keeps the shield calls balanced even when the notification was never fully
                    // built.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        //Note this function is the most performance critical function in the whole runtime
        //don't rewrite it unless you profile intelligently
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16)
        {
            // Follows the same flow as the smaller overloads, with a sixteenth pair.
            Subject<PatchNotification> observers;

            // Until this gate passes, nothing is allocated and no ref value can change.
            if (FSubjects.TryGetValue(elementId, out observers) && observers.HasObservers && EnterCount < MaxEnterCount)
            {
                // Counts this call as one nesting level until the finally block runs.
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    // Sixteen boxed pairs, id1 to id16, in parameter order.
                    var note = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object>(id1, v1)
                        , new KeyValuePair<uint, object>(id2, v2)
                        , new KeyValuePair<uint, object>(id3, v3)
                        , new KeyValuePair<uint, object>(id4, v4)
                        , new KeyValuePair<uint, object>(id5, v5)
                        , new KeyValuePair<uint, object>(id6, v6)
                        , new KeyValuePair<uint, object>(id7, v7)
                        , new KeyValuePair<uint, object>(id8, v8)
                        , new KeyValuePair<uint, object>(id9, v9)
                        , new KeyValuePair<uint, object>(id10, v10)
                        , new KeyValuePair<uint, object>(id11, v11)
                        , new KeyValuePair<uint, object>(id12, v12)
                        , new KeyValuePair<uint, object>(id13, v13)
                        , new KeyValuePair<uint, object>(id14, v14)
                        , new KeyValuePair<uint, object>(id15, v15)
                        , new KeyValuePair<uint, object>(id16, v16)
                    );

                    // Exit calls never assign any of the sixteen ref arguments.
                    if (enter)
                    {
                        // The modifiable note goes out first, and only on entry.
                        observers.OnNext(note);
                        // Without a reported modification, all sixteen lookups are skipped.
                        if (note.WasModified)
                        {
                            object r;
                            // Presence plus a null-or-T test guards each assignment; a mismatched
                            // type leaves the slot unchanged.
                            if (note.Values.TryGetValue(id1, out r))
                                if (r == null || r is T1) v1 = (T1)r;
                            if (note.Values.TryGetValue(id2, out r))
                                if (r == null || r is T2) v2 = (T2)r;
                            if (note.Values.TryGetValue(id3, out r))
                                if (r == null || r is T3) v3 = (T3)r;
                            if (note.Values.TryGetValue(id4, out r))
                                if (r == null || r is T4) v4 = (T4)r;
                            if (note.Values.TryGetValue(id5, out r))
                                if (r == null || r is T5) v5 = (T5)r;
                            if (note.Values.TryGetValue(id6, out r))
                                if (r == null || r is T6) v6 = (T6)r;
                            if (note.Values.TryGetValue(id7, out r))
                                if (r == null || r is T7) v7 = (T7)r;
                            if (note.Values.TryGetValue(id8, out r))
                                if (r == null || r is T8) v8 = (T8)r;
                            if (note.Values.TryGetValue(id9, out r))
                                if (r == null || r is T9) v9 = (T9)r;
                            if (note.Values.TryGetValue(id10, out r))
                                if (r == null || r is T10) v10 = (T10)r;
                            if (note.Values.TryGetValue(id11, out r))
                                if (r == null || r is T11) v11 = (T11)r;
                            if (note.Values.TryGetValue(id12, out r))
                                if (r == null || r is T12) v12 = (T12)r;
                            if (note.Values.TryGetValue(id13, out r))
                                if (r == null || r is T13) v13 = (T13)r;
                            if (note.Values.TryGetValue(id14, out r))
                                if (r == null || r is T14) v14 = (T14)r;
                            if (note.Values.TryGetValue(id15, out r))
                                if (r == null || r is T15) v15 = (T15)r;
                            // The sixteenth slot is the last one this overload reads back.
                            if (note.Values.TryGetValue(id16, out r))
                                if (r == null || r is T16) v16 = (T16)r;
                        }
                    }
                    // The final form is published after the write-back, on every call that passed
                    // the gate.
                    observers.OnNext(note.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Keeps the shared depth count accurate across the failures that were caught.
                    EnterCount--;  //Ensure we always get here
                    // Balances the BeginShield call made at the top of the try.
                    RuntimeCommandException.EndShield();
                }
            }
        }

                //Note this function is the most performance critical function in the whole runtime
        //don't rewrite it unless you profile intelligently
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17)
        {
            // Follows the same flow with seventeen pairs.
            Subject<PatchNotification> observers;

            // With no subscribers or at the depth limit, the call is a no-op.
            if (FSubjects.TryGetValue(elementId, out observers) && observers.HasObservers && EnterCount < MaxEnterCount)
            {
                // Nested calls made from observers see this raised value.
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    // Seventeen boxed pairs in parameter order, up to id17/v17.
                    var note = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object>(id1, v1)
                        , new KeyValuePair<uint, object>(id2, v2)
                        , new KeyValuePair<uint, object>(id3, v3)
                        , new KeyValuePair<uint, object>(id4, v4)
                        , new KeyValuePair<uint, object>(id5, v5)
                        , new KeyValuePair<uint, object>(id6, v6)
                        , new KeyValuePair<uint, object>(id7, v7)
                        , new KeyValuePair<uint, object>(id8, v8)
                        , new KeyValuePair<uint, object>(id9, v9)
                        , new KeyValuePair<uint, object>(id10, v10)
                        , new KeyValuePair<uint, object>(id11, v11)
                        , new KeyValuePair<uint, object>(id12, v12)
                        , new KeyValuePair<uint, object>(id13, v13)
                        , new KeyValuePair<uint, object>(id14, v14)
                        , new KeyValuePair<uint, object>(id15, v15)
                        , new KeyValuePair<uint, object>(id16, v16)
                        , new KeyValuePair<uint, object>(id17, v17)
                    );

                    // Only entry calls can feed edited values back to the caller.
                    if (enter)
                    {
                        // Observers can change entries of the note's Values during this call.
                        observers.OnNext(note);
                        // The write-back runs only when a change is reported.
                        if (note.WasModified)
                        {
                            object r;
                            // Each slot needs its id to be present and a stored object that is
                            // null or of the slot's type.
                            if (note.Values.TryGetValue(id1, out r))
                                if (r == null || r is T1) v1 = (T1)r;
                            if (note.Values.TryGetValue(id2, out r))
                                if (r == null || r is T2) v2 = (T2)r;
                            if (note.Values.TryGetValue(id3, out r))
                                if (r == null || r is T3) v3 = (T3)r;
                            if (note.Values.TryGetValue(id4, out r))
                                if (r == null || r is T4) v4 = (T4)r;
                            if (note.Values.TryGetValue(id5, out r))
                                if (r == null || r is T5) v5 = (T5)r;
                            if (note.Values.TryGetValue(id6, out r))
                                if (r == null || r is T6) v6 = (T6)r;
                            if (note.Values.TryGetValue(id7, out r))
                                if (r == null || r is T7) v7 = (T7)r;
                            if (note.Values.TryGetValue(id8, out r))
                                if (r == null || r is T8) v8 = (T8)r;
                            if (note.Values.TryGetValue(id9, out r))
                                if (r == null || r is T9) v9 = (T9)r;
                            if (note.Values.TryGetValue(id10, out r))
                                if (r == null || r is T10) v10 = (T10)r;
                            if (note.Values.TryGetValue(id11, out r))
                                if (r == null || r is T11) v11 = (T11)r;
                            if (note.Values.TryGetValue(id12, out r))
                                if (r == null || r is T12) v12 = (T12)r;
                            if (note.Values.TryGetValue(id13, out r))
                                if (r == null || r is T13) v13 = (T13)r;
                            if (note.Values.TryGetValue(id14, out r))
                                if (r == null || r is T14) v14 = (T14)r;
                            if (note.Values.TryGetValue(id15, out r))
                                if (r == null || r is T15) v15 = (T15)r;
                            if (note.Values.TryGetValue(id16, out r))
                                if (r == null || r is T16) v16 = (T16)r;
                            // The seventeenth slot follows the same rule.
                            if (note.Values.TryGetValue(id17, out r))
                                if (r == null || r is T17) v17 = (T17)r;
                        }
                    }
                    // The final form follows on both entry and exit calls.
                    observers.OnNext(note.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores the depth count on every path out of the try.
                    EnterCount--;  //Ensure we always get here
                    // Closes the shield after the counter is restored.
                    RuntimeCommandException.EndShield();
                }
            }
        }

                //Note this function is the most performance critical function in the whole runtime
        //don't rewrite it unless you profile intelligently
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18)
        {
            // The largest overload in this group, with eighteen pairs following the same flow.
            Subject<PatchNotification> observers;

            // Eighteen boxes are avoided entirely whenever this gate fails.
            if (FSubjects.TryGetValue(elementId, out observers) && observers.HasObservers && EnterCount < MaxEnterCount)
            {
                // Shared with every arity, so mixed nesting still stops at MaxEnterCount.
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    // Eighteen boxed pairs, id1 to id18, in parameter order.
                    var note = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object>(id1, v1)
                        , new KeyValuePair<uint, object>(id2, v2)
                        , new KeyValuePair<uint, object>(id3, v3)
                        , new KeyValuePair<uint, object>(id4, v4)
                        , new KeyValuePair<uint, object>(id5, v5)
                        , new KeyValuePair<uint, object>(id6, v6)
                        , new KeyValuePair<uint, object>(id7, v7)
                        , new KeyValuePair<uint, object>(id8, v8)
                        , new KeyValuePair<uint, object>(id9, v9)
                        , new KeyValuePair<uint, object>(id10, v10)
                        , new KeyValuePair<uint, object>(id11, v11)
                        , new KeyValuePair<uint, object>(id12, v12)
                        , new KeyValuePair<uint, object>(id13, v13)
                        , new KeyValuePair<uint, object>(id14, v14)
                        , new KeyValuePair<uint, object>(id15, v15)
                        , new KeyValuePair<uint, object>(id16, v16)
                        , new KeyValuePair<uint, object>(id17, v17)
                        , new KeyValuePair<uint, object>(id18, v18)
                    );

                    // Exit calls publish only the final note and leave every ref argument alone.
                    if (enter)
                    {
                        // Synchronous delivery of the editable note to the current observers.
                        observers.OnNext(note);
                        // No reported modification means no slot is read back.
                        if (note.WasModified)
                        {
                            object r;
                            // An entry missing from Values, or one with a mismatched type, keeps
                            // the caller's current value.
                            if (note.Values.TryGetValue(id1, out r))
                                if (r == null || r is T1) v1 = (T1)r;
                            if (note.Values.TryGetValue(id2, out r))
                                if (r == null || r is T2) v2 = (T2)r;
                            if (note.Values.TryGetValue(id3, out r))
                                if (r == null || r is T3) v3 = (T3)r;
                            if (note.Values.TryGetValue(id4, out r))
                                if (r == null || r is T4) v4 = (T4)r;
                            if (note.Values.TryGetValue(id5, out r))
                                if (r == null || r is T5) v5 = (T5)r;
                            if (note.Values.TryGetValue(id6, out r))
                                if (r == null || r is T6) v6 = (T6)r;
                            if (note.Values.TryGetValue(id7, out r))
                                if (r == null || r is T7) v7 = (T7)r;
                            if (note.Values.TryGetValue(id8, out r))
                                if (r == null || r is T8) v8 = (T8)r;
                            if (note.Values.TryGetValue(id9, out r))
                                if (r == null || r is T9) v9 = (T9)r;
                            if (note.Values.TryGetValue(id10, out r))
                                if (r == null || r is T10) v10 = (T10)r;
                            if (note.Values.TryGetValue(id11, out r))
                                if (r == null || r is T11) v11 = (T11)r;
                            if (note.Values.TryGetValue(id12, out r))
                                if (r == null || r is T12) v12 = (T12)r;
                            if (note.Values.TryGetValue(id13, out r))
                                if (r == null || r is T13) v13 = (T13)r;
                            if (note.Values.TryGetValue(id14, out r))
                                if (r == null || r is T14) v14 = (T14)r;
                            if (note.Values.TryGetValue(id15, out r))
                                if (r == null || r is T15) v15 = (T15)r;
                            if (note.Values.TryGetValue(id16, out r))
                                if (r == null || r is T16) v16 = (T16)r;
                            if (note.Values.TryGetValue(id17, out r))
                                if (r == null || r is T17) v17 = (T17)r;
                            // The eighteenth and last slot is checked with the same test.
                            if (note.Values.TryGetValue(id18, out r))
                                if (r == null || r is T18) v18 = (T18)r;
                        }
                    }
                    // Published last, after all eighteen slots have been handled.
                    observers.OnNext(note.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Undoes the increment from the top of this call.
                    EnterCount--;  //Ensure we always get here
                    // Ends the shield, completing the pairing for this call.
                    RuntimeCommandException.EndShield();
                }
            }
        }
    }
}
