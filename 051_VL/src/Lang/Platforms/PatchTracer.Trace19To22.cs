/*
 * Publishes a traced element's runtime values to observers and lets those observers replace the
 * values before execution goes on. Each Trace overload looks up a subject for the element id. When
 * that subject has observers and the shared EnterCount is below MaxEnterCount, it boxes every
 * id/value pair into a PatchNotification. On entry it sends the mutable notification, writes
 * values that observers changed back through the ref parameters when their runtime type fits, and
 * then sends the final form; on exit it sends only the final form. The counter and the shield are
 * restored in a finally block, and exceptions are logged rather than passed to the caller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public partial class PatchTracer : IDisposable
    {
        /// <summary>
        /// Nineteen-pair overload. Each idN names a value slot, and vN is passed by ref so
        /// observers can overwrite it. The method returns nothing and reports failure only through
        /// the log. Only calls with enter set to true can change the ref arguments; calls with
        /// enter set to false just publish.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1,
            uint id2, ref T2 v2,
            uint id3, ref T3 v3,
            uint id4, ref T4 v4,
            uint id5, ref T5 v5,
            uint id6, ref T6 v6,
            uint id7, ref T7 v7,
            uint id8, ref T8 v8,
            uint id9, ref T9 v9,
            uint id10, ref T10 v10,
            uint id11, ref T11 v11,
            uint id12, ref T12 v12,
            uint id13, ref T13 v13,
            uint id14, ref T14 v14,
            uint id15, ref T15 v15,
            uint id16, ref T16 v16,
            uint id17, ref T17 v17,
            uint id18, ref T18 v18,
            uint id19, ref T19 v19)
        {
            // An element with no registered subject costs only this lookup: nothing is boxed and
            // no notification is allocated.
            if (FSubjects.TryGetValue(elementId, out var subject))
            {
                // Both conditions must hold. Without observers nobody would read the notification.
                // With EnterCount already at MaxEnterCount the call returns silently, so a trace
                // reached again from inside an observer stops once the shared budget is used up.
                if (subject.HasObservers && EnterCount < MaxEnterCount)
                {
                    // Limit on
                    //  - total number of patches published per UI frame (EnterCount smallest)
                    //  - number of calls, same number as FENROLIO style extractor node use (could be made one more, would be even more consistent)
                    // to avoid memory leak
                    EnterCount++;
                    // The counter was raised just before this try. The finally block lowers it
                    // again and ends the shield, so both shared states return to their earlier
                    // values whether the body finishes or throws.
                    try
                    {
                        // Don't visualize shield messages
                        RuntimeCommandException.BeginShield();

                        // Each value is stored as object, so value-type arguments are boxed copies
                        // taken at this moment. The id is the key under which observers find and
                        // replace the value; for example id1 = 7 with v1 = 3.5 becomes the pair
                        // (7, boxed 3.5).
                        var notification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                            new KeyValuePair<uint, object>(id19, v19));

                        // Only entry notifications let observers change values. Exit notifications
                        // skip the write-back and go straight to the final publish below.
                        if (enter)
                        {
                            // The first publish hands out the mutable notification. The write-back
                            // reads WasModified and Values as soon as this returns, so only
                            // changes in place by then are copied to the caller.
                            subject.OnNext(notification);

                            // WasModified gates the whole write-back. If it is false, every ref
                            // argument keeps its incoming value, whatever Values now holds.
                            if (notification.WasModified)
                            {
                                // One shared variable serves all lookups; it is only read inside a
                                // branch where the lookup has just succeeded, so a value from an
                                // earlier slot is never used for a later one.
                                object output;
                                // A slot is written back only if its id is still found in Values.
                                // A missing id leaves v1 untouched.
                                if (notification.Values.TryGetValue(id1, out output))
                                {
                                    // The type test decides whether a replacement fits. A null, or
                                    // an object that is a T1 or derives from it, is assigned. A
                                    // string offered for an int slot fails the test and is
                                    // skipped, so v1 keeps its old value.
                                    if (output is null || output is T1)
                                        v1 = (T1)output;
                                }
                                // The second slot gets the same lookup and type test. Each slot is
                                // checked on its own, so a rejected value in one slot does not
                                // stop the others from being written back.
                                if (notification.Values.TryGetValue(id2, out output))
                                {
                                    if (output is null || output is T2)
                                        v2 = (T2)output;
                                }
                                // Slots are processed strictly in order from 1 upward, and each
                                // assignment goes straight to the caller's variable through the
                                // ref.
                                if (notification.Values.TryGetValue(id3, out output))
                                {
                                    if (output is null || output is T3)
                                        v3 = (T3)output;
                                }
                                if (notification.Values.TryGetValue(id4, out output))
                                {
                                    if (output is null || output is T4)
                                        v4 = (T4)output;
                                }
                                if (notification.Values.TryGetValue(id5, out output))
                                {
                                    if (output is null || output is T5)
                                        v5 = (T5)output;
                                }
                                if (notification.Values.TryGetValue(id6, out output))
                                {
                                    if (output is null || output is T6)
                                        v6 = (T6)output;
                                }
                                if (notification.Values.TryGetValue(id7, out output))
                                {
                                    if (output is null || output is T7)
                                        v7 = (T7)output;
                                }
                                if (notification.Values.TryGetValue(id8, out output))
                                {
                                    if (output is null || output is T8)
                                        v8 = (T8)output;
                                }
                                if (notification.Values.TryGetValue(id9, out output))
                                {
                                    if (output is null || output is T9)
                                        v9 = (T9)output;
                                }
                                if (notification.Values.TryGetValue(id10, out output))
                                {
                                    if (output is null || output is T10)
                                        v10 = (T10)output;
                                }
                                if (notification.Values.TryGetValue(id11, out output))
                                {
                                    if (output is null || output is T11)
                                        v11 = (T11)output;
                                }
                                if (notification.Values.TryGetValue(id12, out output))
                                {
                                    if (output is null || output is T12)
                                        v12 = (T12)output;
                                }
                                if (notification.Values.TryGetValue(id13, out output))
                                {
                                    if (output is null || output is T13)
                                        v13 = (T13)output;
                                }
                                if (notification.Values.TryGetValue(id14, out output))
                                {
                                    if (output is null || output is T14)
                                        v14 = (T14)output;
                                }
                                if (notification.Values.TryGetValue(id15, out output))
                                {
                                    if (output is null || output is T15)
                                        v15 = (T15)output;
                                }
                                if (notification.Values.TryGetValue(id16, out output))
                                {
                                    if (output is null || output is T16)
                                        v16 = (T16)output;
                                }
                                if (notification.Values.TryGetValue(id17, out output))
                                {
                                    if (output is null || output is T17)
                                        v17 = (T17)output;
                                }
                                if (notification.Values.TryGetValue(id18, out output))
                                {
                                    if (output is null || output is T18)
                                        v18 = (T18)output;
                                }
                                // This is the last slot of this overload. If an exception is
                                // thrown partway through these assignments, the slots already
                                // assigned stay changed in the caller and are not rolled back; the
                                // catch below only logs.
                                if (notification.Values.TryGetValue(id19, out output))
                                {
                                    if (output is null || output is T19)
                                        v19 = (T19)output;
                                }
                            }
                        }

                        // The final form is published for entry and exit calls alike, and on entry
                        // only after the write-back. Observers therefore get the second message
                        // only once the ref arguments hold their settled values. What ToFinal
                        // changes is up to PatchNotification.
                        subject.OnNext(notification.ToFinal());
                    }
                    catch (Exception e)
                    {
                        // Any exception from an observer, from building the notification or from a
                        // cast is logged as a warning and swallowed, so tracing never throws into
                        // the traced code. If the throw happens before the final publish, that
                        // message is not sent.
                        VLSession.Instance.DefaultLogger.LogWarning(e,
                            "Trace call crashed. Ok while patching. Not ok if it persists.");
                    }
                    finally
                    { 
                        // This undoes the increment made before the try and keeps EnterCount
                        // balanced across nested calls. Without it, every throwing call would
                        // leave the counter one higher and shrink the budget for later traces.
                        EnterCount--;
                        // Paired with the BeginShield at the top of the try, the shield is ended
                        // here on both the normal and the exception path.
                        RuntimeCommandException.EndShield();
                    }
                }
            }
        }

        /// <summary>
        /// Twenty-pair overload with the same flow as the nineteen-pair one; the extra slot
        /// id20/v20 is boxed, looked up and type-checked like the others. Each vN keeps its own
        /// static type TN, so the write-back can test an observer's object against exactly that
        /// slot's type.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1,
            uint id2, ref T2 v2,
            uint id3, ref T3 v3,
            uint id4, ref T4 v4,
            uint id5, ref T5 v5,
            uint id6, ref T6 v6,
            uint id7, ref T7 v7,
            uint id8, ref T8 v8,
            uint id9, ref T9 v9,
            uint id10, ref T10 v10,
            uint id11, ref T11 v11,
            uint id12, ref T12 v12,
            uint id13, ref T13 v13,
            uint id14, ref T14 v14,
            uint id15, ref T15 v15,
            uint id16, ref T16 v16,
            uint id17, ref T17 v17,
            uint id18, ref T18 v18,
            uint id19, ref T19 v19,
            uint id20, ref T20 v20)
        {
            // The subject is chosen by elementId alone. fragmentName and instance play no part in
            // whether tracing happens; they are only carried inside the notification.
            if (FSubjects.TryGetValue(elementId, out var subject))
            {
                // EnterCount and MaxEnterCount are shared by all the overloads. A twenty-pair
                // trace started from inside an observer of a different-arity trace therefore draws
                // on the same budget.
                if (subject.HasObservers && EnterCount < MaxEnterCount)
                {
                    // Limit on
                    //  - total number of patches published per UI frame (EnterCount smallest)
                    //  - number of calls, same number as FENROLIO style extractor node use (could be made one more, would be even more consistent)
                    // to avoid memory leak
                    EnterCount++;
                    // EnterCount is already raised here, so the decrement in finally must stay on
                    // every path out of this block, including the early exit through the catch.
                    try
                    {
                        // Don't visualize shield messages
                        RuntimeCommandException.BeginShield();

                        // The notification snapshots all twenty values now. For value types,
                        // boxing copies them, so later changes the caller makes to its own
                        // variables are not seen by observers holding this notification.
                        var notification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                            new KeyValuePair<uint, object>(id20, v20));

                        // With enter false, only the final notification goes out and the ref
                        // arguments are never assigned, even if an observer changed Values.
                        if (enter)
                        {
                            // Observers get the editable notification here; changes they make
                            // after this call returns are not picked up by the write-back, which
                            // runs right after.
                            subject.OnNext(notification);

                            // An observer can edit Values and still have nothing copied back,
                            // because the copy happens only when WasModified reports true.
                            if (notification.WasModified)
                            {
                                // Reused across all twenty lookups.
                                object output;
                                // Lookups are by id, so the order in which observers put entries
                                // into Values does not matter; only the key decides which ref
                                // argument receives a value.
                                if (notification.Values.TryGetValue(id1, out output))
                                {
                                    // A null passes this test for every TN. For reference types it
                                    // resets v1 to null; otherwise v1 is assigned only when the
                                    // object is a T1.
                                    if (output is null || output is T1)
                                        v1 = (T1)output;
                                }
                                // The same pattern repeats per slot, with each check against its
                                // own type parameter, so a mismatch in one slot only skips that
                                // slot.
                                if (notification.Values.TryGetValue(id2, out output))
                                {
                                    if (output is null || output is T2)
                                        v2 = (T2)output;
                                }
                                if (notification.Values.TryGetValue(id3, out output))
                                {
                                    if (output is null || output is T3)
                                        v3 = (T3)output;
                                }
                                if (notification.Values.TryGetValue(id4, out output))
                                {
                                    if (output is null || output is T4)
                                        v4 = (T4)output;
                                }
                                if (notification.Values.TryGetValue(id5, out output))
                                {
                                    if (output is null || output is T5)
                                        v5 = (T5)output;
                                }
                                if (notification.Values.TryGetValue(id6, out output))
                                {
                                    if (output is null || output is T6)
                                        v6 = (T6)output;
                                }
                                if (notification.Values.TryGetValue(id7, out output))
                                {
                                    if (output is null || output is T7)
                                        v7 = (T7)output;
                                }
                                if (notification.Values.TryGetValue(id8, out output))
                                {
                                    if (output is null || output is T8)
                                        v8 = (T8)output;
                                }
                                if (notification.Values.TryGetValue(id9, out output))
                                {
                                    if (output is null || output is T9)
                                        v9 = (T9)output;
                                }
                                if (notification.Values.TryGetValue(id10, out output))
                                {
                                    if (output is null || output is T10)
                                        v10 = (T10)output;
                                }
                                if (notification.Values.TryGetValue(id11, out output))
                                {
                                    if (output is null || output is T11)
                                        v11 = (T11)output;
                                }
                                if (notification.Values.TryGetValue(id12, out output))
                                {
                                    if (output is null || output is T12)
                                        v12 = (T12)output;
                                }
                                if (notification.Values.TryGetValue(id13, out output))
                                {
                                    if (output is null || output is T13)
                                        v13 = (T13)output;
                                }
                                if (notification.Values.TryGetValue(id14, out output))
                                {
                                    if (output is null || output is T14)
                                        v14 = (T14)output;
                                }
                                if (notification.Values.TryGetValue(id15, out output))
                                {
                                    if (output is null || output is T15)
                                        v15 = (T15)output;
                                }
                                if (notification.Values.TryGetValue(id16, out output))
                                {
                                    if (output is null || output is T16)
                                        v16 = (T16)output;
                                }
                                if (notification.Values.TryGetValue(id17, out output))
                                {
                                    if (output is null || output is T17)
                                        v17 = (T17)output;
                                }
                                if (notification.Values.TryGetValue(id18, out output))
                                {
                                    if (output is null || output is T18)
                                        v18 = (T18)output;
                                }
                                if (notification.Values.TryGetValue(id19, out output))
                                {
                                    if (output is null || output is T19)
                                        v19 = (T19)output;
                                }
                                // This is the slot that sets this overload apart from the
                                // nineteen-pair one, handled exactly like the rest.
                                if (notification.Values.TryGetValue(id20, out output))
                                {
                                    // A replacement that fails the T20 test is dropped without any
                                    // message, and v20 keeps the value it had on entry.
                                    if (output is null || output is T20)
                                        v20 = (T20)output;
                                }
                            }
                        }

                        // The final notification is still published when enter is true but
                        // WasModified is false, so each call that gets this far sends exactly one
                        // final message.
                        subject.OnNext(notification.ToFinal());
                    }
                    catch (Exception e)
                    {
                        // The warning carries the exception object itself, so the stack trace of
                        // the failing observer or cast ends up in the session's default logger.
                        VLSession.Instance.DefaultLogger.LogWarning(e,
                            "Trace call crashed. Ok while patching. Not ok if it persists.");
                    }
                    finally
                    { 
                        // This restores the nesting depth the caller saw before the call, whether
                        // the body finished or threw.
                        EnterCount--;
                        // This closes the shield opened at the start of the try, in both outcomes.
                        RuntimeCommandException.EndShield();
                    }
                }
            }
        }

        /// <summary>
        /// Twenty-one-pair overload; apart from the added id21/v21 slot, the checks, the publishing
        /// order and the error handling match the smaller overloads.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1,
            uint id2, ref T2 v2,
            uint id3, ref T3 v3,
            uint id4, ref T4 v4,
            uint id5, ref T5 v5,
            uint id6, ref T6 v6,
            uint id7, ref T7 v7,
            uint id8, ref T8 v8,
            uint id9, ref T9 v9,
            uint id10, ref T10 v10,
            uint id11, ref T11 v11,
            uint id12, ref T12 v12,
            uint id13, ref T13 v13,
            uint id14, ref T14 v14,
            uint id15, ref T15 v15,
            uint id16, ref T16 v16,
            uint id17, ref T17 v17,
            uint id18, ref T18 v18,
            uint id19, ref T19 v19,
            uint id20, ref T20 v20,
            uint id21, ref T21 v21)
        {
            // If no subject is registered for this elementId, the method returns at once and every
            // ref argument is left exactly as passed in.
            if (FSubjects.TryGetValue(elementId, out var subject))
            {
                // Because EnterCount is compared before it is raised, at most MaxEnterCount calls
                // can be inside this block at the same time.
                if (subject.HasObservers && EnterCount < MaxEnterCount)
                {
                    // Limit on
                    //  - total number of patches published per UI frame (EnterCount smallest)
                    //  - number of calls, same number as FENROLIO style extractor node use (could be made one more, would be even more consistent)
                    // to avoid memory leak
                    EnterCount++;
                    // Everything that can throw sits inside this try, so the caller sees no
                    // exception from tracing itself.
                    try
                    {
                        // Don't visualize shield messages
                        RuntimeCommandException.BeginShield();

                        // Twenty-one pairs are packed in argument order; the notification receives
                        // them as key/value pairs and observers address each value by its id.
                        var notification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                            new KeyValuePair<uint, object>(id21, v21));

                        // Entry calls run the full publish, write-back, publish sequence; exit
                        // calls run only the last step.
                        if (enter)
                        {
                            // Sending the mutable notification before the final one gives
                            // observers a window in which a change can still reach the running
                            // code.
                            subject.OnNext(notification);

                            // Write-back is skipped entirely unless WasModified is true.
                            if (notification.WasModified)
                            {
                                // Declared once and overwritten by each successful lookup below.
                                object output;
                                // Slot 1: the id must be present in Values and the object must fit
                                // T1, otherwise v1 keeps its incoming value.
                                if (notification.Values.TryGetValue(id1, out output))
                                {
                                    // For example, with T1 = float and the observer storing boxed
                                    // 2.5f, the test succeeds and v1 becomes 2.5f; storing boxed
                                    // 2.5 (a double) fails the test and v1 is left alone.
                                    if (output is null || output is T1)
                                        v1 = (T1)output;
                                }
                                // Slot 2 repeats the slot 1 rule against T2; the slots do not
                                // depend on each other.
                                if (notification.Values.TryGetValue(id2, out output))
                                {
                                    if (output is null || output is T2)
                                        v2 = (T2)output;
                                }
                                if (notification.Values.TryGetValue(id3, out output))
                                {
                                    if (output is null || output is T3)
                                        v3 = (T3)output;
                                }
                                if (notification.Values.TryGetValue(id4, out output))
                                {
                                    if (output is null || output is T4)
                                        v4 = (T4)output;
                                }
                                if (notification.Values.TryGetValue(id5, out output))
                                {
                                    if (output is null || output is T5)
                                        v5 = (T5)output;
                                }
                                if (notification.Values.TryGetValue(id6, out output))
                                {
                                    if (output is null || output is T6)
                                        v6 = (T6)output;
                                }
                                if (notification.Values.TryGetValue(id7, out output))
                                {
                                    if (output is null || output is T7)
                                        v7 = (T7)output;
                                }
                                if (notification.Values.TryGetValue(id8, out output))
                                {
                                    if (output is null || output is T8)
                                        v8 = (T8)output;
                                }
                                if (notification.Values.TryGetValue(id9, out output))
                                {
                                    if (output is null || output is T9)
                                        v9 = (T9)output;
                                }
                                if (notification.Values.TryGetValue(id10, out output))
                                {
                                    if (output is null || output is T10)
                                        v10 = (T10)output;
                                }
                                if (notification.Values.TryGetValue(id11, out output))
                                {
                                    if (output is null || output is T11)
                                        v11 = (T11)output;
                                }
                                if (notification.Values.TryGetValue(id12, out output))
                                {
                                    if (output is null || output is T12)
                                        v12 = (T12)output;
                                }
                                if (notification.Values.TryGetValue(id13, out output))
                                {
                                    if (output is null || output is T13)
                                        v13 = (T13)output;
                                }
                                if (notification.Values.TryGetValue(id14, out output))
                                {
                                    if (output is null || output is T14)
                                        v14 = (T14)output;
                                }
                                if (notification.Values.TryGetValue(id15, out output))
                                {
                                    if (output is null || output is T15)
                                        v15 = (T15)output;
                                }
                                if (notification.Values.TryGetValue(id16, out output))
                                {
                                    if (output is null || output is T16)
                                        v16 = (T16)output;
                                }
                                if (notification.Values.TryGetValue(id17, out output))
                                {
                                    if (output is null || output is T17)
                                        v17 = (T17)output;
                                }
                                if (notification.Values.TryGetValue(id18, out output))
                                {
                                    if (output is null || output is T18)
                                        v18 = (T18)output;
                                }
                                if (notification.Values.TryGetValue(id19, out output))
                                {
                                    if (output is null || output is T19)
                                        v19 = (T19)output;
                                }
                                if (notification.Values.TryGetValue(id20, out output))
                                {
                                    if (output is null || output is T20)
                                        v20 = (T20)output;
                                }
                                // The added twenty-first slot follows the same rule as the twenty
                                // before it.
                                if (notification.Values.TryGetValue(id21, out output))
                                {
                                    // The last assignment of the write-back; after it the final
                                    // notification reflects whatever the ref arguments now hold.
                                    if (output is null || output is T21)
                                        v21 = (T21)output;
                                }
                            }
                        }

                        // Published once per call that got past the limit check and reached this
                        // line, after any write-back.
                        subject.OnNext(notification.ToFinal());
                    }
                    catch (Exception e)
                    {
                        // The warning is the only trace of a failure. An exception thrown by the
                        // first OnNext also prevents both the write-back and the final publish for
                        // this call.
                        VLSession.Instance.DefaultLogger.LogWarning(e,
                            "Trace call crashed. Ok while patching. Not ok if it persists.");
                    }
                    finally
                    { 
                        // This balances the increment before the try, so a failure does not leave
                        // the counter raised for later calls.
                        EnterCount--;
                        // Ends the shield begun at the top of the try on every exit path.
                        RuntimeCommandException.EndShield();
                    }
                }
            }
        }

        /// <summary>
        /// Twenty-two-pair overload, the widest arity here. It follows the same lookup, limit
        /// check, boxing, conditional write-back and final publish as the others.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22>(bool enter, uint elementId, string fragmentName, IVLObject instance, 
            uint id1, ref T1 v1,
            uint id2, ref T2 v2,
            uint id3, ref T3 v3,
            uint id4, ref T4 v4,
            uint id5, ref T5 v5,
            uint id6, ref T6 v6,
            uint id7, ref T7 v7,
            uint id8, ref T8 v8,
            uint id9, ref T9 v9,
            uint id10, ref T10 v10,
            uint id11, ref T11 v11,
            uint id12, ref T12 v12,
            uint id13, ref T13 v13,
            uint id14, ref T14 v14,
            uint id15, ref T15 v15,
            uint id16, ref T16 v16,
            uint id17, ref T17 v17,
            uint id18, ref T18 v18,
            uint id19, ref T19 v19,
            uint id20, ref T20 v20,
            uint id21, ref T21 v21,
            uint id22, ref T22 v22)
        {
            // The lookup result decides everything. Without a subject, none of the twenty-two
            // values are boxed and the call does nothing.
            if (FSubjects.TryGetValue(elementId, out var subject))
            {
                // When the budget is used up, the call is dropped silently: nothing is published
                // and nothing is logged, so observers simply miss this trace.
                if (subject.HasObservers && EnterCount < MaxEnterCount)
                {
                    // Limit on
                    //  - total number of patches published per UI frame (EnterCount smallest)
                    //  - number of calls, same number as FENROLIO style extractor node use (could be made one more, would be even more consistent)
                    // to avoid memory leak
                    EnterCount++;
                    // The try covers the shield, the notification, both publishes and the
                    // write-back; only the counter increment above sits outside it.
                    try
                    {
                        // Don't visualize shield messages
                        RuntimeCommandException.BeginShield();

                        // All twenty-two values are boxed here even if the call is an exit call,
                        // since the final notification carries them too.
                        var notification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                            new KeyValuePair<uint, object>(id22, v22));

                        // On exit calls the ref parameters are read but never assigned.
                        if (enter)
                        {
                            // This is the only point where observers can alter the values the
                            // caller will continue with.
                            subject.OnNext(notification);

                            // If WasModified stays false, the caller's twenty-two variables keep
                            // the values they had when the call began.
                            if (notification.WasModified)
                            {
                                // Shared by all twenty-two lookups and read only inside a branch
                                // where the lookup succeeded.
                                object output;
                                // Slot 1 is written back only when its id is found and the stored
                                // object fits T1.
                                if (notification.Values.TryGetValue(id1, out output))
                                {
                                    // A null or a T1 (including derived types) is assigned; any
                                    // other object is ignored and v1 is left alone.
                                    if (output is null || output is T1)
                                        v1 = (T1)output;
                                }
                                // Slot 2 is checked against T2 independently, so a rejected value
                                // here does not affect slot 1 or any later slot.
                                if (notification.Values.TryGetValue(id2, out output))
                                {
                                    if (output is null || output is T2)
                                        v2 = (T2)output;
                                }
                                if (notification.Values.TryGetValue(id3, out output))
                                {
                                    if (output is null || output is T3)
                                        v3 = (T3)output;
                                }
                                if (notification.Values.TryGetValue(id4, out output))
                                {
                                    if (output is null || output is T4)
                                        v4 = (T4)output;
                                }
                                if (notification.Values.TryGetValue(id5, out output))
                                {
                                    if (output is null || output is T5)
                                        v5 = (T5)output;
                                }
                                if (notification.Values.TryGetValue(id6, out output))
                                {
                                    if (output is null || output is T6)
                                        v6 = (T6)output;
                                }
                                if (notification.Values.TryGetValue(id7, out output))
                                {
                                    if (output is null || output is T7)
                                        v7 = (T7)output;
                                }
                                if (notification.Values.TryGetValue(id8, out output))
                                {
                                    if (output is null || output is T8)
                                        v8 = (T8)output;
                                }
                                if (notification.Values.TryGetValue(id9, out output))
                                {
                                    if (output is null || output is T9)
                                        v9 = (T9)output;
                                }
                                if (notification.Values.TryGetValue(id10, out output))
                                {
                                    if (output is null || output is T10)
                                        v10 = (T10)output;
                                }
                                if (notification.Values.TryGetValue(id11, out output))
                                {
                                    if (output is null || output is T11)
                                        v11 = (T11)output;
                                }
                                if (notification.Values.TryGetValue(id12, out output))
                                {
                                    if (output is null || output is T12)
                                        v12 = (T12)output;
                                }
                                if (notification.Values.TryGetValue(id13, out output))
                                {
                                    if (output is null || output is T13)
                                        v13 = (T13)output;
                                }
                                if (notification.Values.TryGetValue(id14, out output))
                                {
                                    if (output is null || output is T14)
                                        v14 = (T14)output;
                                }
                                if (notification.Values.TryGetValue(id15, out output))
                                {
                                    if (output is null || output is T15)
                                        v15 = (T15)output;
                                }
                                if (notification.Values.TryGetValue(id16, out output))
                                {
                                    if (output is null || output is T16)
                                        v16 = (T16)output;
                                }
                                if (notification.Values.TryGetValue(id17, out output))
                                {
                                    if (output is null || output is T17)
                                        v17 = (T17)output;
                                }
                                if (notification.Values.TryGetValue(id18, out output))
                                {
                                    if (output is null || output is T18)
                                        v18 = (T18)output;
                                }
                                if (notification.Values.TryGetValue(id19, out output))
                                {
                                    if (output is null || output is T19)
                                        v19 = (T19)output;
                                }
                                if (notification.Values.TryGetValue(id20, out output))
                                {
                                    if (output is null || output is T20)
                                        v20 = (T20)output;
                                }
                                if (notification.Values.TryGetValue(id21, out output))
                                {
                                    if (output is null || output is T21)
                                        v21 = (T21)output;
                                }
                                // The final slot of the widest overload, handled exactly like slot
                                // 1.
                                if (notification.Values.TryGetValue(id22, out output))
                                {
                                    // An object of the wrong type for T22 is skipped without a
                                    // message, leaving v22 unchanged.
                                    if (output is null || output is T22)
                                        v22 = (T22)output;
                                }
                            }
                        }

                        // Published for entry and exit alike; on entry it follows the write-back,
                        // so it carries the settled values.
                        subject.OnNext(notification.ToFinal());
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged as a warning with the exception attached and then
                        // swallowed, so the traced code continues even if an observer fails.
                        VLSession.Instance.DefaultLogger.LogWarning(e,
                            "Trace call crashed. Ok while patching. Not ok if it persists.");
                    }
                    finally
                    { 
                        // This restores EnterCount so the next trace, nested or not, gets the same
                        // budget it would have had without this call.
                        EnterCount--;
                        // Ends the shield opened at the start of the try, on both the normal and
                        // the exception path.
                        RuntimeCommandException.EndShield();
                    }
                }
            }
        }
    }
}
