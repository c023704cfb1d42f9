/*
 * Publishes the current values of 26, 27 or 28 typed slots of one patch element to observers
 * registered for that element, and lets those observers replace the values before the calling code
 * goes on. Each overload looks up the element's subject, packs every slot as an id/value pair into
 * one PatchNotification, and publishes it. On entry it copies type-compatible replacements back
 * through the ref parameters, then publishes the final form of the notification. The shared
 * EnterCount field limits how deeply these calls can nest, and the shield calls bracket the whole
 * exchange. The overloads differ only in how many slots they carry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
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
        /// Traces 26 slots of the element elementId. Each idN labels the value vN inside the
        /// notification, and observers address a slot by that id. Because every vN is passed by
        /// ref, an observer's replacement reaches the caller's own variable. When enter is false,
        /// the values are only reported and never written back.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26)
        {
            // All three conditions must hold, or the call does nothing and costs only the
            // dictionary lookup. There must be a subject for this element, someone must be
            // subscribed to it, and the nesting depth must be below MaxEnterCount. An observer
            // whose handling leads back into Trace is therefore cut off at that depth instead of
            // recursing without bound.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // The increment happens before the try block and is undone in the finally block,
                // so the counter returns to its previous value even when an observer throws.
                EnterCount++;
                try
                {
                    //catch exceptions that should not leak onwards
                    RuntimeCommandException.BeginShield();

                    // Each value is stored as object, so value-type slots are boxed here.
                    // Observers see copies of those values, not the caller's variables; a change
                    // reaches the caller only through the write-back below.
                    var patchNotification = new PatchNotification(
                        enter,
                        elementId,
                        fragmentName,
                        instance,
                        new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23), new KeyValuePair<uint, object>(id24, v24), new KeyValuePair<uint, object>(id25, v25), new KeyValuePair<uint, object>(id26, v26)
                    );


                    // Only the entry notification is published in mutable form and read back. On
                    // exit, observers get just the final notification sent after this block.
                    if (enter)
                    {
                        // Rx subjects deliver OnNext to their observers synchronously, so every
                        // observer has finished with the notification before WasModified is read.
                        subject.OnNext(patchNotification);
                        // Skipping the write-back when nothing was modified avoids 26 lookups and
                        // casts on the common path, where observers only watch.
                        if (patchNotification.WasModified)
                        {
                            // A replacement is accepted only if it is null or an instance of the
                            // slot's type. For example, if id1 is 7 and an observer stored the
                            // boxed double 5.0 under key 7 while T1 is int, the check fails and v1
                            // keeps its old value. The slot is left alone when the key is missing
                            // as well.
                            if (patchNotification.Values.TryGetValue(id1, out var o) && (o is T1 || o is null))
                                v1 = (T1)o;
                            // The slots are written in order from 1 to 26. If a cast throws
                            // partway through, the earlier slots have already been updated and the
                            // later ones keep their old values. If two ids are equal, both lookups
                            // read the same entry.
                            if (patchNotification.Values.TryGetValue(id2, out o) && (o is T2 || o is null))
                                v2 = (T2)o;
                            if (patchNotification.Values.TryGetValue(id3, out o) && (o is T3 || o is null))
                                v3 = (T3)o;
                            if (patchNotification.Values.TryGetValue(id4, out o) && (o is T4 || o is null))
                                v4 = (T4)o;
                            if (patchNotification.Values.TryGetValue(id5, out o) && (o is T5 || o is null))
                                v5 = (T5)o;
                            if (patchNotification.Values.TryGetValue(id6, out o) && (o is T6 || o is null))
                                v6 = (T6)o;
                            if (patchNotification.Values.TryGetValue(id7, out o) && (o is T7 || o is null))
                                v7 = (T7)o;
                            if (patchNotification.Values.TryGetValue(id8, out o) && (o is T8 || o is null))
                                v8 = (T8)o;
                            if (patchNotification.Values.TryGetValue(id9, out o) && (o is T9 || o is null))
                                v9 = (T9)o;
                            if (patchNotification.Values.TryGetValue(id10, out o) && (o is T10 || o is null))
                                v10 = (T10)o;
                            if (patchNotification.Values.TryGetValue(id11, out o) && (o is T11 || o is null))
                                v11 = (T11)o;
                            if (patchNotification.Values.TryGetValue(id12, out o) && (o is T12 || o is null))
                                v12 = (T12)o;
                            if (patchNotification.Values.TryGetValue(id13, out o) && (o is T13 || o is null))
                                v13 = (T13)o;
                            if (patchNotification.Values.TryGetValue(id14, out o) && (o is T14 || o is null))
                                v14 = (T14)o;
                            if (patchNotification.Values.TryGetValue(id15, out o) && (o is T15 || o is null))
                                v15 = (T15)o;
                            if (patchNotification.Values.TryGetValue(id16, out o) && (o is T16 || o is null))
                                v16 = (T16)o;
                            if (patchNotification.Values.TryGetValue(id17, out o) && (o is T17 || o is null))
                                v17 = (T17)o;
                            if (patchNotification.Values.TryGetValue(id18, out o) && (o is T18 || o is null))
                                v18 = (T18)o;
                            if (patchNotification.Values.TryGetValue(id19, out o) && (o is T19 || o is null))
                                v19 = (T19)o;
                            if (patchNotification.Values.TryGetValue(id20, out o) && (o is T20 || o is null))
                                v20 = (T20)o;
                            if (patchNotification.Values.TryGetValue(id21, out o) && (o is T21 || o is null))
                                v21 = (T21)o;
                            if (patchNotification.Values.TryGetValue(id22, out o) && (o is T22 || o is null))
                                v22 = (T22)o;
                            if (patchNotification.Values.TryGetValue(id23, out o) && (o is T23 || o is null))
                                v23 = (T23)o;
                            if (patchNotification.Values.TryGetValue(id24, out o) && (o is T24 || o is null))
                                v24 = (T24)o;
                            if (patchNotification.Values.TryGetValue(id25, out o) && (o is T25 || o is null))
                                v25 = (T25)o;
                            if (patchNotification.Values.TryGetValue(id26, out o) && (o is T26 || o is null))
                                v26 = (T26)o;
                        }

                    }

                    // Sent on both entry and exit, and after the write-back, so on entry observers
                    // get a mutable notification followed by its final form. If anything above
                    // throws, this notification is not sent.
                    subject.OnNext(patchNotification.ToFinal());

                }
                catch (Exception e)
                {
                    // Every exception from the observers, the notification, the casts or ToFinal
                    // ends here. It is logged as a warning and not rethrown, so the traced code
                    // keeps running with whatever values the ref parameters hold at that point.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally 
                { EnterCount--; RuntimeCommandException.EndShield(); }
            }
        }

        /// <summary>
        /// Same protocol as the 26-slot overload, extended to a 27th slot identified by id27. The
        /// generic arity lets every slot keep its static type, so the write-back can cast to each
        /// exact type without reflection.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27)
        {
            // EnterCount is read and changed here without any lock, so the depth limit is meant
            // for calls on the same thread. A subject that exists but has no subscribers makes the
            // call a no-op, just like a missing subject.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Paired with the decrement in the finally block. The shield is opened only inside
                // the try, so EndShield also runs when BeginShield itself throws.
                EnterCount++;
                try
                {
                    //catch exceptions that should not leak onwards
                    RuntimeCommandException.BeginShield();

                    // The pairs are built in slot order 1 to 27. Values is then read back by key,
                    // so the order in which observers modify entries does not matter.
                    var patchNotification = new PatchNotification(
                        enter,
                        elementId,
                        fragmentName,
                        instance,
                        new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23), new KeyValuePair<uint, object>(id24, v24), new KeyValuePair<uint, object>(id25, v25), new KeyValuePair<uint, object>(id26, v26), new KeyValuePair<uint, object>(id27, v27)
                    );


                    // On exit, any modification an observer makes to the notification is ignored,
                    // because there is no read-back after the final publish.
                    if (enter)
                    {
                        // Every subscriber to this element's subject receives the same
                        // notification instance in turn. One observer can therefore see changes
                        // made by an earlier one.
                        subject.OnNext(patchNotification);
                        // WasModified is read only after all observers have returned. A single
                        // modification anywhere causes all 27 slots to be checked, not only the
                        // changed one.
                        if (patchNotification.WasModified)
                        {
                            // A null entry passes the check whatever T1 is. The cast then turns it
                            // into null for reference and nullable types.
                            if (patchNotification.Values.TryGetValue(id1, out var o) && (o is T1 || o is null))
                                v1 = (T1)o;
                            if (patchNotification.Values.TryGetValue(id2, out o) && (o is T2 || o is null))
                                v2 = (T2)o;
                            if (patchNotification.Values.TryGetValue(id3, out o) && (o is T3 || o is null))
                                v3 = (T3)o;
                            if (patchNotification.Values.TryGetValue(id4, out o) && (o is T4 || o is null))
                                v4 = (T4)o;
                            if (patchNotification.Values.TryGetValue(id5, out o) && (o is T5 || o is null))
                                v5 = (T5)o;
                            if (patchNotification.Values.TryGetValue(id6, out o) && (o is T6 || o is null))
                                v6 = (T6)o;
                            if (patchNotification.Values.TryGetValue(id7, out o) && (o is T7 || o is null))
                                v7 = (T7)o;
                            if (patchNotification.Values.TryGetValue(id8, out o) && (o is T8 || o is null))
                                v8 = (T8)o;
                            if (patchNotification.Values.TryGetValue(id9, out o) && (o is T9 || o is null))
                                v9 = (T9)o;
                            if (patchNotification.Values.TryGetValue(id10, out o) && (o is T10 || o is null))
                                v10 = (T10)o;
                            if (patchNotification.Values.TryGetValue(id11, out o) && (o is T11 || o is null))
                                v11 = (T11)o;
                            if (patchNotification.Values.TryGetValue(id12, out o) && (o is T12 || o is null))
                                v12 = (T12)o;
                            if (patchNotification.Values.TryGetValue(id13, out o) && (o is T13 || o is null))
                                v13 = (T13)o;
                            if (patchNotification.Values.TryGetValue(id14, out o) && (o is T14 || o is null))
                                v14 = (T14)o;
                            if (patchNotification.Values.TryGetValue(id15, out o) && (o is T15 || o is null))
                                v15 = (T15)o;
                            if (patchNotification.Values.TryGetValue(id16, out o) && (o is T16 || o is null))
                                v16 = (T16)o;
                            if (patchNotification.Values.TryGetValue(id17, out o) && (o is T17 || o is null))
                                v17 = (T17)o;
                            if (patchNotification.Values.TryGetValue(id18, out o) && (o is T18 || o is null))
                                v18 = (T18)o;
                            if (patchNotification.Values.TryGetValue(id19, out o) && (o is T19 || o is null))
                                v19 = (T19)o;
                            if (patchNotification.Values.TryGetValue(id20, out o) && (o is T20 || o is null))
                                v20 = (T20)o;
                            if (patchNotification.Values.TryGetValue(id21, out o) && (o is T21 || o is null))
                                v21 = (T21)o;
                            if (patchNotification.Values.TryGetValue(id22, out o) && (o is T22 || o is null))
                                v22 = (T22)o;
                            if (patchNotification.Values.TryGetValue(id23, out o) && (o is T23 || o is null))
                                v23 = (T23)o;
                            if (patchNotification.Values.TryGetValue(id24, out o) && (o is T24 || o is null))
                                v24 = (T24)o;
                            if (patchNotification.Values.TryGetValue(id25, out o) && (o is T25 || o is null))
                                v25 = (T25)o;
                            if (patchNotification.Values.TryGetValue(id26, out o) && (o is T26 || o is null))
                                v26 = (T26)o;
                            // The last slot in this overload. Its handling matches every other
                            // slot: it is updated only on entry, only after a modification, and
                            // only with a value of type T27 or null.
                            if (patchNotification.Values.TryGetValue(id27, out o) && (o is T27 || o is null))
                                v27 = (T27)o;
                        }

                    }

                    // ToFinal is called on the same notification that observers may have changed.
                    // Its content can therefore include their replacements even for slots whose
                    // type check failed.
                    subject.OnNext(patchNotification.ToFinal());

                }
                catch (Exception e)
                {
                    // Even after a logged failure, the finally block below still restores
                    // EnterCount and closes the shield. Because of that, a failing observer does
                    // not leave later Trace calls blocked by the depth limit.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally 
                { EnterCount--; RuntimeCommandException.EndShield(); }
            }
        }

        /// <summary>
        /// The largest overload in this set, with 28 slots. The caller passes its variables by ref
        /// along with one uint id per slot, and may find them changed when the call returns with
        /// enter set.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28)
        {
            // The subject lookup is keyed only by elementId. Every Trace call for the same
            // element, whatever its slot count, reaches the same observers.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Each active call adds one to the depth. For example, with a limit of 2, a Trace
                // raised from inside an observer's handling of another Trace still runs, but a
                // third nested one is skipped.
                EnterCount++;
                try
                {
                    //catch exceptions that should not leak onwards
                    RuntimeCommandException.BeginShield();

                    // All 28 values are boxed and allocated on each traced call. This happens only
                    // after the guard above has confirmed that someone is subscribed.
                    var patchNotification = new PatchNotification(
                        enter,
                        elementId,
                        fragmentName,
                        instance,
                        new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7), new KeyValuePair<uint, object>(id8, v8), new KeyValuePair<uint, object>(id9, v9), new KeyValuePair<uint, object>(id10, v10), new KeyValuePair<uint, object>(id11, v11), new KeyValuePair<uint, object>(id12, v12), new KeyValuePair<uint, object>(id13, v13), new KeyValuePair<uint, object>(id14, v14), new KeyValuePair<uint, object>(id15, v15), new KeyValuePair<uint, object>(id16, v16), new KeyValuePair<uint, object>(id17, v17), new KeyValuePair<uint, object>(id18, v18), new KeyValuePair<uint, object>(id19, v19), new KeyValuePair<uint, object>(id20, v20), new KeyValuePair<uint, object>(id21, v21), new KeyValuePair<uint, object>(id22, v22), new KeyValuePair<uint, object>(id23, v23), new KeyValuePair<uint, object>(id24, v24), new KeyValuePair<uint, object>(id25, v25), new KeyValuePair<uint, object>(id26, v26), new KeyValuePair<uint, object>(id27, v27), new KeyValuePair<uint, object>(id28, v28)
                    );


                    // Entry is the only point where observers can still influence the values the
                    // caller goes on to use. Exit tracing just reports them.
                    if (enter)
                    {
                        // If an observer throws here, the remaining observers may not see this
                        // notification, the write-back is skipped, and control goes straight to
                        // the catch block.
                        subject.OnNext(patchNotification);
                        // A notification that no observer changed leaves all 28 ref parameters
                        // untouched.
                        if (patchNotification.WasModified)
                        {
                            // This pattern repeats for each of the 28 slots, each with its own id
                            // and type parameter. A wrongly typed replacement in one slot does not
                            // stop the others from being updated.
                            if (patchNotification.Values.TryGetValue(id1, out var o) && (o is T1 || o is null))
                                v1 = (T1)o;
                            if (patchNotification.Values.TryGetValue(id2, out o) && (o is T2 || o is null))
                                v2 = (T2)o;
                            if (patchNotification.Values.TryGetValue(id3, out o) && (o is T3 || o is null))
                                v3 = (T3)o;
                            if (patchNotification.Values.TryGetValue(id4, out o) && (o is T4 || o is null))
                                v4 = (T4)o;
                            if (patchNotification.Values.TryGetValue(id5, out o) && (o is T5 || o is null))
                                v5 = (T5)o;
                            if (patchNotification.Values.TryGetValue(id6, out o) && (o is T6 || o is null))
                                v6 = (T6)o;
                            if (patchNotification.Values.TryGetValue(id7, out o) && (o is T7 || o is null))
                                v7 = (T7)o;
                            if (patchNotification.Values.TryGetValue(id8, out o) && (o is T8 || o is null))
                                v8 = (T8)o;
                            if (patchNotification.Values.TryGetValue(id9, out o) && (o is T9 || o is null))
                                v9 = (T9)o;
                            if (patchNotification.Values.TryGetValue(id10, out o) && (o is T10 || o is null))
                                v10 = (T10)o;
                            if (patchNotification.Values.TryGetValue(id11, out o) && (o is T11 || o is null))
                                v11 = (T11)o;
                            if (patchNotification.Values.TryGetValue(id12, out o) && (o is T12 || o is null))
                                v12 = (T12)o;
                            if (patchNotification.Values.TryGetValue(id13, out o) && (o is T13 || o is null))
                                v13 = (T13)o;
                            if (patchNotification.Values.TryGetValue(id14, out o) && (o is T14 || o is null))
                                v14 = (T14)o;
                            if (patchNotification.Values.TryGetValue(id15, out o) && (o is T15 || o is null))
                                v15 = (T15)o;
                            if (patchNotification.Values.TryGetValue(id16, out o) && (o is T16 || o is null))
                                v16 = (T16)o;
                            if (patchNotification.Values.TryGetValue(id17, out o) && (o is T17 || o is null))
                                v17 = (T17)o;
                            if (patchNotification.Values.TryGetValue(id18, out o) && (o is T18 || o is null))
                                v18 = (T18)o;
                            if (patchNotification.Values.TryGetValue(id19, out o) && (o is T19 || o is null))
                                v19 = (T19)o;
                            if (patchNotification.Values.TryGetValue(id20, out o) && (o is T20 || o is null))
                                v20 = (T20)o;
                            if (patchNotification.Values.TryGetValue(id21, out o) && (o is T21 || o is null))
                                v21 = (T21)o;
                            if (patchNotification.Values.TryGetValue(id22, out o) && (o is T22 || o is null))
                                v22 = (T22)o;
                            if (patchNotification.Values.TryGetValue(id23, out o) && (o is T23 || o is null))
                                v23 = (T23)o;
                            if (patchNotification.Values.TryGetValue(id24, out o) && (o is T24 || o is null))
                                v24 = (T24)o;
                            if (patchNotification.Values.TryGetValue(id25, out o) && (o is T25 || o is null))
                                v25 = (T25)o;
                            if (patchNotification.Values.TryGetValue(id26, out o) && (o is T26 || o is null))
                                v26 = (T26)o;
                            if (patchNotification.Values.TryGetValue(id27, out o) && (o is T27 || o is null))
                                v27 = (T27)o;
                            // The last write-back. After it, the caller's variables hold the
                            // accepted replacements before the final notification goes out.
                            if (patchNotification.Values.TryGetValue(id28, out o) && (o is T28 || o is null))
                                v28 = (T28)o;
                        }

                    }

                    // Observers receive this final notification in both modes, so a subscriber
                    // that reacts only to final notifications sees one per traced entry and one
                    // per exit.
                    subject.OnNext(patchNotification.ToFinal());

                }
                catch (Exception e)
                {
                    // The warning includes the exception and is written to the session's default
                    // logger. The failure is not passed to the caller, who cannot tell from the
                    // return whether observers ran.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally 
                { EnterCount--; RuntimeCommandException.EndShield(); }
            }
        }
    }
}
