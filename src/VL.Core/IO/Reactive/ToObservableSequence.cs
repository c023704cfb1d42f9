using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// ToObservable (Sequence): on each update with Send set, pushes the items of the sequence one
    /// by one on its observable.
    /// </summary>
    public class ToObservableSequence<T> : IDisposable
    {
        readonly Subject<T> subject = new Subject<T>();

        public IObservable<T> Output => subject;

        public ToObservableSequence<T> Update(IEnumerable<T> input, bool send, out IObservable<T> output)
        {
            if (send && input != null)
                foreach (var item in input)
                    subject.OnNext(item);
            output = subject;
            return this;
        }

        public void Dispose() => subject.Dispose();
    }

    /// <summary>
    /// ToObservable: on each update with Send set, pushes the value on its observable.
    /// </summary>
    public class ToObservable<T> : IDisposable
    {
        readonly Subject<T> subject = new Subject<T>();

        public ToObservable<T> Update(T input, bool send, out IObservable<T> output)
        {
            if (send)
                subject.OnNext(input);
            output = subject;
            return this;
        }

        public void Dispose() => subject.Dispose();
    }
}
