using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using VL.Core;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;
using ElementPart = VL.Lang.Symbols.SymbolRendering.ElementPart;

namespace VL.Lang
{
    /// <summary>
    /// What the running programs of the session report, for the model (element messages) and the editor.
    /// </summary>
    public static class RuntimeUtils
    {
        /// <summary>
        /// The messages the session's runtimes (user and editor runtime) report as of their last frame.
        /// </summary>
        public static ImmutableHashSet<Message> LatestMessages
        {
            get
            {
                var session = VLSession.Instance;
                if (session is null)
                    return ImmutableHashSet<Message>.Empty;
                return session.GetRuntimes().SelectMany(r => r.RuntimeMessages).ToImmutableHashSet();
            }
        }

        /// <summary>
        /// The latest messages of all runtimes, again after each frame any of them completes, when they changed.
        /// </summary>
        public static IObservable<ImmutableHashSet<Message>> LatestMessagesFromAllRuntimes => Observable.Defer(() =>
        {
            var session = VLSession.Instance;
            if (session is null)
                return Observable.Return(ImmutableHashSet<Message>.Empty);
            return session.GetRuntimes()
                .Select(r => r.CompletedFrames)
                .Merge()
                .Select(_ => LatestMessages)
                .StartWith(LatestMessages)
                .DistinctUntilChanged(SetComparer.Instance);
        });

        /// <summary>
        /// The value the hub had in the instance the handle points at, at most one per frame of the user runtime (the
        /// last one of the frame), as the patch tracer reports it.
        /// </summary>
        public static IObservable<object> GetOneValuePerFrame(this DataHub hub, IObservable<PatchHandle> handles, ElementPart part = ElementPart.Undecided)
        {
            var id = (uint)hub.Identity;
            return PerFrame(handles.Select(handle => PatchTracer.ListenTo(hub, null, part)
                .Where(n => n.IsFinal && Matches(n, handle) && n.Values.ContainsKey(id))
                .Select(n => n.Values[id])).Switch());
        }

        /// <summary>
        /// Pushes a value into the running programs: the input of the hub (kept in an InputValue, shared by all
        /// instances of its patch, so the handles select nothing more) gets the value the function makes of its current
        /// one. Disposing the result gives the input the value the document holds for the hub by then (an edit the editor
        /// put into the document meanwhile stays; a press or a bang goes back); a bang does so by itself once one frame
        /// of the runtimes is done.
        /// </summary>
        public static IDisposable ChangeValue(IEnumerable<RuntimeHost> runtimes, DataHub onNode, IObservable<PatchHandle> handles, Func<object, object> value, bool isBang)
        {
            if (!VL.AppServices.CompilerServices.InputValue.TryGet(onNode.UniqueId, out var input))
                return Disposable.Empty;

            var previousValue = input.BoxedValue;
            var previousIsUserModified = input.IsUserModified;
            input.BoxedValue = value(previousValue);
            input.IsUserModified = true;

            var restore = Disposable.Create(() =>
            {
                input.BoxedValue = onNode.GetCurrent() is { } hub ? hub.GetClrValue_Unsafe(input.StaticType) : previousValue;
                input.IsUserModified = previousIsUserModified;
            });
            if (!isBang)
                return restore;

            var afterOneFrame = runtimes.Select(r => r.CompletedFrames).Merge().Take(1).Subscribe(_ => restore.Dispose());
            return new CompositeDisposable(afterOneFrame, restore);
        }

        /// <summary>
        /// The last notification of the canvas' patch per frame (whether and with which instance it ran).
        /// </summary>
        public static IObservable<object> GetCanvasStatePerFrame(this Canvas canvas, IObservable<PatchHandle> handles)
        {
            return PerFrame(handles.Select(handle => PatchTracer.ListenTo(canvas, null, ElementPart.Undecided)
                .Where(n => n.IsFinal && Matches(n, handle))
                .Select(n => (object)n)).Switch());
        }

        /// <summary>
        /// The value of the node's state output per frame (nothing for nodes without one).
        /// </summary>
        public static IObservable<object> GetStateOutValuePerFrame(this Node node, IObservable<PatchHandle> handles)
        {
            if (node.Pins.FirstOrDefault(p => p.IsOutput && p.IsStatePin) is DataHub stateOutput)
                return stateOutput.GetOneValuePerFrame(handles, ElementPart.OutgoingPart);
            return Observable.Never<object>();
        }

        /// <summary>
        /// How long the element (or one fragment of it) ran per frame and how often: the time between each enter
        /// and exit notification of the patch tracer, summed up until the frame completes. With InstanceFilter.All
        /// every instance counts, otherwise the one the handle points at.
        /// </summary>
        public static IObservable<TimingData> GetAllTimingsPerFrame(this Element element, IObservable<PatchHandle> handles, string fragment, InstanceFilter instanceFilter)
        {
            return handles.Select(handle => Observable.Create<TimingData>(observer =>
            {
                var gate = new object();
                var started = new Dictionary<object, long>();
                long ticks = 0;
                var count = 0;

                var notifications = PatchTracer.ListenTo(element, fragment, ElementPart.Undecided)
                    .Where(n => n.IsFinal && (instanceFilter == InstanceFilter.All || Matches(n, handle)))
                    .Subscribe(n =>
                    {
                        lock (gate)
                        {
                            var key = (object)n.Instance ?? gate;
                            if (n.Enter)
                                started[key] = Stopwatch.GetTimestamp();
                            else if (started.TryGetValue(key, out var start))
                            {
                                started.Remove(key);
                                ticks += Stopwatch.GetTimestamp() - start;
                                count++;
                            }
                        }
                    });

                var frames = FrameEnds().Subscribe(_ =>
                {
                    TimingData? data = null;
                    lock (gate)
                    {
                        if (count > 0)
                        {
                            data = new TimingData(fragment, TimeSpan.FromTicks((long)(ticks * ((double)TimeSpan.TicksPerSecond / Stopwatch.Frequency))), count);
                            ticks = 0;
                            count = 0;
                        }
                    }
                    if (data.HasValue)
                        observer.OnNext(data.Value);
                });

                return new CompositeDisposable(notifications, frames);
            })).Switch();
        }

        static bool Matches(PatchNotification notification, PatchHandle handle)
        {
            if (handle is null)
                return true;
            if (handle.ObjectIdentity != 0)
                return notification.Instance?.Identity == handle.ObjectIdentity;
            if (handle.IsCodePathHandle)
                return notification.Instance?.Context is NodeContext context && context.Path == handle.NodePath;
            return true;
        }

        // The completed frames of the user runtime (none without one).
        static IObservable<ulong> FrameEnds() => Observable.Defer(() => VLSession.Instance?.UserRuntime?.CompletedFrames ?? Observable.Never<ulong>());

        // The last value of each frame of the user runtime; all values when there is no runtime.
        static IObservable<T> PerFrame<T>(IObservable<T> source) => Observable.Defer(() =>
        {
            var runtime = VLSession.Instance?.UserRuntime;
            return runtime is null ? source : source.Sample(runtime.CompletedFrames);
        });

        sealed class SetComparer : IEqualityComparer<ImmutableHashSet<Message>>
        {
            public static readonly SetComparer Instance = new SetComparer();
            public bool Equals(ImmutableHashSet<Message> x, ImmutableHashSet<Message> y) => ReferenceEquals(x, y) || (x != null && y != null && x.SetEquals(y));
            public int GetHashCode(ImmutableHashSet<Message> obj) => obj.Count;
        }
    }
}
