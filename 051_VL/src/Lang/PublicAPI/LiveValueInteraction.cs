/*
 * Pairs a Channel with optional async commit and dispose callbacks, and each operation does
 * nothing when its callback is null.
 */
using System;
using System.Threading.Tasks;
using VL.Lang.Symbols;
using VL.Lib.Reactive;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    public sealed class LiveValueInteraction : IDisposable, IAsyncDisposable
    {
        private readonly Func<Task>? commitAsync;
        private readonly Func<Task>? disposeAsync;

        public LiveValueInteraction(Channel channel, Func<Task>? commitAsync = null, Func<Task>? disposeAsync = null)
        {
            this.commitAsync = commitAsync;
            this.disposeAsync = disposeAsync;
            Channel = channel;
        }

        public Channel Channel { get; }

        public async Task CommitAsync()
        {
            if (commitAsync is not null)
                await commitAsync();
        }

        public async ValueTask DisposeAsync()
        {
            if (disposeAsync is not null)
                await disposeAsync();
        }

        public void Dispose()
        {
            // Dispose does not wait: it hands DisposeAsync to the session as fire-and-forget work,
            // and skips it entirely when no session instance exists.
            VLSession.Instance?.RunAndForget(async () =>
            {
                await DisposeAsync();
            });
        }
    }
}
