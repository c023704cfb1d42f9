using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace VL.Core
{
    /// <summary>
    /// Turns a .NET event of an object, named as the patch names it, into an observable of its
    /// event patterns. The same object and event give the same observable on every call (so a
    /// patch calling this each frame keeps one subscription); a null object gives no events.
    /// </summary>
    public static class EventBridge
    {
        static readonly ConditionalWeakTable<object, Dictionary<string, object>> bridges = new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static IObservable<EventPattern<TEventArgs>> FromEventPattern<TEventArgs>(object target, string eventName)
        {
            if (target is null)
                return Observable.Empty<EventPattern<TEventArgs>>();
            var events = bridges.GetValue(target, _ => new Dictionary<string, object>());
            lock (events)
            {
                if (!events.TryGetValue(eventName, out var bridge))
                    events[eventName] = bridge = Observable.FromEventPattern<TEventArgs>(target, eventName).Publish().RefCount();
                return (IObservable<EventPattern<TEventArgs>>)bridge;
            }
        }
    }
}
