/*
 * Runs every handler of an async multicast delegate one after another, awaiting each returned task
 * before starting the next; a null delegate completes at once.
 */
using System;
using System.Threading.Tasks;

#nullable enable

namespace VL.Lang.Helper
{
    public delegate Task EventHandlingContinuation<TEventArgs>(object sender, TEventArgs e);

    public static class EventHandlingContinuationHelpers
    {
        public static async Task InvokeAsync<TEventArgs>(this EventHandlingContinuation<TEventArgs> @event, object sender, TEventArgs args)
        {
            if (@event is null)
                return;

            var invocationList = @event.GetInvocationList();

            foreach (var handlerDelegate in invocationList)
            {
                var handler = (EventHandlingContinuation<TEventArgs>)handlerDelegate;

                // Awaiting inside the loop keeps handlers strictly sequential, and an exception
                // from one handler ends the loop, so later handlers do not run.
                await handler(sender, args);
            }
        }
    }
}
