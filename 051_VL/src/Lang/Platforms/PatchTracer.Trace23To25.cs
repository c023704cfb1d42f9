/*
 * Publishes the values passing through one traced element to reactive subscribers and, when called
 * with enter set, lets those subscribers overwrite the caller's variables through ref parameters.
 * These three Trace overloads take 23, 24 and 25 id/value pairs and share one body. Each call
 * looks up a subject for the element id in FSubjects, boxes every value into a PatchNotification
 * and pushes it. If subscribers mark it modified, type-compatible values are copied back, and a
 * final notification follows. The shared EnterCount, checked against MaxEnterCount, limits nested
 * tracing. The shield and the count are always released in finally, and any exception is logged
 * rather than thrown to the caller.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Subjects;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public partial class PatchTracer : IDisposable
    {
        /// <summary>
        /// Takes 23 id/value pairs; each value is a ref so a subscriber's replacement can reach the
        /// caller's own variable, and each id is the key under which that value is published and
        /// looked up again.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23>(
            bool enter,
            uint elementId, string fragmentName, IVLObject instance,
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
            uint id23, ref T23 v23)
        {
            // Does nothing, and builds no notification, unless a subject is registered for this
            // element, someone is subscribed to it, and the nesting depth is still below
            // MaxEnterCount. For example, with EnterCount at 0 this call raises it to 1, and a
            // Trace reached from inside a subscriber then proceeds only if MaxEnterCount is
            // greater than 1.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // The increment sits before the try so that the finally block's decrement always
                // matches it, even when building or publishing the notification throws.
                EnterCount++;
                try
                {
                    // BeginShield is paired with the EndShield in finally, so every exit from the
                    // try, normal or by exception, closes the shield this call opened.
                    RuntimeCommandException.BeginShield();

                    // Each value is boxed into a KeyValuePair keyed by its id; value types are
                    // boxed here, and what subscribers see and change is the notification's copy,
                    // not the caller's variable.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23));
                    // Only an entering call offers subscribers a chance to change values; a call
                    // with enter false skips straight to the final notification.
                    if (enter)
                    {
                        //notify subscribers about the state before patch
                        subject.OnNext(notification);
                        // Write-back is skipped entirely unless a subscriber flagged the
                        // notification as modified, so unmodified traces never touch the ref
                        // parameters.
                        if (notification.WasModified)
                        {
                            // Each id is looked up again in the notification's Values; an id with
                            // no entry leaves its variable untouched. Example: if id1 maps to a
                            // boxed 7 and T1 is int, v1 becomes 7; if a subscriber stored a string
                            // there, the is T1 test fails and v1 keeps its old value.
                            if (notification.Values.TryGetValue(id1, out var val1)) if (val1 == null || val1 is T1) v1 = (T1)val1;
                            if (notification.Values.TryGetValue(id2, out var val2)) if (val2 == null || val2 is T2) v2 = (T2)val2;
                            if (notification.Values.TryGetValue(id3, out var val3)) if (val3 == null || val3 is T3) v3 = (T3)val3;
                            if (notification.Values.TryGetValue(id4, out var val4)) if (val4 == null || val4 is T4) v4 = (T4)val4;
                            if (notification.Values.TryGetValue(id5, out var val5)) if (val5 == null || val5 is T5) v5 = (T5)val5;
                            if (notification.Values.TryGetValue(id6, out var val6)) if (val6 == null || val6 is T6) v6 = (T6)val6;
                            if (notification.Values.TryGetValue(id7, out var val7)) if (val7 == null || val7 is T7) v7 = (T7)val7;
                            if (notification.Values.TryGetValue(id8, out var val8)) if (val8 == null || val8 is T8) v8 = (T8)val8;
                            if (notification.Values.TryGetValue(id9, out var val9)) if (val9 == null || val9 is T9) v9 = (T9)val9;
                            if (notification.Values.TryGetValue(id10, out var val10)) if (val10 == null || val10 is T10) v10 = (T10)val10;
                            if (notification.Values.TryGetValue(id11, out var val11)) if (val11 == null || val11 is T11) v11 = (T11)val11;
                            if (notification.Values.TryGetValue(id12, out var val12)) if (val12 == null || val12 is T12) v12 = (T12)val12;
                            if (notification.Values.TryGetValue(id13, out var val13)) if (val13 == null || val13 is T13) v13 = (T13)val13;
                            if (notification.Values.TryGetValue(id14, out var val14)) if (val14 == null || val14 is T14) v14 = (T14)val14;
                            if (notification.Values.TryGetValue(id15, out var val15)) if (val15 == null || val15 is T15) v15 = (T15)val15;
                            if (notification.Values.TryGetValue(id16, out var val16)) if (val16 == null || val16 is T16) v16 = (T16)val16;
                            if (notification.Values.TryGetValue(id17, out var val17)) if (val17 == null || val17 is T17) v17 = (T17)val17;
                            if (notification.Values.TryGetValue(id18, out var val18)) if (val18 == null || val18 is T18) v18 = (T18)val18;
                            if (notification.Values.TryGetValue(id19, out var val19)) if (val19 == null || val19 is T19) v19 = (T19)val19;
                            if (notification.Values.TryGetValue(id20, out var val20)) if (val20 == null || val20 is T20) v20 = (T20)val20;
                            if (notification.Values.TryGetValue(id21, out var val21)) if (val21 == null || val21 is T21) v21 = (T21)val21;
                            if (notification.Values.TryGetValue(id22, out var val22)) if (val22 == null || val22 is T22) v22 = (T22)val22;
                            // This is the last pair of the 23; every pair from id1 to id23 uses
                            // the same lookup, type check and cast, so a mismatched value on one
                            // id does not stop the others from being written back.
                            if (notification.Values.TryGetValue(id23, out var val23)) if (val23 == null || val23 is T23) v23 = (T23)val23;
                        }
                    }
                    //notify subscribers with the state after patch
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception e)
                {
                    // Any exception from a subscriber, from building the notification or from a
                    // write-back cast is caught here and logged as a warning, so the traced caller
                    // carries on with whatever values were already written.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores the depth counter so later calls on this element are not blocked by
                    // this one.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Same as the 23-pair overload with one more pair, id24 and v24, carried through
        /// publication and write-back.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24>(
            bool enter,
            uint elementId, string fragmentName, IVLObject instance,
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
            uint id24, ref T24 v24)
        {
            // Same three gates: a subject for elementId in FSubjects, at least one observer, and
            // EnterCount below MaxEnterCount; failing any of them makes the call a no-op.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Raised before the try and lowered in finally, so a nested Trace triggered by a
                // subscriber sees this call's depth.
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();

                    // Builds the notification from all 24 pairs in argument order, each value
                    // boxed to object under its id.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23), new KeyValuePair<uint, object>(id24, v24));
                    if (enter)
                    {
                        //notify subscribers about the state before patch
                        subject.OnNext(notification);
                        // When no subscriber marked a change, all 24 ref values are left as passed
                        // in.
                        if (notification.WasModified)
                        {
                            // A value is copied back only when it is null or already of type T1,
                            // so a subscriber cannot force a value of another type into the
                            // caller's variable this way.
                            if (notification.Values.TryGetValue(id1, out var val1)) if (val1 == null || val1 is T1) v1 = (T1)val1;
                            if (notification.Values.TryGetValue(id2, out var val2)) if (val2 == null || val2 is T2) v2 = (T2)val2;
                            if (notification.Values.TryGetValue(id3, out var val3)) if (val3 == null || val3 is T3) v3 = (T3)val3;
                            if (notification.Values.TryGetValue(id4, out var val4)) if (val4 == null || val4 is T4) v4 = (T4)val4;
                            if (notification.Values.TryGetValue(id5, out var val5)) if (val5 == null || val5 is T5) v5 = (T5)val5;
                            if (notification.Values.TryGetValue(id6, out var val6)) if (val6 == null || val6 is T6) v6 = (T6)val6;
                            if (notification.Values.TryGetValue(id7, out var val7)) if (val7 == null || val7 is T7) v7 = (T7)val7;
                            if (notification.Values.TryGetValue(id8, out var val8)) if (val8 == null || val8 is T8) v8 = (T8)val8;
                            if (notification.Values.TryGetValue(id9, out var val9)) if (val9 == null || val9 is T9) v9 = (T9)val9;
                            if (notification.Values.TryGetValue(id10, out var val10)) if (val10 == null || val10 is T10) v10 = (T10)val10;
                            if (notification.Values.TryGetValue(id11, out var val11)) if (val11 == null || val11 is T11) v11 = (T11)val11;
                            if (notification.Values.TryGetValue(id12, out var val12)) if (val12 == null || val12 is T12) v12 = (T12)val12;
                            if (notification.Values.TryGetValue(id13, out var val13)) if (val13 == null || val13 is T13) v13 = (T13)val13;
                            if (notification.Values.TryGetValue(id14, out var val14)) if (val14 == null || val14 is T14) v14 = (T14)val14;
                            if (notification.Values.TryGetValue(id15, out var val15)) if (val15 == null || val15 is T15) v15 = (T15)val15;
                            if (notification.Values.TryGetValue(id16, out var val16)) if (val16 == null || val16 is T16) v16 = (T16)val16;
                            if (notification.Values.TryGetValue(id17, out var val17)) if (val17 == null || val17 is T17) v17 = (T17)val17;
                            if (notification.Values.TryGetValue(id18, out var val18)) if (val18 == null || val18 is T18) v18 = (T18)val18;
                            if (notification.Values.TryGetValue(id19, out var val19)) if (val19 == null || val19 is T19) v19 = (T19)val19;
                            if (notification.Values.TryGetValue(id20, out var val20)) if (val20 == null || val20 is T20) v20 = (T20)val20;
                            if (notification.Values.TryGetValue(id21, out var val21)) if (val21 == null || val21 is T21) v21 = (T21)val21;
                            if (notification.Values.TryGetValue(id22, out var val22)) if (val22 == null || val22 is T22) v22 = (T22)val22;
                            if (notification.Values.TryGetValue(id23, out var val23)) if (val23 == null || val23 is T23) v23 = (T23)val23;
                            // The added twenty-fourth pair follows the same rule: an absent id24
                            // or a value that is not T24 leaves v24 as it was.
                            if (notification.Values.TryGetValue(id24, out var val24)) if (val24 == null || val24 is T24) v24 = (T24)val24;
                        }
                    }
                    //notify subscribers with the state after patch
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception e)
                {
                    // The warning is logged through the session's default logger and the exception
                    // is not rethrown, so a failing subscriber never propagates into the traced
                    // code.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Decrement and EndShield run whether the try finished normally or through the
                    // catch, keeping EnterCount and the shield balanced.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Same as the 24-pair overload with a twenty-fifth pair, id25 and v25; it is the largest
        /// arity among these three overloads.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25>(
            bool enter,
            uint elementId, string fragmentName, IVLObject instance,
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
            uint id25, ref T25 v25)
        {
            // Subscription lookup and depth check happen before any boxing, so an unobserved
            // element costs only a dictionary lookup and a flag read.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    // Opened inside the try and closed in finally, matching the other overloads.
                    RuntimeCommandException.BeginShield();

                    // All 25 values are boxed into one notification; subscribers receive this
                    // object first when entering, and ToFinal derives the closing notification
                    // from it afterwards.
                    var notification = new PatchNotification(enter, elementId, fragmentName, instance, new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23), new KeyValuePair<uint, object>(id24, v24), new KeyValuePair<uint, object>(id25, v25));
                    if (enter)
                    {
                        //notify subscribers about the state before patch
                        subject.OnNext(notification);
                        // The write-back below runs only after the first OnNext returned, so every
                        // subscriber has had its turn before any ref value changes.
                        if (notification.WasModified)
                        {
                            // Copy-back for the first of 25 values; each following line repeats
                            // the lookup, the null-or-T1 test and the cast for its own id and
                            // type.
                            if (notification.Values.TryGetValue(id1, out var val1)) if (val1 == null || val1 is T1) v1 = (T1)val1;
                            if (notification.Values.TryGetValue(id2, out var val2)) if (val2 == null || val2 is T2) v2 = (T2)val2;
                            if (notification.Values.TryGetValue(id3, out var val3)) if (val3 == null || val3 is T3) v3 = (T3)val3;
                            if (notification.Values.TryGetValue(id4, out var val4)) if (val4 == null || val4 is T4) v4 = (T4)val4;
                            if (notification.Values.TryGetValue(id5, out var val5)) if (val5 == null || val5 is T5) v5 = (T5)val5;
                            if (notification.Values.TryGetValue(id6, out var val6)) if (val6 == null || val6 is T6) v6 = (T6)val6;
                            if (notification.Values.TryGetValue(id7, out var val7)) if (val7 == null || val7 is T7) v7 = (T7)val7;
                            if (notification.Values.TryGetValue(id8, out var val8)) if (val8 == null || val8 is T8) v8 = (T8)val8;
                            if (notification.Values.TryGetValue(id9, out var val9)) if (val9 == null || val9 is T9) v9 = (T9)val9;
                            if (notification.Values.TryGetValue(id10, out var val10)) if (val10 == null || val10 is T10) v10 = (T10)val10;
                            if (notification.Values.TryGetValue(id11, out var val11)) if (val11 == null || val11 is T11) v11 = (T11)val11;
                            if (notification.Values.TryGetValue(id12, out var val12)) if (val12 == null || val12 is T12) v12 = (T12)val12;
                            if (notification.Values.TryGetValue(id13, out var val13)) if (val13 == null || val13 is T13) v13 = (T13)val13;
                            if (notification.Values.TryGetValue(id14, out var val14)) if (val14 == null || val14 is T14) v14 = (T14)val14;
                            if (notification.Values.TryGetValue(id15, out var val15)) if (val15 == null || val15 is T15) v15 = (T15)val15;
                            if (notification.Values.TryGetValue(id16, out var val16)) if (val16 == null || val16 is T16) v16 = (T16)val16;
                            if (notification.Values.TryGetValue(id17, out var val17)) if (val17 == null || val17 is T17) v17 = (T17)val17;
                            if (notification.Values.TryGetValue(id18, out var val18)) if (val18 == null || val18 is T18) v18 = (T18)val18;
                            if (notification.Values.TryGetValue(id19, out var val19)) if (val19 == null || val19 is T19) v19 = (T19)val19;
                            if (notification.Values.TryGetValue(id20, out var val20)) if (val20 == null || val20 is T20) v20 = (T20)val20;
                            if (notification.Values.TryGetValue(id21, out var val21)) if (val21 == null || val21 is T21) v21 = (T21)val21;
                            if (notification.Values.TryGetValue(id22, out var val22)) if (val22 == null || val22 is T22) v22 = (T22)val22;
                            if (notification.Values.TryGetValue(id23, out var val23)) if (val23 == null || val23 is T23) v23 = (T23)val23;
                            if (notification.Values.TryGetValue(id24, out var val24)) if (val24 == null || val24 is T24) v24 = (T24)val24;
                            // The last of the 25 write-backs; once it runs, the final notification
                            // goes out with whatever the subscribers left in the notification.
                            if (notification.Values.TryGetValue(id25, out var val25)) if (val25 == null || val25 is T25) v25 = (T25)val25;
                        }
                    }
                    //notify subscribers with the state after patch
                    subject.OnNext(notification.ToFinal());
                }
                catch (Exception e)
                {
                    // Logged as a warning only; the caller's values keep whatever state the
                    // write-back had reached when the exception occurred.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Ends the guarded section: the depth counter drops back by one and the shield
                    // opened at the start of the try is closed.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
    }
}
