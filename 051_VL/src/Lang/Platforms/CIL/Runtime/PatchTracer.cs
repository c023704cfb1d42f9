/*
 * Lets the editor watch values that running patch code reports, and overwrite them on entry,
 * through ref-counted PatchTracer instances kept per patch id in a static map. ListenTo resolves a
 * model element to the tracer and element id that carry its values, recursing through control
 * points, links, pins and pads. Observable.Using takes a reference via GetOrAdd on subscribe and
 * returns it via Dispose on unsubscribe. When an element's subject has observers, each Trace
 * overload publishes an entering notification, copies accepted replacements back into the caller's
 * ref variables, then publishes a final one. Both maps grow by swapping in copies, and threads
 * that set IsUIThread are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang.Symbols;
using VL.Lang.Symbols.SymbolRendering;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Runtime
{
    /// <summary>
    /// Holds one subject per traced element id of a single patch. RefCount counts the references
    /// taken through GetOrAdd, and Get hides the tracer again once that count is back to zero.
    /// </summary>
    public class PatchTracer : IDisposable
    {
        /// <summary>
        /// Marked ThreadStatic, so each thread has its own flag, and every Trace call made on a
        /// thread that set it to true returns at once. The initializer runs only for the first
        /// thread, but false is the default on every other thread anyway.
        /// </summary>
        [ThreadStatic]
        public static bool IsUIThread = false;

        /// <summary>
        /// Entries are added only by GetOrAdd, and nothing in this class removes them. A tracer
        /// whose count fell back to zero stays here, and the next GetOrAdd for the same id revives
        /// it with its existing subjects.
        /// </summary>
        static Dictionary<uint, PatchTracer> FTracers = new Dictionary<uint, PatchTracer>();
        /// <summary>
        /// Raised from Trace calls made off the UI thread whose instance has a Context. It carries
        /// this tracer's PatchId and the context's Path, not the element id, and fires whether or
        /// not anyone observes the traced element.
        /// </summary>
        public static event Action<uint, NodePath> InstanceGotPushed;

        /// <summary>
        /// Returns the tracer for patchId, creating it on first request, and always adds one
        /// reference. Each call must be paired with one Dispose; ListenTo gets that pairing from
        /// Observable.Using when a subscription ends.
        /// </summary>
        public static PatchTracer GetOrAdd(uint patchId)
        {
            // Reads the current map into a local, so the lookup and the copy below both work on
            // the same snapshot.
            var map = FTracers;
            if (!map.TryGetValue(patchId, out var tracer))
            {
                // Rather than adding to the shared dictionary, copies it, adds to the copy and
                // then publishes the copy. Readers that already hold the previous map keep looking
                // at a dictionary that no longer changes.
                map = new Dictionary<uint, PatchTracer>(map);
                map.Add(patchId, tracer = new PatchTracer(patchId));
                FTracers = map;
            }

            // Increment ref count
            tracer.AddRef();

            return tracer;
        }

        /// <summary>
        /// Looks up a tracer without taking a reference. Returns null when the id was never added,
        /// and also when the tracer exists with a count of zero. Example: one GetOrAdd then one
        /// Dispose moves the count 1 then 0, after which Get returns null although the entry is
        /// still in FTracers.
        /// </summary>
        public static PatchTracer Get(uint patchId)
        {
            if (FTracers.TryGetValue(patchId, out var tracer))
            {
                if (tracer.RefCount > 0)
                    return tracer;
            }
            return null;
        }

        /// <summary>
        /// Builds the notification stream for one model element by choosing which tracer and which
        /// element id carry its values, then filtering by fragment name where one applies. Elements
        /// that match no rule get Observable.Never, a stream that never emits or completes.
        /// elementPart only matters for border control points and is passed along unchanged in
        /// every recursive call.
        /// </summary>
        public static IObservable<PatchNotification> ListenTo(Model.IElement element, string fragmentName, ElementPart elementPart)
        {
            // A control point either reads its value from the trace of the patch it borders or
            // forwards to whatever feeds it.
            if (element is ControlPoint cp)
            {
                // Only the top-outgoing and bottom-incoming combinations are answered directly.
                // Every other border case, including top with incoming and bottom with outgoing,
                // recurses into the owner further down.
                if (cp.IsBorderControlPoint)
                {
                    // Only listen if upper or lower control point. Values on left and right control points are to be found in the respective master patches.
                    if (cp.Alignment == Alignment.Top && elementPart == ElementPart.OutgoingPart
                        || cp.Alignment == Alignment.Bottom && elementPart == ElementPart.IncomingPart)
                    {
                        // Find out if there's an indy patch
                        var masterOrIndyPatch = cp.ParentNode?.SinglePatch;
                        // The single patch wins when the node has one, and the default patch
                        // serves otherwise. If both are null, control falls through to the
                        // incoming-link check below.
                        var defaultPatch = cp.ParentNode?.DefaultPatch;
                        masterOrIndyPatch = masterOrIndyPatch ?? defaultPatch;
                        if (masterOrIndyPatch != null)
                        {
                            // If the single patch is not the default patch -> split patch (sub patch)
                            if (fragmentName == null && masterOrIndyPatch != defaultPatch)
                                fragmentName = defaultPatch.Name;

                            // The tracer comes from the patch that defines the control point. The
                            // element id observed inside it is the identity of the chosen master
                            // or indy patch, so the point shows what was traced under that patch's
                            // id.
                            var selfOrDefinitionPatch = cp.SelfOrDefinitionOrDocumentPatch;
                            // Observable.Using calls GetOrAdd once per subscription and disposes
                            // the tracer when that subscription ends. The tracer's count therefore
                            // follows the number of live subscriptions built this way.
                            var result = Observable.Using(
                                () => GetOrAdd((uint)selfOrDefinitionPatch.Identity),
                                tracer => tracer.Observe((uint)masterOrIndyPatch.Identity));
                            
                            // A null fragment name means no filtering. When the split-patch case
                            // above set it to the default patch's name, only notifications from
                            // that fragment pass.
                            if (fragmentName != null)
                                result = result.Where(n => n.FragmentName == fragmentName);
                            
                            return result;
                        }
                    }
                    else
                    {
                        // Follow left and right control points to their master patches
                        return ListenTo(cp.Parent, fragmentName, elementPart)
                            .Where(n => n.Enter == (cp.Alignment == Alignment.Top));
                    }
                }

                // Reached by control points that are not on the border, and by border points whose
                // node had neither a single nor a default patch. Only the first incoming link's
                // source is followed; a point with no links yields a stream that never emits.
                if (cp.IncomingLinks.Any())
                    return ListenTo(cp.IncomingLinks.First().Source, fragmentName, elementPart);

                return Observable.Never<PatchNotification>();
            }

            // A pin takes its owner's stream and keeps one side of it. Input pins keep
            // notifications whose Enter flag is set, and output pins keep those whose flag is
            // cleared.
            if (element is Pin p)
            {
                // By default the pin listens on the element that owns it.
                var parent = p.Parent;

                // Are we the pin of a split patch?
                if (p.IsPinInPatch)
                {
                    var parentPatch = p.ParentPatch;
                    // For a pin inside a sub patch, the stream comes from the master patch and is
                    // narrowed to the sub patch's name as fragment. That name replaces any
                    // fragment name the caller passed.
                    if (parentPatch.PatchTopo == PatchTopology.Sub)
                    {
                        parent = p.SelfOrMasterPatch;
                        fragmentName = parentPatch.Name;
                    }
                }

                return
                    ListenTo(parent, fragmentName, elementPart)
                    .Where(n => n.Enter == p.IsInput);
            }

            // A pad is observed under its own identity in its defining patch's tracer. Unlike the
            // other branches, no fragment filter is applied to that part of the stream.
            if (element is Pad pad)
            {
                // Both ids are read into locals before subscription, so the Using factory and the
                // observe lambda capture these values rather than the pad.
                var patchId = pad.SelfOrDefinitionOrDocumentPatch.Identity;
                var padId = pad.Identity;

                // The processing node with it's pins inside the split patches
                var result = Observable.Using(
                    () => GetOrAdd((uint)patchId),
                    tracer => tracer.Observe((uint)padId));

                // A slotted pad also picks up values from its parent patch's stream. Final
                // notifications carrying the slot's id are repackaged under the pad's id. Example:
                // a final notification with Values {slotId: 7} turns into a final one with Values
                // {padId: 7}, keeping its Enter flag, element id, fragment and instance.
                if (pad.Slot != null)
                {
                    var slotId = pad.Slot.Identity;

                    // And the pad needed to unslot it in the master patch
                    result = Observable.Merge(result, ListenTo(pad.ParentPatch, fragmentName: null, elementPart)
                    .Where(n => n.IsFinal && n.Values.ContainsKey((uint)slotId)) // After pin has written it's value! Otherwise the unslot value wouldn't be cached and would need to be computed again
                    .Select(n => new PatchNotification(n.Enter, n.ElementId, n.FragmentName, n.Instance, new KeyValuePair<uint, object>((uint)padId, n.Values[(uint)slotId])).ToFinal())
                    );
                }

                return result;
            }

            // Any other Model.Element is observed under its own identity inside the patch that
            // defines it. Other IElement implementations, and elements without such a patch, yield
            // a stream that never emits.
            var definitionPatch = (element as Model.Element)?.SelfOrDefinitionOrDocumentPatch;
            if (definitionPatch != null)
            {
                var patchId = definitionPatch.Identity;
                var elementId = element.Identity;
                // Uses the same per-subscriber reference counting as the other branches: the
                // tracer is acquired on subscribe and released on unsubscribe.
                var result = Observable.Using(
                    () => GetOrAdd((uint)patchId),
                    tracer => tracer.Observe(elementId));

                // Unlike pads, generic elements honour the fragment name passed in, so two
                // fragments of one patch can be told apart.
                if (fragmentName != null)
                    result = result.Where(n => n.FragmentName == fragmentName);

                return result;
            }

            return Observable.Never<PatchNotification>();
        }

        /// <summary>
        /// One subject per traced element id. Observe creates each on first request, later
        /// subscribers to that id share it, and this class neither completes nor removes them. Like
        /// FTracers, the map is replaced by an enlarged copy rather than changed, so a Trace call
        /// that already fetched it keeps a dictionary that no longer changes.
        /// </summary>
        Dictionary<uint, Subject<PatchNotification>> FSubjects = new Dictionary<uint, Subject<PatchNotification>>();

        /// <summary>
        /// The constructor is public, but an instance made here is not placed in the static map;
        /// GetOrAdd is the path that registers a tracer.
        /// </summary>
        public PatchTracer(uint patchId)
        {
            PatchId = patchId;
        }

        public uint PatchId { get; }

        /// <summary>
        /// True when at least one element subject has a subscriber. The Count check only spares the
        /// enumeration when no subject exists, since Any over an empty set is false as well.
        /// </summary>
        public bool HasObservers
        {
            get
            {
                if (FSubjects.Count > 0)
                    return FSubjects.Values.Any(s => s.HasObservers);
                return false;
            }
        }

        /// <summary>
        /// Returns the shared subject for elementId, creating and registering it on first use.
        /// Trace publishes to a subject only while it has subscribers, so an id that is observed
        /// but never traced stays silent.
        /// </summary>
        public IObservable<PatchNotification> Observe(uint elementId)
        {
            var map = FSubjects;
            if (!map.TryGetValue(elementId, out var subject))
            {
                // Same copy-then-publish pattern as in GetOrAdd, so readers of the previous
                // FSubjects snapshot are unaffected by the add.
                map = new Dictionary<uint, Subject<PatchNotification>>(map);
                map.Add(elementId, subject = new Subject<PatchNotification>());
                FSubjects = map;
            }
            return subject;
        }

        /// <summary>
        /// Interlocked keeps the count exact when subscriptions start on different threads at once.
        /// </summary>
        void AddRef()
        {
            Interlocked.Increment(ref RefCount);
        }

        /// <summary>
        /// Returns the decremented count, which Dispose discards.
        /// </summary>
        int Release()
        {
            return Interlocked.Decrement(ref RefCount);
        }

        /// <summary>
        /// Reports that execution entered or left elementId without any values. An entering call
        /// sends the plain notification followed by its final form, while an exiting call sends
        /// only the final form. A subscriber filtering on IsFinal therefore sees exactly one
        /// notification per call. Every overload below repeats these steps, so a change to this
        /// protocol has to be made in each of them.
        /// </summary>
        public void Trace(bool enter, uint elementId, string fragmentName, IVLObject instance)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Fired before the observer check, so instance tracking works even when no element of
            // this patch is watched. A null instance, or one without a Context, skips the event.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // A single lookup on the current FSubjects snapshot. An element that nobody ever
            // called Observe for, or whose subscribers have all left, costs only this lookup and
            // allocates nothing.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // No values are attached, so subscribers learn only the direction, element,
                // fragment and instance of the call.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance);

                // Subject.OnNext runs subscribers synchronously on this thread, so the entering
                // notification is fully handled before the final one goes out.
                if (enter)
                    subject.OnNext(patchNotification);

                // An exception thrown by a subscriber propagates out of this call, so in that case
                // this final notification is not sent.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// Returns one reference taken by GetOrAdd. The tracer stays in the static map with its
        /// subjects intact; only Get starts returning null once the count reaches zero.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

        /// <summary>
        /// The single-value form. v1 goes into the notification under id1, and on entry a
        /// subscriber may replace that entry. The replacement is copied back only when the
        /// notification reports WasModified and the new object is a T1. Example: v1 is int 5 and a
        /// subscriber stores a boxed int 9 and marks the notification modified, so v1 becomes 9.
        /// Had it stored a long 9, the type test would fail and v1 would stay 5.
        /// </summary>
        public void Trace<T1>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The null-conditional invoke means a missing handler, a null instance or a missing
            // Context all pass through this step without throwing.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The check is on this element's own subject; the tracer-wide HasObservers property
            // plays no part in deciding whether to build the notification.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // For value types v1 enters the dictionary as a boxed copy, so the caller's
                // variable changes only through the write-back below.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1)
                    );

                // On exit the value is only reported and never taken back, because this branch
                // holds the only assignment to v1.
                if (enter)
                {
                    subject.OnNext(patchNotification);

                    // `is T1` rejects null, so a subscriber cannot set v1 to null this way, even
                    // when T1 is a reference type. A missing id1 entry also leaves v1 unchanged.
                    if (patchNotification.WasModified)
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                }

                // Sent after any write-back, on entry and exit alike. ListenTo's pad branch
                // filters on IsFinal, so slot values are forwarded from this notification, not
                // from the entering one.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The two-value form; each pair is taken back on its own, so one can be accepted while the
        /// other is rejected. Example: v1 = 1.5f and v2 = "a". A subscriber sets Values[id1] to 2f
        /// and Values[id2] to 3 and flags the change. The caller ends with v1 = 2f and v2 still
        /// "a", because a boxed int is not a string.
        /// </summary>
        public void Trace<T1, T2>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Handlers of InstanceGotPushed run synchronously here, before any element subscriber
            // sees this call.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Only this element's subscribers matter: other elements of the same patch being
            // watched does not make this call build a notification.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Both values are boxed into object here, which allocates for value types. This is
                // why the step comes after the observer check.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2)
                    );

                if (enter)
                {
                    // Whatever subscribers leave in Values when OnNext returns is what the
                    // write-back below reads.
                    subject.OnNext(patchNotification);

                    // When WasModified is false, both variables keep the caller's values, even if
                    // entries in Values differ from them.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        // Checked independently of v1, so a rejected first value does not stop the
                        // second from being taken.
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                    }
                }

                // On exit calls this is the only notification, and it carries the values as they
                // were passed in.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The three-value form. Each of v1 to v3 is checked on its own after an entering
        /// notification is flagged modified. Example: with ids 10, 11 and 12, a subscriber that
        /// only sets Values[11] to a T2 changes v2 alone; v1 and v3 are found unchanged in Values
        /// and reassigned to the same values.
        /// </summary>
        public void Trace<T1, T2, T3>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // A null instance is still traced below; only the instance event is skipped.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // A subject that Observe adds after this read is published to from the next call on.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The three pairs are added in parameter order under the caller's ids. The same
                // ids are used again to find the entries during write-back.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3)
                    );

                if (enter)
                {
                    // Only entering calls reach this publish, so only they can change v1 to v3.
                    subject.OnNext(patchNotification);

                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                    }
                }

                // Built through ToFinal after the write-back step has run, so the caller's
                // variables are already updated when subscribers see it.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The four-value form. Example: T3 is string and T4 is a class C. A subscriber stores null
        /// under id3 and an instance of a subclass of C under id4, then flags the change. v3 stays
        /// as it was, because null never passes a type test, while v4 takes the subclass instance,
        /// because `is T4` accepts derived types.
        /// </summary>
        public void Trace<T1, T2, T3, T4>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event carries no element id, so its handlers cannot tell which of the patch's
            // elements was traced.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // A subject whose subscribers have all been disposed, for example after every ListenTo
            // subscription for this element ended, makes the call stop here with nothing boxed.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4)
                    );

                // Exit calls skip straight to the final notification below.
                if (enter)
                {
                    subject.OnNext(patchNotification);

                    // Up to four type tests follow, each on its own id. A key missing from Values
                    // leaves its variable alone.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        // There is no combined success or rollback, so after a modified
                        // notification some variables may have changed and others not.
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                    }
                }

                // Exactly one final notification is sent per call that passed the observer check,
                // whatever happened in the write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The five-value form, with the same two-step publish. Example: enter is true, five pairs
        /// are traced, and one subscriber replaces Values[id5] with a T5 and flags the
        /// notification. The caller's v5 holds the new value when Trace returns, and the other four
        /// are reassigned from their unchanged entries.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Passes the context's Path rather than the instance, so handlers get no direct access
            // to the traced object.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The && short-circuits, so HasObservers is read only when the element already has a
            // subject.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Five pairs are boxed per call that reaches this point, so watching this element
                // adds that allocation to every traced call.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5)
                    );

                if (enter)
                {
                    // Subscribers added while this call runs only see notifications published
                    // after they subscribed.
                    subject.OnNext(patchNotification);

                    // Skipping the block when nothing is flagged spares five dictionary lookups
                    // per call.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        // Five lookups and type tests run in id order. Nothing in this method
                        // depends on that order, because each assignment touches only its own
                        // variable.
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                    }
                }

                // ToFinal is applied to the notification built above, after any write-back has
                // already happened.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The six-value form. Example: a subscriber flags the notification as modified but
        /// replaces nothing. All six lookups then find the original boxed values, the type tests
        /// pass for the non-null ones, and each of those variables is reassigned a value equal to
        /// what it held.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // This runs for every traced instance with a Context, even when no subscriber watches
            // any element of the patch.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Without this gate, six values would be boxed on every call, even when no editor view
            // is listening.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5),
                    new KeyValuePair<uint, object>(id6, v6)
                    );

                // Exit notifications are sent only in their final form, so a stream filtered on
                // entering notifications sees nothing for exits.
                if (enter)
                {
                    subject.OnNext(patchNotification);

                    // The flag is read once, after every subscriber has returned from OnNext.
                    if (patchNotification.WasModified)
                    {
                        // A boxed value is accepted only if it is exactly T1 when T1 is a value
                        // type. A boxed int, for example, does not pass `is long`.
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        // The sixth test works like the first. A null stored under id6 leaves v6
                        // as it was, whatever T6 is.
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                    }
                }

                // A subscriber that throws during the entering publish keeps this line from
                // running.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The seven-value form. Example: an exit call with seven pairs boxes seven values,
        /// publishes one final notification and never touches v1 to v7, whatever subscribers do
        /// with Values.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Handlers of the event run before the element's own subscribers and may slow down
            // every traced call of the patch.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The lookup uses the elementId argument as given; the id must be the one a subscriber
            // passed to Observe for this tracer.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Seven key/value pairs are placed in the notification in parameter order.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5),
                    new KeyValuePair<uint, object>(id6, v6),
                    new KeyValuePair<uint, object>(id7, v7)
                    );

                if (enter)
                {
                    // Delivered synchronously to each current subscriber of this element before
                    // any write-back happens.
                    subject.OnNext(patchNotification);

                    // None of the seven variables is touched unless the notification reports it
                    // was modified.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        // The last of seven tests. Since each variable is tested on its own, the
                        // write-back can accept any subset of the seven.
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                    }
                }

                // The final notification is sent last, after the write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The eight-value form. Example: if this element has no subscribers, the call boxes
        /// nothing and sends nothing; the only work beyond the UI-thread check is the instance
        /// event and one dictionary lookup.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Fired on every call with a context instance, so it may run many times per patch
            // execution.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // HasObservers on the subject turns false once the last subscriber disposes, and
            // tracing goes quiet again without any other signal.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Each of the eight values is converted to object here; reference types are stored
                // as the same reference, and value types as a boxed copy.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5),
                    new KeyValuePair<uint, object>(id6, v6),
                    new KeyValuePair<uint, object>(id7, v7),
                    new KeyValuePair<uint, object>(id8, v8)
                    );

                if (enter)
                {
                    // Only entering notifications are published before the write-back, so only
                    // they let subscribers change values.
                    subject.OnNext(patchNotification);

                    // Guarding the block with WasModified means eight lookups are skipped on every
                    // unmodified call.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        // A T8 that matches replaces v8; a value of any other type is dropped
                        // without notice.
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                    }
                }

                // Sent for entering and exiting calls alike, so a listener filtering on IsFinal
                // sees every call exactly once.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The nine-value form. Example: a subscriber replaces entries 2, 5 and 8, giving 2 and 5
        /// values of their exact types and 8 a value of a different type, then flags the change. v2
        /// and v5 are updated, v8 keeps the caller's value, and the other six are reassigned from
        /// their unchanged entries.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Invoked with this tracer's PatchId, which is the id GetOrAdd registered it under.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // A single TryGetValue on the subject map decides whether any of the nine values is
            // boxed.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // All nine pairs are stored under their caller-given ids for subscribers to read
                // and, on entry, to replace.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5),
                    new KeyValuePair<uint, object>(id6, v6),
                    new KeyValuePair<uint, object>(id7, v7),
                    new KeyValuePair<uint, object>(id8, v8),
                    new KeyValuePair<uint, object>(id9, v9)
                    );

                if (enter)
                {
                    // Subscribers run synchronously here, so the values they leave in place decide
                    // what the caller continues with.
                    subject.OnNext(patchNotification);

                    // The write-back runs only when the notification reports that a subscriber
                    // changed it.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        // The ninth test, like the others, succeeds only for a non-null object of
                        // type T9 or a type derived from it.
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                    }
                }

                // Sent after the write-back step, even when WasModified was false.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The ten-value form. Example: T3 is long and a subscriber stores a boxed int 4 under id3.
        /// `is long` fails on a boxed int, so v3 keeps its value. Replacements must be boxed as the
        /// exact value type to be taken.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event is raised before the observer check on purpose, so instance tracking does
            // not depend on subscriptions.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The lookup runs against whatever FSubjects snapshot is current on this thread at the
            // time of the call.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Ten values are boxed into the notification only when the subject check above
                // passed.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
                    new KeyValuePair<uint, object>(id1, v1),
                    new KeyValuePair<uint, object>(id2, v2),
                    new KeyValuePair<uint, object>(id3, v3),
                    new KeyValuePair<uint, object>(id4, v4),
                    new KeyValuePair<uint, object>(id5, v5),
                    new KeyValuePair<uint, object>(id6, v6),
                    new KeyValuePair<uint, object>(id7, v7),
                    new KeyValuePair<uint, object>(id8, v8),
                    new KeyValuePair<uint, object>(id9, v9),
                    new KeyValuePair<uint, object>(id10, v10)
                    );

                if (enter)
                {
                    // The entering notification goes out before any value is copied back, so
                    // subscribers see what the caller passed in.
                    subject.OnNext(patchNotification);

                    // With WasModified false, the ten variables keep their values and no lookup is
                    // made.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        // The tenth test ends the write-back; only the variables whose tests
                        // passed have been assigned.
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                    }
                }

                // The final notification is the same for entering and exiting calls, apart from
                // the direction flag passed to the constructor.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Both the instance and its Context are checked for null before Path is read.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Without a subscriber on elementId, none of the eleven values is boxed.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification carries all eleven pairs under the ids the caller supplied.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id11, v11)
                    );

                if (enter)
                {
                    // Published once per entering call; exit calls never reach this line.
                    subject.OnNext(patchNotification);

                    // The eleven lookups below run only when subscribers changed something.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        // The eleventh test has the same null and type rules as the others: no
                        // match, no assignment.
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                    }
                }

                // After the write-back, the final notification closes this call for every
                // subscriber.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twelve-value form. Example: T12 is object. Any non-null replacement under id12
        /// passes `is object`, so v12 can become a value of any type; only null is still refused.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Path is read from the context, not from the instance itself.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The observer check keeps the cost of twelve boxings off calls that nobody watches.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twelve pairs are gathered in parameter order before anything is published.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id12, v12)
                    );

                if (enter)
                {
                    // Because subscribers run here, a slow subscriber delays the traced code on
                    // this thread.
                    subject.OnNext(patchNotification);

                    // Without the modified flag, the twelve entries are never read back.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        // Accepting or rejecting v12 has no effect on the eleven earlier
                        // assignments, which are already done.
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                    }
                }

                // Subscribers receive the final notification only after all twelve write-back
                // tests have run.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The thirteen-value form. Example: enter is true, all thirteen entries are left alone,
        /// and WasModified stays false, so Trace returns with every variable exactly as passed and
        /// two notifications sent.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event is raised outside the observer check, so its handlers see calls for
            // elements no one subscribed to.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // This call traces only elementId; each element of the patch is traced by its own
            // calls.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Each of the thirteen values is stored in the notification as object.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id13, v13)
                    );

                if (enter)
                {
                    // The entering notification is the only chance for subscribers to influence v1
                    // to v13.
                    subject.OnNext(patchNotification);

                    // The flag gates all thirteen checks at once.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        // Last of thirteen independent assignments; a rejected value here leaves
                        // v13 as the caller passed it.
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                    }
                }

                // Sent after the write-back on entry, and as the only notification on exit.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The fourteen-value form. Example: a subscriber stores values under ids that are not
        /// among id1 to id14. No lookup asks for those keys, so they have no effect on any
        /// variable.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event goes out even when elementId has no subject at all.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // When the check fails, Trace returns without publishing anything for this element.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Fourteen pairs, one per ref parameter, make up the notification's values.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id14, v14)
                    );

                if (enter)
                {
                    // Exit calls skip this publish and the write-back that follows it.
                    subject.OnNext(patchNotification);

                    // Even when the notification is flagged, each variable still has to pass its
                    // own lookup and type test.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        // The fourteenth test follows the same rule as the first: a missing key or
                        // a type mismatch leaves v14 unchanged.
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                    }
                }

                // The final notification is published unconditionally once the observer check has
                // passed.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The fifteen-value form. Example: eight of fifteen entries are replaced with matching
        /// types and the rest are untouched. After a flagged notification, those eight variables
        /// take the new values and the other seven are reassigned from their original entries.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The instance event and the element notifications are independent; either can happen
            // without the other.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // No subject means no subscriber ever asked for this element, so nothing is built.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification stores fifteen boxed values under the caller's ids.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id15, v15)
                    );

                if (enter)
                {
                    // Subscribers are called synchronously with the entering notification.
                    subject.OnNext(patchNotification);

                    // The fifteen write-back tests run only if WasModified reports a change.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        // v15 is the last variable that may be reassigned before the final
                        // notification goes out.
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                    }
                }

                // Sent once per observed call, closing the enter and exit sequence.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The sixteen-value form. Example: T16 is a struct S and a subscriber stores a different
        /// boxed S under id16 and flags the change. The new S passes `is S` and is unboxed into
        /// v16, replacing the caller's struct value.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Handlers of the event get the context's Path for each call that carries a context
            // instance.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Returns early when this element is not observed, so nothing below runs.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // All sixteen values go into the notification before any subscriber runs.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id16, v16)
                    );

                if (enter)
                {
                    // A subscriber that throws here aborts the call before the write-back and the
                    // final notification.
                    subject.OnNext(patchNotification);

                    // With the flag unset, none of the sixteen variables is touched.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        // The sixteenth test finishes the write-back; earlier results are not
                        // revisited.
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                    }
                }

                // The final notification is published last, after every variable has its settled
                // value.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The seventeen-value form. Example: id4 and id9 are replaced with matching values, but
        /// WasModified reads false. Neither v4 nor v9 changes, because the whole write-back depends
        /// on that flag.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event fires once per call, not once per value.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Subscribers that arrive later get nothing from calls made before they subscribed.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Seventeen pairs are boxed here, one per ref argument.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id17, v17)
                    );

                if (enter)
                {
                    // The entering notification reaches subscribers with the caller's seventeen
                    // values.
                    subject.OnNext(patchNotification);

                    // Each of the seventeen blocks below runs only when the notification reports a
                    // change.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        // v17 gets the subscriber's value only when that value is a non-null T17.
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                    }
                }

                // Closing notification for this call, published after any write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The eighteen-value form. Example: an exit call never publishes the plain notification,
        /// so any subscriber waiting for Enter set sees nothing from it, and all eighteen values
        /// are reported only in final form.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Raised with the same PatchId for every element traced through this tracer.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Both the subject and at least one subscriber are needed before any work is done.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The eighteen pairs are added in order under the caller-supplied ids.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id18, v18)
                    );

                if (enter)
                {
                    // Changes subscribers make to Values here are the only input to the write-back
                    // below.
                    subject.OnNext(patchNotification);

                    // Unflagged notifications leave all eighteen variables as passed.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        // The eighteenth test closes the write-back; the result never depends on
                        // how the other seventeen tests turned out.
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                    }
                }

                // Subscribers get the final notification after the write-back, on both entering
                // and exiting calls.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The nineteen-value form. Example: three of nineteen replacements fail their type tests
        /// and sixteen pass. After a flagged entering notification, sixteen variables are
        /// reassigned and three keep their values, with no error raised.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Instance tracking happens before the element check, so it does not depend on the
            // element being watched.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // This check is what keeps tracing cheap for unobserved elements.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Nineteen boxed values go into the notification here.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id19, v19)
                    );

                if (enter)
                {
                    // Only this publish lets subscribers replace values before the caller
                    // continues.
                    subject.OnNext(patchNotification);

                    // The write-back below depends on this single flag.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        // Each of the nineteen tests, including this last one, ignores null and
                        // mismatched types.
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                    }
                }

                // The final notification follows the write-back and ends the call's traffic for
                // this element.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-value form. Example: T20 is string and a subscriber stores an empty string
        /// under id20 and flags the change. The empty string is a non-null string, so it passes and
        /// v20 becomes empty.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Raised once before the element check, whatever the number of values.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // An unobserved element makes this call return without building its twenty-pair
            // notification.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification is built only after the observer check, with twenty pairs.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id20, v20)
                    );

                if (enter)
                {
                    // The entering notification reaches every current subscriber before the
                    // write-back starts.
                    subject.OnNext(patchNotification);

                    // If WasModified is false, all twenty variables keep their values.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        // The twentieth test, like every other, checks both that the key is
                        // present and that the type matches.
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                    }
                }

                // Published after any write-back, on every call that passed the observer check.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-one-value form. Example: a subscriber replaces only Values[id1] with a
        /// matching T1 and flags the change. v1 is updated, and the other twenty variables are
        /// reassigned from their unchanged entries wherever those are non-null.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event is independent of the twenty-one values; it only reports the instance's
            // Path.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The observer gate for the twenty-one-pair notification.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-one values are boxed here only because someone is watching this element.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id21, v21)
                    );

                if (enter)
                {
                    // Exit calls never reach this publish, so they cannot change values.
                    subject.OnNext(patchNotification);

                    // A subscriber must cause WasModified to read true, or none of its changes
                    // reaches the caller.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        // The twenty-first test closes the write-back chain for this overload.
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                    }
                }

                // Closes the call with the final notification for this element.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-two-value form. Example: a subscriber replaces Values[id22] with a matching
        /// T22 but leaves WasModified false. v22 keeps the caller's value, because the whole
        /// write-back depends on that flag.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Handlers of the event run on the tracing thread, never on one that set IsUIThread.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Calls for unobserved elements end here with no boxing.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-two pairs make up the notification's values.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id22, v22)
                    );

                if (enter)
                {
                    // Subscribers get the entering notification synchronously.
                    subject.OnNext(patchNotification);

                    // The twenty-two type tests run only when the notification was modified.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        // A rejected v22 does not undo the earlier assignments.
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                    }
                }

                // The final notification follows, on both entry and exit.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-three-value form. Example: after a flagged entering notification in which
        /// subscribers replaced nothing, every variable whose original value was non-null is
        /// reassigned its own value, while null variables are left as they are.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Raised only off the UI thread, since the UI-thread check above returns first.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Twenty-three values are boxed only when this check passes.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification carries twenty-three pairs in parameter order.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id23, v23)
                    );

                if (enter)
                {
                    // Subscribers may replace entries before the write-back reads them.
                    subject.OnNext(patchNotification);

                    // Without the flag, no variable is reassigned.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        // v23 is the last variable that can change before the final notification.
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                    }
                }

                // Sent after the write-back and after the entering notification.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-four-value form. Example: T24 is a class and a subscriber stores the same
        /// reference it found under id24 and flags the change. v24 is reassigned to that same
        /// reference, which leaves it unchanged in effect.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // A context instance triggers the event whether or not the element is observed.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Without a subscribed subject for elementId, nothing is built or published.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-four pairs, each keyed by its caller-supplied id.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id24, v24)
                    );

                if (enter)
                {
                    // The entering notification goes out first, with the caller's values.
                    subject.OnNext(patchNotification);

                    // The twenty-four write-back tests depend on this single flag.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        // The last of twenty-four checks; each one stands alone.
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                    }
                }

                // The final notification ends the call's notifications for this element.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-five-value form. Example: all twenty-five entries are replaced with values of
        /// the wrong types and the notification is flagged. Every type test fails, and all
        /// twenty-five variables keep their values.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event reports the instance's Path with this tracer's PatchId.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The check on elementId's subject keeps unobserved calls free of boxing.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-five pairs are boxed into the notification.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id25, v25)
                    );

                if (enter)
                {
                    // Entering calls give subscribers a chance to change values here.
                    subject.OnNext(patchNotification);

                    // Nothing is written back unless the notification was modified.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        // The twenty-fifth test, like the rest, refuses null and mismatched types.
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                    }
                }

                // Published after the write-back, closing the call.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-six-value form. Example: a subscriber sets Values[id13] to a matching T13 and
        /// Values[id14] to null and flags the change. v13 is updated, and v14 stays as passed
        /// because null never passes a type test.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Instance tracking runs once per call, ahead of the subscriber check.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The subscriber check for elementId guards all the work below.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-six pairs are boxed here, in parameter order.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id26, v26)
                    );

                if (enter)
                {
                    // Subscribers run synchronously with the entering notification.
                    subject.OnNext(patchNotification);

                    // Without this flag, the twenty-six entries are never read back.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        // v26 is checked last; the order of the checks does not affect the result.
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                    }
                }

                // The final notification is sent once per observed call.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-seven-value form. Example: an entering call with no subscriber changes sends
        /// the plain and the final notification, and all twenty-seven variables come back
        /// untouched.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The context's Path is reported once per call.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // An unobserved element returns here with no notifications.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-seven values are boxed only after the subscriber check passed.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id27, v27)
                    );

                if (enter)
                {
                    // The entering notification gives subscribers the caller's twenty-seven
                    // values.
                    subject.OnNext(patchNotification);

                    // The write-back is skipped when the notification was not modified.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        // The twenty-seventh test closes the write-back; earlier assignments stay.
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                    }
                }

                // The final notification follows on every call that passed the subscriber check.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-eight-value form. Example: the first fourteen replacements match their types
        /// and the last fourteen do not. After a flagged notification, v1 to v14 change and v15 to
        /// v28 keep the caller's values.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The event fires ahead of the subscriber check for every context instance.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Calls for elements without subscribers stop here.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Twenty-eight pairs form the notification's values.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id28, v28)
                    );

                if (enter)
                {
                    // Subscribers see the entering notification before any value is copied back.
                    subject.OnNext(patchNotification);

                    // The flag decides whether any of the twenty-eight tests runs.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                        // The twenty-eighth test works like all the others.
                        if (patchNotification.Values.TryGetValue(id28, out var obj28) && obj28 is T28 o28)
                            v28 = o28;
                    }
                }

                // The final notification is published after the write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The twenty-nine-value form. Example: an exit call with twenty-nine values sends one
        /// final notification and never reads Values back, so subscriber edits during exit have no
        /// effect on the caller.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28, uint id29, ref T29 v29)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Each call raises the event at most once.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Twenty-nine values are boxed only when this check passes.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification holds twenty-nine pairs under the caller's ids.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    );

                if (enter)
                {
                    // This is the only point where subscribers can change what the caller gets
                    // back.
                    subject.OnNext(patchNotification);

                    // Unflagged notifications leave all twenty-nine variables as passed.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                        if (patchNotification.Values.TryGetValue(id28, out var obj28) && obj28 is T28 o28)
                            v28 = o28;
                        // v29's test closes the chain; each earlier result is already final.
                        if (patchNotification.Values.TryGetValue(id29, out var obj29) && obj29 is T29 o29)
                            v29 = o29;
                    }
                }

                // Closes the call with the final notification.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The thirty-value form. Example: a subscriber replaces entries 10, 20 and 30 with
        /// matching types and flags the change. v10, v20 and v30 take the new values, and the rest
        /// are reassigned from unchanged entries.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28, uint id29, ref T29 v29, uint id30, ref T30 v30)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Instance tracking runs independently of the thirty values.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Unwatched elements never get their thirty values boxed.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Thirty pairs are added in parameter order.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    );

                if (enter)
                {
                    // The entering notification carries the caller's thirty values to subscribers.
                    subject.OnNext(patchNotification);

                    // The write-back runs only when this flag is set.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                        if (patchNotification.Values.TryGetValue(id28, out var obj28) && obj28 is T28 o28)
                            v28 = o28;
                        if (patchNotification.Values.TryGetValue(id29, out var obj29) && obj29 is T29 o29)
                            v29 = o29;
                        // The thirtieth test refuses null and mismatched types like the others.
                        if (patchNotification.Values.TryGetValue(id30, out var obj30) && obj30 is T30 o30)
                            v30 = o30;
                    }
                }

                // The final notification is published after the write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The thirty-one-value form. Example: thirty-one boxed values go out on entry, a
        /// subscriber changes one entry to the wrong type and flags the change, and only that
        /// variable keeps its old value among otherwise reassigned ones.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28, uint id29, ref T29 v29, uint id30, ref T30 v30, uint id31, ref T31 v31)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // Raised once per call for a context instance.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // The subscriber check guards the boxing of thirty-one values.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // Thirty-one pairs go into the notification.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    );

                if (enter)
                {
                    // Subscribers receive the entering notification synchronously.
                    subject.OnNext(patchNotification);

                    // No variable is reassigned unless the notification was modified.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                        if (patchNotification.Values.TryGetValue(id28, out var obj28) && obj28 is T28 o28)
                            v28 = o28;
                        if (patchNotification.Values.TryGetValue(id29, out var obj29) && obj29 is T29 o29)
                            v29 = o29;
                        if (patchNotification.Values.TryGetValue(id30, out var obj30) && obj30 is T30 o30)
                            v30 = o30;
                        // The thirty-first test completes the write-back.
                        if (patchNotification.Values.TryGetValue(id31, out var obj31) && obj31 is T31 o31)
                            v31 = o31;
                    }
                }

                // The final notification is sent after the write-back.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// The widest form, with thirty-two id and value pairs; this class has no overload that
        /// takes more. Example: a subscriber replaces Values[id32] with a T32 and flags the change,
        /// so v32 is updated before Trace returns. The other thirty-one are reassigned from their
        /// unchanged entries.
        /// </summary>
        public void Trace<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32>(bool enter, uint elementId, string fragmentName, IVLObject instance, uint id1, ref T1 v1, uint id2, ref T2 v2, uint id3, ref T3 v3, uint id4, ref T4 v4, uint id5, ref T5 v5, uint id6, ref T6 v6, uint id7, ref T7 v7, uint id8, ref T8 v8, uint id9, ref T9 v9, uint id10, ref T10 v10, uint id11, ref T11 v11, uint id12, ref T12 v12, uint id13, ref T13 v13, uint id14, ref T14 v14, uint id15, ref T15 v15, uint id16, ref T16 v16, uint id17, ref T17 v17, uint id18, ref T18 v18, uint id19, ref T19 v19, uint id20, ref T20 v20, uint id21, ref T21 v21, uint id22, ref T22 v22, uint id23, ref T23 v23, uint id24, ref T24 v24, uint id25, ref T25 v25, uint id26, ref T26 v26, uint id27, ref T27 v27, uint id28, ref T28 v28, uint id29, ref T29 v29, uint id30, ref T30 v30, uint id31, ref T31 v31, uint id32, ref T32 v32)
        {
            // Ignore in UI thread
            if (IsUIThread)
                return;

            // The instance event fires here just as in the narrower overloads.
            if (instance?.Context != null)
                InstanceGotPushed?.Invoke(PatchId, instance.Context.Path);

            // Thirty-two values are boxed only when this element has subscribers.
            if (FSubjects.TryGetValue(elementId, out var subject) && subject.HasObservers)
            {
                // The notification carries thirty-two pairs keyed by the caller's ids.
                var patchNotification = new PatchNotification(enter, elementId, fragmentName, instance,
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
                    new KeyValuePair<uint, object>(id32, v32)
                    );

                if (enter)
                {
                    // The entering notification is the only one whose edits can reach the caller.
                    subject.OnNext(patchNotification);

                    // Without this flag, the thirty-two tests are skipped.
                    if (patchNotification.WasModified)
                    {
                        if (patchNotification.Values.TryGetValue(id1, out var obj1) && obj1 is T1 o1)
                            v1 = o1;
                        if (patchNotification.Values.TryGetValue(id2, out var obj2) && obj2 is T2 o2)
                            v2 = o2;
                        if (patchNotification.Values.TryGetValue(id3, out var obj3) && obj3 is T3 o3)
                            v3 = o3;
                        if (patchNotification.Values.TryGetValue(id4, out var obj4) && obj4 is T4 o4)
                            v4 = o4;
                        if (patchNotification.Values.TryGetValue(id5, out var obj5) && obj5 is T5 o5)
                            v5 = o5;
                        if (patchNotification.Values.TryGetValue(id6, out var obj6) && obj6 is T6 o6)
                            v6 = o6;
                        if (patchNotification.Values.TryGetValue(id7, out var obj7) && obj7 is T7 o7)
                            v7 = o7;
                        if (patchNotification.Values.TryGetValue(id8, out var obj8) && obj8 is T8 o8)
                            v8 = o8;
                        if (patchNotification.Values.TryGetValue(id9, out var obj9) && obj9 is T9 o9)
                            v9 = o9;
                        if (patchNotification.Values.TryGetValue(id10, out var obj10) && obj10 is T10 o10)
                            v10 = o10;
                        if (patchNotification.Values.TryGetValue(id11, out var obj11) && obj11 is T11 o11)
                            v11 = o11;
                        if (patchNotification.Values.TryGetValue(id12, out var obj12) && obj12 is T12 o12)
                            v12 = o12;
                        if (patchNotification.Values.TryGetValue(id13, out var obj13) && obj13 is T13 o13)
                            v13 = o13;
                        if (patchNotification.Values.TryGetValue(id14, out var obj14) && obj14 is T14 o14)
                            v14 = o14;
                        if (patchNotification.Values.TryGetValue(id15, out var obj15) && obj15 is T15 o15)
                            v15 = o15;
                        if (patchNotification.Values.TryGetValue(id16, out var obj16) && obj16 is T16 o16)
                            v16 = o16;
                        if (patchNotification.Values.TryGetValue(id17, out var obj17) && obj17 is T17 o17)
                            v17 = o17;
                        if (patchNotification.Values.TryGetValue(id18, out var obj18) && obj18 is T18 o18)
                            v18 = o18;
                        if (patchNotification.Values.TryGetValue(id19, out var obj19) && obj19 is T19 o19)
                            v19 = o19;
                        if (patchNotification.Values.TryGetValue(id20, out var obj20) && obj20 is T20 o20)
                            v20 = o20;
                        if (patchNotification.Values.TryGetValue(id21, out var obj21) && obj21 is T21 o21)
                            v21 = o21;
                        if (patchNotification.Values.TryGetValue(id22, out var obj22) && obj22 is T22 o22)
                            v22 = o22;
                        if (patchNotification.Values.TryGetValue(id23, out var obj23) && obj23 is T23 o23)
                            v23 = o23;
                        if (patchNotification.Values.TryGetValue(id24, out var obj24) && obj24 is T24 o24)
                            v24 = o24;
                        if (patchNotification.Values.TryGetValue(id25, out var obj25) && obj25 is T25 o25)
                            v25 = o25;
                        if (patchNotification.Values.TryGetValue(id26, out var obj26) && obj26 is T26 o26)
                            v26 = o26;
                        if (patchNotification.Values.TryGetValue(id27, out var obj27) && obj27 is T27 o27)
                            v27 = o27;
                        if (patchNotification.Values.TryGetValue(id28, out var obj28) && obj28 is T28 o28)
                            v28 = o28;
                        if (patchNotification.Values.TryGetValue(id29, out var obj29) && obj29 is T29 o29)
                            v29 = o29;
                        if (patchNotification.Values.TryGetValue(id30, out var obj30) && obj30 is T30 o30)
                            v30 = o30;
                        if (patchNotification.Values.TryGetValue(id31, out var obj31) && obj31 is T31 o31)
                            v31 = o31;
                        // The last possible write-back in this class; a mismatched or null entry
                        // leaves v32 unchanged.
                        if (patchNotification.Values.TryGetValue(id32, out var obj32) && obj32 is T32 o32)
                            v32 = o32;
                    }
                }

                // Sent after the write-back, closing the call for this element's subscribers.
                subject.OnNext(patchNotification.ToFinal());
            }
        }

        /// <summary>
        /// Only AddRef and Release change this field, both through Interlocked; Get compares it
        /// with zero to decide whether to return the tracer.
        /// </summary>
        int RefCount;
    }

}
