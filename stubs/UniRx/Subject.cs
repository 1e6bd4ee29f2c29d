// Stand-in for UniRx's Subject: passes each OnNext to the observers subscribed at that moment.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's Subject, this one has no OnError, OnCompleted or Dispose.
    /// </summary>
    public class Subject<T> : IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray())
            {
                o.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Subscription(() => observers.Remove(observer));
        }

        class Subscription : IDisposable
        {
            readonly Action dispose;

            public Subscription(Action dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose()
            {
                dispose();
            }
        }
    }
}
