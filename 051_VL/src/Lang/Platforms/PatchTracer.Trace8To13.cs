/*
 * Reports the values passing through a traced patch element to observers of that element, and lets
 * those observers replace the values on entry; the overloads cover eight to thirteen id/value
 * pairs. Each overload looks up the subject for the element id in FSubjects. It returns at once
 * unless that subject has observers and the shared EnterCount is below MaxEnterCount; otherwise it
 * boxes every value into a PatchNotification. On entry the notification is pushed first so
 * observers can edit its values, and edited values that fit the parameter's type are copied back
 * through the ref parameters. In both cases the form from ToFinal is pushed afterwards. EnterCount
 * and the exception shield are opened before this work and closed in a finally block, so they stay
 * balanced whether the observers return normally or throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

#nullable enable

#pragma warning disable CS8625

namespace VL.Lang.Platforms
{
    /// <summary>
    /// Provides methods to track the runtime flow of a VL assembly.
    /// </summary>
    public partial class PatchTracer : IDisposable
    {
        /// <summary>
        /// Takes eight id/value pairs. Each value is passed by ref so that an observer editing the
        /// notification on entry can change the caller's variable. Each id is the key under which
        /// that value is published and later looked up again.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8)
        {
            // All three conditions must hold or the call does nothing, so an element with no
            // registered subject, or with no current observers, costs one dictionary lookup.
            // Example: if EnterCount is MaxEnterCount minus one on arrival, this call raises it to
            // MaxEnterCount, so a Trace reached from inside one of its observers fails this check
            // and returns without notifying.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Incremented before anything that can throw and paired with the decrement in the
                // finally block, so the count returns to its earlier value however this call ends.
                EnterCount++;
                // Any exception from building the notification or from an observer is caught
                // below, logged as a warning through the session's default logger, and not
                // rethrown, so a failing observer does not stop the traced code.
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // Each value is converted to object, so value types are boxed here; the
                    // notification carries the current values in argument order with their ids,
                    // plus the enter flag, the fragment name and the instance.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance,
                        new KeyValuePair<uint, object?>(id1, v1), 
                        new KeyValuePair<uint, object?>(id2, v2), 
                        new KeyValuePair<uint, object?>(id3, v3), 
                        new KeyValuePair<uint, object?>(id4, v4), 
                        new KeyValuePair<uint, object?>(id5, v5), 
                        new KeyValuePair<uint, object?>(id6, v6), 
                        new KeyValuePair<uint, object?>(id7, v7), 
                        new KeyValuePair<uint, object?>(id8, v8));
                    // Only an entry notification gives observers a chance to change values; on
                    // exit the values are reported but nothing is copied back.
                    if (enter)
                    {
                        // Observers run inside this OnNext call, so any edits they make to pn are
                        // visible once it returns.
                        subject.OnNext(pn);
                        // When no observer modified the notification, the copy-back is skipped and
                        // every ref variable keeps its value.
                        if (pn.WasModified)
                        {
                            // A value is copied back only if its id is still present and the
                            // stored object is null or an instance of T1; an entry of another type
                            // is ignored. Example: with T1 as int, an observer storing 5 makes v1
                            // become 5, while storing a string leaves v1 unchanged.
                            if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                v1 = (T1?)o1;
                            if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                v2 = (T2?)o2;
                            if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                v3 = (T3?)o3;
                            if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                v4 = (T4?)o4;
                            if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                v5 = (T5?)o5;
                            if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                v6 = (T6?)o6;
                            if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                v7 = (T7?)o7;
                            // The checks run in id order from first to last; if two ids are equal,
                            // both variables read the same entry, so both receive that value when
                            // it fits their types.
                            if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                v8 = (T8?)o8;
                        }
                    }

                    // Runs for both entry and exit, after any copy-back, so on entry observers
                    // receive two notifications for one call: the editable one and then its final
                    // form.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Undoes the increment made before the try block, keeping the nesting limit
                    // correct for later calls even when an observer threw.
                    EnterCount--;
                    // Closes the shield opened at the start of the try block; because it sits in
                    // finally, it runs after both normal completion and a caught exception.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Same flow as the eight-pair overload, extended by a ninth id/value pair; the number of
        /// ref parameters is fixed per overload, so an element with nine values binds to this one.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9)
        {
            // The guard is evaluated left to right, so HasObservers is read only when a subject
            // exists for elementId, and EnterCount is compared only when someone is listening.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // EnterCount is shared by every overload on this tracer, so nesting through a
                // Trace of another arity counts towards the same MaxEnterCount limit.
                EnterCount++;
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // The id of each pair is later used as the key to find that value's edited
                    // form in pn.Values.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance
                        , new KeyValuePair<uint, object?>(id1, v1)
                        , new KeyValuePair<uint, object?>(id2, v2)
                        , new KeyValuePair<uint, object?>(id3, v3)
                        , new KeyValuePair<uint, object?>(id4, v4)
                        , new KeyValuePair<uint, object?>(id5, v5)
                        , new KeyValuePair<uint, object?>(id6, v6)
                        , new KeyValuePair<uint, object?>(id7, v7)
                        , new KeyValuePair<uint, object?>(id8, v8)
                        , new KeyValuePair<uint, object?>(id9, v9)
                    );
                        // Exit calls go straight to the final notification below.
                        if (enter)
                        {
                            subject.OnNext(pn);
                            // WasModified is a single flag for the whole notification, so an edit
                            // to any one value makes every id be checked.
                            if (pn.WasModified)
                            {
                                if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                    v1 = (T1?)o1;
                                if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                    v2 = (T2?)o2;
                                if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                    v3 = (T3?)o3;
                                if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                    v4 = (T4?)o4;
                                if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                    v5 = (T5?)o5;
                                if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                    v6 = (T6?)o6;
                                if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                    v7 = (T7?)o7;
                                if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                    v8 = (T8?)o8;
                                // v9 follows the same rule as the other values: a missing key or a
                                // mismatched type leaves it as it was.
                                if (pn.Values.TryGetValue(id9, out var o9) && (o9 == null || o9 is T9))
                                    v9 = (T9?)o9;
                            }
                        }

                    // Sent after the copy-back, so on entry it follows the editable notification,
                    // and on exit it is the only one sent.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Balancing decrement for the increment made before the try block.
                    EnterCount--;
                    // EndShield pairs with the BeginShield call made in the try block of this same
                    // invocation.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Ten-pair variant; apart from the extra id10/v10 pair it matches the nine-pair overload
        /// step for step, so a change to the flow has to be made in each overload.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9, uint id10, ref T10 v10)
        {
            // Returns silently when no subject is registered for elementId; nothing is logged in
            // that case.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // All ten values are boxed only after the guard has passed, so elements that
                    // are not traced or not observed do not allocate a notification.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance,
                        new KeyValuePair<uint, object?>(id1, v1),
                        new KeyValuePair<uint, object?>(id2, v2),
                        new KeyValuePair<uint, object?>(id3, v3),
                        new KeyValuePair<uint, object?>(id4, v4),
                        new KeyValuePair<uint, object?>(id5, v5),
                        new KeyValuePair<uint, object?>(id6, v6),
                        new KeyValuePair<uint, object?>(id7, v7),
                        new KeyValuePair<uint, object?>(id8, v8),
                        new KeyValuePair<uint, object?>(id9, v9),
                        new KeyValuePair<uint, object?>(id10, v10)
                    );
                        // Only entry notifications are offered for editing; exit notifications are
                        // never read back.
                        if (enter)
                        {
                            subject.OnNext(pn);
                            // The type test before each cast guards against an observer putting a
                            // value of another type under an id.
                            if (pn.WasModified)
                            {
                                if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                    v1 = (T1?)o1;
                                if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                    v2 = (T2?)o2;
                                if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                    v3 = (T3?)o3;
                                if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                    v4 = (T4?)o4;
                                if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                    v5 = (T5?)o5;
                                if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                    v6 = (T6?)o6;
                                if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                    v7 = (T7?)o7;
                                if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                    v8 = (T8?)o8;
                                if (pn.Values.TryGetValue(id9, out var o9) && (o9 == null || o9 is T9))
                                    v9 = (T9?)o9;
                                // The tenth value is the last one checked, after v1 to v9 have
                                // already been written.
                                if (pn.Values.TryGetValue(id10, out var o10) && (o10 == null || o10 is T10))
                                    v10 = (T10?)o10;
                            }
                        }

                    // If an observer throws here, the exception is caught and logged like any
                    // other, and the ref values already copied back stay changed.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores the nesting count whether or not the final notification succeeded.
                    EnterCount--;
                    // Shield is closed last, after the count has been restored.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Eleven-pair variant of the same trace step, with the same guard, notification, copy-back
        /// and cleanup.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11)
        {
            // The same three-part guard as the other overloads; failing any part skips boxing,
            // notification and shield entirely.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // Eleven pairs in parameter order, each boxed with its id.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance,
                        new KeyValuePair<uint, object?>(id1, v1),
                        new KeyValuePair<uint, object?>(id2, v2),
                        new KeyValuePair<uint, object?>(id3, v3),
                        new KeyValuePair<uint, object?>(id4, v4),
                        new KeyValuePair<uint, object?>(id5, v5),
                        new KeyValuePair<uint, object?>(id6, v6),
                        new KeyValuePair<uint, object?>(id7, v7),
                        new KeyValuePair<uint, object?>(id8, v8),
                        new KeyValuePair<uint, object?>(id9, v9),
                        new KeyValuePair<uint, object?>(id10, v10),
                        new KeyValuePair<uint, object?>(id11, v11)
                    );
                        if (enter)
                        {
                            // If an observer throws during this OnNext, control jumps to the
                            // catch, so no value is copied back and no final notification is sent
                            // for this call.
                            subject.OnNext(pn);
                            if (pn.WasModified)
                            {
                                // Each copy-back is independent: a rejected entry for one id does
                                // not stop the later ids from being checked and written.
                                if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                    v1 = (T1?)o1;
                                if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                    v2 = (T2?)o2;
                                if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                    v3 = (T3?)o3;
                                if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                    v4 = (T4?)o4;
                                if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                    v5 = (T5?)o5;
                                if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                    v6 = (T6?)o6;
                                if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                    v7 = (T7?)o7;
                                if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                    v8 = (T8?)o8;
                                if (pn.Values.TryGetValue(id9, out var o9) && (o9 == null || o9 is T9))
                                    v9 = (T9?)o9;
                                if (pn.Values.TryGetValue(id10, out var o10) && (o10 == null || o10 is T10))
                                    v10 = (T10?)o10;
                                // v11 is written only when id11 is present and its object is null
                                // or a T11.
                                if (pn.Values.TryGetValue(id11, out var o11) && (o11 == null || o11 is T11))
                                    v11 = (T11?)o11;
                            }
                        }

                    // The final form is built from pn after any edits, so it reflects the values
                    // observers left in it.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Keeps EnterCount from drifting upwards when a call ends in an exception.
                    EnterCount--;
                    // Ends the shield begun for this call.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Twelve-pair variant of the same trace step.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12)
        {
            // Unobserved elements cost only the lookup and HasObservers read here.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Counting starts only after the guard, so calls that returned early leave
                // EnterCount untouched.
                EnterCount++;
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // Twelve pairs, boxed in the order of the parameters.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance,
                        new KeyValuePair<uint, object?>(id1, v1),
                        new KeyValuePair<uint, object?>(id2, v2),
                        new KeyValuePair<uint, object?>(id3, v3),
                        new KeyValuePair<uint, object?>(id4, v4),
                        new KeyValuePair<uint, object?>(id5, v5),
                        new KeyValuePair<uint, object?>(id6, v6),
                        new KeyValuePair<uint, object?>(id7, v7),
                        new KeyValuePair<uint, object?>(id8, v8),
                        new KeyValuePair<uint, object?>(id9, v9),
                        new KeyValuePair<uint, object?>(id10, v10),
                        new KeyValuePair<uint, object?>(id11, v11),
                        new KeyValuePair<uint, object?>(id12, v12)
                    );
                        if (enter)
                        {
                            // Editable entry notification; observers may replace values under any
                            // of the twelve ids.
                            subject.OnNext(pn);
                            // Without a modification flag, all twelve ref values are left exactly
                            // as passed in.
                            if (pn.WasModified)
                            {
                                if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                    v1 = (T1?)o1;
                                if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                    v2 = (T2?)o2;
                                if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                    v3 = (T3?)o3;
                                if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                    v4 = (T4?)o4;
                                if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                    v5 = (T5?)o5;
                                if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                    v6 = (T6?)o6;
                                if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                    v7 = (T7?)o7;
                                if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                    v8 = (T8?)o8;
                                if (pn.Values.TryGetValue(id9, out var o9) && (o9 == null || o9 is T9))
                                    v9 = (T9?)o9;
                                if (pn.Values.TryGetValue(id10, out var o10) && (o10 == null || o10 is T10))
                                    v10 = (T10?)o10;
                                if (pn.Values.TryGetValue(id11, out var o11) && (o11 == null || o11 is T11))
                                    v11 = (T11?)o11;
                                // Last copy-back for this arity; every earlier value has been
                                // settled by this point.
                                if (pn.Values.TryGetValue(id12, out var o12) && (o12 == null || o12 is T12))
                                    v12 = (T12?)o12;
                            }
                        }

                    // Pushed for entry and exit alike once the copy-back, if any, is done.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Paired with the increment before the try block.
                    EnterCount--;
                    // Paired with BeginShield at the start of the try block.
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Thirteen-pair variant; the parameter list ends with id13 and v13, and the body follows
        /// the same steps as the smaller overloads.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>(bool enter, uint elementId, string fragmentName, IVLObject instance,
            uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4,
            uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8,
            uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12,
            uint id13, ref T13 v13
            )
        {
            // Same guard as the other arities, sharing the one EnterCount and MaxEnterCount.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                // Raised before the shield opens, and lowered before it closes in the finally
                // block.
                EnterCount++;
                try
                {
                    // Any exceptions that occur while we're monitoring are to be checked against exceptions that were
                    // thrown as a result of modifications that the user is making. If that is the case, they are 
                    // artificial and should be suppressed. Ok while patching. 
                    RuntimeCommandException.BeginShield();
                    // Thirteen pairs, each value boxed alongside its id for lookup after the
                    // observers run.
                    var pn = new PatchNotification(enter, elementId, fragmentName, instance,
                        new KeyValuePair<uint, object?>(id1, v1),
                        new KeyValuePair<uint, object?>(id2, v2),
                        new KeyValuePair<uint, object?>(id3, v3),
                        new KeyValuePair<uint, object?>(id4, v4),
                        new KeyValuePair<uint, object?>(id5, v5),
                        new KeyValuePair<uint, object?>(id6, v6),
                        new KeyValuePair<uint, object?>(id7, v7),
                        new KeyValuePair<uint, object?>(id8, v8),
                        new KeyValuePair<uint, object?>(id9, v9),
                        new KeyValuePair<uint, object?>(id10, v10),
                        new KeyValuePair<uint, object?>(id11, v11),
                        new KeyValuePair<uint, object?>(id12, v12),
                        new KeyValuePair<uint, object?>(id13, v13)
                    );
                        if (enter)
                        {
                            // Observers see the values as they were on entry and can overwrite
                            // entries in pn.Values.
                            subject.OnNext(pn);
                            // Copy-back only happens when some observer marked the notification as
                            // modified.
                            if (pn.WasModified)
                            {
                                if (pn.Values.TryGetValue(id1, out var o1) && (o1 == null || o1 is T1))
                                    v1 = (T1?)o1;
                                if (pn.Values.TryGetValue(id2, out var o2) && (o2 == null || o2 is T2))
                                    v2 = (T2?)o2;
                                if (pn.Values.TryGetValue(id3, out var o3) && (o3 == null || o3 is T3))
                                    v3 = (T3?)o3;
                                if (pn.Values.TryGetValue(id4, out var o4) && (o4 == null || o4 is T4))
                                    v4 = (T4?)o4;
                                if (pn.Values.TryGetValue(id5, out var o5) && (o5 == null || o5 is T5))
                                    v5 = (T5?)o5;
                                if (pn.Values.TryGetValue(id6, out var o6) && (o6 == null || o6 is T6))
                                    v6 = (T6?)o6;
                                if (pn.Values.TryGetValue(id7, out var o7) && (o7 == null || o7 is T7))
                                    v7 = (T7?)o7;
                                if (pn.Values.TryGetValue(id8, out var o8) && (o8 == null || o8 is T8))
                                    v8 = (T8?)o8;
                                if (pn.Values.TryGetValue(id9, out var o9) && (o9 == null || o9 is T9))
                                    v9 = (T9?)o9;
                                if (pn.Values.TryGetValue(id10, out var o10) && (o10 == null || o10 is T10))
                                    v10 = (T10?)o10;
                                if (pn.Values.TryGetValue(id11, out var o11) && (o11 == null || o11 is T11))
                                    v11 = (T11?)o11;
                                if (pn.Values.TryGetValue(id12, out var o12) && (o12 == null || o12 is T12))
                                    v12 = (T12?)o12;
                                // Example: with T13 as object, any stored value passes the type
                                // test, so whatever the observer left under id13 becomes v13.
                                if (pn.Values.TryGetValue(id13, out var o13) && (o13 == null || o13 is T13))
                                    v13 = (T13?)o13;
                            }
                        }

                    // Sent even when no observer changed anything, so a final notification arrives
                    // for every call that passes the guard and reaches this point without an
                    // exception.
                    subject.OnNext(pn.ToFinal());
                }
                catch (Exception e)
                {
                    ((AppHost)VLSession.Instance).DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores EnterCount for later calls, including ones from observers of other
                    // elements.
                    EnterCount--;
                    // Closes the shield, matching the BeginShield call for this invocation.
                    RuntimeCommandException.EndShield();
                }
            }
        }
    }
}
