using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using VL.Model;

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

        sealed class SetComparer : IEqualityComparer<ImmutableHashSet<Message>>
        {
            public static readonly SetComparer Instance = new SetComparer();
            public bool Equals(ImmutableHashSet<Message> x, ImmutableHashSet<Message> y) => ReferenceEquals(x, y) || (x != null && y != null && x.SetEquals(y));
            public int GetHashCode(ImmutableHashSet<Message> obj) => obj.Count;
        }
    }
}
