/*
 * Lets observers of a traced element see the values passed to it by reference and, on entry,
 * replace them. The three Trace overloads differ only in how many id/value pairs they take (29, 30
 * or 31), and each follows the same path. It looks up a subject for the element id and returns at
 * once when nobody listens or the nesting limit is reached. Otherwise it boxes every value into a
 * PatchNotification, publishes it, copies accepted edits back into the ref arguments and then
 * publishes the final form. EnterCount and the RuntimeCommandException shield are shared by all
 * three overloads and released in a finally block.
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
        /// Takes 29 id/value pairs. Each id labels the value beside it so observers can address
        /// that entry in the notification. Each value is passed by ref so an accepted edit lands
        /// directly in the caller's variable. When enter is false the same notification is built,
        /// but only its final form is published and nothing is written back.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29>
        (
            bool enter,

            uint elementId,
            string fragmentName, 
            IVLObject instance, 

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
            uint id22, ref T22 v22,
            uint id23, ref T23 v23,
            uint id24, ref T24 v24,
            uint id25, ref T25 v25,
            uint id26, ref T26 v26,
            uint id27, ref T27 v27,
            uint id28, ref T28 v28,
            uint id29, ref T29 v29
        )
        {
            // All three conditions must hold before any work is done: a subject exists for this
            // element id, it has at least one observer, and the nesting depth is below
            // MaxEnterCount. If any of them fails, nothing is allocated or boxed and every ref
            // argument is left as it was. With MaxEnterCount at 2, an outer call raises EnterCount
            // to 1 and a nested call raises it to 2. A third nested call sees 2 < 2 as false and
            // returns without tracing.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Raised before the try so that the decrement in the finally block always has a
                // matching increment. This is the value the guard above compares against
                // MaxEnterCount.
                EnterCount++;
                try
                { 
                    // Opened inside the try and closed in the finally, so the shield covers
                    // observer notification, the copy-back and ToFinal, even when one of them
                    // throws.
                    RuntimeCommandException.BeginShield();

                    // Boxing copies each value type at this point. An observer that edits an entry
                    // changes the notification's copy, not the caller's variable, until the
                    // copy-back below assigns it.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>[] { 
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
                        new KeyValuePair<uint, object>(id29, v29)
                    });

                    // Only the entry notification is published in editable form. On exit,
                    // observers see just the result of ToFinal, and no write-back happens.
                    if (enter)
                    {
                        // Rx subjects call their observers synchronously. Every edit an observer
                        // makes is therefore finished when OnNext returns and can be checked
                        // immediately.
                        subject.OnNext(notification);
                        // If no observer marked the notification as modified, the whole copy-back
                        // is skipped and every ref argument keeps its value.
                        if (notification.WasModified)
                        {
                            // Each line copies one entry back. The entry must still be present
                            // under its id in Values, and it must be null or an instance of the
                            // parameter's type; otherwise the variable keeps its value. For
                            // example, if an observer set id1's entry to a boxed 5 and T1 is int,
                            // v1 becomes 5. If it set the entry to a string instead, the is-test
                            // fails and v1 is unchanged. If two ids are equal, both lookups read
                            // the same entry.
                            if (notification.Values.TryGetValue(id1, out var e1) && (e1 == null || e1 is T1)) v1 = (T1)e1;
                            if (notification.Values.TryGetValue(id2, out var e2) && (e2 == null || e2 is T2)) v2 = (T2)e2;
                            if (notification.Values.TryGetValue(id3, out var e3) && (e3 == null || e3 is T3)) v3 = (T3)e3;
                            if (notification.Values.TryGetValue(id4, out var e4) && (e4 == null || e4 is T4)) v4 = (T4)e4;
                            if (notification.Values.TryGetValue(id5, out var e5) && (e5 == null || e5 is T5)) v5 = (T5)e5;
                            if (notification.Values.TryGetValue(id6, out var e6) && (e6 == null || e6 is T6)) v6 = (T6)e6;
                            if (notification.Values.TryGetValue(id7, out var e7) && (e7 == null || e7 is T7)) v7 = (T7)e7;
                            if (notification.Values.TryGetValue(id8, out var e8) && (e8 == null || e8 is T8)) v8 = (T8)e8;
                            if (notification.Values.TryGetValue(id9, out var e9) && (e9 == null || e9 is T9)) v9 = (T9)e9;
                            if (notification.Values.TryGetValue(id10, out var e10) && (e10 == null || e10 is T10)) v10 = (T10)e10;
                            if (notification.Values.TryGetValue(id11, out var e11) && (e11 == null || e11 is T11)) v11 = (T11)e11;
                            if (notification.Values.TryGetValue(id12, out var e12) && (e12 == null || e12 is T12)) v12 = (T12)e12;
                            if (notification.Values.TryGetValue(id13, out var e13) && (e13 == null || e13 is T13)) v13 = (T13)e13;
                            if (notification.Values.TryGetValue(id14, out var e14) && (e14 == null || e14 is T14)) v14 = (T14)e14;
                            if (notification.Values.TryGetValue(id15, out var e15) && (e15 == null || e15 is T15)) v15 = (T15)e15;
                            if (notification.Values.TryGetValue(id16, out var e16) && (e16 == null || e16 is T16)) v16 = (T16)e16;
                            if (notification.Values.TryGetValue(id17, out var e17) && (e17 == null || e17 is T17)) v17 = (T17)e17;
                            if (notification.Values.TryGetValue(id18, out var e18) && (e18 == null || e18 is T18)) v18 = (T18)e18;
                            if (notification.Values.TryGetValue(id19, out var e19) && (e19 == null || e19 is T19)) v19 = (T19)e19;
                            if (notification.Values.TryGetValue(id20, out var e20) && (e20 == null || e20 is T20)) v20 = (T20)e20;
                            if (notification.Values.TryGetValue(id21, out var e21) && (e21 == null || e21 is T21)) v21 = (T21)e21;
                            if (notification.Values.TryGetValue(id22, out var e22) && (e22 == null || e22 is T22)) v22 = (T22)e22;
                            if (notification.Values.TryGetValue(id23, out var e23) && (e23 == null || e23 is T23)) v23 = (T23)e23;
                            if (notification.Values.TryGetValue(id24, out var e24) && (e24 == null || e24 is T24)) v24 = (T24)e24;
                            if (notification.Values.TryGetValue(id25, out var e25) && (e25 == null || e25 is T25)) v25 = (T25)e25;
                            if (notification.Values.TryGetValue(id26, out var e26) && (e26 == null || e26 is T26)) v26 = (T26)e26;
                            if (notification.Values.TryGetValue(id27, out var e27) && (e27 == null || e27 is T27)) v27 = (T27)e27;
                            if (notification.Values.TryGetValue(id28, out var e28) && (e28 == null || e28 is T28)) v28 = (T28)e28;
                            if (notification.Values.TryGetValue(id29, out var e29) && (e29 == null || e29 is T29)) v29 = (T29)e29;
                        }
                    }
                    // Runs after any copy-back, on both entry and exit. An entry call therefore
                    // publishes two notifications, the editable one and this final one, and an
                    // exit call publishes only this one.
                    subject.OnNext(notification.ToFinal());

                }
                catch (Exception ex)
                {
                    // Any exception from an observer, the copy-back or ToFinal is logged as a
                    // warning and not rethrown, so the traced code keeps running. Assignments
                    // already made to ref arguments before the throw stay in place. If the throw
                    // happens before this point's ToFinal call, no final notification is sent.
                    VLSession.Instance.DefaultLogger.LogWarning(ex, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Placed in the finally so the depth is restored on every path, including a
                    // logged exception. If the decrement were skipped, the count would climb until
                    // the guard rejected every later call.
                    EnterCount--;
                    // Closes the shield opened at the top of the try, whether the body completed
                    // or threw.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Behaves exactly like the 29-pair overload, with id30/v30 added. Overload resolution
        /// chooses among these methods by the number of pairs passed, so a call with 30 pairs lands
        /// here and must stay in step with its neighbours.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30>
        (
            bool enter,

            uint elementId,
            string fragmentName, 
            IVLObject instance, 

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
            uint id22, ref T22 v22,
            uint id23, ref T23 v23,
            uint id24, ref T24 v24,
            uint id25, ref T25 v25,
            uint id26, ref T26 v26,
            uint id27, ref T27 v27,
            uint id28, ref T28 v28,
            uint id29, ref T29 v29,
            uint id30, ref T30 v30
        )
        {
            // Same gate as the other overloads: an element id with no registered subject, a
            // subject without observers, or a depth already at MaxEnterCount all make this a no-op
            // that never touches the ref arguments.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Incremented outside the try, so if the try is entered the finally block always
                // balances this count.
                EnterCount++;
                try
                {
                    // Keeps the shield open for as long as observers and the copy-back run for
                    // this call.
                    RuntimeCommandException.BeginShield();

                    // Builds 30 boxed pairs. Any edit an observer makes applies to these boxed
                    // copies, not to v1..v30, until the write-back below assigns them.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>[] { 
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
                        new KeyValuePair<uint, object>(id30, v30) 
                    });

                    // When enter is false, the block is skipped and only the final notification is
                    // published, so observers can change values only at entry.
                    if (enter)
                    {
                        // Observers run here, synchronously, and may change entries and set
                        // WasModified before control returns.
                        subject.OnNext(notification);
                        // Guards the 30 lookups so an unmodified notification costs no dictionary
                        // reads.
                        if (notification.WasModified)
                        {
                            // A value is copied back only if it is present under its id and is
                            // null or of the matching type; a mismatched type leaves the variable
                            // unchanged instead of throwing an invalid-cast exception.
                            if (notification.Values.TryGetValue(id1, out var e1) && (e1 == null || e1 is T1)) v1 = (T1)e1;
                            if (notification.Values.TryGetValue(id2, out var e2) && (e2 == null || e2 is T2)) v2 = (T2)e2;
                            if (notification.Values.TryGetValue(id3, out var e3) && (e3 == null || e3 is T3)) v3 = (T3)e3;
                            if (notification.Values.TryGetValue(id4, out var e4) && (e4 == null || e4 is T4)) v4 = (T4)e4;
                            if (notification.Values.TryGetValue(id5, out var e5) && (e5 == null || e5 is T5)) v5 = (T5)e5;
                            if (notification.Values.TryGetValue(id6, out var e6) && (e6 == null || e6 is T6)) v6 = (T6)e6;
                            if (notification.Values.TryGetValue(id7, out var e7) && (e7 == null || e7 is T7)) v7 = (T7)e7;
                            if (notification.Values.TryGetValue(id8, out var e8) && (e8 == null || e8 is T8)) v8 = (T8)e8;
                            if (notification.Values.TryGetValue(id9, out var e9) && (e9 == null || e9 is T9)) v9 = (T9)e9;
                            if (notification.Values.TryGetValue(id10, out var e10) && (e10 == null || e10 is T10)) v10 = (T10)e10;
                            if (notification.Values.TryGetValue(id11, out var e11) && (e11 == null || e11 is T11)) v11 = (T11)e11;
                            if (notification.Values.TryGetValue(id12, out var e12) && (e12 == null || e12 is T12)) v12 = (T12)e12;
                            if (notification.Values.TryGetValue(id13, out var e13) && (e13 == null || e13 is T13)) v13 = (T13)e13;
                            if (notification.Values.TryGetValue(id14, out var e14) && (e14 == null || e14 is T14)) v14 = (T14)e14;
                            if (notification.Values.TryGetValue(id15, out var e15) && (e15 == null || e15 is T15)) v15 = (T15)e15;
                            if (notification.Values.TryGetValue(id16, out var e16) && (e16 == null || e16 is T16)) v16 = (T16)e16;
                            if (notification.Values.TryGetValue(id17, out var e17) && (e17 == null || e17 is T17)) v17 = (T17)e17;
                            if (notification.Values.TryGetValue(id18, out var e18) && (e18 == null || e18 is T18)) v18 = (T18)e18;
                            if (notification.Values.TryGetValue(id19, out var e19) && (e19 == null || e19 is T19)) v19 = (T19)e19;
                            if (notification.Values.TryGetValue(id20, out var e20) && (e20 == null || e20 is T20)) v20 = (T20)e20;
                            if (notification.Values.TryGetValue(id21, out var e21) && (e21 == null || e21 is T21)) v21 = (T21)e21;
                            if (notification.Values.TryGetValue(id22, out var e22) && (e22 == null || e22 is T22)) v22 = (T22)e22;
                            if (notification.Values.TryGetValue(id23, out var e23) && (e23 == null || e23 is T23)) v23 = (T23)e23;
                            if (notification.Values.TryGetValue(id24, out var e24) && (e24 == null || e24 is T24)) v24 = (T24)e24;
                            if (notification.Values.TryGetValue(id25, out var e25) && (e25 == null || e25 is T25)) v25 = (T25)e25;
                            if (notification.Values.TryGetValue(id26, out var e26) && (e26 == null || e26 is T26)) v26 = (T26)e26;
                            if (notification.Values.TryGetValue(id27, out var e27) && (e27 == null || e27 is T27)) v27 = (T27)e27;
                            if (notification.Values.TryGetValue(id28, out var e28) && (e28 == null || e28 is T28)) v28 = (T28)e28;
                            if (notification.Values.TryGetValue(id29, out var e29) && (e29 == null || e29 is T29)) v29 = (T29)e29;
                            // The 30th pair follows the same acceptance rule as the 29 before it.
                            if (notification.Values.TryGetValue(id30, out var e30) && (e30 == null || e30 is T30)) v30 = (T30)e30;
                        }
                    }
                    // Publishes the final form after write-back, so observers of this notification
                    // see the state that the traced code continues with.
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception ex)
                {
                    // Logs and swallows the failure so one faulty observer cannot stop the traced
                    // element; later Trace calls are still attempted as usual.
                    VLSession.Instance.DefaultLogger.LogWarning(ex, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Undoes the increment made before the try on every exit path.
                    EnterCount--;
                    // Pairs with BeginShield in this call.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// The 31-pair version of the same routine and the largest overload shown. Its pairs are
        /// boxed, published, selectively written back on entry and then published again in final
        /// form.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31>
        (
            bool enter,

            uint elementId,
            string fragmentName, 
            IVLObject instance, 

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
            uint id22, ref T22 v22,     
            uint id23, ref T23 v23,
            uint id24, ref T24 v24,
            uint id25, ref T25 v25,
            uint id26, ref T26 v26,
            uint id27, ref T27 v27,
            uint id28, ref T28 v28,
            uint id29, ref T29 v29,
            uint id30, ref T30 v30,
            uint id31, ref T31 v31
        )
        {
            // Returns immediately unless a subject exists for elementId, has observers and the
            // current depth is below MaxEnterCount. In that case the caller's 31 variables are
            // untouched and no notification is created.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Marks one more active trace level. The guard above reads this count, and the
                // finally block below lowers it again.
                EnterCount++;
                try
                {
                    // Bracketed by EndShield in the finally, so the two calls stay paired even
                    // when an exception is logged.
                    RuntimeCommandException.BeginShield();

                    // The array holds 31 entries in parameter order. Observers receive the values
                    // as object, so they must know each entry's type to change it meaningfully.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>[] { 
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
                        new KeyValuePair<uint, object>(id31, v31) 
                    });

                    // Write-back is limited to entry. Exit calls still build the notification only
                    // so that its final form can be published.
                    if (enter)
                    {
                        // The editable notification goes out here, and every subscribed observer
                        // has handled it by the time the next line runs.
                        subject.OnNext(notification);
                        // Without this flag set, edits an observer made to Values are not copied
                        // back at all.
                        if (notification.WasModified)
                        {
                            // For each id, the entry is accepted only if it exists and is null or
                            // an instance of the corresponding type parameter. A boxed double
                            // offered for an int parameter, for example, fails the is-test and is
                            // ignored.
                            if (notification.Values.TryGetValue(id1, out var e1) && (e1 == null || e1 is T1)) v1 = (T1)e1;
                            if (notification.Values.TryGetValue(id2, out var e2) && (e2 == null || e2 is T2)) v2 = (T2)e2;
                            if (notification.Values.TryGetValue(id3, out var e3) && (e3 == null || e3 is T3)) v3 = (T3)e3;
                            if (notification.Values.TryGetValue(id4, out var e4) && (e4 == null || e4 is T4)) v4 = (T4)e4;
                            if (notification.Values.TryGetValue(id5, out var e5) && (e5 == null || e5 is T5)) v5 = (T5)e5;
                            if (notification.Values.TryGetValue(id6, out var e6) && (e6 == null || e6 is T6)) v6 = (T6)e6;
                            if (notification.Values.TryGetValue(id7, out var e7) && (e7 == null || e7 is T7)) v7 = (T7)e7;
                            if (notification.Values.TryGetValue(id8, out var e8) && (e8 == null || e8 is T8)) v8 = (T8)e8;
                            if (notification.Values.TryGetValue(id9, out var e9) && (e9 == null || e9 is T9)) v9 = (T9)e9;
                            if (notification.Values.TryGetValue(id10, out var e10) && (e10 == null || e10 is T10)) v10 = (T10)e10;
                            if (notification.Values.TryGetValue(id11, out var e11) && (e11 == null || e11 is T11)) v11 = (T11)e11;
                            if (notification.Values.TryGetValue(id12, out var e12) && (e12 == null || e12 is T12)) v12 = (T12)e12;
                            if (notification.Values.TryGetValue(id13, out var e13) && (e13 == null || e13 is T13)) v13 = (T13)e13;
                            if (notification.Values.TryGetValue(id14, out var e14) && (e14 == null || e14 is T14)) v14 = (T14)e14;
                            if (notification.Values.TryGetValue(id15, out var e15) && (e15 == null || e15 is T15)) v15 = (T15)e15;
                            if (notification.Values.TryGetValue(id16, out var e16) && (e16 == null || e16 is T16)) v16 = (T16)e16;
                            if (notification.Values.TryGetValue(id17, out var e17) && (e17 == null || e17 is T17)) v17 = (T17)e17;
                            if (notification.Values.TryGetValue(id18, out var e18) && (e18 == null || e18 is T18)) v18 = (T18)e18;
                            if (notification.Values.TryGetValue(id19, out var e19) && (e19 == null || e19 is T19)) v19 = (T19)e19;
                            if (notification.Values.TryGetValue(id20, out var e20) && (e20 == null || e20 is T20)) v20 = (T20)e20;
                            if (notification.Values.TryGetValue(id21, out var e21) && (e21 == null || e21 is T21)) v21 = (T21)e21;
                            if (notification.Values.TryGetValue(id22, out var e22) && (e22 == null || e22 is T22)) v22 = (T22)e22;
                            if (notification.Values.TryGetValue(id23, out var e23) && (e23 == null || e23 is T23)) v23 = (T23)e23;
                            if (notification.Values.TryGetValue(id24, out var e24) && (e24 == null || e24 is T24)) v24 = (T24)e24;
                            if (notification.Values.TryGetValue(id25, out var e25) && (e25 == null || e25 is T25)) v25 = (T25)e25;
                            if (notification.Values.TryGetValue(id26, out var e26) && (e26 == null || e26 is T26)) v26 = (T26)e26;
                            if (notification.Values.TryGetValue(id27, out var e27) && (e27 == null || e27 is T27)) v27 = (T27)e27;
                            if (notification.Values.TryGetValue(id28, out var e28) && (e28 == null || e28 is T28)) v28 = (T28)e28;
                            if (notification.Values.TryGetValue(id29, out var e29) && (e29 == null || e29 is T29)) v29 = (T29)e29;
                            if (notification.Values.TryGetValue(id30, out var e30) && (e30 == null || e30 is T30)) v30 = (T30)e30;
                            // The final pair uses the same lookup and type test, so a rejected
                            // value here leaves v31 as the caller passed it.
                            if (notification.Values.TryGetValue(id31, out var e31) && (e31 == null || e31 is T31)) v31 = (T31)e31;
                        }
                    }
                    // The notification is sent in final form after any copy-back, for entry and
                    // exit alike.
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception ex)
                {
                    // Failures are reduced to a warning, and the caller continues with whatever
                    // values were already written back.
                    VLSession.Instance.DefaultLogger.LogWarning(ex, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores the depth so later traces on this instance are not blocked.
                    EnterCount--;
                    // Releases the shield on every path out of the try.
                    RuntimeCommandException.EndShield();
                }
            }
        }
    }
}
