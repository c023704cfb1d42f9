/*
 * Routes runtime trace events from running patches to observers in the editor. The static side
 * keeps one reference-counted tracer per patch id in a copy-on-write map (GetOrAdd, TryGet).
 * ListenTo turns an editor element into a stream from the tracer of the right patch, filtered by
 * element id, fragment name and enter/exit direction. Each tracer hands out one Subject per
 * element id (Observe), and the Trace overloads called from traced code push an enter notification
 * and then a final one into it, letting enter listeners replace values passed by ref. A
 * thread-static EnterCount limits nesting, and StartNoTracing uses it to switch tracing off on the
 * current thread.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using VL.Core;
using VL.Lang.Symbols;
using static VL.Lang.Symbols.SymbolRendering;
using VL.Model;

namespace VL.Lang.Platforms
{
    public partial class PatchTracer : IDisposable
    {
        /// <summary>
        /// Raised by TraceInstance with the tracer's patch id, the instance's context path and the
        /// instance itself.
        /// </summary>
        public static event Action<uint, NodePath, IVLObject> InstanceGotPushed;

        /// <summary>
        /// Counts GetOrAdd calls not yet matched by Dispose. TryGet treats a tracer whose count is
        /// zero or below as absent, while Release itself leaves the tracer in the map.
        /// </summary>
        int RefCount;

        /// <summary>
        /// Nesting depth of Trace calls on the current thread. Each thread has its own copy, which
        /// starts at zero.
        /// </summary>
        [ThreadStatic]
        static int EnterCount;
        /// <summary>
        /// Trace proceeds only while EnterCount is below this value. An outer Trace raises the
        /// depth to 1, and a Trace started by one of its listeners raises it to 2. Any Trace inside
        /// that sees 2 and returns without notifying. StartNoTracing sets the depth straight to
        /// this value.
        /// </summary>
        const int MaxEnterCount = 2;

        /// <summary>
        /// Copy-on-write: a missing id is added to a copy of the current map, and the copy then
        /// replaces FTracers, so code still reading the old snapshot is unaffected. The count is
        /// raised on every call, including for an existing tracer, so each call needs one matching
        /// Dispose. ListenTo does this through Observable.Using, which releases the tracer when the
        /// subscription ends.
        /// </summary>
        public static PatchTracer GetOrAdd(uint patchId)
        {
            var tracers = FTracers;
            if (!tracers.TryGetValue(patchId, out var tracer))
            {
                tracers = new Dictionary<uint, PatchTracer>(tracers);
                tracers.Add(patchId, tracer = new PatchTracer(patchId));
                FTracers = tracers;
            }

            tracer.AddRef();
            return tracer;
        }

        /// <summary>
        /// Returns false for an unknown id and also for a known tracer whose holders have all
        /// disposed it.
        /// </summary>
        public static bool TryGet(uint patchId, out PatchTracer tracer)
        {
            return FTracers.TryGetValue(patchId, out tracer) && tracer.RefCount > 0;
        }

        /// <summary>
        /// Builds a cold stream. Inside Observable.Using, the tracer is fetched, and its count
        /// raised, only on subscription and released on unsubscription. Control points and pins are
        /// redirected to the patch or node where their values are actually traced, and anything
        /// that cannot be resolved yields Observable.Never.
        /// </summary>
        public static IObservable<PatchNotification> ListenTo(IElement element, string fragmentName, ElementPart elementPart)
        {
            // A non-Element or an element without a patch leaves patch null, and patchId is then
            // null as well.
            var patch = (element as Element)?.SelfOrDefinitionOrDocumentPatch;
            // Nullable. The (uint) casts on it below run only inside the Using factories, so they
            // are evaluated at subscription time rather than here.
            var patchId = patch?.Identity;

            // Control points are resolved either to the patch inside their node or to whatever
            // feeds them.
            if (element is ControlPoint cp)
            {
                // Border control points sit on the edge of a node's region, so which side is being
                // asked about decides where to listen.
                if (cp.IsBorderControlPoint)
                {
                    // A top point's outgoing side and a bottom point's incoming side face the
                    // inside of the region. Those cases are traced under the id of the node's
                    // inner patch.
                    if (
                            (cp.Alignment == Alignment.Top && elementPart == ElementPart.OutgoingPart) ||
                            (cp.Alignment == Alignment.Bottom && elementPart == ElementPart.IncomingPart)
                        )
                    {
                        // SinglePatch is preferred. If the node has none, DefaultPatch is used for
                        // both roles, and the fragment filter below is then not applied.
                        var masterOrIndyPatch = cp.ParentNode?.SinglePatch;
                        var activePatch = cp.ParentNode?.DefaultPatch;
                        masterOrIndyPatch ??= activePatch;
                        if (masterOrIndyPatch != null)
                        {
                            // The tracer comes from the element's own patch, but it observes the
                            // id of the node's inner patch.
                            var result = Observable.Using(() => GetOrAdd((uint)patchId), tracer => tracer.Observe((uint)masterOrIndyPatch.Identity));
                            // When the observed patch differs from the active one and the caller
                            // gave no fragment, only notifications carrying the active patch's
                            // name pass. An explicit fragmentName always wins.
                            if (fragmentName == null && masterOrIndyPatch != activePatch)
                                fragmentName =  activePatch?.Name;
                            if (fragmentName != null)
                                result = result.Where(n => n.FragmentName == fragmentName);
                            return result;
                        }
                    }
                    else
                    {
                        // The outer side of a border point reads the node's own stream. Top points
                        // keep enter notifications and bottom points keep exit ones.
                        return ListenTo(cp.Parent, fragmentName, elementPart)
                            .Where(n => n.Enter == (cp.Alignment == Alignment.Top));
                    }
                }

                // A plain control point shows the value of the source of its first incoming link.
                // Any further links are not considered.
                if (cp.IncomingLinks.Any())
                    return ListenTo(cp.IncomingLinks.First().Source, fragmentName, elementPart);

                // An unlinked, non-border control point has nothing to trace and never emits.
                return Observable.Never<PatchNotification>();
            }

            // Pins read their node's notifications. Input pins keep those with Enter set and
            // output pins keep those without it.
            if (element is Pin pin)
            {
                // Switch from master to child patch
                var parentPatch = pin.Parent;
                // For a pin placed inside a patch whose topology is Sub, listening moves to the
                // master patch, filtered to the sub patch's name. This replaces any fragmentName
                // the caller passed.
                if (pin.IsPinInPatch)
                {
                    var patch2 = pin.ParentPatch;
                    if (patch2.PatchTopo == PatchTopology.Sub)
                    {
                        parentPatch = pin.SelfOrMasterPatch;
                        fragmentName = patch2.Name;
                    }
                }

                return ListenTo(parentPatch, fragmentName, elementPart).Where(n => n.Enter == pin.IsInput);
            }

            // A pad is observed under its own id in its patch.
            if (element is Pad pad)
            {
                var padId = pad.Identity;
                IObservable<PatchNotification> result = Observable.Using(() => GetOrAdd((uint)patchId), tracer => tracer.Observe((uint)padId));

                // With a slot, final notifications of the whole parent patch that carry the slot's
                // value are rewritten as final notifications holding that value under the pad's
                // id. They are then merged in, so pad listeners also see values traced for the
                // slot.
                if (pad.Slot != null)
                {
                    var slotId = pad.Slot.Identity;
                    result = Observable.Merge(result,
                        ListenTo(pad.ParentPatch, null, elementPart)
                          .Where(n => n.IsFinal && n.Values.ContainsKey((uint)slotId))
                          .Select(n => new PatchNotification(n.Enter, n.ElementId, n.FragmentName, n.Instance, new[] { new KeyValuePair<uint, object>((uint)padId, n.Values[(uint)slotId]) }).ToFinal()));
                }

                return result;
            }

            // Assume documentation for now - might also be group - anything else?
            if (patch != null)
            {
                // Any other element with a patch is observed under its own id, optionally filtered
                // by fragment name.
                var elementId = element.Identity;
                var result = Observable.Using(() => GetOrAdd((uint)patchId), tracer => tracer.Observe(elementId));
                if (fragmentName != null)
                    result = result.Where(n => n.FragmentName == fragmentName);
                return result;
            }

            // Elements without a patch cannot be traced.
            return Observable.Never<PatchNotification>();
        }

        /// <summary>
        /// One subject per element id, shared by every Observe call for that id. Trace reads it
        /// without locking to find the subject to notify.
        /// </summary>
        ConcurrentDictionary<uint, Subject<PatchNotification>> FSubjects = new ConcurrentDictionary<uint, Subject<PatchNotification>>();

        public PatchTracer(uint patchId)
        {
            PatchId = patchId;
        }

        public uint PatchId { get; }

        /// <summary>
        /// True when at least one subject has a subscriber. The Count check returns false early for
        /// an empty map.
        /// </summary>
        public bool HasObservers
        {
            get
            {
                if (FSubjects.Count() > 0)
                    return FSubjects.Values.Any(s => s.HasObservers);
                return false;
            }
        }

        /// <summary>
        /// Sets this thread's depth to MaxEnterCount, so every Trace on this thread returns at its
        /// first check. Disposing restores the previous depth, which keeps nested scopes working in
        /// last-in-first-out order. Because the field is thread-static, the disposable must be
        /// disposed on the same thread.
        /// </summary>
        public static IDisposable StartNoTracing()
        {
            var prevEnterCount = EnterCount;
            EnterCount = MaxEnterCount;
            return Disposable.Create(() => EnterCount = prevEnterCount);
        }

        /// <summary>
        /// Returns the existing subject for a known id. Otherwise it adds a new one to a copy of
        /// the map and publishes the copy. Subjects are hot, so notifications sent before a
        /// subscriber arrives are not replayed.
        /// </summary>
        public IObservable<PatchNotification> Observe(uint elementId)
        {
            var subjects = FSubjects;
            if (!subjects.TryGetValue(elementId, out var subject))
            {
                subjects = new ConcurrentDictionary<uint, Subject<PatchNotification>>(subjects);
                subjects.TryAdd(elementId, subject = new Subject<PatchNotification>());
                FSubjects = subjects;
            }
            return subject;
        }

        /// <summary>
        /// Atomic, so GetOrAdd on several threads can share one tracer without lost counts.
        /// </summary>
        void AddRef()
        {
            Interlocked.Increment(ref RefCount);
        }

        /// <summary>
        /// Returns the count after the decrement. Dispose ignores it.
        /// </summary>
        int Release()
        {
            return Interlocked.Decrement(ref RefCount);
        }

        /// <summary>
        /// Reads instance.Context.Path, so instance and its Context must be non-null. Handlers
        /// receive this tracer's patch id.
        /// </summary>
        public void TraceInstance(IVLObject instance)
        {
            InstanceGotPushed?.Invoke(this.PatchId, instance.Context.Path, instance);
        }

        /// <summary>
        /// The guard comes first, so an unobserved element, a missing subject or the depth limit
        /// costs no allocation. On enter, listeners get the notification and then its final form.
        /// On exit, they get only the final form.
        /// </summary>
        public void Trace(bool enter, uint elementId, string fragmentName, IVLObject instance)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;

                // Errors in PatchNotification listeners must never
                // affect the user code being traced
                try
                {
                    // Paired with EndShield in the finally block, so the shield is lifted even
                    // when a listener throws.
                    RuntimeCommandException.BeginShield();
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, Array.Empty<KeyValuePair<uint, object>>());
                    if (enter)
                    {
                        subject.OnNext(n);
                    }
                    // Sent after enter listeners have seen the notification, so final-only
                    // subscribers, such as the pad slot mapping in ListenTo, see the state after
                    // any changes.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so the traced code carries on. The
                    // final notification is skipped if the throw came before it.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Undone in finally so the depth matches the increment above even after an
                    // exception.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }

        /// <summary>
        /// Only gives back one reference taken by GetOrAdd. Subjects and their subscribers are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

#pragma warning disable 1591
        /// <summary>
        /// Same flow as the value-less Trace, with one traced value boxed under id1. After enter
        /// listeners run, a modified notification may carry a replacement value. It is written back
        /// to v1 only if it is null or of type T1, so a value of any other type leaves v1
        /// unchanged. On exit, listeners can only read the value.
        /// </summary>
        public void Trace<T1>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // WasModified is checked first, so unchanged notifications never touch v1.
                        if (n.WasModified && n.Values.TryGetValue(id1, out var o) &&
                            (o is null || o is T1)) v1 = (T1)o;
                    }
                    // The final notification is built from n after listeners may have changed it.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    // Same handling as in the value-less overload: logged and swallowed so the
                    // traced code is unaffected.
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Two traced values, packed in argument order. Each written back value is checked on its
        /// own. For example, if a listener sets id1 to a T1 and id2 to a value of another type,
        /// only v1 changes.
        /// </summary>
        public void Trace<T1, T2>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // One WasModified check guards every write-back, so a listener that
                        // changes nothing costs no dictionary lookups.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                        }
                    }
                    // Sent on both enter and exit. On exit, these are the only notifications, and
                    // the ref values cannot change.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Three traced values. Same pattern: pack, notify on enter, write back each value that
        /// passes its type check, then send the final notification.
        /// </summary>
        public void Trace<T1, T2, T3>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // Each id is looked up separately, so an id missing from the modified
                        // values leaves its variable as it was.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                            if (n.Values.TryGetValue(id3, out var o2) &&
                                (o2 is null || o2 is T3)) v3 = (T3)o2;
                        }
                    }
                    // Final notification, after any write-backs.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Four traced values, handled exactly as in the smaller overloads.
        /// </summary>
        public void Trace<T1, T2, T3, T4>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // Write-backs run in argument order, and each stands alone. A mismatch on
                        // id2 does not stop id3 or id4 from being applied.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                            if (n.Values.TryGetValue(id3, out var o2) &&
                                (o2 is null || o2 is T3)) v3 = (T3)o2;
                            if (n.Values.TryGetValue(id4, out var o3) &&
                                (o3 is null || o3 is T4)) v4 = (T4)o3;
                        }
                    }
                    // Final notification, sent even when no listener changed anything.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Five traced values, the same pattern again.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // Each value needs both a present key and a matching type, or null, before
                        // it is copied back.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                            if (n.Values.TryGetValue(id3, out var o2) &&
                                (o2 is null || o2 is T3)) v3 = (T3)o2;
                            if (n.Values.TryGetValue(id4, out var o3) &&
                                (o3 is null || o3 is T4)) v4 = (T4)o3;
                            if (n.Values.TryGetValue(id5, out var o4) &&
                                (o4 is null || o4 is T5)) v5 = (T5)o4;
                        }
                    }
                    // Final notification, after the write-backs.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Six traced values. Packing and write-back follow the same order as the ids are given.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // Only values that listeners actually replaced, and that pass the type
                        // check, reach the caller's variables.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                            if (n.Values.TryGetValue(id3, out var o2) &&
                                (o2 is null || o2 is T3)) v3 = (T3)o2;
                            if (n.Values.TryGetValue(id4, out var o3) &&
                                (o3 is null || o3 is T4)) v4 = (T4)o3;
                            if (n.Values.TryGetValue(id5, out var o4) &&
                                (o4 is null || o4 is T5)) v5 = (T5)o4;
                            if (n.Values.TryGetValue(id6, out var o5) &&
                                (o5 is null || o5 is T6)) v6 = (T6)o5;
                        }
                    }
                    // Final notification after the write-backs, as in every overload.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
        /// <summary>
        /// Seven traced values, the largest overload. The guard, depth counting and shielding match
        /// the others.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7)
        {
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers && EnterCount < MaxEnterCount)
            {
                EnterCount++;
                try
                {
                    RuntimeCommandException.BeginShield();
                    var values = new[] { new KeyValuePair<uint, object>(id1, v1), new KeyValuePair<uint, object>(id2, v2), new KeyValuePair<uint, object>(id3, v3), new KeyValuePair<uint, object>(id4, v4), new KeyValuePair<uint, object>(id5, v5), new KeyValuePair<uint, object>(id6, v6), new KeyValuePair<uint, object>(id7, v7) };
                    var n = new PatchNotification(enter, elementId, fragmentName, instance, values);
                    if (enter)
                    {
                        subject.OnNext(n);

                        // Checked once for all seven values. Each write-back still needs its own
                        // key and type check.
                        if (n.WasModified)
                        {
                            if (n.Values.TryGetValue(id1, out var o) &&
                                (o is null || o is T1)) v1 = (T1)o;
                            if (n.Values.TryGetValue(id2, out var o1) &&
                                (o1 is null || o1 is T2)) v2 = (T2)o1;
                            if (n.Values.TryGetValue(id3, out var o2) &&
                                (o2 is null || o2 is T3)) v3 = (T3)o2;
                            if (n.Values.TryGetValue(id4, out var o3) &&
                                (o3 is null || o3 is T4)) v4 = (T4)o3;
                            if (n.Values.TryGetValue(id5, out var o4) &&
                                (o4 is null || o4 is T5)) v5 = (T5)o4;
                            if (n.Values.TryGetValue(id6, out var o5) &&
                                (o5 is null || o5 is T6)) v6 = (T6)o5;
                            if (n.Values.TryGetValue(id7, out var o6) &&
                                (o6 is null || o6 is T7)) v7 = (T7)o6;
                        }
                    }
                    // Final notification, sent for both enter and exit.
                    subject.OnNext(n.ToFinal());
                }
                // We try to catch any error which happens. But a StackOverFlow can't be caught!
                // Hence we employ EnterCount to prevent deep recursion over ListenTo
                catch (Exception e)
                {
                    VLSession.Instance.DefaultLogger.LogWarning(e, "Trace call crashed. Ok while patching. Not ok if it persists.");
                }
                finally
                {
                    // Restores the depth and lifts the shield even after an exception, as in every
                    // overload.
                    EnterCount--;
                    RuntimeCommandException.EndShield();
                }
            }
        }
    }
#pragma warning restore 1591
}
