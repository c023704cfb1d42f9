/*
 * Adds Select for IProgress, which checks both arguments for null and then wraps the progress in a
 * private reporter. Its Report passes each value through the selector before forwarding it; for
 * example, the selector x => x * 100 turns a report of 0.5 into 50.
 */
using System;

namespace System;

static class ProgressExtensions
{
    public static IProgress<T> Select<T>(this IProgress<T> progress, Func<T, T> selector)
    {
        if (progress == null) 
            throw new ArgumentNullException(nameof(progress));
        
        if (selector == null)
            throw new ArgumentNullException(nameof(selector));
        
        return new Progress<T>(progress, selector);
    }

    private sealed class Progress<T> : IProgress<T>
    {
        private readonly IProgress<T> progress;
        private readonly Func<T, T> selector;

        public Progress(IProgress<T> progress, Func<T, T> selector)
        {
            this.progress = progress;
            this.selector = selector;
        }

        public void Report(T value)
        {
            progress.Report(selector(value));
        }
    }
}
