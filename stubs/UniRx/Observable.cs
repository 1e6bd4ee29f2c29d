// Stand-in for UniRx's Observable operators: Subscribe, Where, Delay (on game time, delivered from the engine loop) and First.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        static readonly List<(float time, Action deliver)> delayed = new List<(float, Action)>();

        static Observable()
        {
            Engine.onUpdate += Update;
            Engine.onReset += delayed.Clear;
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Observer<T>(onNext));
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            // These operators pass on values only, never errors or completion, unlike UniRx's
            // Where, Delay and First, which forward both.
            return new Operator<T>(o => source.Subscribe(x =>
            {
                if (predicate(x)) o.OnNext(x);
            }));
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan delay)
        {
            return new Operator<T>(o => source.Subscribe(x =>
                delayed.Add((Time.time + (float)delay.TotalSeconds, () => o.OnNext(x)))));
        }

        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return new Operator<T>(o =>
            {
                IDisposable subscription = null;
                var done = false;
                subscription = source.Subscribe(x =>
                {
                    if (done) return;
                    done = true;
                    subscription.Dispose();
                    o.OnNext(x);
                });
                return subscription;
            });
        }

        static void Update()
        {
            // The small margin keeps float drift in Time.time from costing a frame.
            var now = Time.time + 1e-4f;
            var due = delayed.FindAll(d => d.time <= now);
            delayed.RemoveAll(d => d.time <= now);
            foreach (var d in due)
            {
                d.deliver();
            }
        }

        class Operator<T> : IObservable<T>
        {
            readonly Func<IObserver<T>, IDisposable> subscribe;

            public Operator(Func<IObserver<T>, IDisposable> subscribe)
            {
                this.subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return subscribe(observer);
            }
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;

            public Observer(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value)
            {
                onNext(value);
            }

            /// <summary>
            /// Errors are dropped here, whereas UniRx's Subscribe with only an onNext handler
            /// rethrows them.
            /// </summary>
            public void OnError(Exception error) { }

            public void OnCompleted() { }
        }
    }
}
